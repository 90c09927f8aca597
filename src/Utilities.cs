/*
 * Static lookups shared by other scripts. Rarity colors come from one Utilities component in the
 * scene, found on first use and then cached; the hand, deck and discard objects are found by name
 * on every call.
 */
using UnityEngine;


public class Utilities : MonoBehaviour {

	
	private static Utilities instance = null;


	public Color colorCommon;
	public Color colorRare;
	public Color colorEpic;
	public Color colorLegendary;
	public Color colorWound;

	/// <summary>
	/// Common, Starter and Spawned have no case of their own and return colorCommon.
	/// </summary>
	public static Color ColorForRarity(Rarity r) {
		if(instance == null) instance = FindObjectOfType<Utilities>();

		switch (r) {
		case Rarity.Rare: return instance.colorRare;
		case Rarity.Epic: return instance.colorEpic;
		case Rarity.Legendary: return instance.colorLegendary;
		case Rarity.Wound: return instance.colorWound;
		}
		return instance.colorCommon;
	}




	public static GameObject PlayerHand() {
		return GameObject.Find("Player Hand");
	}

	public static GameObject PlayerDeck() {
		return GameObject.Find("Player Deck");
	}

	public static GameObject PlayerDiscard() {
		return GameObject.Find("Player Discard");
	}

}
