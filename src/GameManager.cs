/*
 * Holds the player's run state and drives the turn loop. Card and monster templates are registered
 * into dictionaries and cloned on demand into the deck, discard or monster container. Whether
 * combat is active is read only from whether the monster container has children. Each frame,
 * Update plays queued animation callbacks one at a time; only when the queue is empty does it
 * switch panels or run a pending encounter reward. Ending the player's turn starts a coroutine
 * that lets each monster act, waits for its animations, then ticks player timers and draws a card.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using System;

/// <summary>
/// OnEnable creates an empty list for every value here, so cardsByRarity has an entry for each
/// rarity even before any card is registered.
/// </summary>
public enum Rarity { Wound, Starter, Common, Rare, Epic, Legendary, Spawned };

public enum Playability { Attack, Buff, Utility };

public class GameManager : MonoBehaviour {

	public Dictionary<string, Monster> monsterDatabase;

	public Dictionary<string, Card> allCards;
	public Dictionary<Rarity, List<Card> > cardsByRarity;

	public GameObject monsterContainer;

	public GameObject combatModePanel;
	public GameObject travelModePanel;

	/// <summary>
	/// Set when a travel card is chosen. Update runs it once combat has ended and no animation is
	/// playing, then clears it so it runs only once.
	/// </summary>
	public Action pendingEncounterReward;

	// Animation Queue
	Func<bool> currAnimation;
	/// <summary>
	/// Each callback returns true while its animation is still playing. DoAnimation keeps calling
	/// the head callback every frame until it returns false.
	/// </summary>
	Queue<Func<bool>> animationQueue;
	GameObject playerStatBlock;
	public GameObject floatingDamageTextPrefab;


	/// <summary>
	/// NonSerialized, so an Inspector value is never used and the run starts from the field
	/// initializer.
	/// </summary>
	[NonSerialized]
	public int maxEndurance = 10;
	[NonSerialized]
	public int endurance = 10;
	public int handMax = 5; // Hand sizes


	public GameObject windowLoot;
	public GameObject windowCardSelection;

	/// <summary>
	/// Each one cancels one whole positive hit in DamagePlayer, before any damage reduction is
	/// applied.
	/// </summary>
	public int blockHits;
	/// <summary>
	/// Turns left during which melee monsters deal no damage. It drops by one at the start of each
	/// player turn.
	/// </summary>
	public int flying;

	List<DamageReduction> damageReductions;
	List<Thorns> thorns;

	/// <summary>
	/// Each one absorbs one whole endurance cost paid with cardCost set, whatever its size.
	/// </summary>
	public int freeCasts;

	bool isAnimating;
	public bool isModal;

	/// <summary>
	/// Sets the singleton and creates the collections. It must run before any card is registered or
	/// damage effect is added, or those calls find null collections.
	/// </summary>
	void OnEnable() {
		travelModePanel.SetActive(true);

		instance = this;
		allCards = new Dictionary<string, Card>();
		cardsByRarity = new Dictionary<Rarity, List<Card>>();
		animationQueue = new Queue<Func<bool>>();
		damageReductions = new List<DamageReduction>();
		thorns = new List<Thorns>();

		playerStatBlock = GameObject.Find("Player Stat Block");

		foreach(Rarity r in System.Enum.GetValues(typeof(Rarity))) {
			cardsByRarity[r] = new List<Card>();
		}
	}


	// -------------------------- Player state --------------------------

	public void AddDamageReduction(DamageReduction dr) {
		damageReductions.Add(dr);
	}
	public void AddThorns(Thorns t) {
		thorns.Add(t);
	}



	// -------------------------- Animations --------------------------

	public void EnqueueAnimation(Func<bool> animCallback) {
		isAnimating = true;
		animationQueue.Enqueue(animCallback);
	}

	/// <summary>
	/// Returns true while an animation is playing or queued. With queue [A, B]: A is dequeued and
	/// returns true each frame. When A returns false, it is dropped and the method still reports
	/// true because B is waiting. B starts on the next frame. False comes only after the last
	/// callback finishes with the queue empty.
	/// </summary>
	bool DoAnimation() {
		if(currAnimation == null && animationQueue.Count > 0) {
			currAnimation = animationQueue.Dequeue();
		}

		if(currAnimation != null) {
			if(currAnimation()) return true;
			else {
				currAnimation = null;
				if(animationQueue.Count > 0) return true;
			}
		}

		return false;
	}



	// -------------------------- Cards --------------------------
	
	public void DiscardHand() {
		// The loop ends only when each AddCard moves child 0 out of the hand; otherwise childCount
		// never drops.
		while (Utilities.PlayerHand().transform.childCount > 0) {
			Utilities.PlayerDiscard().GetComponent<Deck>().AddCard(Utilities.PlayerHand().transform.GetChild(0).GetComponent<Card>());
		}
	}

	public void DiscardRandomCard() {
		if(Utilities.PlayerHand().transform.childCount > 0) {
			// The integer Random.Range excludes its upper bound, so the index runs from 0 to
			// childCount - 1.
			Transform t = Utilities.PlayerHand().transform.GetChild(UnityEngine.Random.Range(0, Utilities.PlayerHand().transform.childCount));
			Utilities.PlayerDiscard().GetComponent<Deck>().AddCard(t.GetComponent<Card>());
		}
	}



	void Update() {

		if(DoAnimation()) {
			isAnimating = true;
			// Returning here also skips the endurance text refresh at the end; LoseEndurance
			// writes that text itself.
			return;
		}else {
			// Finished animating. 
			isAnimating = false;

			if(IsCombatMode()) {
				travelModePanel.GetComponent<Animator>().SetBool("Shown", false);
			} else {
				// Combat over...

				if(pendingEncounterReward != null) {

					// The hand is discarded and endurance refilled before the reward runs, so the
					// reward sees a fresh post-combat state.
					DiscardHand();
					endurance = maxEndurance;

					pendingEncounterReward();
					pendingEncounterReward = null;
				}else {

					if (!isModal) {
						// Clear any cards left in the Encounter Card View.
						GameObject p = GameObject.Find("In-Play Encounter");
						// The chosen encounter is added last under this object. Only when it has
						// more than one child is the oldest one, at index 0, moved to the travel
						// discard, one card per frame.
						if (p.transform.childCount > 1) {
							GameObject discard = GameObject.Find("Travel Card Discard");
							Transform t = p.transform.GetChild(0);
							t.SetParent(discard.transform);
							t.localPosition = Vector3.zero;
							t.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
						}

						travelModePanel.GetComponent<Animator>().SetBool("Shown", true);
					}
				}
			}
		}
		

		GameObject.Find("Endurance Text").GetComponent<Text>().text = "Endurance: " + endurance + " / " + maxEndurance;
	}

	public bool IsTravelMode() {
		return !IsCombatMode();
	}
	public bool IsCombatMode() {
		// Monster.Die unparents before Destroy, so a killed monster stops counting at once, even
		// though Unity destroys it only at the end of the frame.
		return monsterContainer.transform.childCount > 0;
	}

	// Check whether we are waiting on any animations or a window is open.
	public bool IsPaused() {
		return isAnimating || isModal;
	}

	public void EndPlayerTurn() {
		StartCoroutine("DoMonsterTurn");
	}

	/// <summary>
	/// Waits for any open window to close, then lets each monster act in child order, pausing after
	/// each until the animation queue drains. The player's turn starts even outside combat;
	/// StartNewPlayerTurn returns at once if no monsters remain.
	/// </summary>
	public IEnumerator DoMonsterTurn() {
		Debug.Log("DoMonsterTurn");

		// Only do turn for monsters if in combat mode.
		if (IsCombatMode()) {
			while(isModal) 
				yield return null;

			for(int i = 0; i < monsterContainer.transform.childCount; i++) {
				Monster monster = monsterContainer.transform.GetChild(i).GetComponent<Monster>();
				monster.DoTurn();
				// Refresh monster conditions
				monster.transform.GetComponentInChildren<ConditionBox>().UpdateMonsterConditions();
				// A monster that died on its own turn has left the container, so the next one is now at i.
				if(monster.transform.parent != monsterContainer.transform)
					i--;

				// Wait for animations to play out...
				while(isAnimating) {
					// EnqueueAnimation sets isAnimating at once, so a monster that queued an
					// attack holds the loop from that same frame until Update finds the queue
					// empty.
					yield return null;
				}
			}
		}

		StartNewPlayerTurn();
	}

	/// <summary>
	/// Timers decrease only while positive, so expired effects stay in their lists at 0 and are
	/// skipped later. handMax is reset to 5, so a change to it lasts one turn. onTurnStart
	/// callbacks run before the draw, so they see the hand without the new card.
	/// </summary>
	void StartNewPlayerTurn() {
		if (AllMonsters ().Count == 0) {
			// Combat finished. 
			return;
		}

		// Decrement damage reduction timers
		foreach (DamageReduction dr in damageReductions) {
			if (dr.duration > 0)
				dr.duration--;
		}
		// Decrement flying timer
		if (flying > 0)
			flying--;

		// Decrement thorns timers
		foreach(Thorns t in thorns) {
			if(t.duration > 0)
				t.duration--;
		}


		handMax = 5;
		Transform handT = Utilities.PlayerHand().transform; 
		for(int i = 0; i < handT.childCount; i++) {
			Card c = handT.GetChild(i).GetComponent<Card>();
			// Call OnTurnStart methods for every card in the hand...
			if (c.onTurnStart != null)
				c.onTurnStart (c);
		}


		// Draw a card at the beginning of a player's turn. 
		DrawCard();
	}

	public void DrawCard(bool ignoreHandLimit = false) {
		// With handMax 5 and five cards in hand, nothing is drawn unless ignoreHandLimit is set.
		if(ignoreHandLimit || Utilities.PlayerHand().transform.childCount < handMax)
			Utilities.PlayerDeck().GetComponent<Deck>().DrawCard();
	}

	public void StartNewCombat() {
		// Draw starting cards. 
		handMax = 5;

		endurance = maxEndurance;
		// Draws handMax cards straight from the deck, without checking the hand limit against
		// cards already held.
		for(int i = 0; i < handMax; i++) {
			Utilities.PlayerDeck().GetComponent<Deck>().DrawCard();
		}
	}




	// Spawn a monster into the monster area.
	public void SpawnMonster(string monsterName) {
		Debug.Log("SPAWN MONSTER!");

		if(!IsCombatMode()) 
			StartNewCombat();

		if (!monsterDatabase.ContainsKey(monsterName)){
			Debug.LogError("No monster with name: " + monsterName);
			return;
		}

		Monster monster = Instantiate(monsterDatabase[monsterName].gameObject).GetComponent<Monster>();

		// Unity does not serialize delegates, so the clone's action must be copied from the
		// template by hand.
		monster.onMonsterAction = monsterDatabase[monsterName].onMonsterAction;

		monster.transform.SetParent(monsterContainer.transform);
		// The scale is reset after reparenting because SetParent keeps the world scale by default.
		monster.transform.localScale = Vector3.one;
		monster.gameObject.SetActive(true);


	}





	/// <summary>
	/// Each time endurance reaches 0 or below, a wound is added and a full maxEndurance is
	/// restored. Example with max 10: endurance 3 minus 15 gives -12, then a wound and -2, then a
	/// wound and 8, so two wounds.
	/// </summary>
	public void LoseEndurance(int amt, bool cardCost = false) {
		
		if(cardCost && freeCasts > 0) {
			freeCasts--;
			return;
		}

		endurance -= amt;

		while(endurance <= 0) {
			AddWoundCardToDiscard();
			endurance += maxEndurance;
		}

		GameObject.Find("Endurance Text").GetComponent<Text>().text = "Endurance: " + endurance + " / " + maxEndurance;
	}
	/// <summary>
	/// Clamped at the maximum: 8 + 5 with max 10 gives 10.
	/// </summary>
	public void HealPlayer(int amt) {
		endurance = Mathf.Min(maxEndurance, (endurance+amt));

	}
	/// <summary>
	/// Order matters. Flying stops melee hits before anything else. Thorns then damage the attacker
	/// even if the hit is later blocked. Hand callbacks may rewrite the amount. A block cancels the
	/// whole hit. Each active reduction can lower the damage but not below 1: 5 with reductions 2
	/// and 3 becomes 3, then 1. So only a block or a card callback can bring damage to 0.
	/// </summary>
	public void DamagePlayer(int amt, Monster monster) {

		if(flying>0 && monster.type == MonsterType.Melee) {
			Debug.Log("Deal with it, melee monster!");
			return;
		}

		foreach(Thorns t in thorns) {
			if(t.duration > 0) {
				monster.DamageMonster(t.amount, false);
			}
		}

		// State-dependent thing...
		{
			Transform handT = Utilities.PlayerHand().transform;
			for(int i = 0; i < handT.childCount; i++) {
				Card c = handT.GetChild(i).GetComponent<Card>();
				if (c.onPlayerDamaged != null)
					amt = c.onPlayerDamaged (c, monster, amt);
			}
		}


		// Check damage blocks...
		if(blockHits > 0 && amt > 0) {
			blockHits--;
			amt = 0;
		}
		foreach(DamageReduction dr in damageReductions) {
			if(dr.duration>0 && amt > 0) {
				amt = Mathf.Max(1, amt-dr.amount);
			}
		}

		// No floating text and no endurance loss when the hit was fully cancelled.
		if(amt <= 0) {
			Debug.LogError("Do a neat animation to show that player took no damage.");
			return;
		}


		GameObject fdt = Instantiate(floatingDamageTextPrefab);
		fdt.transform.SetParent(playerStatBlock.transform);
		fdt.transform.localScale = Vector3.one;
		fdt.transform.localPosition = Vector3.zero;

		fdt.GetComponent<Text>().text = "" + amt;

		LoseEndurance(amt);
	}

	// Called when a card wants to add a permanent increase/decrease to max endurance.
	public void ChangeMaxEndurance(int change) {
		maxEndurance += change;
		if(endurance > maxEndurance) {
			endurance = maxEndurance;
		}

		if(maxEndurance <= 0) {
			Debug.LogError(" PLAYER IS DEAD ");
		}

	}
	void AddWoundCardToDiscard() {
		// Needs at least one Wound card registered; with an empty list the index read throws.
		int i = UnityEngine.Random.Range(0, cardsByRarity[Rarity.Wound].Count);
		AddCardToDiscard(cardsByRarity[Rarity.Wound][i]);
	}


	// Retrieve a card from the master card list
	public void AddCardToDiscard(string title) {
		if (!allCards.ContainsKey(title)) {
			Debug.LogError("No player card with title: " + title);
			return;
		}

		AddCardToDiscard(allCards[title]);
	}

	public void AddCardToDeck(string title) {
		if (!allCards.ContainsKey(title)) {
			Debug.LogError("No player card with title: " + title);
			return;
		}

		AddCardToDeck(allCards[title]);
	}


	/// <summary>
	/// Clones the registered template, so the template itself stays under the GameManager. The copy
	/// sits inactive in the discard pile.
	/// </summary>
	public void AddCardToDiscard(Card c) {
		Debug.Log("AddCardToDiscard: " + c.title);
		GameObject r = Instantiate(c.gameObject);
		r.GetComponent<Card>().CopyActionsFrom(c);

		r.transform.SetParent(Utilities.PlayerDiscard().transform);
		r.SetActive(false);
	}
	public void AddCardToDeck(Card c) {
		GameObject r = Instantiate(c.gameObject);
		r.GetComponent<Card>().CopyActionsFrom(c);
		r.transform.SetParent(Utilities.PlayerDeck().transform);
		r.SetActive(false);
	}

	/// <summary>
	/// Picks a rarity by weight, then a card of that rarity uniformly. With weights 6, 3, 1, 0, rnd
	/// runs from 0 to 9: 0–5 give common, 6–8 rare and 9 epic; legendary is reached only when rnd
	/// is at least the sum of the other three.
	/// </summary>
	public void DoLootCard(int common, int rare, int epic, int legendary) {
		int rnd = UnityEngine.Random.Range(0, common+rare+epic+legendary);
		Card card;
		if(rnd < common) {
			card = cardsByRarity[Rarity.Common][ UnityEngine.Random.Range(0, cardsByRarity[Rarity.Common].Count)];
		} else if(rnd < common+rare) {
			card = cardsByRarity[Rarity.Rare][ UnityEngine.Random.Range(0, cardsByRarity[Rarity.Rare].Count)];
		} else if(rnd < common+rare+epic) {
			card = cardsByRarity[Rarity.Epic][ UnityEngine.Random.Range(0, cardsByRarity[Rarity.Epic].Count)];
		} else {
			card = cardsByRarity[Rarity.Legendary][ UnityEngine.Random.Range(0, cardsByRarity[Rarity.Legendary].Count)];
		}

		Card lootCard = Instantiate(card.gameObject).GetComponent<Card>();
		lootCard.CopyActionsFrom(card);

		ShowLootWindow(lootCard);
	}


	/// <summary>
	/// Setting isModal pauses Update's travel-panel logic and holds DoMonsterTurn until CloseWindow
	/// runs. Any type other than Tool or Maneuver gets the body-part text.
	/// </summary>
	public void ShowLootWindow(Card c) {
		windowLoot.SetActive(true);
		isModal = true;
		Transform t = windowLoot.transform.Find("CardPlaceholder");
		c.gameObject.SetActive(true);

		if(c.typeDescription == "Tool") {
			windowLoot.transform.Find("Title").GetComponent<Text>().text = "You found some old medical supplies...";
			windowLoot.transform.Find("Button_Accept/Text").GetComponent<Text>().text = "Pick it up!";

		}else if(c.typeDescription == "Maneuver") {
			windowLoot.transform.Find("Title").GetComponent<Text>().text = "You learned a new trick!";
			windowLoot.transform.Find("Button_Accept/Text").GetComponent<Text>().text = "I'll use that!";


		} else {
			windowLoot.transform.Find("Title").GetComponent<Text>().text = "You found a body part that's in good shape...";
			windowLoot.transform.Find("Button_Accept/Text").GetComponent<Text>().text = "Stitch it on!";

		}

		c.transform.SetParent(t);
		c.transform.localScale = Vector3.one;
		c.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}




	/// <summary>
	/// Only one window may be open; a second request is logged and ignored.
	/// </summary>
	public void ShowCardSelectionWindow(Action<Card> cardSelectionCallback, bool hand, bool deck, bool discard, Func<Card, bool> filter=null) {
		if(isModal) {
			Debug.LogError("A window is already open.");
			return;
		}

		windowCardSelection.SetActive(true);
		isModal = true;
		GameManager.instance.windowCardSelection.GetComponent<CardSelectionDialog>().AddCards(cardSelectionCallback, hand, deck, discard, filter);
	}





	/// <summary>
	/// Returns a snapshot list, so callers can kill monsters (which unparents them) while iterating
	/// without skipping any.
	/// </summary>
	public List<Monster> AllMonsters() {
		List<Monster> all = new List<Monster>();

		for(int i = 0; i < monsterContainer.transform.childCount; i++) {
			all.Add(monsterContainer.transform.GetChild(i).GetComponent<Monster>());
		}

		return all;
	}
	public void DamageAllMonsters(int amt, bool melee=true) {
		foreach(Monster m in AllMonsters()) {
			m.DamageMonster(amt, melee);
		}
	}
	/// <summary>
	/// If the excluded monster is the only one, no damage is dealt.
	/// </summary>
	public void DamageRandomMonster(int amt, bool melee=true, Monster exluding=null) {
		List<Monster> all = AllMonsters ();
		if (exluding != null)
			all.Remove (exluding);
		if (all.Count > 0)
			all [UnityEngine.Random.Range (0, all.Count)].DamageMonster (amt, melee);
	}



	public void AcceptLoot() {
		Card lootC = windowLoot.transform.GetComponentInChildren<Card>();

		Utilities.PlayerDiscard().GetComponent<Deck>().AddCard(lootC);

		CloseWindow(windowLoot); 
	}
	/// <summary>
	/// The offered card is destroyed; only the maximum grows by 2, not current endurance.
	/// </summary>
	public void DeclineLoot() {
		Card lootC = windowLoot.transform.GetComponentInChildren<Card>();
		// Increase endurance...
		maxEndurance += 2;
		
		Destroy(lootC.gameObject);

		CloseWindow(windowLoot); 
	}




	/// <summary>
	/// Clears isModal whichever window is closed.
	/// </summary>
	public void CloseWindow(GameObject wnd) {
		wnd.SetActive(false);
		isModal = false;
	}



	// Add a card to the master card list
	public void AddCardToDatabase(Rarity r, Card c) {
		
		// A duplicate title makes Dictionary.Add throw before the card reaches cardsByRarity.
		// Templates are parented here, so they never sit in the hand, deck or discard.
		c.gameObject.name = c.title;
		c.rarity = r;

		allCards.Add(c.title, c);
		cardsByRarity[r].Add(c);

		// Add card to this game object, should be of reference
		c.transform.SetParent(this.transform);
	}


	// Singleton stuff...
	public static GameManager instance;
}




public class PoisonStack {
	public int damage;
	public int duration;

	public PoisonStack(int damage, int duration) {
		this.damage = damage;
		this.duration = duration;
	}
}

/// <summary>
/// Duration counts player turns and drops in StartNewPlayerTurn; amount is subtracted from each hit
/// while duration is above 0.
/// </summary>
public class DamageReduction {
	public int amount;
	public int duration;
	public DamageReduction(int amount, int duration) {
		this.amount = amount;
		this.duration = duration;
	}
}
/// <summary>
/// While duration is above 0, amount is dealt to each monster that damages the player, even when
/// the hit itself is blocked.
/// </summary>
public class Thorns {
	public int amount;
	public int duration;
	public Thorns(int amount, int duration) {
		this.amount = amount;
		this.duration = duration;
	}
}
