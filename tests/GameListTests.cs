/*
 * Each test starts a fresh install, waits through the splash and loading, taps Play and reads the
 * game list from the Repository on "root". Y gives a game's vertical position; the higher value
 * appears above the other, so comparing two games tests the current sort. The printed "show" text
 * gives the tappable names in order, which the filter tests read. Games played, stars and sort
 * results depend on data saved during the test, and FavouriteStarIsKeptBetweenRuns uses
 * Player.Restart to show that the data outlasts a run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game list: every game of repos with its sources, its labels, the sorts and filters, the
// favourite star kept between runs, random and back.
public class GameListTests {
	public GameListTests() {
		Player.New();
	}

	static Repository List() {
		// Five seconds cover the splash and loading screens before home is reached.
		Player.Do("wait 5", "tap Play", "wait 1");
		return Player.Find<Repository>("root");
	}

	static float Y(Repository r, string game) {
		// Find returns null for a name not in the list, so reading position then throws; only
		// names of listed games can be passed.
		return r.games.Find(g => g.name == game).position.y;
	}

	[Fact]
	public void ListsEveryGameWithItsSourcesResolvedAndItsLabels() {
		Repository r = List();
		// Each game's sources are the two shared scripts followed by the game's own.
		Assert.Equal(new List<string> { "Games/Stdlib", "Games/Common", "Games/Klondike" }, r.games[0].sources);
		Assert.Equal(new List<string> { "Games/Stdlib", "Games/Common", "Games/FreeCell" }, r.games[1].sources);
		string list = Player.Do("show");
		Assert.Contains("tap: Name, Favourites, Category, Last played, Most played, FreeCell, FreeCell/star, Klondike, Klondike/star, Back, Random", list);
		Assert.Contains("label difficulty: Medium", list);
		Assert.Contains("label difficulty: Advanced", list);
		Player.Do("tap Klondike", "wait 5", "tap menu", "tap Home", "wait 1", "tap Play", "wait 1");
		// One game of Klondike was opened, so its note counts one game done.
		Assert.Contains("label note: 0 minutes ago / 1 games done", Player.Do("show"));
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void SortsAndFiltersByNameFavouriteCategoryLastAndMostPlayed() {
		Repository r = List();
		Assert.True(Y(r, "FreeCell") > Y(r, "Klondike"));
		Player.Do("tap Category");
		// With Category, Klondike sorts above FreeCell, the opposite of the name order.
		Assert.True(Y(r, "Klondike") > Y(r, "FreeCell"));
		Assert.Contains("FreeCell/star", Player.Do("show"));
		Player.Do("tap Name");
		Assert.True(Y(r, "FreeCell") > Y(r, "Klondike"));
		Assert.DoesNotContain("Most played, Back, Random\n", Player.Do("show"));
		// With no favourites yet, the filter lists no games, so the tap list ends with the fixed
		// buttons; Last played does the same before any game is played.
		Assert.EndsWith("Most played, Back, Random\n", Player.Do("tap Favourites", "show"));
		Assert.EndsWith("Most played, Back, Random\n", Player.Do("tap Last played", "show"));
		Player.Do("tap Name", "tap FreeCell/star", "tap Favourites");
		// Only FreeCell carries a star, so the Favourites filter leaves Klondike out.
		Assert.DoesNotContain("Klondike", Player.Do("show"));
		Player.Do("tap FreeCell", "wait 5", "tap menu", "tap Home", "wait 1", "tap Play", "wait 1", "tap Klondike", "wait 5");
		// Klondike is opened and then dealt anew, so it was played more often and more recently
		// than FreeCell.
		Player.Do("tap New game", "tap Yes", "wait 5", "tap menu", "tap Home", "wait 1", "tap Play", "wait 1");
		// Going home and back reloads the list, so the Repository must be looked up again.
		r = Player.Find<Repository>("root");
		Player.Do("tap Most played");
		Assert.True(Y(r, "Klondike") > Y(r, "FreeCell"));
		Player.Do("tap Last played");
		Assert.True(Y(r, "Klondike") > Y(r, "FreeCell"));
		Assert.Contains("Klondike, Klondike/star, FreeCell, FreeCell/star", Player.Do("show"));
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void FavouriteStarIsKeptBetweenRuns() {
		List();
		Player.Do("tap Klondike/star", "wait 1");
		Assert.Equal("ICN_favourites_yellow", Player.Find<UISprite>("Klondike/star/icon").spriteName);
		Player.Do("quit");
		// Restart runs the program again over the same data folder, so the star chosen before
		// quitting is expected back.
		Player.Restart();
		List();
		Player.Do("wait 1");
		Assert.Equal("ICN_favourites_yellow", Player.Find<UISprite>("Klondike/star/icon").spriteName);
		Assert.Equal("ICN_favourites", Player.Find<UISprite>("FreeCell/star/icon").spriteName);
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void RandomOpensAGameAndBackGoesHome() {
		List();
		Player.Do("tap Random", "wait 5");
		Assert.Equal("interpreted", Application.loadedLevelName);
		// Random opens the game scene with one of the two listed games.
		Assert.Contains(Table.Spawn.getName(), new[] { "klondike", "freecell" });
		Player.Do("tap menu", "tap Home", "wait 1", "tap Play", "wait 1", "tap Back", "wait 1");
		Assert.Equal("home", Application.loadedLevelName);
		// Escape on the list returns home, as Back does.
		Player.Do("tap Play", "wait 1", "key Escape", "wait 1");
		Assert.Equal("home", Application.loadedLevelName);
		Assert.Equal(0, Engine.Errors);
	}
}
