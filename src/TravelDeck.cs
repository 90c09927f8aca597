using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class TravelDeck : MonoBehaviour {

	// Template cards...
	public Dictionary<string, TravelCard> encounterDatabase;

	public GameObject travelCardPicker;
	

	public GameObject travelCardPickerContainer;
	int cardsToDraw = 2;

	void OnEnable() {
		encounterDatabase = new Dictionary<string, TravelCard>();
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void AddEncounterToDatabase(TravelCard tc) {
		// Add to database
		encounterDatabase.Add(tc.title, tc);
	}


	// Pull a card into the local container.
	public void AddEncounterToDeck(string name) {
		if(!encounterDatabase.ContainsKey(name)) {
			Debug.LogError("No encounter card for: " + name);
			return;
		}

		// Clone the cards...
		TravelCard c = Instantiate(encounterDatabase[name].gameObject).GetComponent<TravelCard>();
		// Copy over the events
		c.onCardDrawn = encounterDatabase[name].onCardDrawn;
		// Delegates are not cloned by Instantiate, so both events are copied from the template.
		c.onEncounterComplete = encounterDatabase[name].onEncounterComplete;

		// Set parent to this travel deck
		c.transform.SetParent(transform);
		// Stored cards stay inactive until drawn.
		c.gameObject.SetActive(false);


	}


	public void DrawTravelCard() {
		if(transform.childCount == 0) {
			Debug.LogError("Travel deck is empty.");
			return;
		}

		for(int i = 0; i < cardsToDraw; i++) {
			if(transform.childCount == 0) {
				break;

			}

			// Always takes the first child; moving it shifts the next card into index 0.
			TravelCard c = transform.GetChild(0).GetComponent<TravelCard>();
			c.transform.SetParent(travelCardPickerContainer.transform);
			c.transform.localPosition = Vector3.zero;
			c.transform.localScale = Vector3.one;
			c.gameObject.SetActive(true);
		}


		travelCardPicker.SetActive(true);
	}



}
