/*
 * Runs one solitaire game whose deal is scripted in Forth. Start fills the name labels and, one
 * frame later, hides the overlay panels and allows touches. UpdateFst then restores a saved game
 * from PlayerPrefs or deals a new one, where distribution starts the Forth word at
 * addr_distribution. Only finDistribution marks the deal as done, and Update checks for a win only
 * after both that and UpdateFst have run. newGameDoIt empties every deck and deals again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SpawnScriptForth : SpawnScriptBase {
	public static string soliName; //The name of the solitary in the game
	public GameObject uiPannel;
	public GameObject maCarte; //cards
	public GameObject deckPrefab; //prefab selon decks
	public string gameName; //The name of the game
	public Forth f;
	public UILabel[] SoliNameLbl; //label contents the solitary name
	public UILabel goal; //label of goal and the howto
	public UILabel howtoplay;
	/// <summary>
	/// Set at the end of UpdateFst; until then Update stops right after the Escape check and the
	/// base update.
	/// </summary>
	bool updatedFirst = false;
	int updateCount = 0;
	public override string getName() {
		return this.gameName;
	}
	public override void OnHelp()
	{
		// Keys are the game name plus a suffix: for a game named X they are X_goal and X_howto.
		this.goal.text = TextManager.translate[getName()+"_goal"];
		this.howtoplay.text = TextManager.translate[getName()+"_howto"];
		base.OnHelp();
	}
	//CAll the player Scripts: add a deck to the list of Decks
	public void add_deck(DeckScriptForth d) {
		if (allDecks == null)allDecks = new List<DeckScript>();
		allDecks.Add(d);
	}
	//CAll the player Scripts: add a card to the list of cards
	public void add_card(CardScript c) {
		if (cards == null)cards = new List<CardScript>();
		// index is the card's position in cards when it is added: the first card gets 0, the next
		// 1, and so on.
		c.index = cards.Count;
		cards.Add(c);
	}
	//CAll the player Scripts: prepare decks and the cards position 
	public void align_all() {
		foreach(DeckScript d in allDecks) {
			d.align();
		}
	}
	//Get the Forth script of the game
	public override void Awake() {
		f = GetComponent<Forth>();
		base.Awake();
	}
	//Start the game at the begining: ini
	public void Start() {
		foreach(UILabel lbl in this.SoliNameLbl) {
			lbl.text = soliName;
		}
		// The score panel is the parent of the time label; a win hides it and newGameDoIt shows it
		// again.
		scoreObject = scoreTime.transform.parent.gameObject;
		
		StartCoroutine(inoneframe(delegate {
			settings.GetComponent<SettingsScript>().initSpawn();
			goodJob.SetActive(false);
			settings.SetActive(false);
			rate.SetActive(false);
			stats.SetActive(false);
			GameObject[] bgpickers = GameObject.FindGameObjectsWithTag("bgPicker");
			foreach(GameObject g in bgpickers) {
				SpritePickerScript s = g.GetComponent<SpritePickerScript>();
				s.Start();
			}
			CardScript.allowTouch = true; 
		}));
	}
	//in the next frame do something...
	public IEnumerator inoneframe(System.Action a) {
		// Yielding any non-null value such as 1 makes Unity resume the coroutine on the next
		// frame, so the action runs one frame later.
		yield return 1;
		a();
	}
	
	//Update First: update the cards
	public void UpdateFst() {
		if (statsscript != null) {
			statsscript.init(this.getName());
		}
		foreach(DeckScript d in this.allDecks) {
			d.setSpawn(this);
		}
		// A value of 1 under the game name plus EnCours marks an unfinished saved game; a win sets
		// it back to 0.
		if (PlayerPrefs.GetInt(getName()+"EnCours") == 1) {
			if (PluginScript.Instance != null)PluginScript.Instance.track(getName()+"/Restore");
			CardState[] states = getPref();
			if (states == null) {
				distrib();
				firstStep = getState();
				Debug.Log ("restauration fail");
			}
			else {
				try {
					apply(states);
					firstStep = getState();
					number_moves = PlayerPrefs.GetInt(getName() + "num");
					// startTime moves back by the saved seconds so the clock resumes: at Time.time
					// 10 with 95 seconds saved, startTime becomes -85 and elapsed time reads 95.
					startTime = Time.time - PlayerPrefs.GetInt(getName() + "deltatime");
					
					// step stores the restored layout as current, and that entry is then kept as
					// firstStep.
					backward.Clear();
					forward.Clear();
					current = null;
					step ();
					firstStep = current;
					checkundoredo();
					Debug.Log ("restauration");
				}
				catch (Exception e) {
					distrib();
					Debug.LogError(e);
				}
			}
		}
		else {
			Debug.Log("new game");
			distrib();
		}
		
		
		exnumber_moves = -1;
		foreach(DeckScript d in allDecks) {
			d.align();
		}
		// After alignment every card is placed right at its target_position, so the restored or
		// dealt layout shows at once.
		foreach(CardScript c in cards) {
			
			c.transform.localPosition = c.target_position;
		}
		updatedFirst = true;
	}
	
	public override void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (mmusiaIsOpen)return;
			OnClickBackButton();
		}
		base.Update();
		if (distribuee == false) return;
		if (updatedFirst == false) return;
		updateCount++;
		// Once the win sequence has run, animStarted keeps it from running again on later frames.
		if (animStarted)return;
		// Won only when no animation is running and every deck reports isEnded; a null or
		// destroyed deck fails the Unity object test and is skipped.
		bool won = true;
		if (inanim())won = false;
		else {
		foreach(DeckScript d in allDecks) {
			if (d && !d.isEnded()) {
				won = false;
				break;
			}
		}
		}
		if (won == false) {
			if (scoreMoves.enabled != movesEnable)scoreMoves.enabled = movesEnable;
			if (scoreTime.enabled != timeEnable)scoreTime.enabled = timeEnable;
		}
		if (won ) {
			ended = true;
			goodJob.SetActive(true);
			buttons.SetActive(false);
			scoreObject.SetActive(false);
			UISlicedSprite[] sprites = goodJob.GetComponentsInChildren<UISlicedSprite>();
			foreach (UISlicedSprite sprite in sprites) {
				if (sprite.GetComponent<AlphaScript>() != null)sprite.alpha = 0;
			}
			UILabel[] labels = goodJob.GetComponentsInChildren<UILabel>();
			foreach(UILabel lbl in labels) {
				if (lbl.GetComponent<AlphaScript>() != null)lbl.alpha = 0;
			}
			CardScript.allowTouch = false;
			animStarted = true;
			if (PluginScript.Instance != null)PluginScript.Instance.track(getName()+"/Won");
			float elapsed = Time.time - startTime;
			if (statsscript != null)statsscript.endGame(getName(),elapsed,number_moves);
			PlayerPrefs.SetInt(getName()+"EnCours",0);
			PlayerPrefs.Save();
			Ask4Rate();
			// GetInt gives 0 when the key is absent, so the first win stores and submits 1.
			int NGameDone = 1 + PlayerPrefs.GetInt("NGameDone");
			Debug.Log("NGameDone = " + NGameDone);
			if (PluginScript.Instance != null) {
				var achievement ="com.renrivan.game.SolitaireCollection.WinGame" + getName();
				Debug.LogWarning("achievment : " + achievement);
				PluginScript.Instance.submitAchievement(achievement);
				PluginScript.Instance.submitScore("com.renrivan.game.SolitaireCollection.Leaderboard2",NGameDone);
			}
			else {
				Debug.Log("plugin = null...");
			}
			PlayerPrefs.SetInt("NGameDone",NGameDone);
			PlayerPrefs.Save();
			this.backward.Clear();
			this.forward.Clear();
			current = null;
			
		}
		
	}
	
	public void OnNewGameDoIt() {
		Debug.Log("NEWGAMEDOIT");
		newGameDoIt();
		this.OnClickBackButton();
		
	}
	
	
	public void newGameDoIt()
	{
		animStarted = false;
		// Every card is detached from its deck and every deck emptied before distrib deals again.
		foreach(CardScript c in cards) {
			c.deck = null;
			c.RotateTime = c.defaultRotateTime;
		}
		foreach(DeckScript d in allDecks) {
			d.cards.Clear();
		}
		distrib();
		CardScript.allowTouch = true;
		goodJob.SetActive(false);
		buttons.SetActive(true);
		scoreObject.SetActive(true);
	}
	
	void distrib() {
		this.resetSounds();
		ended = false;
		if (PluginScript.Instance != null)PluginScript.Instance.track(getName()+"/NewGame");
		number_moves = 0;
		distribution();
		extimeEnable = timeEnable;
		exmovesEnable = movesEnable;
		// The time and moves settings are kept in extimeEnable and exmovesEnable, then turned off
		// with both labels blanked during the deal; finDistribution puts them back.
		timeEnable = false;
		movesEnable = false;
		scoreMoves.text = string.Empty;
		scoreTime.text = string.Empty;
	}
	
	// Dedicate a method to handle the distribution of the cards
	void distribution() {
		// Touch stays blocked and distribuee false until finDistribution runs.
		animStarted = false;
		distribuee = false;
		CardScript.allowTouch = false;
		this.f.startCall(addr_distribution); //runs the distribution word of the Forth script
	}
	
	public int addr_distribution; //address of the distribution word in the Forth script
	
	public void finDistribution() {
		CardScript.allowTouch = true;
		distribuee = true;
		startTime = Time.time;
		if (statsscript != null)statsscript.newGame(getName());
		// The new deal becomes the only history entry: step stores it as current, it is kept as
		// firstStep, and the move count goes back to 0.
		backward.Clear();
		forward.Clear();
		current = null;
		step ();
		firstStep = current;
		number_moves = 0;
		timeEnable = extimeEnable;
		movesEnable = exmovesEnable;
	}
	bool extimeEnable = false;
	bool exmovesEnable = false;
}
