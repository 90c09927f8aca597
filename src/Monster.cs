using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;


public enum Condition { Stunned, Stoned };

public enum MonsterType { Melee, Ranged };
 

public class Monster : MonoBehaviour {

	public string title;
	public string description;

	public int hitPoints = 2; // Current hit points
	public int maxHitPoints; // Caps healing

	public int attack = 2;


	public MonsterType type;

	public int[] cooldown = new int[10]; // Generic "load-action" timers, if required... correspond to monsterActions
	public Action<Monster> onMonsterAction;

	// Number stored is remaining duration of the condition
	public Dictionary<Condition, int> conditionTimers;


	Animator animator;

	public bool undead;


	public List<PoisonStack> poisonStacks;

	void Start() {
		// The hit points set in the inspector become the healing cap.
		maxHitPoints = hitPoints;
		conditionTimers = new Dictionary<Condition, int>();
		poisonStacks = new List<PoisonStack> ();

		animator = GetComponent<Animator>();
	}

	void Update() {
		transform.Find("Graphics/Title").GetComponent<Text>().text = title;
		transform.Find("Graphics/Description").GetComponent<Text>().text = description;
		transform.Find("Graphics/Health BG/hitPoints").GetComponent<Text>().text = "" + hitPoints;
		transform.Find("Graphics/Attack Power/attack").GetComponent<Text>().text = "" + attack;
	}


	public bool HasCondition(Condition c) {
		

		return conditionTimers.ContainsKey(c) && conditionTimers[c] > 0;
	}



	// Check to see if this monster is performing an attack animation. 
	public bool Animation_Attacking() {
		if(animator == null) {	
			return false;
		}

		// A blocking-tagged state clears the trigger flag and keeps the queue waiting until the
		// state ends. The flag set alone also keeps it waiting, covering the frames before the
		// state starts.
		if (animator.GetCurrentAnimatorStateInfo (0).IsTag ("BlockingAnimation")) {
			animator.SetBool ("Attack", false);
			return true;
		}else if(animator.GetBool("Attack")) {
			return true;
		}

		return false;
	}




	// Make the monster take x points of damage, destroys it if hp <= 0
	public int DamageMonster(int amt, bool melee) {
		if(HasCondition(Condition.Stoned)) {
			Debug.LogError("Monster is stoned (420) -- show this to the player.");

			return 0;
		}



		// Damage is capped at the remaining hit points, so the return value is the damage actually
		// dealt.
		amt = Mathf.Min(amt, hitPoints);
		hitPoints-=amt;
		if(hitPoints <= 0) {
			Die();
		}

		return amt;
	}



	// Boss monsters can have many hp, heal me up!
	public void HealMonster(int amt) {
		if(HasCondition(Condition.Stoned)) {
			return;
		}

		hitPoints = Mathf.Min(maxHitPoints, hitPoints+amt);
	}


	// Add a poison stack; undead monsters are immune.
	public void AddPoisonStack(PoisonStack ps) {
		if(undead) return;

		poisonStacks.Add(ps);
	}


	// Takes one of the actions and does it. May expend a turn
	// deciding what to do, or the turn before...
	public void DoTurn() {
		// Poison ticks before the action, so a monster killed by poison does not act.
		foreach(PoisonStack ps in poisonStacks) {
			if(ps.duration > 0) {
				DamageMonster(ps.damage, false);
				ps.duration--;
			}
		}


		if(hitPoints <= 0) {
			return;
		}

		if(!HasCondition(Condition.Stunned) && !HasCondition(Condition.Stoned)) {
			if(onMonsterAction == null) {
				Debug.LogError("Monster '" + title + "' doesn't have any actions.");
			}else {
				if(animator != null)
					animator.SetBool("Attack", true);
				GameManager.instance.EnqueueAnimation(Animation_Attacking);

				onMonsterAction(this);
			}


			// Cooldowns only count down on turns the monster is free to act.
			for(int i = 0; i < cooldown.Length; i++) {
				if(cooldown[i] > 0) {
					cooldown[i]--;
				}
			}
		}


		// Keys are copied first because writing to the dictionary while enumerating it throws.
		List<Condition> keys = new List<Condition>(conditionTimers.Keys);
		foreach(Condition c in keys) {
			if(conditionTimers[c] > 0) {
				conditionTimers[c] = conditionTimers[c]-1;
			}
		}
	}

	public void Die() {
		transform.SetParent(null);
		Destroy(gameObject);
	}



	// Shows the line as floating text under the monster.
	public void DoMonsterSpeech(string s) {
		GameObject fdt = Instantiate(GameManager.instance.floatingDamageTextPrefab);
		fdt.transform.SetParent(transform);
		fdt.transform.localScale = Vector3.one;
		fdt.transform.localPosition = Vector3.zero;

		fdt.GetComponent<Text>().text = s;
	}
	public void ApplyCondition(Condition cond, int duration) {
		// A new condition never shortens an existing, longer one.
		if(!conditionTimers.ContainsKey(cond) || conditionTimers[cond] < duration) {
			conditionTimers[cond] = duration;
		}
	}


}
