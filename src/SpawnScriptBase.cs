/*
 * Holds the shared logic of a card-game scene. It records every card's deck, face and depth as a
 * CardState array, keeps undo and redo stacks of those arrays, and rebuilds all decks from any one
 * of them. getName must be supplied by a subclass, and its result prefixes every PlayerPrefs key
 * and tracking path. step must run after each finished move, and save writes current to
 * PlayerPrefs on pause or disable. A State value steers the back button through the overlays,
 * while pause and endPause shift startTime so the clock leaves out time spent in overlays.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class SpawnScriptBase : MonoBehaviour
{
	/// <summary>
	/// Redo (next) and undo (back) button sprites; checkundoredo switches each sprite and the
	/// AutoBtnMessage on its parent together, and that parent is expected to carry one.
	/// </summary>
	public UISprite[] next;
	public UISprite[] back;
	/// <summary>
	/// Recomputed by checkundoredo: bb is whether backward holds a snapshot, nb whether forward
	/// does.
	/// </summary>
	public bool bb;
	public bool nb;
	public abstract string getName ();
	private Camera camera_;
	public AudioSource moveSnd;
	public AudioSource returnSnd;
	public AudioSource poseSnd;
	public AudioSource distribSnd;
	/// <summary>
	/// Counts of cards returned, moved and placed in the current sound window; applySounds turns
	/// them into at most one sound and resetSounds zeroes them.
	/// </summary>
	public int soundCardsReturn;
	public int soundCardsMove;
	public int soundCardsPlace;
	public GameObject rate;
	public List<GameObject> ratetodisable;
	public GameObject dealer;
	public bool distribuee = true;
	/// <summary>
	/// Undo stack of snapshots older than current, newest last.
	/// </summary>
	protected List<CardState[]> backward = new List<CardState[]> ();
	/// <summary>
	/// Redo stack, filled by OnClickBack and emptied by step and resetGame, so a new move drops any
	/// redo history.
	/// </summary>
	protected List<CardState[]> forward = new List<CardState[]> ();
	protected bool fstUpdate = true;
	public UILabel scoreMoves;
	public UILabel scoreTime;
	public GameObject scoreObject;
	public CardState[] firstStep;
	public List<CardScript> cards;
	public List<DeckScript> allDecks;
	/// <summary>
	/// Elapsed play time is Time.time minus this; endPause moves it forward by each pause's length.
	/// </summary>
	protected float startTime;
	protected int number_moves;

	public bool timeEnable;
	public bool movesEnable;
	/// <summary>
	/// Snapshot matching the board now; while it is null, step pushes no undo entry and save writes
	/// nothing.
	/// </summary>
	protected CardState[] current;

	public GameObject settings;
	public GameObject eraseLayer;
	public GameObject goodJob;
	public GameObject stats;
	public GameObject backLayout;
	public GameObject buttons;
	public GameObject decks;

	public StatsScript statsscript;
	public GameObject resetStats;

	public GameObject rules;

	/// <summary>
	/// Time.time when the clock froze, or 0 while it runs; Update shows the frozen value while it
	/// is nonzero.
	/// </summary>
	float timePause;

	protected SpawnScriptBase ()
	{

	}

	/// <summary>
	/// Call after any change to backward or forward so the buttons' visibility and clickability
	/// match the stacks.
	/// </summary>
	public void checkundoredo ()
	{
		nb = forward.Count != 0;
		bb = backward.Count != 0;
		foreach (UISprite sprite in next) {
			sprite.enabled = nb;
			sprite.transform.parent.GetComponent<AutoBtnMessage> ().enabled = nb;
		}
		foreach (UISprite sprite in back) {
			sprite.enabled = bb;
			sprite.transform.parent.GetComponent<AutoBtnMessage> ().enabled = bb;
		}
	}

	/// <summary>
	/// Caches the first child Camera; if none is found, camera_ stays null and the lookup runs
	/// again on the next access.
	/// </summary>
	public Camera camera {
		get {
			if (camera_ == null) {
				camera_ = GetComponentInChildren<Camera> ();
			}
			return camera_;
		}
	}

	void dontaskagain (bool c)
	{
		PlayerPrefs.SetInt ("dontaskagain", c ? 1 : 0);
		PlayerPrefs.Save ();
	}
		
	/// <summary>
	/// Counts wins in PlayerPrefs and shows the rate prompt only on multiples of askEvery (7, 14,
	/// 21…), unless the stored flag is 1. The counter is saved before either early return, so
	/// skipped prompts still advance it.
	/// </summary>
	public void Ask4Rate ()
	{
		int askEvery = 7;

		string wonKey = "nb_game_won_ask4rate";
		int won = PlayerPrefs.GetInt (wonKey);

		won++;

		PlayerPrefs.SetInt (wonKey, won);
		PlayerPrefs.Save ();

		if (won % askEvery != 0) {
			return;
		}

		if (PlayerPrefs.GetInt ("dontaskagain") == 1) {
			return;
		}

		if (PluginScript.Instance != null) {
			PluginScript.Instance.track (getName () + "/Ask4Rate");
		}

		rate.SetActive (true);
		// On the first prompt (won == 7) the ratetodisable objects are hidden; from the 14th win
		// on they are shown.
		if (won == askEvery) {
			foreach (GameObject gameObject in ratetodisable) {
				gameObject.SetActive (false);
			}
		} else {
			foreach (GameObject gameObject in ratetodisable) {
				gameObject.SetActive (true);
			}
		}

		goodJob.SetActive (false);
	}

	public void Rate ()
	{
		// rate is active at this point, so this hides the prompt and shows goodJob again before
		// the rate call.
		OnClickBackButton ();

		if (PluginScript.Instance != null) {
			PluginScript.Instance.track (getName () + "/Ask4Rate/Rate");
			PluginScript.Instance.rate ();
		}
	}

	/// <summary>
	/// Truncates to whole seconds and pads seconds to two digits; minutes never roll into hours,
	/// e.g. 125.7 gives 2:05 and 3725 gives 62:05.
	/// </summary>
	public static string formatTime (float t)
	{
		int totalSeconds = (int)t;
		int s = totalSeconds % 60;
		int m = totalSeconds / 60;
		if (s < 10) {
			return m + ":0" + s;
		} else {
			return m + ":" + s;
		}
	}

	public virtual void Awake ()
	{
		// The cardsSize percentages are static, so they are set back to defaults here; an override
		// that skips base.Awake skips this and the two steps below.
		cardsSize.SetDefault ();

		if (stats != null) {
			statsscript = stats.GetComponent<StatsScript> ();
		}

		// The checkbox is found by its exact object name and starts checked when the stored flag
		// is 1.
		GameObject go = GameObject.Find ("don't ask again");
		if (go) {
			go.GetComponent<UICheckbox> ().startsChecked = PlayerPrefs.GetInt ("dontaskagain") == 1;
		}
	}

	public void OnClickHome ()
	{
		// The target scene goes into the static field before the intermediate loading scene is
		// loaded.
		SpawnLoading.sceneToLoad = "home";
		Application.LoadLevelAsync ("loading");
	}

	public virtual void resetGame ()
	{
		if (PluginScript.Instance != null) {
			PluginScript.Instance.track (getName () + "/Reset");
		}
		// apply runs first, then both stacks are cleared, and checkundoredo runs last so both
		// buttons hide. startTime is set after OnClickBackButton, so any shift endPause made there
		// is overwritten.
		apply (firstStep);
		current = firstStep;
		backward.Clear ();
		forward.Clear ();
		OnClickBackButton ();
		startTime = Time.time;
		checkundoredo ();
	}

	public CardState[] getState ()
	{
		// Walks decks in allDecks order and each deck's cards in list order, tagging each entry
		// with the deck's index. If the decks together hold fewer than cards.Count cards, the
		// trailing entries stay null.
		CardState[] state = new CardState[cards.Count];
		int n = 0;
		for (int i = 0; i < allDecks.Count; i++) {
			DeckScript deck = allDecks [i];
			foreach (CardScript card in deck.cards) {
				state [n] = card.state (i);
				n++;
			}
		}

		return state;
	}

	public void apply (CardState[] step)
	{
		// Every deck is emptied and every card detached first, so a card missing from step ends
		// with deck null.
		foreach (DeckScript deck in allDecks ) {
			deck.cards.Clear ();
		}
		foreach (CardScript card in cards) {
			card.deck = null;
		}
		for (int i = 0; i < step.Length; i++) {
			// A null entry marks the end of a partly filled snapshot from getState.
			if (step [i] == null)
				break;
			CardScript card = cards [step [i].cardIndex];
			DeckScript deck = allDecks [step [i].deckIndex];
			if (step [i].show) {
				card.setShow ();
			} else {
				card.setBack ();
			}
			// Entries are applied in array order, so each deck gets its cards back in the order
			// getState read them.
			deck.addNewCard (card);
			// Each card takes three depth slots: background at z, label at z+1, black overlay at
			// z+2.
			card.bg.depth = step [i].z;
			card.labelImg.depth = step [i].z + 1;
			card.black.depth = step [i].z + 2;
			card.selected = false;
		}
		// Aligning once after all cards are placed keeps decks from laying out half-built lists.
		foreach (DeckScript deck in allDecks) {
			deck.align ();
		}
	}

	public void updateScoreMoves ()
	{
		scoreMoves.text = movesEnable ? "" + number_moves : string.Empty;
	}

	/// <summary>
	/// Records a finished move: the old current goes onto backward, a fresh snapshot becomes
	/// current, and redo history is dropped. Starting from firstStep, after moves A and B backward
	/// holds [start, after A] and current is after B.
	/// </summary>
	public void step ()
	{
		number_moves++;
		updateScoreMoves ();

		CardState[] currentState = getState ();
		if (current != null) {
			backward.Add (current);
		}
		current = currentState;
		forward.Clear ();
		checkundoredo ();
	}

	public void OnApplicationPause (bool paused)
	{
		if (paused) {
			save ();

			// From Ingame, OnClickBackButton opens the back overlay, which also pauses the clock.
			if (state.Equals (State.Ingame) && !ended) {
				OnClickBackButton ();
			}
		}
	}

	public void OnDisable ()
	{
		save();
	}

	void save ()
	{
		// Writes the move count, whole elapsed seconds, an EnCours flag of 1 and four ints per
		// card, all keyed by getName plus the card's slot.
		CardState[] cs = current;
		if (cs == null) {
			return;
		}
		string gn = getName ();
		PlayerPrefs.SetInt (gn + "num", number_moves);
		PlayerPrefs.SetInt (gn + "deltatime", (int)(Time.time - startTime));
		PlayerPrefs.SetInt (gn + "EnCours", 1);
		for (int i = 0; i < cs.Length; i++) {
			PlayerPrefs.SetInt (gn + "Card_index_" + i, cs [i].cardIndex);
			PlayerPrefs.SetInt (gn + "Card_deck_" + i, cs [i].deckIndex);
			PlayerPrefs.SetInt (gn + "Card_show_" + i, cs [i].show ? 1 : 0);
			PlayerPrefs.SetInt (gn + "Card_z_" + i, cs [i].z);
		}
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Reads back cards.Count entries; a missing key gives GetInt's default 0, so an unsaved slot
	/// comes back as card 0 in deck 0 at depth 0, face down.
	/// </summary>
	public CardState[] getPref ()
	{
		string gn = getName ();
		CardState[] state = new CardState [cards.Count];
		for (int i = 0; i < state.Length; i++) {
			state [i] = new CardState ();
			state [i].cardIndex = PlayerPrefs.GetInt (gn + "Card_index_" + i);
			state [i].deckIndex = PlayerPrefs.GetInt (gn + "Card_deck_" + i);
			state [i].z = PlayerPrefs.GetInt (gn + "Card_z_" + i);
			state [i].show = PlayerPrefs.GetInt (gn + "Card_show_" + i) == 1;
		}
		return state;
	}

	public void OnClickBack ()
	{

		// Undo: current goes onto forward, the newest backward entry becomes current and the board
		// is rebuilt from it.
		if (backward.Count != 0) {
			forward.Add (current);
			current = backward [backward.Count - 1];
			backward.RemoveAt (backward.Count - 1);
			apply (current);
			checkundoredo ();
		}
	}

	public void OnClickNext ()
	{
		// Redo, the mirror of OnClickBack.
		if (forward.Count != 0) {
			backward.Add (current);
			current = forward [forward.Count - 1];
			forward.RemoveAt (forward.Count - 1);
			apply (current);
			checkundoredo ();
		}
	}

	/// <summary>
	/// Opens the rules, hides settings and buttons, blocks touch and freezes the clock;
	/// OnClickBackButton in INHelp undoes each step.
	/// </summary>
	public virtual void OnHelp ()
	{
		if (PluginScript.Instance != null) {
			PluginScript.Instance.track (getName () + "/Help");
		}
		rules.SetActive (true);
		settings.SetActive (false);
		buttons.SetActive (false);
		state = State.INHelp;
		CardScript.allowTouch = false;

		pause ();
	}

	protected enum State
	{
		Ingame,
		InSettings,
		InConfirmNewGame,
		InStats,
		InBack,
		INHelp
	}

	protected State state;
	/// <summary>
	/// When set, OnApplicationPause skips the back overlay and leaving stats returns to goodJob.
	/// </summary>
	protected bool ended;
	protected bool animStarted;
	protected int exnumber_moves;
	protected string extime;

	/// <summary>
	/// Closes the topmost layer. The rate prompt and goodJob are checked before state, so they take
	/// priority whatever the state. From Ingame it opens the back overlay instead, so two calls
	/// toggle in and out of InBack.
	/// </summary>
	public virtual void OnClickBackButton ()
	{
		if (rate.activeSelf) {
			rate.SetActive (false);
			goodJob.SetActive (true);

			if (PluginScript.Instance != null) {
				PluginScript.Instance.track (getName () + "/Ask4Rate/Close");
			}

		} else if (goodJob.activeSelf) {
			OnClickHome ();

		}else if (state.Equals (State.INHelp)) {
			rules.SetActive (false);
			CardScript.allowTouch = true;
			state = State.Ingame;
			buttons.SetActive (true);
			endPause ();

			if (PluginScript.Instance != null) {
				PluginScript.Instance.track (getName () + "/Help/Close");
			}

		} else if (state.Equals (State.InSettings)) {
			// SettingsScript decides whether settings closes; play resumes only once it has
			// deactivated the settings object.
			settings.GetComponent<SettingsScript> ().onBackButton ();
			if (!settings.activeSelf) {
				endPause ();
				buttons.SetActive (true);
				scoreObject.SetActive (true);
				decks.SetActive (true);
				CardScript.allowTouch = true;
				state = State.Ingame;
			}
		} else if (state.Equals (State.InConfirmNewGame)) {
			buttons.SetActive (true);
			scoreObject.SetActive (true);
			decks.SetActive (true);
			CardScript.allowTouch = true;
			eraseLayer.SetActive (false);
			state = State.Ingame;
		} else if (state.Equals (State.InStats)) {
			// Two levels: the reset-stats confirmation goes back to stats first, and only a
			// further call closes stats.
			if (resetStats.activeSelf) {
				stats.SetActive (true);
				resetStats.SetActive (false);
			} else {
				stats.SetActive (false);
				// After a finished game the clock stays frozen and goodJob returns.
				if (ended) {
					goodJob.SetActive (true);
					state = State.Ingame;
				} else {
					buttons.SetActive (true);
					CardScript.allowTouch = true;
					state = State.Ingame;
					endPause ();
				}
			}


		} else if (state.Equals (State.Ingame)) {
			decks.SetActive (false);
			CardScript.allowTouch = false;
			backLayout.SetActive (true);
			buttons.SetActive (false);
			scoreObject.SetActive (false);
			state = State.InBack;
			pause ();
		} else if (state.Equals (State.InBack)) {
			decks.SetActive (true);
			CardScript.allowTouch = true;
			backLayout.SetActive (false);
			buttons.SetActive (true);
			scoreObject.SetActive (true);
			endPause ();
			state = State.Ingame;
		}
	}

	/// <summary>
	/// Pausing at 100 with startTime 40 and resuming at 130 makes startTime 70, so elapsed stays
	/// 60.
	/// </summary>
	void pause ()
	{
		timePause = Time.time;
	}

	void endPause ()
	{
		startTime += Time.time - timePause;
		// 0 marks the clock as running for Update.
		timePause = 0;
	}

	public void OnClickStats ()
	{
		pause ();

		if (PluginScript.Instance != null) {
			PluginScript.Instance.track (getName () + "/Stats");
		}

		stats.SetActive (true);
		settings.SetActive (false);
		goodJob.SetActive (false);
		state = State.InStats;
		buttons.SetActive (false);
		CardScript.allowTouch = false;
	}

	public void OnClickSettings ()
	{
		if (PluginScript.Instance != null) {
			PluginScript.Instance.track (getName () + "/Ingame/Settings");
		}

		pause ();
		buttons.SetActive (false);
		scoreObject.SetActive (false);
		CardScript.allowTouch = false;
		settings.SetActive (true);
		state = State.InSettings;
	}

	/// <summary>
	/// Enters the confirm state; OnClickBackButton in InConfirmNewGame cancels it and restores the
	/// board UI.
	/// </summary>
	public void OnClickRetry ()
	{
		ended = false;
		if (PluginScript.Instance != null) {
			PluginScript.Instance.track (getName () + "/Retry");
		}
		state = State.InConfirmNewGame;
		buttons.SetActive (false);
		scoreObject.SetActive (false);
		decks.SetActive (false);
		CardScript.allowTouch = false;
		settings.SetActive (false);
		eraseLayer.SetActive (true);
	}

	public void OnOtherGames ()
	{
		if (PluginScript.Instance != null) {
			PluginScript.Instance.track (getName () + "/Ingame/MoreGames");
			PluginScript.Instance.showOtherGames ();
		}

	}

	public bool mmusiaIsOpen;

	/// <summary>
	/// Frames since any card was last animating; Update re-stacks depths once it reaches 10.
	/// </summary>
	public int lastSuperZ;

	void MMUSIAListOpen ()
	{
		PluginScript.Instance.hidePub (0);
		mmusiaIsOpen = true;
	}

	void MMUSIAListClose ()
	{
		PluginScript.Instance.showPub (0, 0, 0);
		mmusiaIsOpen = false;
	}

	/// <summary>
	/// Orders cards by background depth, lowest first, so re-stacking keeps the current visual
	/// order.
	/// </summary>
	class CardsComparer : Comparer<CardScript>
	{

		public CardsComparer ()
		{
		}

		#region IComparer[CardScript] implementation

		public override int Compare (CardScript a, CardScript b)
		{
			return a.bg.depth - b.bg.depth;
		}

		#endregion
	}

	public bool inanim ()
	{
		return cards.Exists (c => c.inAnim ());
	}

	/// <summary>
	/// Plays at most one sound per window. More than 5 moves, or more than 1 move with more than 3
	/// returns, plays distribSnd once and latches indistrib. While latched, windows that have moves
	/// or returns stay silent; only a window with neither clears the latch. Otherwise return beats
	/// move, and move beats place.
	/// </summary>
	public void applySounds ()
	{
		if ((soundCardsReturn > 3 && soundCardsMove > 1) || soundCardsMove > 5) {
			if (!indistrib) {
				distribSnd.Play ();
				indistrib = true;
			}
		} else if (!indistrib || (soundCardsMove == 0 && soundCardsReturn == 0)) {
			if (soundCardsReturn != 0) {
				returnSnd.Play ();
				indistrib = false;
			} else if (soundCardsMove != 0) {
				moveSnd.Play ();
				indistrib = false;
			} else if (soundCardsPlace != 0) {
				poseSnd.Play ();
				indistrib = false;
			} else {
				indistrib = false;
			}
		}
	}

	public void resetSounds ()
	{
		soundCardsMove = 0;
		soundCardsPlace = 0;
		soundCardsReturn = 0;
		frameCount = 0;
	}

	int exs;
	bool indistrib;
	int frameCount;

	public virtual void Update ()
	{
		// resetSounds sets frameCount back to 0, so a sound window closes every 14th frame. While
		// silent, the counts are dropped every frame.
		frameCount++;

		if (CardScript.silent) {
			resetSounds ();
		} else if (frameCount % 15 == 14) {
			applySounds ();
			resetSounds ();
		}

		if (timeEnable) {
			// While paused the label shows the frozen time; exs stops it from being rewritten more
			// than once per whole second.
			int deltatime = (int)((timePause == 0 ? Time.time : timePause) - startTime);
			if (exs != deltatime) {
				if (scoreTime != null)
					scoreTime.text = formatTime ((timePause == 0 ? Time.time : timePause) - startTime);
				exs = deltatime;
			}
		} else if (scoreTime != null && scoreTime.text != string.Empty) {
			scoreTime.text = string.Empty;
		}

		// Any running animation restarts the count, and re-stacking waits until 10 frames pass
		// with no card animating. lastSuperZ is not reset afterwards, so re-stacking then repeats
		// every frame while all stays still.
		if (inanim ()) {
			lastSuperZ = 0;
		}
		lastSuperZ++;
		if (lastSuperZ >= 10) {
			if (inanim ()) {
				lastSuperZ = 0;
				return;
			}
			// Sorting a copy leaves cards in its own order, which CardState.cardIndex relies on.
			List<CardScript> allcards = new List<CardScript> ();
			cards.ForEach (a => {
				allcards.Add (a);
			});
			allcards.Sort (new CardsComparer ());
			CardScript.globalZ = 0;
			foreach (CardScript card in allcards) {
				card.superZ ();
			}
		}

	}
}
