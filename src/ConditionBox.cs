/*
 * Shows one icon per active condition on the nearest Monster above this object, each with its
 * remaining duration. UpdateMonsterConditions clears the old icons and then rebuilds them. Start
 * must have found the monster before this runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConditionBox : MonoBehaviour {
	public GameObject prefabStunned;
	public GameObject prefabPoisoned;
	public GameObject prefabStoned;
	Monster monster;
	
	/// <summary>
	/// Walks up the parents until one has a Monster. If none does, monster stays null.
	/// </summary>
	void Start () {
		// The parent should be the <Monster>.
		Transform parent = this.transform.parent;
		while(parent != null) {
			monster = parent.GetComponent<Monster>();
			if(monster != null) break;
			parent = parent.parent;
		}
	}

	public void UpdateMonsterConditions() {
		while(this.transform.childCount > 0) {
			// Destroy is deferred to the end of the frame, so the child is also detached. Without
			// that, childCount would never drop and the loop would not end.
			Destroy (this.transform.GetChild(0).gameObject);
			this.transform.GetChild(0).SetParent(null);
		}

		// Only timers above zero get an icon; each prefab needs a child named Duration with a
		// Text.
		foreach(Condition c in monster.conditionTimers.Keys) {
			if(monster.conditionTimers[c] > 0) {
				GameObject newCon = null;
				if(c == Condition.Stunned) {
					newCon = GameObject.Instantiate(prefabStunned);
				} else if (c == Condition.Stoned) {
					newCon = GameObject.Instantiate(prefabStoned);
				} else {
					Debug.LogError ("Dana forgot a condition! " + c.ToString());
				}
				newCon.transform.SetParent(this.transform);
				newCon.transform.localScale = Vector3.one;
				newCon.transform.Find("Duration").GetComponent<Text>().text = monster.conditionTimers[c].ToString();
			}
		}
		// Poison stacks are listed separately, one icon per stack that still has turns left.
		foreach(PoisonStack ps in monster.poisonStacks) {
			if(ps.duration > 0) {
				GameObject newCon = GameObject.Instantiate(prefabPoisoned);
				newCon.transform.SetParent(this.transform);
				newCon.transform.localScale = Vector3.one;
				newCon.transform.Find("Duration").GetComponent<Text>().text = ps.duration.ToString();
			}
		}
	}
}
