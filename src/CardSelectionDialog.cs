/*
 * Builds a modal picker of the player's cards and reports the one clicked. AddCards pulls every
 * card out of the chosen piles and records it in a per-source list. Cards that pass the filter go
 * onto the grid; the rest are detached and hidden. Update turns a left-button release into a UI
 * raycast and hands a clicked card under this dialog to SelectedCard. SelectedCard runs the
 * caller's callback, and CloseWindow then returns every recorded card to its pile. AddCards must
 * run before any click, because it sets the callback and the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CardSelectionDialog : MonoBehaviour {
	/// <summary>
	/// Every card taken from a pile is recorded in one of these three lists. This includes cards
	/// the filter hid, so CloseWindow can return all of them.
	/// </summary>
	private List<Card> cardsFromDeck;
	private List<Card> cardsFromDiscard;
	private List<Card> cardsFromHand;
	private GameObject grid;
	/// <summary>
	/// Set by AddCards and called once per selection by SelectedCard.
	/// </summary>
	System.Action<Card> cardSelectionCallback;
	
	void Start () {}

	// Calls a Raycasting function in the EventSystem upon left clicking to activate card clicks.
	void Update() {
		// Mouse button 0 is the left button; the check fires on the frame it is released.
		if(Input.GetMouseButtonUp(0)) {
			Debug.Log("GetMouseButtonUp");
			PointerEventData pointerData = 
				new PointerEventData(EventSystem.current);
			
			pointerData.position = Input.mousePosition;
			
			List<RaycastResult> results = new List<RaycastResult>();
			
			EventSystem.current.RaycastAll(pointerData, results);
			Debug.Log ("Results: " + results.Count);
			foreach(RaycastResult r in results) {
				Debug.Log (r.gameObject.name);
				if(r.gameObject.GetComponent<Card>() != null) {
					// Walks up from the hit card. It accepts the card as soon as some ancestor's
					// parent is this dialog, so a card nested at any depth under the dialog
					// counts.
					for(Transform t = r.gameObject.transform; t.parent != null; t = t.parent) {
						if(t.parent == this.transform) {
							Debug.Log ("Got it!");
							SelectedCard(r.gameObject.GetComponent<Card>());
							// Returns after the first matching hit, so one click selects at most
							// one card.
							return;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs lazily from AddCards. The grid is the first child object carrying a GridLayoutGroup.
	/// </summary>
	private void Init() {
		cardsFromDeck = new List<Card>();
		cardsFromDiscard = new List<Card>();
		cardsFromHand = new List<Card>();
		grid = this.transform.GetComponentInChildren<GridLayoutGroup>().gameObject;
	}

	public void AddCards(System.Action<Card> cardSelectionCallback,
						 bool fromHand,
						 bool fromDeck,
						 bool fromDiscard,
						 System.Func<Card,bool> filter) {
		// A null deck list is the sign that Init has not run yet.
		if(cardsFromDeck == null) Init();

		if(cardSelectionCallback == null) {
			Debug.LogError("cardSelectionCallback is null?!?");
			CloseWindow ();
			return;
		}
		this.cardSelectionCallback = cardSelectionCallback;
		if(fromHand) {
			GameObject hand = Utilities.PlayerHand();
			// Each pass reparents child 0, which shrinks the pile by one. The loop therefore ends
			// once the pile is empty.
			while(hand.transform.childCount > 0) {
				Card c = hand.transform.GetChild(0).GetComponent<Card>();
				cardsFromHand.Add(c);
				if(filter == null || filter(c)) 
					c.transform.SetParent(grid.transform);
				else {
					// A filtered-out card leaves its pile and is deactivated, but it stays
					// recorded, so CloseWindow still restores it.
					c.transform.SetParent(null);
					c.gameObject.SetActive(false);
				}
			}
		}
		if(fromDeck) {
			GameObject deck = Utilities.PlayerDeck();
			while(deck.transform.childCount > 0) {
				Card c = deck.transform.GetChild(0).GetComponent<Card>();
				// Deck cards are reactivated and reset to unit scale before showing; hand cards
				// are not.
				c.gameObject.SetActive(true);
				c.transform.localScale = Vector3.one;
				cardsFromDeck.Add(c);
				if(filter == null || filter(c)) 
					c.transform.SetParent(grid.transform);
				else {
					c.transform.SetParent(null);
					c.gameObject.SetActive(false);
				}
			}
		}
		if(fromDiscard) {
			GameObject discard = Utilities.PlayerDiscard();
			while(discard.transform.childCount > 0) {
				Card c = discard.transform.GetChild(0).GetComponent<Card>();
				c.gameObject.SetActive(true);
				c.transform.localScale = Vector3.one;
				cardsFromDiscard.Add(c);
				if(filter == null || filter(c))
					c.transform.SetParent(grid.transform);
				else {
					c.transform.SetParent(null);
					c.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// The callback may take the card away. Only cards still parented to the grid afterwards are
	/// returned by CloseWindow.
	/// </summary>
	public void SelectedCard(Card c) {
		Debug.Log ("SelectedCard");
		cardSelectionCallback(c);
		// A card the callback moved elsewhere is not put back by CloseWindow.
		if(c.transform.parent != grid.transform) {
			cardsFromHand.Remove(c);
			cardsFromDeck.Remove(c);
			cardsFromDiscard.Remove(c);
		}
		CloseWindow();
	}

	/// <summary>
	/// Hand cards are reparented and reactivated directly, while deck and discard cards go back
	/// through Deck.AddCard.
	/// </summary>
	public void CloseWindow() {
		foreach(Card c in cardsFromHand) {
			c.transform.SetParent(Utilities.PlayerHand().transform);
			c.gameObject.SetActive(true);
		}
		foreach(Card c in cardsFromDeck) {
			Utilities.PlayerDeck().GetComponent<Deck>().AddCard(c);
		}
		foreach(Card c in cardsFromDiscard) {
			Utilities.PlayerDiscard().GetComponent<Deck>().AddCard(c);
		}
		// Fresh lists keep a later AddCards from returning these cards a second time.
		cardsFromDeck = new List<Card>();
		cardsFromDiscard = new List<Card>();
		cardsFromHand = new List<Card>();
		// The deck is shuffled on every close, even when no deck cards were taken.
		Utilities.PlayerDeck().GetComponent<Deck>().Shuffle();
		GameManager.instance.CloseWindow(this.gameObject);
	}

	/// <summary>
	/// Filters passed as the filter argument of AddCards. Only cards for which they return true
	/// reach the grid.
	/// </summary>
	public static bool Filter_IsWound(Card c) {
		return c.rarity == Rarity.Wound;
	}
	public static bool Filter_IsAttack(Card c) {
		return c.playability == Playability.Attack;
	}
}
