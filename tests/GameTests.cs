using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test loads the example's scene and drives it as the example does.
public class GameTests {
	/// <summary>
	/// Read on each use, since every load adds a new GameManager to the scene.
	/// </summary>
	GameManager gm { get { return GameManager.instance; } }
	/// <summary>
	/// Found by name on each use, so it follows a reload; it can only be found while the canvas is
	/// active.
	/// </summary>
	TravelDeck travel { get { return GameObject.Find("Travel Card Container").GetComponent<TravelDeck>(); } }

	public GameTests() {
		Load();
	}

	static void Load() {
		Scene.Load();
		Engine.RunFrame();
	}

	static void Frames(int n) {
		// Time.deltaTime is fixed at 1/60 s, so 60 frames make one second of game time.
		for(int i = 0; i < n; i++) Engine.RunFrame();
	}

	static Transform Find(string name) {
		return GameObject.Find(name).transform;
	}

	static List<Card> Cards(string pile) {
		Transform t = Find(pile);
		return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponent<Card>()).ToList();
	}

	// Draws travel cards and picks the first shown.
	void Pick(int draws = 1) {
		for(int i = 0; i < draws; i++) travel.DrawTravelCard();
		Frames(1);
		// The frame after the draw lets the shown cards run Start; the first one is picked, and
		// the next frame starts what the pick spawned.
		travel.travelCardPickerContainer.transform.GetChild(0).GetComponent<TravelCard>().Clicked();
		Frames(1);
	}

	List<Monster> Spawn(params string[] names) {
		foreach(string n in names) gm.SpawnMonster(n);
		Frames(1);
		return gm.AllMonsters();
	}

	void EndTurn() {
		gm.EndPlayerTurn();
		// Thirty frames, half a second, the same wait the example uses after each command.
		Frames(30);
	}

	void PlayFirst() {
		Cards("Player Hand")[0].Clicked();
	}

	Card ToHand(string title) {
		// The card goes through the discard, where Deck.AddCard deactivates it, so it has to be
		// moved to the hand and activated again here.
		gm.AddCardToDiscard(title);
		Card c = Cards("Player Discard").Last();
		c.transform.SetParent(Find("Player Hand"));
		c.gameObject.SetActive(true);
		return c;
	}

	[Fact]
	public void SceneStartFillsTheDatabasesAndDecks() {
		Assert.Equal(5, gm.monsterDatabase.Count);
		Assert.Equal(6, travel.encounterDatabase.Count);
		Transform deck = travel.transform;
		Assert.Equal(100, deck.childCount);
		Assert.Equal("Orc Party", deck.GetChild(0).GetComponent<TravelCard>().title);
		Assert.Equal("Necro-Orkancy", deck.GetChild(6).GetComponent<TravelCard>().title);
		Assert.Equal("ORC SMASH", deck.GetChild(99).GetComponent<TravelCard>().title);
		string[] byRarity = { "Wound", "Punch", "Bandage", "Sweeping Kick", "Scalpel", "Bat Wings" };
		for(int r = 0; r < byRarity.Length; r++) {
			// Rarity values are cast from 0 up, so each of the first six holds one card, with
			// Wound first.
			Assert.Equal(byRarity[r], gm.cardsByRarity[(Rarity)r].Single().title);
		}
		Assert.Equal(Enumerable.Repeat("Punch", 10), Cards("Player Deck").Select(c => c.title));
		Assert.Equal("Endurance: 10 / 10", Find("Endurance Text").GetComponent<Text>().text);
	}

	[Fact]
	public void DrawShowsTwoTravelCards() {
		travel.DrawTravelCard();
		Frames(1);
		Transform shown = travel.travelCardPickerContainer.transform;
		Assert.True(travel.travelCardPicker.activeSelf);
		Assert.Equal(2, shown.childCount);
		// Two cards leave the 100-card deck for the picker: 100 − 2 = 98.
		Assert.Equal(98, travel.transform.childCount);
		Assert.Equal("Orc Party", shown.GetChild(1).Find("Title").GetComponent<Text>().text);
		Assert.StartsWith("You kick open the door", shown.GetChild(1).Find("Description").GetComponent<Text>().text);

		// An empty travel deck moves nothing.
		Load();
		while(travel.transform.childCount > 0) travel.transform.GetChild(0).SetParent(null);
		travel.DrawTravelCard();
		Assert.False(travel.travelCardPicker.activeSelf);
		Assert.Equal(0, travel.travelCardPickerContainer.transform.childCount);
	}

	[Fact]
	public void PickStartsTheEncounterAndDiscardsTheOthers() {
		// Set low to show that starting the encounter brings endurance back to 10.
		gm.endurance = 3;
		Pick();
		Assert.Equal(new[] { "Orc", "Orc", "Orc" }, gm.AllMonsters().Select(m => m.title));
		Assert.Equal(5, Find("Player Hand").childCount);
		Assert.Equal(10, gm.endurance);
		Assert.Equal(1, Find("In-Play Encounter").childCount);
		Transform discard = Find("Travel Card Discard");
		Assert.Equal(1, discard.childCount);
		Assert.Null(discard.GetChild(0).GetComponent<Button>());

		// With four shown, all three others are discarded.
		Load();
		// Two draws show four cards; picking one sends the other three to the discard, and none of
		// them still holds a Button.
		Pick(2);
		discard = Find("Travel Card Discard");
		Assert.Equal(3, discard.childCount);
		Assert.Equal(0, travel.travelCardPickerContainer.transform.childCount);
		Assert.Null(discard.GetComponentInChildren<Button>());
	}

	[Fact]
	public void PlayingACardPaysAndActs() {
		Pick();
		PlayFirst();
		// Punch costs 1 here: 10 − 1 = 9, and the card moves from the hand (5 to 4) to the
		// discard.
		Assert.Equal(9, gm.endurance);
		Assert.Equal(4, gm.AllMonsters().Sum(m => m.hitPoints));
		Assert.Equal(4, Find("Player Hand").childCount);
		Assert.Equal("Punch", Cards("Player Discard").Single().title);

		// Nothing while a window is open, nor for a Wound.
		gm.isModal = true;
		// Neither play changes anything: the hand is the 4 left plus the Wound, 5.
		PlayFirst();
		gm.isModal = false;
		ToHand("Wound").Clicked();
		Assert.Equal(9, gm.endurance);
		Assert.Equal(5, Find("Player Hand").childCount);

		// A free cast pays the cost.
		gm.freeCasts = 1;
		// The free cast is used up in place of endurance, so endurance stays at 9 while the
		// monsters' total falls from 4 to 2.
		PlayFirst();
		Assert.Equal(9, gm.endurance);
		Assert.Equal(0, gm.freeCasts);
		Assert.Equal(2, gm.AllMonsters().Sum(m => m.hitPoints));

		// Healing stops at the maximum.
		ToHand("Bandage").Clicked();
		Assert.Equal(10, gm.endurance);
	}

	[Fact]
	public void MonstersActOnTheirTurn() {
		Pick();
		PlayFirst();
		int turnStarts = 0;
		// Counts how often the start of the next player turn reaches a card in the hand.
		Cards("Player Hand")[0].onTurnStart = c => turnStarts++;
		EndTurn();
		Assert.Equal(5, gm.endurance);
		foreach(Monster m in gm.AllMonsters()) {
			Assert.Contains("SMASH", m.transform.Find("Floating Text(Clone)").GetComponent<Text>().text.ToUpper());
		}
		Assert.Equal(1, turnStarts);
		Assert.Equal(5, Find("Player Hand").childCount);

		// The Shaman heals everyone instead of attacking once its cooldown is done.
		Load();
		List<Monster> ms = Spawn("Orc", "Orc Shaman");
		// Each monster takes 1 damage first so the Shaman's healing shows, and its cooldown is
		// zeroed so it heals on this turn.
		ms.ForEach(m => m.DamageMonster(1, true));
		ms[1].cooldown[0] = 0;
		EndTurn();
		Assert.Equal(8, gm.endurance);
		Assert.Equal(new[] { 2, 4 }, ms.Select(m => m.hitPoints));

		// The Necromancer summons while fewer than three monsters stand.
		Load();
		Spawn("Necromancer");
		EndTurn();
		EndTurn();
		EndTurn();
		// Three turns give two Skeletons; the third turn summons none, since three monsters
		// already stand.
		Assert.Equal(new[] { "Necromancer", "Skeleton", "Skeleton" }, gm.AllMonsters().Select(m => m.title));

		// A stunned monster doesn't act; poison ticks first, and undead take none.
		Load();
		ms = Spawn("Orc", "Skeleton", "Orc");
		ms[0].ApplyCondition(Condition.Stunned, 1);
		ms[1].AddPoisonStack(new PoisonStack(2, 1));
		ms[2].AddPoisonStack(new PoisonStack(2, 1));
		EndTurn();
		Assert.Equal(9, gm.endurance);
		Assert.Equal(new[] { "Orc", "Skeleton" }, gm.AllMonsters().Select(m => m.title));
		Assert.Equal(2, ms[1].hitPoints);

		// An Orc with no Animator acts, and one killed by thorns on its turn doesn't skip the next.
		Load();
		// Destroy takes effect at the end of a frame, so one frame runs before spawning, and the
		// Orcs are then cloned without an Animator.
		UnityEngine.Object.Destroy(gm.monsterDatabase["Orc"].GetComponent<Animator>());
		Frames(1);
		ms = Spawn("Orc", "Orc");
		ms[1].hitPoints = 4;
		gm.AddThorns(new Thorns(2, 1));
		EndTurn();
		Assert.Equal(6, gm.endurance);
		Assert.Equal(new[] { ms[1] }, gm.AllMonsters());
	}

	[Fact]
	public void DamageToThePlayerFollowsItsRules() {
		List<Monster> ms = Spawn("Orc", "Necromancer");
		Monster orc = ms[0], necromancer = ms[1];
		gm.DamagePlayer(3, orc);
		Assert.Equal(7, gm.endurance);
		// The hit shows as floating text over the player's stat block.
		Assert.Equal("3", Find("Player Stat Block").Find("Floating Text(Clone)").GetComponent<Text>().text);

		// Flying stops melee, not ranged.
		gm.flying = 1;
		gm.DamagePlayer(3, orc);
		gm.DamagePlayer(1, necromancer);
		// Only the Necromancer's hit of 1 lands while flying: 7 − 1 = 6.
		Assert.Equal(6, gm.endurance);

		// Thorns hit back even when a block then cancels the hit.
		Thorns thorns = new Thorns(2, 1);
		gm.AddThorns(thorns);
		gm.blockHits = 1;
		gm.DamagePlayer(3, necromancer);
		Assert.Equal(6, gm.endurance);
		// The Necromancer still takes the thorns' damage, though the block leaves endurance at 6.
		Assert.Equal(3, necromancer.hitPoints);
		thorns.duration = 0;

		// Hand cards change the hit; reductions never lower it below 1.
		Cards("Player Hand")[0].onPlayerDamaged = (c, m, amt) => amt + 4;
		// The hand card adds 4, so a hit of 1 becomes 5: 6 − 5 = 1.
		gm.DamagePlayer(1, necromancer);
		Assert.Equal(1, gm.endurance);
		gm.endurance = 6;
		gm.AddDamageReduction(new DamageReduction(3, 1));
		gm.AddDamageReduction(new DamageReduction(3, 1));
		// Two reductions of 3 would take the hit of 5 to −1, but it stays at 1: 6 − 1 = 5.
		gm.DamagePlayer(1, necromancer);
		Assert.Equal(5, gm.endurance);

		// Each wrap through zero adds one Wound.
		gm.endurance = 3;
		// 3 − 15 = −12; with a maximum of 10 that wraps twice, to −2 and then to 8, and each wrap
		// adds one Wound.
		gm.LoseEndurance(15);
		Assert.Equal(8, gm.endurance);
		Assert.Equal(new[] { "Wound", "Wound" }, Cards("Player Discard").Select(c => c.title));
	}

	[Fact]
	public void WinningAFightOffersLoot() {
		Pick();
		for(int i = 0; i < 3; i++) PlayFirst();
		// Three Punches cost 3, yet once the fight is won the hand is empty and endurance is back
		// at 10.
		Frames(30);
		Assert.Equal(0, Find("Player Hand").childCount);
		Assert.Equal(10, gm.endurance);
		Transform placeholder = gm.windowLoot.transform.Find("CardPlaceholder");
		Card loot = placeholder.GetComponentInChildren<Card>();
		Assert.Equal(1, placeholder.childCount);
		// The accept button's words depend on the loot card's type.
		Assert.Equal(loot.typeDescription == "Tool" ? "Pick it up!" : "I'll use that!", Shown("Button_Accept/Text"));
		gm.AcceptLoot();
		Assert.False(gm.windowLoot.activeSelf);
		Assert.Contains(loot, Cards("Player Discard"));

		// Each type has its words; declining adds 2 to the maximum endurance.
		var types = new[] {
			("Bandage", "You found some old medical supplies...", "Pick it up!"),
			("Sweeping Kick", "You learned a new trick!", "I'll use that!"),
			("Bat Wings", "You found a body part that's in good shape...", "Stitch it on!") };
		foreach(var (card, title, button) in types) {
			// Each loot card is a fresh copy, since declining it empties the placeholder once a
			// frame has run.
			gm.ShowLootWindow(UnityEngine.Object.Instantiate(gm.allCards[card].gameObject).GetComponent<Card>());
			Assert.Equal(title, Shown("Title"));
			Assert.Equal(button, Shown("Button_Accept/Text"));
			gm.DeclineLoot();
			Frames(1);
		}
		// Three declines at 2 each: 10 + 3 × 2 = 16.
		Assert.Equal(16, gm.maxEndurance);
		Assert.Equal(0, placeholder.childCount);
	}

	string Shown(string path) {
		return gm.windowLoot.transform.Find(path).GetComponent<Text>().text;
	}

	[Fact]
	public void ScalpelCutsOutAWound() {
		Pick();
		gm.AddCardToDeck("Wound");
		gm.AddCardToDiscard("Wound");
		ToHand("Wound");
		// This gives three Wounds, one each in the deck, the discard and the hand; the played
		// Scalpel leaves a hand of 6 and a discard of 2.
		ToHand("Scalpel").Clicked();
		Transform grid = gm.windowCardSelection.transform.GetComponentInChildren<GridLayoutGroup>().transform;
		Assert.Equal(3, grid.childCount);
		Assert.All(Enumerable.Range(0, 3), i => Assert.Equal("Wound", grid.GetChild(i).GetComponent<Card>().title));
		// The click is seen by the next frame; cutting the hand's Wound leaves 5, 6 and 2 cards.
		Engine.Click(grid.GetChild(0).gameObject);
		Frames(1);
		Assert.False(gm.isModal);
		string[] piles = { "Player Hand", "Player Deck", "Player Discard" };
		Assert.Equal(new[] { 5, 6, 2 }, piles.Select(p => Cards(p).Count));
		Assert.Equal(2, piles.Sum(p => Cards(p).Count(c => c.title == "Wound")));

		// Closing returns every card; a second window doesn't open while one is shown.
		gm.ShowCardSelectionWindow(c => {}, true, true, true);
		gm.ShowCardSelectionWindow(c => {}, true, true, true);
		// The second call is ignored, so the grid shows all 13 cards once: 5 + 6 + 2.
		Assert.Equal(13, grid.childCount);
		gm.windowCardSelection.GetComponent<CardSelectionDialog>().CloseWindow();
		Assert.Equal(new[] { 5, 6, 2 }, piles.Select(p => Cards(p).Count));
		Assert.False(gm.windowCardSelection.activeSelf);

		// A card the callback moves stays where it put it.
		gm.ShowCardSelectionWindow(c => Utilities.PlayerDiscard().GetComponent<Deck>().AddCard(c), true, false, false);
		Engine.Click(grid.GetChild(0).gameObject);
		Frames(1);
		// The callback sends the chosen card from the hand to the discard: the hand goes from 5 to
		// 4 and the discard from 2 to 3.
		Assert.Equal(new[] { 4, 6, 3 }, piles.Select(p => Cards(p).Count));
	}

	[Fact]
	public void DeckDrawsAndTakesBackTheDiscard() {
		// Ten draws empty the 10-card deck; the eleventh finds both the deck and the discard empty
		// and adds nothing.
		for(int i = 0; i < 10; i++) gm.DrawCard(true);
		gm.DrawCard();
		Assert.Equal(10, Find("Player Hand").childCount);
		gm.DiscardHand();
		gm.AddCardToDiscard("Wound");
		// A fixed seed makes the reshuffle repeatable.
		Random.InitState(1);
		gm.DrawCard();
		Assert.Single(Cards("Player Hand"));
		Assert.Empty(Cards("Player Discard"));
		// The ten Punches and the Wound come back from the discard and are shuffled, and one is
		// drawn.
		Assert.NotEqual("Wound", Cards("Player Deck").Last().title);
	}

	[Fact]
	public void ScreenPartsShowTheState() {
		Monster orc = Spawn("Orc")[0];
		orc.ApplyCondition(Condition.Stunned, 2);
		orc.ApplyCondition(Condition.Stoned, 0);
		orc.AddPoisonStack(new PoisonStack(1, 3));
		orc.AddPoisonStack(new PoisonStack(1, 1));
		ConditionBox box = orc.GetComponentInChildren<ConditionBox>();
		box.UpdateMonsterConditions();
		// A second pass must not add icons: there are still three.
		box.UpdateMonsterConditions();
		Assert.Equal(new[] { "2", "3", "1" },
			Enumerable.Range(0, box.transform.childCount).Select(i => box.transform.GetChild(i).Find("Duration").GetComponent<Text>().text));
		Assert.Equal("Stunned(Clone)", box.transform.GetChild(0).gameObject.name);

		// Floating text fades in its last second and is gone after 1.5 s.
		gm.DamagePlayer(1, orc);
		Transform stats = Find("Player Stat Block");
		CanvasGroup fade = stats.Find("Floating Text(Clone)").GetComponent<CanvasGroup>();
		Frames(60);
		// 60 frames are 1 s of the 1.5 s, so the fade over the last second is half done.
		Assert.Equal(0.5f, fade.alpha, 0.01f);
		Frames(31);
		// 91 frames take it past 1.5 s.
		Assert.Null(stats.Find("Floating Text(Clone)"));

		// The grid's rows are rounded up: 7 cards in 5 columns take 2 rows.
		gm.windowCardSelection.SetActive(true);
		Transform grid = gm.windowCardSelection.transform.GetComponentInChildren<GridLayoutGroup>().transform;
		for(int i = 0; i < 7; i++) new GameObject("Cell").transform.SetParent(grid);
		Frames(1);
		// Rows of 150 with 10 spacing: 2 × 160 = 320.
		Assert.Equal(320, grid.GetComponent<RectTransform>().sizeDelta.y);
		// Narrower than one cell: one column.
		grid.GetComponent<RectTransform>().sizeDelta = new Vector2(50, 0);
		Frames(1);
		// A single column for 7 cells: 7 × 160 = 1120.
		Assert.Equal(1120, grid.GetComponent<RectTransform>().sizeDelta.y);

		Utilities u = UnityEngine.Object.FindObjectOfType<Utilities>();
		// Rarity has seven values, read here in declaration order.
		Assert.Equal(new[] { u.colorWound, u.colorCommon, u.colorCommon, u.colorRare, u.colorEpic, u.colorLegendary, u.colorCommon },
			System.Enum.GetValues<Rarity>().Select(Utilities.ColorForRarity));
	}

	[Fact]
	public void MonsterRules() {
		List<Monster> ms = Spawn("Orc Shaman", "Orc");
		Monster shaman = ms[0];
		Assert.Equal(2, ms[1].DamageMonster(5, true));
		// The Orc is gone after the 5-point hit, leaving only the Shaman.
		Assert.Equal(new[] { shaman }, gm.AllMonsters());
		shaman.DamageMonster(3, true);

		// Stoned: no damage, no healing; a condition is never shortened.
		shaman.ApplyCondition(Condition.Stoned, 2);
		shaman.ApplyCondition(Condition.Stoned, 1);
		// The shorter second application keeps the 2.
		Assert.Equal(2, shaman.conditionTimers[Condition.Stoned]);
		Assert.Equal(0, shaman.DamageMonster(1, true));
		shaman.HealMonster(1);
		Assert.Equal(1, shaman.hitPoints);

		// Healing stops at the starting hit points.
		shaman.conditionTimers[Condition.Stoned] = 0;
		shaman.HealMonster(5);
		Assert.Equal(4, shaman.hitPoints);
	}
}
