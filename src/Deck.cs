using UnityEngine;


// A pile of player cards: the "Player Deck" and the "Player Discard".
public class Deck : MonoBehaviour {

	// Cards in a pile are its inactive children.
	public void AddCard(Card c) {
		c.transform.SetParent(transform);
		c.gameObject.SetActive(false);
	}

	public void Shuffle() {
		for(int i = 0; i < transform.childCount; i++) {
			transform.GetChild(Random.Range(i, transform.childCount)).SetSiblingIndex(i);
		}
	}

	// Moves the top card into the hand, taking back the discard pile when empty.
	public void DrawCard() {
		if(transform.childCount == 0) {
			Transform discard = Utilities.PlayerDiscard().transform;
			while(discard.childCount > 0) {
				AddCard(discard.GetChild(0).GetComponent<Card>());
			}
			Shuffle();
		}

		if(transform.childCount == 0) {
			Debug.LogError("Player deck is empty.");
			return;
		}

		Transform t = transform.GetChild(0);
		t.SetParent(Utilities.PlayerHand().transform);
		t.localScale = Vector3.one;
		t.gameObject.SetActive(true);
	}
}
