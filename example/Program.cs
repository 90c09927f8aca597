// Stands in for the Unity host: loads the scene, runs the frame loop, and turns typed commands
// into the clicks that the scene's buttons would make.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	const string Commands = "Commands: draw, pick N, play N, end, accept, decline, select N, close, quit";

	public static void Main() {
		Scene.Load();
		Engine.RunFrame();
		PrintScreen();

		string line;
		while((line = Console.ReadLine()) != null && line.Trim() != "quit") {
			if(!Command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))) {
				Console.WriteLine(Commands);
				continue;
			}
			// Half a second.
			for(int i = 0; i < 30; i++) {
				Engine.RunFrame();
			}
			PrintScreen();
		}
	}

	// The click a command stands for; false when no button of the scene makes it.
	static bool Command(string[] words) {
		if(words.Length == 0) return false;
		GameManager gm = GameManager.instance;
		Transform t = null;
		if(words.Length == 2) {
			if(!int.TryParse(words[1], out int n)) return false;
			switch(words[0]) {
			case "pick":
				GameObject picker = GameObject.Find("Encounter Picker");
				t = picker == null ? null : Nth(picker.transform.GetChild(0), n);
				if(t == null || t.GetComponent<Button>() == null) return false;
				t.GetComponent<TravelCard>().Clicked();
				return true;
			case "play":
				t = Nth(Utilities.PlayerHand().transform, n);
				if(t == null) return false;
				t.GetComponent<Card>().Clicked();
				return true;
			case "select":
				if(!gm.windowCardSelection.activeSelf) return false;
				t = Nth(gm.windowCardSelection.transform.GetComponentInChildren<GridLayoutGroup>().transform, n);
				if(t == null) return false;
				Engine.Click(t.gameObject);
				return true;
			}
			return false;
		}
		if(words.Length != 1) return false;
		switch(words[0]) {
		case "draw":
			GameObject.Find("Travel Card Container").GetComponent<TravelDeck>().DrawTravelCard();
			return true;
		case "end":
			gm.EndPlayerTurn();
			return true;
		case "accept":
		case "decline":
			if(!gm.windowLoot.activeSelf) return false;
			if(words[0] == "accept") gm.AcceptLoot();
			else gm.DeclineLoot();
			return true;
		case "close":
			if(!gm.windowCardSelection.activeSelf) return false;
			gm.windowCardSelection.GetComponent<CardSelectionDialog>().CloseWindow();
			return true;
		}
		return false;
	}

	// The Nth child, counted from 1.
	static Transform Nth(Transform parent, int n) {
		return n >= 1 && n <= parent.childCount ? parent.GetChild(n - 1) : null;
	}

	// Every active Text under the canvas, as its path and its text.
	static void PrintScreen() {
		Console.WriteLine("----");
		Transform canvas = GameObject.Find("Canvas").transform;
		for(int i = 0; i < canvas.childCount; i++) {
			Print(canvas.GetChild(i), "");
		}
	}

	static void Print(Transform t, string path) {
		if(!t.gameObject.activeSelf) return;
		path += t.gameObject.name;
		Text text = t.GetComponent<Text>();
		if(text != null) Console.WriteLine(path + ": " + text.text);
		for(int i = 0; i < t.childCount; i++) {
			Print(t.GetChild(i), path + "/");
		}
	}
}
