using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A game opened from the game list as a player would, and its table read or arranged by the
/// cards' texts (AH, 10S; a leading - for a card face down).
/// </summary>
public static class Table {
	public static void Open(string game) {
		Player.Do("wait 5", "tap Play", "wait 1", "tap " + game, "wait 5");
	}

	public static SpawnScriptForth Spawn { get { return Player.Find<SpawnScriptForth>("root"); } }

	public static DeckScript Pile(string name) { return Player.Find<DeckScript>(name); }

	public static string Cards(string pile) {
		return string.Join(" ", Pile(pile).cards.Select(Program.CardText));
	}

	static int Index(string card) {
		string v = card.Substring(0, card.Length - 1);
		int value = v == "A" ? 0 : v == "J" ? 10 : v == "Q" ? 11 : v == "K" ? 12 : int.Parse(v) - 1;
		return "HDSC".IndexOf(card[card.Length - 1]) * 13 + value;
	}

	/// <summary>
	/// Puts the named cards on their piles, in order from the bottom, and every other card face
	/// down on the pile named rest; then lets the cards reach their places.
	/// </summary>
	public static void Arrange(string rest, params string[] piles) {
		SpawnScriptForth spawn = Spawn;
		List<CardState> states = new List<CardState>();
		HashSet<int> placed = new HashSet<int>();
		for (int i = 0; i + 1 < piles.Length; i += 2) {
			int deck = spawn.allDecks.IndexOf(Pile(piles[i]));
			foreach (string c in piles[i + 1].Split(' ').Where(c => c != "")) {
				int index = Index(c.TrimStart('-'));
				placed.Add(index);
				states.Add(new CardState { deckIndex = deck, cardIndex = index, show = !c.StartsWith("-") });
			}
		}
		int restDeck = spawn.allDecks.IndexOf(Pile(rest));
		for (int i = 0; i < 52; i++)
			if (!placed.Contains(i)) states.Insert(0, new CardState { deckIndex = restDeck, cardIndex = i });
		spawn.apply(states.ToArray());
		spawn.step();
		Player.Do("wait 1");
	}
}
