using UnityEngine;
using UnityEngine.UI;
using System;


public class Card : MonoBehaviour {

	public string title;
	public string description;
	public string typeDescription; // "Tool", "Maneuver", else a body part

	public int cost;
	public Rarity rarity;
	public Playability playability;

	// Events, copied by CopyActionsFrom since Instantiate doesn't clone them.
	public Action<Card> onCardPlayed;
	public Action<Card> onTurnStart;
	public Func<Card, Monster, int, int> onPlayerDamaged;


	void Start () {
		transform.Find("Title").GetComponent<Text>().text = title;
		transform.Find("Description").GetComponent<Text>().text = description;
		GetComponent<Image>().color = Utilities.ColorForRarity(rarity);
	}

	public void CopyActionsFrom(Card c) {
		onCardPlayed = c.onCardPlayed;
		onTurnStart = c.onTurnStart;
		onPlayerDamaged = c.onPlayerDamaged;
	}


	// Plays this card: pays its cost, discards it, then does its action.
	public void Clicked() {
		// Nothing while animating or a window is open; a card without an action can't be played.
		if(GameManager.instance.IsPaused() || onCardPlayed == null) {
			return;
		}

		GameManager.instance.LoseEndurance(cost, true);
		Utilities.PlayerDiscard().GetComponent<Deck>().AddCard(this);

		onCardPlayed(this);
	}
}
