// Stands in for the Unity scene, which isn't in the project: builds in code the objects that
// the scripts look up or are handed, and wires their inspector fields. There is no art.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class Scene {

	public static void Load() {
		// Clears the engine's roots, so objects from an earlier load are no longer found or
		// updated; the tests load once per test and sometimes again within one.
		Engine.Reset();

		// What the screen shows; activated last, as at a scene load.
		GameObject canvas = Root("Canvas");
		GameObject travelDeck = Add("Travel Card Container", canvas);
		GameObject picker = Add("Encounter Picker", canvas);
		// Inactive until shown, so GameObject.Find gives null for it and the pick command refuses.
		picker.SetActive(false);
		TravelDeck td = travelDeck.AddComponent<TravelDeck>();
		td.travelCardPicker = picker;
		// The pick command reads the picker's first child, so this container must stay first.
		td.travelCardPickerContainer = Add("Cards", picker);
		Add("Travel Card Discard", canvas);
		Add("In-Play Encounter", canvas);
		Add("Player Hand", canvas);
		Add("Player Deck", canvas).AddComponent<Deck>();
		Add("Player Discard", canvas).AddComponent<Deck>();
		// The stat block is also where the tests look for the player's floating damage text.
		Add("Endurance Text", Add("Player Stat Block", canvas)).AddComponent<Text>();
		GameObject monsters = Add("Monsters", canvas);
		GameObject combatPanel = Add("Combat Mode Panel", canvas);
		GameObject travelPanel = Add("Travel Mode Panel", canvas);
		// The Animator here has no controller and never reports a state.
		travelPanel.AddComponent<Animator>();

		GameObject loot = Add("Loot Window", canvas);
		// Both windows start hidden, and the accept, decline, select and close commands do nothing
		// while theirs is inactive.
		loot.SetActive(false);
		Add("Title", loot).AddComponent<Text>();
		Add("CardPlaceholder", loot);
		// The tests read the accept button's words at the path Button_Accept/Text.
		Add("Text", Add("Button_Accept", loot)).AddComponent<Text>();

		GameObject selection = Add("Card Selection Window", canvas);
		selection.SetActive(false);
		selection.AddComponent<CardSelectionDialog>();
		GameObject grid = Add("Grid", selection);
		GridLayoutGroup glg = grid.AddComponent<GridLayoutGroup>();
		glg.cellSize = new Vector2(100, 150);
		glg.spacing = new Vector2(10, 10);
		grid.AddComponent<ResizeGrid>();
		// A width of 560 leaves room for five 100-wide cells with 10 between them (5 × 100 + 4 ×
		// 10 = 540), but not six (650).
		grid.GetComponent<RectTransform>().sizeDelta = new Vector2(560, 0);

		// Prefabs, under an inactive root so that they never update.
		GameObject prefabs = Root("Prefabs");
		// The prefabs themselves are active, so each copy made by Instantiate starts active and
		// gets OnEnable, while the inactive root keeps the originals out of Find and the frame
		// loop.
		GameObject travelCard = Add("Travel Card", prefabs);
		travelCard.AddComponent<TravelCard>();
		travelCard.AddComponent<Button>();
		Add("Title", travelCard).AddComponent<Text>();
		Add("Description", travelCard).AddComponent<Text>();

		GameObject monsterCard = Add("Monster Card", prefabs);
		monsterCard.AddComponent<Monster>();
		monsterCard.AddComponent<Animator>();
		GameObject graphics = Add("Graphics", monsterCard);
		Add("Title", graphics).AddComponent<Text>();
		Add("Description", graphics).AddComponent<Text>();
		Add("hitPoints", Add("Health BG", graphics)).AddComponent<Text>();
		Add("attack", Add("Attack Power", graphics)).AddComponent<Text>();
		ConditionBox conditions = Add("Conditions", monsterCard).AddComponent<ConditionBox>();
		conditions.prefabStunned = Condition("Stunned", prefabs);
		conditions.prefabPoisoned = Condition("Poisoned", prefabs);
		// The condition icons are prefabs too, so their copies get names such as Stunned(Clone).
		conditions.prefabStoned = Condition("Stoned", prefabs);

		GameObject playerCard = Add("Player Card", prefabs);
		playerCard.AddComponent<Card>();
		playerCard.AddComponent<Image>();
		playerCard.AddComponent<Button>();
		Add("Title", playerCard).AddComponent<Text>();
		Add("Description", playerCard).AddComponent<Text>();

		GameObject floatingText = Add("Floating Text", prefabs);
		floatingText.AddComponent<Text>();
		// The tests find this text by its clone name under whatever it is shown over, and watch
		// its CanvasGroup alpha.
		floatingText.AddComponent<FloatingText>();
		floatingText.AddComponent<CanvasGroup>();

		// Outside the canvas.
		GameObject gameManager = Root("GameManager");
		GameManager gm = gameManager.AddComponent<GameManager>();
		gm.monsterContainer = monsters;
		gm.combatModePanel = combatPanel;
		gm.travelModePanel = travelPanel;
		gm.floatingDamageTextPrefab = floatingText;
		gm.windowLoot = loot;
		gm.windowCardSelection = selection;

		GameObject initializer = Root("GameInitializer");
		GameInitializer gi = initializer.AddComponent<GameInitializer>();
		gi.travelCardPrefab = travelCard;
		gi.monsterCardPrefab = monsterCard;
		gi.cardPrefab = playerCard;

		GameObject utilities = Root("Utilities");
		Utilities u = utilities.AddComponent<Utilities>();
		u.colorCommon = new Color(1, 1, 1);
		u.colorRare = new Color(0.3f, 0.5f, 1);
		u.colorEpic = new Color(0.6f, 0.2f, 0.8f);
		u.colorLegendary = new Color(1, 0.6f, 0);
		u.colorWound = new Color(0.6f, 0, 0);

		GameObject eventSystem = Root("EventSystem");
		// EventSystem.current is set by its OnEnable, so it stays unset until this root is
		// activated at the end.
		eventSystem.AddComponent<EventSystem>();

		// Activating each root runs OnEnable for its scripts, in this order; the Prefabs root is
		// never activated.
		canvas.SetActive(true);
		gameManager.SetActive(true);
		initializer.SetActive(true);
		utilities.SetActive(true);
		eventSystem.SetActive(true);
	}

	// An inactive root, so that no OnEnable runs before its fields are wired.
	static GameObject Root(string name) {
		GameObject g = new GameObject(name);
		g.SetActive(false);
		return g;
	}

	/// <summary>
	/// A new child is active, but under an inactive root nothing in it runs OnEnable until the root
	/// is activated, and AddComponent skips OnEnable there as well.
	/// </summary>
	static GameObject Add(string name, GameObject parent) {
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent.transform);
		return g;
	}

	// A condition icon with its "Duration" text.
	static GameObject Condition(string name, GameObject parent) {
		GameObject g = Add(name, parent);
		Add("Duration", g).AddComponent<Text>();
		return g;
	}
}
