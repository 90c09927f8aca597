/*
 * Fills the game's content at scene start: encounter cards in the travel deck, monster templates
 * in GameManager.monsterDatabase, and player card templates with a starting deck. Each card or
 * monster instantiates a prefab, sets its text and numbers, and attaches a lambda that GameManager
 * runs later. Encounters, decks and spawns refer to cards, monsters and encounters only by title
 * strings. Those strings must match the titles set here exactly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameInitializer : MonoBehaviour {
	public GameObject travelCardPrefab;
	public GameObject monsterCardPrefab;
	public GameObject cardPrefab;

	// Use this for initialization
	void Start () {
		// Encounter callbacks only look up monster names when they run, so registering encounters
		// before the monsters exist is fine.
		CreateEncounters();
		CreateMonsters();
		CreateCards();
	}

	void CreateCards() {
		// Wound
		Card card = Instantiate(cardPrefab).GetComponent<Card>();
		// Templates are deactivated; the copies go into the piles.
		card.gameObject.SetActive(false);
		// Wound gets Rarity.Wound. CardSelectionDialog.Filter_IsWound matches on that rarity, and
		// that is how Scalpel finds these cards.
		card.title = "Wound";
		card.description = "Can't be played.";
		card.typeDescription = "Wound";
		card.playability = Playability.Utility;
		card.cost = 0;
		// No onCardPlayed: it can't be played.
		GameManager.instance.AddCardToDatabase(Rarity.Wound, card);

		// Punch
		card = Instantiate(cardPrefab).GetComponent<Card>();
		card.gameObject.SetActive(false);
		card.title = "Punch";
		card.description = "Deal 2 damage to a random monster.";
		card.typeDescription = "Maneuver";
		card.playability = Playability.Attack;
		card.cost = 1;
		// The lambda receives the played card as c but does not use it.
		card.onCardPlayed = (c) => {
			GameManager.instance.DamageRandomMonster(2);
		};
		GameManager.instance.AddCardToDatabase(Rarity.Starter, card);

		// Bandage
		card = Instantiate(cardPrefab).GetComponent<Card>();
		card.gameObject.SetActive(false);
		card.title = "Bandage";
		card.description = "Heal 3 endurance.";
		card.typeDescription = "Tool";
		card.playability = Playability.Buff;
		card.cost = 0;
		card.onCardPlayed = (c) => {
			GameManager.instance.HealPlayer(3);
		};
		GameManager.instance.AddCardToDatabase(Rarity.Common, card);

		// Sweeping Kick
		card = Instantiate(cardPrefab).GetComponent<Card>();
		card.gameObject.SetActive(false);
		card.title = "Sweeping Kick";
		card.description = "Deal 2 damage to every monster.";
		card.typeDescription = "Maneuver";
		card.playability = Playability.Attack;
		card.cost = 2;
		card.onCardPlayed = (c) => {
			GameManager.instance.DamageAllMonsters(2);
		};
		GameManager.instance.AddCardToDatabase(Rarity.Rare, card);

		// Scalpel
		card = Instantiate(cardPrefab).GetComponent<Card>();
		card.gameObject.SetActive(false);
		card.title = "Scalpel";
		card.description = "Cut out a Wound from your hand, deck or discard pile.";
		card.typeDescription = "Tool";
		card.playability = Playability.Utility;
		card.cost = 1;
		card.onCardPlayed = (c) => {
			// Opens the picker over hand, deck and discard, showing only Wounds. The callback
			// detaches the chosen card before destroying it, because Destroy is deferred. Once
			// detached, its parent is no longer the grid, so SelectedCard drops it from the lists
			// and CloseWindow does not put it back.
			GameManager.instance.ShowCardSelectionWindow((w) => {
				w.transform.SetParent(null);
				Destroy(w.gameObject);
			}, true, true, true, CardSelectionDialog.Filter_IsWound);
		};
		GameManager.instance.AddCardToDatabase(Rarity.Epic, card);

		// Bat Wings
		card = Instantiate(cardPrefab).GetComponent<Card>();
		card.gameObject.SetActive(false);
		card.title = "Bat Wings";
		card.description = "Melee monsters can't hit you for 2 turns.";
		card.typeDescription = "Wings";
		card.playability = Playability.Buff;
		card.cost = 2;
		card.onCardPlayed = (c) => {
			// Adds 2 to the shared flying counter on GameManager; this code does not show where
			// that counter is spent.
			GameManager.instance.flying += 2;
		};
		GameManager.instance.AddCardToDatabase(Rarity.Legendary, card);

		// Starting deck
		for(int i = 0; i < 10; i++) {
			GameManager.instance.AddCardToDeck("Punch");
		}
	}

	void CreateMonsters() {
		// Replaces the database with a new one keyed by title. Dictionary.Add throws if two
		// templates share a title.
		GameManager.instance.monsterDatabase = new Dictionary<string, Monster>();
		
		// Orc
		Monster mon = Instantiate(monsterCardPrefab).GetComponent<Monster>();
		// Templates are parented under the initializer and kept inactive; copies are spawned by
		// name.
		mon.transform.SetParent(this.transform);
		mon.gameObject.SetActive(false);
		mon.title = "Orc";
		mon.hitPoints = 2;
		mon.attack = 2;
		// No Effects	
		mon.onMonsterAction += (m) => {
			// The integer Random.Range excludes its upper bound, so x is 0 or 1 with equal chance.
			// Both branches deal the same damage; only the speech differs.
			int x = UnityEngine.Random.Range(0,2);
			switch(x) {
				case 0: {
					m.DoMonsterSpeech ("Orc smash weird-looking human...but not this turn.");
					GameManager.instance.DamagePlayer(m.attack, m);
					break;
				} case 1: {
					m.DoMonsterSpeech ("ORC SMASH!");
					GameManager.instance.DamagePlayer(m.attack, m);
					break;
				}
			}
		};
		GameManager.instance.monsterDatabase.Add(mon.title, mon);
		
		// Orc Shaman
		mon = Instantiate(monsterCardPrefab).GetComponent<Monster>();
		mon.transform.SetParent(this.transform);
		mon.gameObject.SetActive(false);
		mon.title = "Orc Shaman";
		mon.description = "Has a healing aura that heals himself and his allies.";
		mon.hitPoints = 4;
		mon.attack = 2;
		// cooldown[0] starts at 1.
		mon.cooldown[0] = 1;
		mon.onMonsterAction += (m) => {
			Debug.Log ("m.cooldown[0]: " + m.cooldown[0]);
			// With cooldown[0] at 1 the shaman attacks. It heals only once the value is at or
			// below 0, and then resets it to 2. This handler never lowers the value itself.
			if(m.cooldown[0] <= 0) {
				// Heals by 1 each monster that AllMonsters returns.
				foreach(Monster target in GameManager.instance.AllMonsters()) {
					target.HealMonster(1);
				}
				m.cooldown[0] = 2;
			} else {
				GameManager.instance.DamagePlayer(m.attack, m);
			}
		};
		GameManager.instance.monsterDatabase.Add(mon.title, mon);

		// Orc Commander
		mon = Instantiate(monsterCardPrefab).GetComponent<Monster>();
		mon.transform.SetParent(this.transform);
		mon.gameObject.SetActive(false);
		mon.title = "Orc Commander";
		mon.hitPoints = 6;
		mon.attack = 4;
		// No Effects	
		mon.onMonsterAction += (m) => {
			int x = UnityEngine.Random.Range(0,2);
			switch(x) {
				case 0: {
					m.DoMonsterSpeech ("Orc smash weird-looking human...but not this turn.");
					GameManager.instance.DamagePlayer(m.attack, m);
					break;
				} case 1: {
					m.DoMonsterSpeech ("ORC SMASH!");
					GameManager.instance.DamagePlayer(m.attack, m);
					break;
				}
			}
		};
		GameManager.instance.monsterDatabase.Add(mon.title, mon);
		
		
		// Skeleton
		mon = Instantiate(monsterCardPrefab).GetComponent<Monster>();
		mon.transform.SetParent(this.transform);
		mon.gameObject.SetActive(false);
		mon.title = "Skeleton";
		mon.hitPoints = 2;
		mon.attack = 1;
		// The Skeleton is the only template marked undead and the only one spawned by another
		// monster.
		mon.undead = true;
		mon.onMonsterAction += (m) => {
			GameManager.instance.DamagePlayer(m.attack, m);
		};
		GameManager.instance.monsterDatabase.Add(mon.title, mon);
		
		
		// Necromancer
		mon = Instantiate(monsterCardPrefab).GetComponent<Monster>();
		mon.transform.SetParent(this.transform);
		mon.gameObject.SetActive(false);
		mon.title = "Necromancer";
		mon.hitPoints = 5;
		mon.attack = 2;
		// The Necromancer is the only template that sets type, here to Ranged.
		mon.type = MonsterType.Ranged;
		mon.onMonsterAction += (m) => {
			// For example, in Necro-Orkancy, if AllMonsters reports the Orc and the Necromancer,
			// the count is 2. It summons a Skeleton, reaching 3, and from then on it attacks.
			if(GameManager.instance.AllMonsters().Count < 3) {
				GameManager.instance.SpawnMonster("Skeleton");
			} else {
				GameManager.instance.DamagePlayer(m.attack, m);
			}
		};
		GameManager.instance.monsterDatabase.Add(mon.title, mon);
	}

	void CreateEncounters() {
		GameObject newGO;
		// Needs a scene object named exactly "Travel Card Container" that carries a TravelDeck.
		TravelDeck d = GameObject.Find("Travel Card Container").GetComponent<TravelDeck>();
		
		// Orc Party
		newGO = Instantiate(travelCardPrefab);
		TravelCard t = newGO.GetComponent<TravelCard>();
		t.title = "Orc Party";
		t.description = "You kick open the door and see three orcs drinking tea. They are upset at the interruption.";
		// Runs when the card is drawn and spawns three Orcs by their database title.
		t.onCardDrawn = () => {
			GameManager.instance.SpawnMonster("Orc");
			GameManager.instance.SpawnMonster("Orc");
			GameManager.instance.SpawnMonster("Orc");
		};
		t.onEncounterComplete = () => {
			// The last argument is 0 here and in every encounter except Orc Boss Fight, which
			// passes 0,4,2,1.
			GameManager.instance.DoLootCard(10,2,1,0);
		};
		d.AddEncounterToDatabase(t);
		
		// Orc Patrol
		newGO = Instantiate(travelCardPrefab);
		t = newGO.GetComponent<TravelCard>();
		t.title = "Orc Patrol";
		t.description = "The fact that they don't seem surprised to see you makes you a little nervous.";
		t.onCardDrawn = () => {
			GameManager.instance.SpawnMonster("Orc");
			GameManager.instance.SpawnMonster("Orc Shaman");
			GameManager.instance.SpawnMonster("Orc");
		};
		t.onEncounterComplete = () => {
			GameManager.instance.DoLootCard(6,3,2,0);
		};
		d.AddEncounterToDatabase(t);

		// Final Encounter
		newGO = Instantiate(travelCardPrefab);
		t = newGO.GetComponent<TravelCard>();
		t.title = "Orc Boss Fight";
		t.description = "You're pretty sure this is how you get the good loot.";
		t.onCardDrawn = () => {
			GameManager.instance.SpawnMonster("Orc");
			GameManager.instance.SpawnMonster("Orc Commander");
			GameManager.instance.SpawnMonster("Orc Shaman");
		};
		t.onEncounterComplete = () => {
			GameManager.instance.DoLootCard(0,4,2,1);
		};
		d.AddEncounterToDatabase(t);
		
		// Necro-Orkancy
		newGO = Instantiate(travelCardPrefab);
		t = newGO.GetComponent<TravelCard>();
		t.title = "Necro-Orkancy";
		t.description = "And I thought LIVING orcs smelled bad!";
		t.onCardDrawn = () => {
			GameManager.instance.SpawnMonster("Orc");
			GameManager.instance.SpawnMonster("Necromancer");
		};
		t.onEncounterComplete = () => {
			GameManager.instance.DoLootCard(6,3,2,0);
		};
		d.AddEncounterToDatabase(t);
		
		// ORC SMASH
		newGO = Instantiate(travelCardPrefab);
		t = newGO.GetComponent<TravelCard>();
		t.title = "ORC SMASH";
		// ORC SMASH and Necromancy x3 are the only encounters with an empty description.
		t.description = string.Empty;
		t.onCardDrawn = () => {
			GameManager.instance.SpawnMonster("Orc Commander");
			GameManager.instance.SpawnMonster("Orc Commander");
			GameManager.instance.SpawnMonster("Orc Commander");
		};
		t.onEncounterComplete = () => {
			GameManager.instance.DoLootCard(6,3,2,0);
		};
		d.AddEncounterToDatabase(t);
		
		// Three undead!
		newGO = Instantiate(travelCardPrefab);
		t = newGO.GetComponent<TravelCard>();
		t.title = "Necromancy x3";
		t.description = string.Empty;
		t.onCardDrawn = () => {
			GameManager.instance.SpawnMonster("Necromancer");
			GameManager.instance.SpawnMonster("Necromancer");
			GameManager.instance.SpawnMonster("Necromancer");
		};
		t.onEncounterComplete = () => {
			GameManager.instance.DoLootCard(6,3,2,0);
		};
		d.AddEncounterToDatabase(t);
		
		// Runs last because AddEncounterToDeck looks up encounters by title, and all six are
		// registered by this point.
		CreateAdventureDeck();
	}
	
	/// <summary>
	/// Adds 100 encounters. The first 16 use only Orc Party, Orc Patrol and Necro-Orkancy. The
	/// other 84 use Boss Fight, Patrol, ORC SMASH and Necromancy x3, mostly as a repeated six-card
	/// block.
	/// </summary>
	void CreateAdventureDeck() {
		TravelDeck d = GameObject.Find("Travel Card Container").GetComponent<TravelDeck>();
		d.AddEncounterToDeck("Orc Party");
		d.AddEncounterToDeck("Orc Party");
		d.AddEncounterToDeck("Orc Party");
		d.AddEncounterToDeck("Orc Party");
		d.AddEncounterToDeck("Orc Party");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Necro-Orkancy");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Party");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Necro-Orkancy");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Party");
		d.AddEncounterToDeck("Orc Patrol");
		// The harder encounters start here, beginning with three Orc Boss Fights in a row.
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		// The six-card block begins here: Boss Fight, Patrol, Boss Fight, ORC SMASH, Necromancy
		// x3, ORC SMASH. It repeats thirteen times up to the end.
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
		
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("Orc Patrol");
		d.AddEncounterToDeck("Orc Boss Fight");
		d.AddEncounterToDeck("ORC SMASH");
		d.AddEncounterToDeck("Necromancy x3");
		d.AddEncounterToDeck("ORC SMASH");
	}
}
