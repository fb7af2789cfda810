/*
 * Drives the home screen by switching panels on and off: home items (deco, logo, button groups,
 * promo), settings, the quit prompt and two game-services panels. Escape and back buttons go
 * through OnClickBackButton, which picks the next panel from which ones are active. Other handlers
 * forward to PluginScript for purchases, sharing, tracking and store pages, or to GameServices for
 * sign-in, achievements and leaderboards.
 */
using AndroidPlugin;
using System;
using UnityEngine;

public class HomeManager : MonoBehaviour
{
	/// <summary>
	/// Static, so it stays true only until the first home Start in the process finishes.
	/// </summary>
	public static bool fstLoading = true;

	public GameObject deco;

	public GUITexture background;

	public GameObject settings;

	public GameObject leftbuttons;

	public GameObject rightButtons;

	public GameObject[] settingsButtons;

	public GameObject logo;

	public GameObject reprendre;

	public GameObject googleplus;

	public GameObject googleplus_board;

	public GameObject toremoveifbuy;

	/// <summary>
	/// Static, so the promo is shown at most once per process, not on each return to home.
	/// </summary>
	private static bool promo;

	public bool mmusiaIsOpen;

	public GameObject promoGameObject;

	public GameObject quit;

	private void AppOfTheDay()
	{
		AppOfTheDayU5.Instance.Clicked();
	}

	private void OnClickRestaure()
	{
		PluginScript.Instance.restorePurchases();
	}

	/// <summary>
	/// Acts only on a successful event for the product named after the package plus ".RemoveAds";
	/// only a purchase or a restore stores Noads=1 and hides toremoveifbuy, and every other state
	/// returns without change.
	/// </summary>
	public void OnInapp(bool b, InAppType t, string name)
	{
		Debug.Log(string.Concat(new object[]
		{
			"b=",
			b,
			" t=",
			t,
			" n=",
			name
		}));
		if (b && PluginScript.Instance != null && name == PluginScript.Instance.getPName() + ".RemoveAds")
		{
			Debug.Log("ok");
			switch (t)
			{
			case InAppType.InAppWantToBuy:
				return;
			case InAppType.InAppBuyed:
			case InAppType.InAppRestored:
				PlayerPrefs.SetInt("Noads", 1);
				PlayerPrefs.Save();
				if (this.toremoveifbuy != null)
				{
					this.toremoveifbuy.SetActive(false);
				}
				return;
			case InAppType.InAppNoPayment:
				return;
			case InAppType.InAppNoWantToBuy:
				return;
			case InAppType.InAppRestoredFailed:
				return;
			case InAppType.InAppFailed:
				return;
			}
		}
	}

	private void OnRemoveAds()
	{
		// Builds the same product name that OnInapp checks for.
		string text = PluginScript.Instance.getPName() + ".RemoveAds";
		Debug.Log("str=" + text);
		PluginScript.Instance.showBuyFeature(text, TextManager.translate["Remove Ads"], TextManager.translate["Remove Ads"], "RemoveAds");
	}

	private void social_achievments()
	{
		GameServices.Achievements.show();
	}

	private void social_leaderboards()
	{
		GameServices.Leaderboards.showAll();
	}

	private void social_logout()
	{
		GameServices.signOut();
		// The social panels hide deco, so the back call below restores the home screen.
		this.OnClickBackButton();
	}

	private void social_login()
	{
		GameServices.signIn();
		this.OnClickBackButton();
	}

	/// <summary>
	/// Hides the home items and shows the leaderboard panel when signed in, otherwise the sign-in
	/// panel.
	/// </summary>
	private void social()
	{
		this.rightButtons.SetActive(false);
		this.leftbuttons.SetActive(false);
		this.deco.SetActive(false);
		if (GameServices.isSignedIn())
		{
			this.googleplus_board.SetActive(true);
		}
		else
		{
			this.googleplus.SetActive(true);
		}
	}

