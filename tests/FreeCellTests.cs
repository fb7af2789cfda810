/*
 * Each test starts a fresh install and opens FreeCell through the game list, then drives taps and
 * drags with Player.Do and reads piles back as card texts. Table.Arrange fixes a known position
 * first, sending every card it does not name face down to tableau8. Pile objects are also asked
 * directly through accept and canPop, and s.cards is indexed as Table numbers cards, suit order H
 * D S C times 13 plus rank from 0.
 */
using UnityEngine;
using Xunit;

// FreeCell played from the game list, and the rules of its free cells and runs.
public class FreeCellTests {
	public FreeCellTests() {
		Player.New();
		Table.Open("FreeCell");
	}

	[Fact]
	public void DealsEveryCardFaceUpAndPlays() {
		// 4 piles of 7 and 4 of 6 add up to all 52 cards.
		int[] sizes = { 7, 7, 7, 7, 6, 6, 6, 6 };
		for (int i = 0; i < 8; i++) {
			DeckScript t = Table.Pile("tableau" + (i + 1));
			Assert.Equal(sizes[i], t.cards.Count);
			Assert.True(t.cards.TrueForAll(c => c.isFront()));
		}
		Table.Arrange("tableau8", "tableau1", "AS", "tableau2", "KH QC", "tableau3", "2S");
		Player.Do("tap AS", "wait 1", "tap 2S", "wait 1", "drag QC > freecell1", "wait 1");
		Assert.Equal("AS 2S", Table.Cards("foundation1"));
		Assert.Equal("QC", Table.Cards("freecell1"));
		// QC goes from the free cell back onto KH, and undo returns it to the free cell.
		Player.Do("drag QC > tableau2", "wait 1", "tap undo", "wait 1");
		Assert.Equal("QC", Table.Cards("freecell1"));
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void FreeCellsHoldOneCardEach() {
		Table.Arrange("tableau8", "freecell1", "5H", "tableau1", "9C");
		SpawnScriptForth s = Table.Spawn;
		// cards[1] is 2H (hearts 0 × 13 + 1); freecell1 already holds 5H, so it refuses, while the
		// empty freecell2 takes it; cards[4] is 5H.
		Assert.False(Table.Pile("freecell1").accept(s.cards[1]));
		Assert.True(Table.Pile("freecell2").accept(s.cards[1]));
		Assert.True(Table.Pile("freecell1").canPop(s.cards[4]));
		Player.Do("drag 9C > freecell1", "wait 1");
		Assert.Equal("9C", Table.Cards("tableau1"));
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void RunsMoveOntoAPileThatTakesTheirFirstCard() {
		Table.Arrange("tableau8", "tableau1", "10D 9S 8H", "tableau2", "JC", "tableau3", "", "tableau4", "7C 6D 6S");
		SpawnScriptForth s = Table.Spawn;
		// cards[18] is 6D (1 × 13 + 5), covered by 6S, which does not build down on it, so it
		// cannot be lifted; cards[36] is JS (2 × 13 + 10), and the empty tableau3 takes it.
		Assert.False(Table.Pile("tableau4").canPop(s.cards[18]));
		Assert.True(Table.Pile("tableau3").accept(s.cards[36]));
		Player.Do("drag 10D > tableau2", "wait 1");
		Assert.Equal("JC 10D 9S 8H", Table.Cards("tableau2"));
		// tableau1 is empty after the first move, so 9S moves there with the 8H above it.
		Player.Do("drag 9S > tableau1", "wait 1");
		Assert.Equal("9S 8H", Table.Cards("tableau1"));
		// 8H cannot go onto 6S, so the run stays where it is.
		Player.Do("drag 8H > tableau4", "wait 1");
		Assert.Equal("9S 8H", Table.Cards("tableau1"));
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void WonWhenEveryCardIsOnTheFoundations() {
		const string up = "AH 2H 3H 4H 5H 6H 7H 8H 9H 10H JH QH";
		Table.Arrange("tableau8", "foundation1", up + " KH", "foundation2", up.Replace('H', 'D') + " KD",
			"foundation3", up.Replace('H', 'S') + " KS", "foundation4", up.Replace('H', 'C'), "freecell3", "KC");
		Assert.Contains("track freecell/Won", Player.Do("tap KC", "wait 2"));
		Assert.Contains("Congratulations!", Player.Do("show"));
		Assert.Equal(0, Engine.Errors);
	}
}
