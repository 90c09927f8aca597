using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;



public class TravelCard : MonoBehaviour {

	public string title;
	public string description;

	// Event triggered when the card is drawn...
	public Action onCardDrawn;

	// Event triggered when the combat is completed.
	public Action onEncounterComplete;


	// Use this for initialization
	void Start () {
		transform.Find("Title").GetComponent<Text>().text = title;
		transform.Find("Description").GetComponent<Text>().text = description;
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	// Draws this card, discards the others
	public void Clicked() {
		// Remove the button component.
		Destroy(this.GetComponent<Button>());

		GameObject travelCardPicker = GameObject.Find("Encounter Picker");
		GameObject travelCardDiscard = GameObject.Find("Travel Card Discard");

		travelCardPicker.SetActive(false);

		// Runs the encounter setup, which may spawn monsters, before the reward is stored and the
		// other cards are moved.
		onCardDrawn();
		GameManager.instance.pendingEncounterReward = onEncounterComplete;

		// Unchosen cards are discarded without their buttons. The loop walks from the last child
		// down, so reparenting one doesn't skip the next.
		for(int c = transform.parent.childCount - 1; c >= 0; c--) {
			Transform t = transform.parent.GetChild(c);
			if(t != this.transform) {
				t.SetParent(travelCardDiscard.transform);
				Destroy(t.GetComponent<Button>());
				t.localPosition = Vector3.zero;
				t.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		
			}
		}

		GameObject inPlayEncounters = GameObject.Find("In-Play Encounter");
		// Moved last so the loop above only walks the other cards.
		transform.SetParent(inPlayEncounters.transform);
		transform.localPosition = Vector3.zero;
		GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}
}
