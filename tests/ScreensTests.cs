/*
 * Each test starts a fresh install and drives the program from the splash screen with Player.Do,
 * then reads the loaded level, components found by name, static engine and screen state, and saved
 * preferences. Home waits through splash and loading and checks that home was reached, so most
 * tests begin from the home screen. Services, purchases and links are exercised through what the
 * program prints; Player.Restart starts a second run over the same data, which shows that settings
 * and the paid answer outlast a run.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The jobs outside a game, played through the host from the splash screen.
public class ScreensTests {
	public ScreensTests() {
		Player.New();
	}

	static void Home() {
		Player.Do("wait 5");
		Assert.Equal("home", Application.loadedLevelName);
	}

	[Fact]
	public void SplashFadesInThenLoadingFlipsCardsThenHome() {
		Player.Do("wait 1");
		Assert.Equal("splash", Application.loadedLevelName);
		// One second into the fade, the splash texture's alpha lies between 0.6 and 0.7.
		Assert.InRange(Player.Find<UITexture>("splash").alpha, 0.6f, 0.7f);
		// At about 3.1 seconds in total, the loading scene holds a deck of seven face-down cards.
		Player.Do("wait 2.1");
		Assert.Equal("loading", Application.loadedLevelName);
		Assert.Equal(7, Player.Find<DeckScript>("deck1").cards.FindAll(c => c.isBack()).Count);
		Home();
		Assert.NotNull(SoundManager.instance);
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void HomePlaySettingsAndBackKeyToQuit() {
		Home();
		Assert.Contains("Sound [x]", Player.Do("tap Settings", "show"));
		// Escape closes the settings panel; a second Escape asks to quit and hides Play.
		Player.Do("key Escape");
		Assert.Null(Program.Find("Sound"));
		string quit = Player.Do("key Escape", "show");
		Assert.Contains("Quit, Cancel", quit);
		Assert.DoesNotContain("Play", quit);
		Assert.Contains("Play, Settings", Player.Do("tap Cancel", "show"));
		Player.Do("key Escape", "tap Quit");
		Assert.True(Engine.HasQuit);
		// After quitting, New starts a fresh install so the test can go on from home.
		Player.New();
		Home();
		Player.Do("tap Play", "wait 1");
		Assert.Equal("allgames", Application.loadedLevelName);
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void HomeServicesPrintWhatTheyWouldDo() {
		// Restart resets the sign-in and promo flags, so each run signs in and shows the promo
		// once at start.
		string start = Player.Do("wait 5");
		Assert.Contains("signed in", start);
		Assert.Contains("promo shown", start);
		Assert.Contains("Sign out", Player.Do("tap Google Play", "show"));
		Player.Do("tap Sign out");
		Assert.Contains("Sign in", Player.Do("tap Google Play", "show"));
		Player.Do("tap Sign in");
		Assert.Contains("Achievements", Player.Do("tap Google Play", "show"));
		Assert.Contains("achievements", Player.Do("tap Achievements").ToLower());
		Player.Do("key Escape");
		Assert.Contains("Solitaire Collection", Player.Do("tap Share"));
		Assert.Contains("FACEBOOK_PAGE_ID", Player.Do("tap Facebook"));
		Assert.Contains("leaderboards", Player.Do("tap Leaderboards"));
		Assert.Contains("source=SolitaireCollection", Player.Do("tap Newsletter"));
		Assert.Contains("open URL https://play.google.com/store/apps/details?id=com.renrivan.game.Freecell", Player.Do("tap FreeCell"));
		Assert.Contains("app of the day", Player.Do("tap App of the day").ToLower());
		Assert.Contains("list open", Player.Do("tap More games"));
		string back = Player.Do("key Escape", "show");
		Assert.Contains("closed", back);
		Assert.Contains("Play, Settings", back);
		Assert.Contains("list open", Player.Do("tap Other games"));
		Player.Do("key Escape", "tap Settings", "key Escape");
		// Back on the home screen in the same run, the promo is not shown again.
		Assert.DoesNotContain("promo shown", Player.Do("tap Play", "wait 1", "tap Back", "wait 1"));
		Assert.Equal("home", Application.loadedLevelName);
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void PurchaseAnswersUnpaidUnlessPaidThenNoBannerNorButton() {
		Assert.Contains("banner 0 shown", Player.Do("wait 5"));
		Assert.Contains("not paid", Player.Do("tap Remove ads"));
		// Restore while the store answers unpaid leaves both buttons in place.
		Player.Do("tap Restore");
		Assert.NotNull(Program.Find("Remove ads"));
		Assert.NotNull(Program.Find("Google Play"));
		PluginScript.AnswerPaid = true;
		// Answering paid removes the Remove ads button and stores Noads as 1, so after Restart no
		// banner is shown.
		Player.Do("tap Restore");
		Assert.Null(Program.Find("Remove ads"));
		Assert.Equal(1, PlayerPrefs.GetInt("Noads"));
		Player.Restart();
		Assert.DoesNotContain("banner 0 shown", Player.Do("wait 5"));
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void SettingsKeepAnOrientationAndSaveChoices() {
		Home();
		Player.Do("tap Settings", "tap Sound", "tap Clock");
		// Sound off sets the listener volume to 0, and the Clock choice stores temps as 1.
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("temps"));
		Player.Do("tap Portrait");
		Assert.False(Screen.autorotateToPortrait);
		Player.Do("tap Landscape");
		Assert.True(Screen.autorotateToPortrait);
		Assert.False(Screen.autorotateToLandscapeLeft);
		Assert.Contains("Portrait [x]", Player.Do("show"));
		Assert.Contains("screen 720x1280", Player.Do("rotate"));
		// Rotating twice with an orientation kept reports the same screen size both times.
		Assert.Contains("screen 720x1280", Player.Do("rotate"));
		Player.Do("tap Card back", "tap carte_dos_02", "key Escape", "tap Background", "tap Bg_3", "key Escape");
		// Card back and background choices apply at once, and the background is still in place
		// after Restart.
		Assert.Equal("carte_dos_02", CardScript.decoName);
		Assert.Equal("Bg_3", Player.Find<UITexture>("GlobalBackground").mainTexture.name);
		Assert.Contains("open URL", Player.Do("tap Privacy"));
		Assert.Contains("news", Player.Do("tap News"));
		Player.Do("tap About");
		// The About text's parent panel has a clip height above 0.
		Assert.True(Program.Find("about/about").transform.parent.GetComponent<UIPanel>().clipRange.w > 0);
		Player.Do("quit");
		Player.Restart();
		Player.Do("wait 5", "tap Settings");
		Assert.Contains("Sound [ ], Clock [x]", Player.Do("show"));
		Assert.Equal("Bg_3", Player.Find<UITexture>("GlobalBackground").mainTexture.name);
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void TextsAndFontsFollowTheLanguage() {
		Home();
		Assert.Equal("Solitaire Collection", Player.Find<UILabel>("title").text);
		Player.Do("key Escape", "wait 0.1");
		// After Escape, the question label's scale is 32 × 0.9 = 28.8, compared to three decimal
		// places.
		Assert.Equal(32 * 0.9f, Program.Find("question").transform.localScale.x, 3);
		Assert.Null(Player.Find<RefFontSelect>("root").f.replacement);
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void LayoutFollowsTheScreen() {
		Home();
		Assert.NotNull(Program.Find("wide/cards"));
		Vector3 play = Program.Find("Play").transform.position;
		// Rotating to a 720-wide screen removes wide/cards, shifts the left buttons' anchor, moves
		// Play and turns the background by 90 degrees.
		Player.Do("rotate", "wait 0.2");
		Assert.Equal(720, Screen.width);
		Assert.Null(Program.Find("wide/cards"));
		Assert.Equal(new Vector2(0, -0.1f), Player.Find<UIAnchor>("leftbuttons").relativeOffset);
		Assert.NotEqual(play, Program.Find("Play").transform.position);
		Assert.Equal(Quaternion.Euler(0, 0, 90), Program.Find("GlobalBackground").transform.localRotation);
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void ScreenshotSeriesOnSpace() {
		// Space starts a series of screenshots at phone and tablet sizes; afterwards the checking
		// component is gone from root and the log in the data folder lists the sprites it found.
		string shots = Player.Do("wait 5", "key Space", "wait 3");
		Assert.Contains("phone_1280x720_", shots);
		Assert.Contains("tablet_2048x1536_", shots);
		Assert.Null(Program.Find("root").GetComponent<FindBadObjects>());
		Assert.Contains("sprite = ICN_GooglePlayGames_ON atlas = Atlas", File.ReadAllText(Path.Combine(System.Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH"), "log.txt")));
		Assert.Equal(0, Engine.Errors);
	}
}