	public void share()
	{
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track("Share");
			PluginScript.Instance.submitAchievement("com.renrivan.game.SolitaireCollection.Share");
		}
		string appName = TextManager.translate["app_name"];
		string message = TextManager.translate["Share"];
		// The share text uses %1s and %2s placeholders, while title and subject use %1$s.
		message = message.Replace("%1s", appName);
		message = message.Replace("%2s", "http://share.example/app");
		Debug.Log("str=" + message);
		PluginScript.Instance.share(message, TextManager.translate["share_title"].Replace("%1$s", appName), TextManager.translate["share_subject"].Replace("%1$s", appName), "http://share.example/app");
	}

	private void newsLetter()
	{
		// With no dot in the package name, LastIndexOf gives -1, so the whole name is used.
		string pName = PluginScript.Instance.getPName();
		// The source parameter is the last segment of the package name, for example
		// "SolitaireCollection" from "com.renrivan.game.SolitaireCollection".
		string url = "http://m.gamestudio.example/redir.aspx?quid=nl&os=Android&source=" + pName.Substring(pName.LastIndexOf(".") + 1);
		Debug.Log("URL=" + url);
		Application.OpenURL(url);
	}

	public void facebook()
	{
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track("Facebook");
			PluginScript.Instance.submitAchievement("com.renrivan.game.SolitaireCollection.Social");
		}
		PluginScript.Instance.showFacebook("FACEBOOK_PAGE_ID");
	}

	public void solilink_solitaire()
	{
		SoundManager.instance.clickButton();
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track("solilink/solitaire");
		}
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.renrivan.game.Solitaire");
	}

	public void solilink_spider()
	{
		SoundManager.instance.clickButton();
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track("solilink/spider");
		}
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.renrivan.game.SpiderSolitaire");
	}

	public void solilink_freecell()
	{
		SoundManager.instance.clickButton();
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track("solilink/freecell");
		}
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.renrivan.game.Freecell");
	}

	public void showLeaderboardAchievements()
	{
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track("showLeaderboardAchievements");
		}
		PluginScript.Instance.showLeaderboardAchievements();
	}

	/// <summary>
	/// Records two tracking events, one of them shared with moreGames.
	/// </summary>
	public void otherGames()
	{
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track("OtherGames");
			PluginScript.Instance.submitAchievement("com.renrivan.game.SolitaireCollection.MoreGames");
		}
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track("moreGames");
		}
		PluginScript.Instance.showOtherGames();
	}

	public void moreGames()
	{
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track("MoreGames");
			PluginScript.Instance.submitAchievement("com.renrivan.game.SolitaireCollection.MoreGames");
		}
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track("moreGames");
		}
		PluginScript.Instance.showMoreGames();
	}

	/// <summary>
	/// Automatic sign-in is tried at most once across launches: the flag is stored after the first
	/// try, and the whole step is skipped when Core.IsAmazon() is true.
	/// </summary>
	private void Start()
	{
		if (!Core.IsAmazon() && PlayerPrefs.GetInt("DontSignInAuto") != 1)
		{
			if (!GameServices.isSignedIn())
			{
				GameServices.signIn();
			}
			PlayerPrefs.SetInt("DontSignInAuto", 1);
		}
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track("Home");
		}
		if (!HomeManager.promo && PluginScript.Instance != null)
		{
			PluginScript.Instance.showPromo();
			HomeManager.promo = true;
		}
		// Calls Start directly on every picker tagged bgPicker before the settings panel is
		// deactivated.
		GameObject[] bgPickers = GameObject.FindGameObjectsWithTag("bgPicker");
		foreach (GameObject bgPicker in bgPickers)
		{
			SpritePickerScript picker = bgPicker.GetComponent<SpritePickerScript>();
			picker.Start();
		}
		this.settings.SetActive(false);
		HomeManager.fstLoading = false;
	}

	private void MMUSIAListOpen()
	{
		this.mmusiaIsOpen = true;
	}

	private void MMUSIAListClose()
	{
		this.mmusiaIsOpen = false;
	}

	/// <summary>
	/// Escape is ignored while the list is open, as set by MMUSIAListOpen and cleared by
	/// MMUSIAListClose.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (this.mmusiaIsOpen)
			{
				return;
			}
			this.OnClickBackButton();
		}
	}

	/// <summary>
	/// sceneToLoad must be set before the loading scene starts, since that scene is what reads it.
	/// </summary>
	public void GotoIngame()
	{
		SpawnLoading.sceneToLoad = "allgames";
		Application.LoadLevelAsync("loading");
	}

	/// <summary>
	/// Besides hiding the home items, every entry of settingsButtons is deactivated.
	/// </summary>
	public void GotoSettings()
	{
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track("Home/Settings");
		}
		this.deco.SetActive(false);
		this.logo.SetActive(false);
		this.leftbuttons.SetActive(false);
		this.rightButtons.SetActive(false);
		this.settings.SetActive(true);
		foreach (GameObject settingsButton in this.settingsButtons)
		{
			settingsButton.SetActive(false);
		}
		this.promoGameObject.SetActive(false);
	}

	public void OnClickHome()
	{
		this.deco.SetActive(true);
		this.logo.SetActive(true);
		this.leftbuttons.SetActive(true);
		this.rightButtons.SetActive(true);
		this.settings.SetActive(false);
		this.quit.SetActive(false);
		this.reprendre.SetActive(false);
		this.promoGameObject.SetActive(true);
		this.googleplus.SetActive(false);
		this.googleplus_board.SetActive(false);
	}

	/// <summary>
	/// With settings open, the settings script handles back first and home returns only once it has
	/// closed settings; with deco hidden (social or quit panel), home is restored; on the home
	/// screen itself, the quit prompt is shown.
	/// </summary>
	public void OnClickBackButton()
	{
		if (this.settings.activeSelf)
		{
			this.settings.GetComponent<SettingsScript>().onBackButton();
			if (!this.settings.activeSelf)
			{
				this.OnClickHome();
			}
		}
		else if (!this.deco.activeSelf)
		{
			this.OnClickHome();
		}
		else
		{
			this.deco.SetActive(false);
			this.logo.SetActive(false);
			this.leftbuttons.SetActive(false);
			this.rightButtons.SetActive(false);
			this.promoGameObject.SetActive(false);
			this.quit.SetActive(true);
		}
	}

	public void OnQuit()
	{
		Application.Quit();
	}

	public void onCancelQuit()
	{
		this.OnClickHome();
	}
}
