/*
 * Drives the settings panel. Awake restores checkbox states from PlayerPrefs. The checkbox
 * handlers save each change and apply it to audio volume, screen autorotation or the
 * SpawnScriptBase flags. The navigation buttons swap the main panel for a sub-panel, and the back
 * button steps out again.
 */
using UnityEngine;
using System.Collections;

public class SettingsScript : MonoBehaviour {
	public UILabel scoresLabel;
	public SpawnScriptBase spawnScriptBase;
	public UICheckbox audio, temps, mouv;
	public UICheckbox landscape, portrait;
	public GameObject selectBG, selectDeck, about, mainSettings;
	public UISprite ref_height;
	
	/// <summary>
	/// Closes every sub-panel whenever the whole settings object is hidden.
	/// </summary>
	void OnDisable()
	{
		selectBG.SetActive(false);
		selectDeck.SetActive(false);
		about.SetActive(false);
	}
	
	void Awake()
	{
		// Falls back to the object named "root"; the handlers below tolerate a missing
		// SpawnScriptBase.
		if (spawnScriptBase == null)
		{
			GameObject g = GameObject.Find("root");
			if (g != null)
			{
			spawnScriptBase = g.GetComponent<SpawnScriptBase>();
			}
		}

		print
		(	"spawnScriptBase = " + spawnScriptBase + 
			" temps = " + PlayerPrefs.GetInt("temps")
		);
		
		print("init settings " + PlayerPrefs.GetInt("audio") + PlayerPrefs.HasKey("audio"));
		// Audio defaults to on when its key is absent, while temps and mouv default to off.
		audio.isChecked = PlayerPrefs.GetInt("audio",1) == 1;
		temps.isChecked = PlayerPrefs.GetInt("temps") == 1;
		mouv.isChecked = PlayerPrefs.GetInt("mouv") == 1;
		if (!audio.isChecked) 
		{
			AudioListener.volume = 0;
		}
		// These keys are stored inverted: 1 means that orientation is disabled. An absent key
		// leaves the checkbox as set in the scene.
		if (PlayerPrefs.GetInt("landscape") == 1) {landscape.isChecked = false;}
		if (PlayerPrefs.GetInt("portrait") == 1) {portrait.isChecked = false;}
	}
	
	/// <summary>
	/// Pushes the saved temps and mouv flags onto spawnScriptBase, or does nothing if none was
	/// found.
	/// </summary>
	public void initSpawn()
	{
		if (spawnScriptBase != null)
		{
			spawnScriptBase.timeEnable =  PlayerPrefs.GetInt("temps") == 1;
			spawnScriptBase.movesEnable =  PlayerPrefs.GetInt("mouv") == 1;
		}
	}
	
	IEnumerator doInOneFrame(System.Action a)
	{
		// Waits one frame before running the action.
		yield return 1;
		a();
	}

	/// <summary>
	/// Saves 0 when checked and 1 when unchecked, and toggles portrait autorotation. Unchecking
	/// portrait forces landscape back on, so at least one orientation stays allowed.
	/// </summary>
	void OnActivatePortrait() 
	{
		bool isPortrait = portrait.isChecked;
		print ("set portrait = " + isPortrait);
		PlayerPrefs.SetInt("portrait",isPortrait ? 0 : 1);
		Screen.autorotateToPortrait = isPortrait;
		Screen.autorotateToPortraitUpsideDown = isPortrait;
		if (!isPortrait) 
		{
			PlayerPrefs.SetInt("landscape",0);
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			landscape.isChecked = true;
		}
		PlayerPrefs.Save();
		SoundManager.instance.clickButton();
	}
	
	/// <summary>
	/// Mirrors OnActivatePortrait: turning landscape off re-enables and re-checks portrait.
	/// </summary>
	void OnActivateLandscape() 
	{
		bool isLand = landscape.isChecked;
		PlayerPrefs.SetInt("landscape",isLand ? 0 : 1);
		Screen.autorotateToLandscapeLeft = isLand;
		Screen.autorotateToLandscapeRight = isLand;
		if (!isLand) 
		{
			PlayerPrefs.SetInt("portrait",0);
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;
			portrait.isChecked = true;
		}
		PlayerPrefs.Save();
		SoundManager.instance.clickButton();
	}

	
	/// <summary>
	/// Saves 1 or 0 and applies it at once by setting the listener volume to full or silent.
	/// </summary>
	public void OnActivateAudio() 
	{
		print ("Audio : " + audio.isChecked);
		PlayerPrefs.SetInt("audio",audio.isChecked ? 1 : 0);
		PlayerPrefs.Save();
		AudioListener.volume = audio.isChecked ? 1 : 0;
		SoundManager.instance.clickButton();
	}
	
	public void OnActivateTemps() 
	{
		print ("Temps : " + temps.isChecked);
		PlayerPrefs.SetInt("temps",temps.isChecked ? 1 : 0);
		PlayerPrefs.Save();
		if (spawnScriptBase != null)
		{
			spawnScriptBase.timeEnable = temps.isChecked;
		}
		SoundManager.instance.clickButton();
	}
	
	/// <summary>
	/// Also refreshes the moves display through updateScoreMoves.
	/// </summary>
	public void OnActivateMoves() 
	{
		print ("mouv : " + mouv.isChecked);
		PlayerPrefs.SetInt("mouv",mouv.isChecked ? 1 : 0);
		PlayerPrefs.Save();
		if (spawnScriptBase != null)
		{
			spawnScriptBase.movesEnable = mouv.isChecked;
			spawnScriptBase.updateScoreMoves();
		}
		SoundManager.instance.clickButton();
	}

	/// <summary>
	/// Removes the "_hover2" suffix from every sliced sprite under g, restoring its normal sprite.
	/// </summary>
	public void noHover(GameObject g)
	{
		UISlicedSprite[] uiss = g.GetComponentsInChildren<UISlicedSprite>();
		foreach (UISlicedSprite uis in uiss)
		{
			uis.spriteName = uis.spriteName.Replace("_hover2", string.Empty);
		}
	}
	
	/// <summary>
	/// Records a tracking event when the plugin exists, then replaces the main panel with the deck
	/// picker; onBackButton reverses this.
	/// </summary>
	public void OnDecks()
	{
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track ("PickDeck");
		}		
		selectDeck.SetActive(true);
		mainSettings.SetActive(false);
	}
	
	public void OnBg()
	{	
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track ("PickBackground");
		}
		selectBG.SetActive(true);
		mainSettings.SetActive(false);
	}
	
	public void OnAbout()
	{		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track ("About");
		}
		about.SetActive(true);
		mainSettings.SetActive(false);
	}
	
	/// <summary>
	/// Closes the first open sub-panel, checked in the order background, decks, about, and shows
	/// the main panel. With none open, it hides the whole settings object.
	/// </summary>
	public void onBackButton()
	{
		if (selectBG.activeSelf)
		{
			selectBG.SetActive(false);
			mainSettings.SetActive(true);
		}
		else if (selectDeck.activeSelf)
		{
			selectDeck.SetActive(false);
			mainSettings.SetActive(true);
		}
		else if (about.activeSelf)
		{
			about.SetActive(false);
			mainSettings.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Opens the privacy policy page in the system browser.
	/// </summary>
	public void OnPrivacy()
	{
		
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track ("PrivacyPolicy");
		}
		Application.OpenURL("http://www.cardstudio.example/privacypolicy/");
	}
	
	/// <summary>
	/// Does nothing when no plugin instance exists.
	/// </summary>
	public void OnNews()
	{
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.track ("News");
			PluginScript.Instance.showNews();
		}
	}
}
