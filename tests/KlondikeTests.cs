/*
 * Each test starts a fresh install and opens Klondike through the game list, then plays it with
 * taps, drags and waits while reading piles, labels, printed output and saved preferences.
 * Table.Arrange sets known positions; the pile named first takes every card not listed, face down.
 * Cards are reached through s.cards by Table's numbering, suit order H D S C times 13 plus rank
 * from 0, and piles are also asked directly through accept, canPop and isEnded. Several tests rely
 * on preferences stored by one game and read by the next, or on Player.Restart to show a saved
 * game being restored.
 */
using UnityEngine;
using Xunit;

// Klondike played from the game list, and the rules its script decides.
public class KlondikeTests {
	/// <summary>
	/// Ace to Queen of hearts; replacing 'H' moves the whole run to another suit, since every H in
	/// the text is a suit letter.
	/// </summary>
	const string foundations = "AH 2H 3H 4H 5H 6H 7H 8H 9H 10H JH QH";

	public KlondikeTests() {
		Player.New();
		Table.Open("Klondike");
	}

	[Fact]
	public void DealTapDragWithCountersAndSounds() {
		// 1 + 2 + … + 7 = 28 cards go to the tableau, leaving 24 face down in the stock.
		Assert.Equal(24, Table.Pile("stock").cards.FindAll(c => c.isBack()).Count);
		for (int i = 1; i <= 7; i++) {
			DeckScript t = Table.Pile("tableau" + i);
			Assert.Equal(i, t.cards.Count);
			Assert.True(t.lastCard.isFront());
			Assert.Equal(i - 1, t.cards.FindAll(c => c.isBack()).Count);
		}
		// A shuffle may keep a card in its place: of twenty shuffles of two cards, some keep their order.
		DeckScript two = Table.Pile("tableau2");
		int kept = 0;
		for (int i = 0; i < 20; i++) {
			CardScript first = two.cards[0];
			two.shuffle();
			if (two.cards[0] == first) kept++;
		}
		// The count must fall strictly between 0 and 20, so a shuffle that always swapped the two
		// cards, or never did, fails.
		Assert.InRange(kept, 1, 19);
		// Turns on the moves counter and the clock, whose labels are read at the end.
		Player.Do("tap Settings", "tap Moves", "tap Clock", "key Escape");
		Assert.Contains("play flip", Player.Do("tap stock", "wait 1"));
		Assert.Single(Table.Pile("waste").cards);
		// 9C sits face down under QH; tableau3 and tableau4 each hold a card or run that is moved
		// or tried below.
		Table.Arrange("stock", "foundation1", "AH", "waste", "2H", "tableau1", "KS", "tableau2", "-9C QH", "tableau3", "JC 10H", "tableau4", "JD");
		string played = Player.Do("tap 2H", "wait 1", "drag QH > tableau1", "wait 1", "drag JC > tableau1", "wait 1");
		Assert.Contains("play place", played);
		Assert.Equal("AH 2H", Table.Cards("foundation1"));
		Assert.Equal("KS QH JC 10H", Table.Cards("tableau1"));
		Assert.Equal("9C", Table.Cards("tableau2"));
		Assert.Equal("", Table.Cards("tableau3"));
		// JD cannot go onto 9C, so it stays on tableau4.
		Player.Do("drag JD > tableau2", "wait 1");
		Assert.Equal("JD", Table.Cards("tableau4"));
		Assert.Equal("5", Player.Find<UILabel>("moves").text);
		Player.Do("wait 2");
		// The clock shows minutes and two digits of seconds.
		Assert.Matches("^0:[0-9][0-9]$", Player.Find<UILabel>("time").text);
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void UndoRedoRestartAndNewGameAfterConfirmation() {
		string dealt = Table.Cards("tableau7");
		Assert.DoesNotContain("undo", Player.Do("show"));
		// Two stock taps followed by undo leave one card in the waste, and redo is then offered.
		Player.Do("tap stock", "wait 1", "tap stock", "wait 1", "tap undo", "wait 1");
		Assert.Single(Table.Pile("waste").cards);
		Assert.Contains("redo", Player.Do("show"));
		Player.Do("tap redo", "wait 1");
		Assert.Equal(2, Table.Pile("waste").cards.Count);
		// Restart deals the same cards again, so tableau7 matches the first deal while the waste
		// and undo history are gone.
		Player.Do("tap menu", "tap Restart", "wait 1");
		Assert.Empty(Table.Pile("waste").cards);
		Assert.Equal(dealt, Table.Cards("tableau7"));
		string tap = Player.Do("show");
		Assert.DoesNotContain("undo", tap);
		Assert.DoesNotContain("Resume", tap);
		// Answering No keeps the current deal; Yes deals a new game and prints NewGame.
		Player.Do("tap New game", "tap No");
		Assert.Equal(dealt, Table.Cards("tableau7"));
		Assert.Contains("NewGame", Player.Do("tap New game", "tap Yes", "wait 5"));
		Assert.Equal(24, Table.Pile("stock").cards.Count);
		Assert.NotEqual(dealt, Table.Cards("tableau1") + Table.Cards("tableau7"));
		Assert.Equal(0, Engine.Errors);
	}

	/// <summary>
	/// Every card is named: 12 hearts plus 13 of each other suit plus KH make 52, so the stock
	/// receives none and only the KH tap is left to win.
	/// </summary>
	static void LastKing() {
		Table.Arrange("stock", "foundation1", foundations, "foundation2", foundations.Replace('H', 'D') + " KD",
			"foundation3", foundations.Replace('H', 'S') + " KS", "foundation4", foundations.Replace('H', 'C') + " KC", "tableau1", "KH");
	}

	[Fact]
	public void WinShowsCongratulationsSendsScoreAndAsksToRateEverySeventhWin() {
		LastKing();
		string won = Player.Do("tap KH", "wait 2");
		Assert.Contains("achievement com.renrivan.game.SolitaireCollection.WinGameklondike", won);
		Assert.Contains("score 1 to", won);
		Assert.Contains("Congratulations!", Player.Do("show"));
		// The pref reads 0 after a win and 1 once a game in progress is paused.
		Assert.Equal(0, PlayerPrefs.GetInt("klondikeEnCours"));
		Assert.Null(Program.Find("Rate"));
		// Counter set to 6, so the next win is the seventh and asks for a rating; set to 13 later,
		// the fourteenth win asks again, this time with the don't ask again box.
		PlayerPrefs.SetInt("nb_game_won_ask4rate", 6);
		Player.Do("tap Play again", "wait 5");
		LastKing();
		string rate = Player.Do("tap KH", "wait 1", "show");
		Assert.EndsWith("Rate, Later\n", rate);
		Player.Do("tap Later", "tap Play again", "wait 5");
		PlayerPrefs.SetInt("nb_game_won_ask4rate", 13);
		LastKing();
		Assert.Contains("don't ask again [ ]", Player.Do("tap KH", "wait 1", "show"));
		Player.Do("tap don't ask again");
		Assert.Equal(1, PlayerPrefs.GetInt("dontaskagain"));
		Assert.Contains("rate the app", Player.Do("tap Rate"));
		// Three games were won in this test, so the count of games done is 3.
		Assert.Equal(3, PlayerPrefs.GetInt("NGameDone"));
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void GameIsSavedOnPauseAndQuitAndRestoredInTheNextRun() {
		// Two stock taps move two cards to the waste, leaving 22 in the stock.
		Player.Do("tap stock", "wait 1", "tap stock", "wait 1");
		string waste = Table.Cards("waste");
		// Pausing saves the game; resuming shows the menu with Resume.
		Assert.Contains("Resume", Player.Do("pause", "resume", "show"));
		Assert.Equal(1, PlayerPrefs.GetInt("klondikeEnCours"));
		Player.Do("key Escape", "quit");
		Player.Restart();
		Player.Do("wait 5", "tap Play", "wait 1");
		Assert.Contains("klondike/Restore", Player.Do("tap Klondike", "wait 5"));
		Assert.Equal(waste, Table.Cards("waste"));
		Assert.Equal(22, Table.Pile("stock").cards.Count);
		// The restored game has no undo history.
		Assert.DoesNotContain("undo", Player.Do("show"));
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void BackMenuHelpWithRulesOverviewAndHome() {
		// Escape opens the in-game menu, and a second Escape brings up the other menu with New
		// game and Help.
		Assert.Contains("tap: Resume, Restart, Other games, Home\n", Player.Do("key Escape", "show"));
		Assert.Contains("New game, Help", Player.Do("key Escape", "show"));
		string help = Player.Do("tap Help", "wait 1", "show");
		Assert.Contains("label goal: Move all 52 cards onto the four foundations", help);
		Assert.Contains("label howtoplay: Tap the stock", help);
		Assert.Contains(": Tableau - down in alternate colours, a King on an empty pile", help);
		Assert.Contains(": Foundations - up by suit from Ace to King", help);
		Assert.Equal(13, Player.Find<Schema>("overview").cardsShemas.Count);
		Player.Do("tap Back", "tap Settings");
		Assert.Contains("Sound [x]", Player.Do("show"));
		Player.Do("key Escape", "tap menu", "tap Home", "wait 2");
		Assert.Equal("home", Application.loadedLevelName);
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void StatisticsCountGamesAndWinsAndResetAfterConfirmation() {
		LastKing();
		Player.Do("tap KH", "wait 2", "tap Statistics", "wait 1");
		// Labels are named period/column: total games, wins today, win rate over 7 days and a time
		// over 30 days.
		Assert.Equal("1", Program.Find("all time/0").GetComponent<UILabel>().text);
		Assert.Equal("1", Program.Find("today/1").GetComponent<UILabel>().text);
		Assert.Equal("100%", Program.Find("7 days/3").GetComponent<UILabel>().text);
		Assert.Matches("^0:[0-9][0-9]$", Program.Find("30 days/4").GetComponent<UILabel>().text);
		// Reset changes nothing until confirmed with Yes.
		Player.Do("tap Reset", "wait 1", "tap No", "wait 1");
		Assert.Equal("1", Program.Find("all time/0").GetComponent<UILabel>().text);
		Player.Do("tap Reset", "wait 1", "tap Yes", "wait 1");
		Assert.Equal("0", Program.Find("all time/0").GetComponent<UILabel>().text);
		Assert.Equal("", Program.Find("today/4").GetComponent<UILabel>().text);
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void PilesAcceptByTheirRules() {
		Table.Arrange("stock", "foundation1", "AH", "tableau1", "KS", "waste", "2C QD");
		SpawnScriptForth s = Table.Spawn;
		// cards[26] is AS (2 × 13 + 0), cards[1] is 2H, cards[14] is 2D, cards[24] is QD (1 × 13 +
		// 11) and cards[25] is KD; piles not named in Arrange, such as tableau2 and foundation2,
		// start empty.
		CardScript ace = s.cards[13 * 2], twoH = s.cards[1], twoD = s.cards[14], queenD = s.cards[24], king = s.cards[25];
		Assert.True(Table.Pile("foundation2").accept(ace));
		Assert.False(Table.Pile("foundation2").accept(twoH));
		Assert.True(Table.Pile("foundation1").accept(twoH));
		Assert.False(Table.Pile("foundation1").accept(twoD));
		Assert.True(Table.Pile("tableau2").accept(king));
		Assert.False(Table.Pile("tableau2").accept(queenD));
		Assert.True(Table.Pile("tableau1").accept(queenD));
		// cards[50] is QC (3 × 13 + 11), black on the black KS, so it is refused.
		Assert.False(Table.Pile("tableau1").accept(s.cards[50]));
		Assert.False(Table.Pile("waste").accept(twoH));
		Assert.False(Table.Pile("stock").accept(twoH));
		Assert.True(Table.Pile("waste").canPop(queenD));
		// cards[40] is 2C (3 × 13 + 1), under QD, so only QD can be lifted from the waste.
		Assert.False(Table.Pile("waste").canPop(s.cards[40]));
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void RunsMoveFromAFaceUpCardBuiltDown() {
		Table.Arrange("stock", "tableau1", "-9C 8H 7S 6D", "tableau2", "8S 7H 7C", "tableau3", "9S");
		SpawnScriptForth s = Table.Spawn;
		// cards[7] is 8H, carrying 7S and 6D built down in alternate colours; cards[47] is the
		// face-down 9C and cards[33] is 8S under 7H and 7C, which are not built down.
		Assert.True(Table.Pile("tableau1").canPop(s.cards[7]));
		Assert.False(Table.Pile("tableau1").canPop(s.cards[47]));
		Assert.False(Table.Pile("tableau2").canPop(s.cards[33]));
		// 7H comes with 7C and cannot go onto 9S, so tableau3 is unchanged.
		Player.Do("drag 7H > tableau3", "wait 1");
		Assert.Equal("9S", Table.Cards("tableau3"));
		Player.Do("drag 8H > tableau3", "wait 1");
		Assert.Equal("9S 8H 7S 6D", Table.Cards("tableau3"));
		Assert.Equal("9C", Table.Cards("tableau1"));
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void StockTurnsTheWasteBackWhenEmpty() {
		// Every card except KC goes face down to the waste, and the stock holds only KC.
		Table.Arrange("waste", "stock", "-KC");
		Assert.Contains("play flip", Player.Do("tap stock", "wait 1"));
		Assert.Empty(Table.Pile("stock").cards);
		// The waste's bottom card is kept to check, after the turn, that it comes back first.
		CardScript bottom = Table.Pile("waste").cards[0];
		Player.Do("tap stock", "wait 1");
		Assert.Empty(Table.Pile("waste").cards);
		// With the stock empty, a tap returns the whole waste to the stock face down.
		Assert.Equal(52, Table.Pile("stock").cards.FindAll(c => c.isBack()).Count);
		Player.Do("tap stock", "wait 1");
		// The turn reverses the order, so the former bottom of the waste is the next card drawn,
		// face up.
		Assert.Same(bottom, Table.Pile("waste").lastCard);
		Assert.True(bottom.isFront());
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void PilesAreEndedWhenFoundationsHoldKingsAndOthersAreEmpty() {
		// The stock takes the other 39 cards, so it is not ended; an empty foundation is not ended
		// either, but an empty tableau pile is.
		Table.Arrange("stock", "foundation1", foundations + " KH");
		Assert.True(Table.Pile("foundation1").isEnded());
		Assert.False(Table.Pile("foundation2").isEnded());
		Assert.False(Table.Pile("stock").isEnded());
		Assert.True(Table.Pile("tableau1").isEnded());
		Assert.Equal(0, Engine.Errors);
	}
}
