// The five scenes, built in code as the Unity editor would have saved them: each object, name,
// tag, field, button wiring and start state that the scripts of src/ find or read.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes {
	/// <summary>
	/// The GUI layer index, looked up again on every Build; Obj and Root stamp it on each object
	/// they make, and Root turns it into the camera's event mask.
	/// </summary>
	static int gui;
	/// <summary>
	/// The font and atlas are static, so they outlive a scene load: every scene after the first
	/// reuses them, and the atlas keeps each sprite name that Art has added so far.
	/// </summary>
	static UIFont font;
	static UIAtlas atlas;

	/// <summary>
	/// The scene builder handed to Engine: it fills the scene named by the load, and a name outside
	/// the five builds nothing.
	/// </summary>
	public static void Build(string name) {
		gui = LayerMask.NameToLayer("GUI");
		// The font doubles as the flag for the shared assets: only the first Build makes the atlas
		// and font, and later calls skip Assets.
		if (font == null) Assets();
		switch (name) {
		case "splash": Splash(); break;
		case "loading": Loading(); break;
		case "home": Home(); break;
		case "allgames": AllGames(); break;
		case "interpreted": Interpreted(); break;
		}
	}

	// ---- building blocks ----

	static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0) {
		// Every object is put on the GUI layer, so NGUITools.FindCameraForLayer returns this
		// scene's camera for it and the UICamera event mask covers it; a null parent leaves the
		// object at the top of the scene.
		GameObject go = new GameObject(name);
		go.layer = gui;
		if (parent != null) go.transform.parent = parent.transform;
		// Position is set after parenting, so x and y are relative to the parent: a button at x
		// -200 under an object at x 400 sits at 200.
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = Vector3.one;
		return go;
	}

	static T Add<T>(string name, GameObject parent, float x = 0, float y = 0) where T : Component {
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	static UILabel Label(string name, GameObject parent, string text, float x = 0, float y = 0, bool translate = false) {
		// Label and sprite sizes are carried by localScale; a label gets 32 by 32, and the
		// translate flag adds a TranslationCCText beside it.
		UILabel l = Add<UILabel>(name, parent, x, y);
		l.font = font;
		l.text = text;
		l.transform.localScale = new Vector3(32, 32, 1);
		if (translate) l.gameObject.AddComponent<TranslationCCText>();
		return l;
	}

	static UISprite Sprite(string name, GameObject parent, string sprite, float w = 100, float h = 100) {
		// The sprite's name is registered in the atlas before the sprite is made, so any name used
		// here exists in the atlas, even with blank art.
		Art(sprite);
		UISprite s = Add<UISprite>(name, parent);
		s.atlas = atlas;
		s.spriteName = sprite;
		s.transform.localScale = new Vector3(w, h, 1);
		return s;
	}

	static GameObject Button(string name, GameObject parent, GameObject target, string function, float x = 0, float y = 0) {
		return Button<UIButtonMessage>(name, parent, target, function, x, y);
	}

	static GameObject Button<T>(string name, GameObject parent, GameObject target, string function, float x = 0, float y = 0) where T : UIButtonMessage {
		// Buttons always get a BoxCollider of 200 by 60 local units, and their message goes to
		// target's functionName; a null target is passed for the background and card-back choices.
		GameObject go = Obj(name, parent, x, y);
		T b = go.AddComponent<T>();
		b.target = target;
		b.functionName = function;
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = new Vector3(200, 60, 1);
		return go;
	}

	static UICheckbox Checkbox(string name, GameObject parent, GameObject receiver, string function, bool on) {
		// A checkbox's start state comes from startsChecked, and changes are sent to
		// eventReceiver's functionName; its collider keeps the default size.
		UICheckbox c = Add<UICheckbox>(name, parent);
		c.startsChecked = on;
		c.eventReceiver = receiver;
		c.functionName = function;
		c.gameObject.AddComponent<BoxCollider>();
		return c;
	}

	static AudioSource Sound(string name, GameObject parent) {
		return Add<AudioSource>(name, parent);
	}

	static GameObject Root(string scene) {
		// Each scene has one "root" holding a child named "Camera"; Settings and Interpreted find
		// that child by name, so it must keep that name.
		GameObject root = new GameObject("root");
		root.layer = gui;
		root.AddComponent<UIRoot>();
		GameObject cam = Obj("Camera", root);
		cam.tag = "MainCamera";
		// The camera sits 1000 units in front of the UI plane, tagged MainCamera.
		cam.transform.localPosition = new Vector3(0, 0, -1000);
		cam.AddComponent<Camera>();
		UICamera ui = cam.AddComponent<UICamera>();
		// Only the GUI layer receives events: with GUI as layer 8, for example, the mask is 1 << 8
		// = 256.
		ui.eventReceiverMask = 1 << gui;
		// Every scene but the splash gets an AdsSize, handed this camera's UICamera as clipCamera.
		if (scene != "splash") cam.AddComponent<AdsSize>().clipCamera = ui;
		return root;
	}

	static UITexture Background(GameObject root) {
		UITexture t = Add<UITexture>("GlobalBackground", root);
		// Depth -5000 keeps the background below the game board, which Interpreted gives depth
		// -4000.
		t.depth = -5000;
		t.gameObject.AddComponent<BGSize>();
		return t;
	}

	/// <summary>
	/// Each name is used four times over: the picker object's name, its
	/// SpritePickerScript.spriteName, its texture's name and its thumbnail sprite.
	/// </summary>
	static readonly string[] backgrounds = {"Bg_1", "Bg_2", "Bg_3"};

	/// <summary>
	/// The background choices, tagged bgPicker: each shows its texture on GlobalBackground.
	/// </summary>
	static void Pickers(GameObject parent, bool buttons) {
		// One hover sprite is shared by all the choices of this parent; each SpritePickerScript
		// gets the same one.
		UISlicedSprite hover = Add<UISlicedSprite>("hover", parent);
		hover.atlas = atlas;
		hover.spriteName = "cadre_hover";
		hover.gameObject.AddComponent<UIAnchor>();
		for (int i = 0; i < backgrounds.Length; i++) {
			// With buttons the choices get colliders and stand at x -200, 0 and 200 for i = 0, 1
			// and 2; without, they are bare objects with no collider, as on the loading screen.
			GameObject go = buttons ? Button(backgrounds[i], parent, null, "onClick", -200 + 200 * i) : Obj(backgrounds[i], parent);
			go.tag = "bgPicker";
			SpritePickerScript p = go.AddComponent<SpritePickerScript>();
			p.spriteName = backgrounds[i];
			// The texture carries only the background's name, so what tells the backgrounds apart
			// is that name.
			p.my_texture = new Texture();
			p.my_texture.name = backgrounds[i];
			p.hover = hover;
			Sprite("thumb", go, backgrounds[i], 150, 100);
		}
	}

	/// <summary>
	/// The atlas holds each sprite's name, its art a blank placeholder.
	/// </summary>
	static void Art(params string[] names) {
		// Names already in the atlas are skipped, so calling Sprite many times with the same name
		// adds one entry; a new entry holds just the name.
		foreach (string n in names)
			if (atlas.GetSprite(n) == null) atlas.spriteList.Add(new UIAtlas.Sprite { name = n });
	}

	static void Assets() {
		// The atlas and font are made between raising and lowering Engine.BuildingAssets, the same
		// bracket each prefab below is built in.
		Engine.BuildingAssets = true;
		atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		font = new GameObject("Font").AddComponent<UIFont>();
		Engine.BuildingAssets = false;
		// The thirteen value sprites run in the same order as Program.values, followed by the four
		// suit images.
		Art("A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "IMG_Coeur", "IMG_Carreau", "IMG_Pic", "IMG_trefle",
			"emplacement_A", "emplacement_K", "emplacement_Q", "emplacement_J", "emplacement_trash", "emplacement_shuffle",
			"ICN_GooglePlayGames_ON2", "ICN_favourites_yellow");
	}

	/// <summary>
	/// A card: its five sprites, a collider from its top centre down, sized by cardsSize.
	/// </summary>
	static GameObject CardPrefab() {
		// The card is a prefab with no parent, made inside the BuildingAssets bracket and later
		// handed to the spawning scripts.
		Engine.BuildingAssets = true;
		GameObject card = Obj("card", null);
		BoxCollider box = card.AddComponent<BoxCollider>();
		// The collider is one unit wide and high, centred half a unit down, so it spans from the
		// card's top edge to one unit below, matching sprites pivoted at the top; cardsSize sets
		// the real size.
		box.center = new Vector3(0, -0.5f, 0);
		box.size = new Vector3(1, 1, 0);
		card.AddComponent<cardsSize>();
		CardScript cs = card.AddComponent<CardScript>();
		cs.bg = CardSprite("bg", card, "carte_dos_couleur");
		cs.bgdeco = CardSprite("bgdeco", card, "carte_dos_01");
		cs.labelImg = CardSprite("labelImg", card, "A");
		cs.black = CardSprite("black", card, "black");
		cs.selectedSprite = CardSprite("selected", card, "selected");
		// The rotation time and its default both start at 0.4.
		cs.RotateTime = cs.defaultRotateTime = 0.4f;
		Engine.BuildingAssets = false;
		return card;
	}

	static UISprite CardSprite(string name, GameObject card, string sprite) {
		// Card sprites are one unit square with a top pivot, like the collider above.
		UISprite s = Sprite(name, card, sprite, 1, 1);
		s.pivot = UIWidget.Pivot.Top;
		return s;
	}

	/// <summary>
	/// A pile: DeckScriptForth with its collider and anchor, and its place sprite sized as a card.
	/// </summary>
	static GameObject DeckPrefab() {
		// The pile prefab is DeckObject with no parent, inside the BuildingAssets bracket; Loading
		// builds its two piles with DeckObject straight under its own objects instead.
		Engine.BuildingAssets = true;
		GameObject deck = DeckObject("deck", null);
		Engine.BuildingAssets = false;
		return deck;
	}

	static GameObject DeckObject(string name, GameObject parent) {
		GameObject deck = Obj(name, parent);
		// The pile's own collider is one unit square, centred on the pile.
		deck.AddComponent<BoxCollider>().size = Vector3.one;
		deck.AddComponent<UIAnchor>();
		deck.AddComponent<DeckScriptForth>();
		UISprite s = Sprite("sprite", deck, "emplacement", 1, 1);
		s.pivot = UIWidget.Pivot.Top;
		s.gameObject.AddComponent<cardsSize>();
		// A second collider on the place sprite covers one card height below the top edge.
		BoxCollider area = s.gameObject.AddComponent<BoxCollider>();
		area.center = new Vector3(0, -0.5f, 0);
		area.size = Vector3.one;
		// That collider is disabled, so it takes no hits itself; it is given to the pile's
		// collidLike as otherCollider.
		area.enabled = false;
		deck.AddComponent<collidLike>().otherCollider = area;
		return deck;
	}

	// ---- splash ----

	static void Splash() {
		// The splash root gets no AdsSize, as Root leaves it out for this name.
		GameObject root = Root("splash");
		UITexture t = Add<UITexture>("splash", root);
		t.gameObject.AddComponent<splash>().uit = t;
		// The screenshots object has no parent, so it stands outside the root; its two entries are
		// 1280 by 720 and 2048 by 1536, both with s 1.
		screenshots shots = Obj("screenshots", null).AddComponent<screenshots>();
		shots.resolutions.Add(new screenshots.resolution { w = 1280, h = 720, s = 1, name = "phone" });
		shots.resolutions.Add(new screenshots.resolution { w = 2048, h = 1536, s = 1, name = "tablet" });
	}

	// ---- loading ----

	static void Loading() {
		GameObject root = Root("loading");
		Background(root);
		Pickers(Obj("pickers", root), false);
		GameObject board = Obj("board", root);
		GameObject piles = Obj("piles", board);
		SpawnLoading sl = root.AddComponent<SpawnLoading>();
		sl.deck1 = DeckObject("deck1", piles).GetComponent<DeckScript>();
		sl.deck2 = DeckObject("deck2", piles).GetComponent<DeckScript>();
		// The two piles sit at x offsets -0.1 and 0.1 of the screen, both 0.15 up.
		sl.deck1.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.1f, 0.15f);
		sl.deck2.GetComponent<UIAnchor>().relativeOffset = new Vector2(0.1f, 0.15f);
		sl.maCarte = CardPrefab();
		Obj("blocker", root).AddComponent<RemoveMe>();
		// SoundManager and PluginScript are made with no parent, outside the root, and the click
		// source is a child of SoundManager.
		GameObject sound = Obj("SoundManager", null);
		sound.AddComponent<SoundManager>().buttons = Sound("click", sound);
		Obj("PluginScript", null).AddComponent<PluginScript>();
	}

	// ---- settings, shared by home and the game ----

	static readonly string[] backs = {"carte_dos_01", "carte_dos_02", "carte_dos_03"};

	/// <summary>
	/// parent must contain a child named "Camera", as roots from Root do; otherwise Find returns
	/// null and the last lines fail.
	/// </summary>
	static GameObject Settings(GameObject parent, GameObject back) {
		GameObject settings = Obj("settings", parent);
		SettingsScript ss = settings.AddComponent<SettingsScript>();
		GameObject main = Obj("mainSettings", settings);
		ss.mainSettings = main;
		Label("title", main, "Settings", 0, 300, true);
		// Sound, landscape and portrait start on, and clock and moves start off; each change goes
		// to SettingsScript by the name given.
		ss.audio = Checkbox("Sound", main, settings, "OnActivateAudio", true);
		ss.temps = Checkbox("Clock", main, settings, "OnActivateTemps", false);
		ss.mouv = Checkbox("Moves", main, settings, "OnActivateMoves", false);
		ss.landscape = Checkbox("Landscape", main, settings, "OnActivateLandscape", true);
		ss.portrait = Checkbox("Portrait", main, settings, "OnActivatePortrait", true);
		Button("Card back", main, settings, "OnDecks");
		Button("Background", main, settings, "OnBg");
		Button("About", main, settings, "OnAbout");
		Button("Privacy", main, settings, "OnPrivacy");
		Button("News", main, settings, "OnNews");
		// Back hangs under settings rather than mainSettings, and its message goes to the back
		// object passed in.
		Button("Back", settings, back, "OnClickBackButton");
		ss.ref_height = Sprite("ref_height", main, "cadre");
		ss.scoresLabel = Label("scores", main, string.Empty);

		GameObject decks = Obj("selectDeck", settings);
		ss.selectDeck = decks;
		GameObject halo = Obj("halo", decks);
		Sprite("halo", halo, "halo");
		for (int i = 0; i < backs.Length; i++) {
			// Three card-back buttons sit at x -200, 0 and 200 and share the one halo.
			GameObject go = Button(backs[i], decks, null, "onClick", -200 + 200 * i);
			DeckStyleScript ds = go.AddComponent<DeckStyleScript>();
			ds.bg = Sprite("bg", go, "carte_dos_couleur");
			// Each back's colour grows with i: i = 0 gives (0.54, 0, 0) and i = 2 gives (0.54,
			// 0.2, 0.4).
			ds.bg.color = new Color(0.54f, 0.1f * i, 0.2f * i, 1);
			ds.fg = Sprite("fg", go, backs[i]);
			ds.textureHallo = halo;
		}

		GameObject bgs = Obj("selectBG", settings);
		ss.selectBG = bgs;
		Pickers(bgs, true);

		GameObject about = Obj("about", settings);
		ss.about = about;
		about.AddComponent<UIPanel>();
		// The about panel is clipped between 0.1 and 0.9 in height, with right at 1.
		about.AddComponent<clipPercent>().bottom = 0.1f;
		about.GetComponent<clipPercent>().top = 0.9f;
		about.GetComponent<clipPercent>().right = 1;
		UILabel text = Label("about", about, "about_text", 0, 0, true);
		BoxCollider frame = about.AddComponent<BoxCollider>();
		frame.size = new Vector3(800, 400, 1);
		// The about text is shrunk to fit the 800 by 400 frame collider, through the scene
		// camera's UICamera.
		ShrintToFitBoxCollider fit = text.gameObject.AddComponent<ShrintToFitBoxCollider>();
		fit.bc = frame;
		fit.camera = parent.transform.Find("Camera").GetComponent<UICamera>();
		return settings;
	}

	// ---- home ----

	static void Home() {
		GameObject root = Root("home");
		HomeManager hm = root.AddComponent<HomeManager>();
		root.AddComponent<FindBadObjects>().update = true;
		Background(root);
		hm.background = Obj("background", root).AddComponent<GUITexture>();
		RefFontSelect rf = root.AddComponent<RefFontSelect>();
		rf.f = font;
		switchfont sf = root.AddComponent<switchfont>();
		sf.thisfont = font;
		// Japanese maps to the same font as every other language here.
		sf.fonts.Add(new switchfont.param { lng = SystemLanguage.Japanese, reference = font });

		hm.deco = Obj("deco", root);
		PlacementDecoCarre pd = hm.deco.AddComponent<PlacementDecoCarre>();
		pd.haut = Sprite("top", hm.deco, "deco_h", 600, 20);
		pd.bas = Sprite("bottom", hm.deco, "deco_h", 600, 20);
		pd.gauche = Sprite("left", hm.deco, "deco_v", 20, 400);
		pd.droite = Sprite("right", hm.deco, "deco_v", 20, 400);
		pd.update = true;
		GameObject wide = Obj("wide", hm.deco);
		// The deco cards sit under an OnOrientation set to landscape.
		wide.AddComponent<OnOrientation>().orientation = OnOrientation.C.Landscape;
		Sprite("cards", wide, "deco_cards");

		hm.logo = Obj("logo", root, 0, 250);
		UILabel title = Label("title", hm.logo, "app_name", 0, 0, true);
		TextScale ts = title.gameObject.AddComponent<TextScale>();
		title.gameObject.AddComponent<BoxCollider>();
		title.gameObject.AddComponent<autodisableCollider>();
		OrientationParam op = title.gameObject.AddComponent<OrientationParam>();
		op.type = "TextScale";
		// OrientationParam names the component and field as strings, so they must match
		// TextScale's relativeMargin: 0.1 in landscape, 0.2 in portrait.
		op.parameters = new OrientationParam.P[] { new OrientationParam.P { field = "relativeMargin", landscapeValue = 0.1f, portraitValue = 0.2f } };

		hm.leftbuttons = Obj("leftbuttons", root, -400, 100);
		hm.leftbuttons.AddComponent<UIAnchor>().relativeOffset = new Vector2(-0.3f, 0.1f);
		OrientationParamVector2 opv = hm.leftbuttons.AddComponent<OrientationParamVector2>();
		opv.type = "UIAnchor";
		// The landscape value equals the offset set just above, so the start offset and the
		// landscape one agree; portrait moves the buttons to (0, -0.1).
		opv.parameters = new OrientationParamVector2.P[] { new OrientationParamVector2.P { field = "relativeOffset", landscapeValue = new Vector2(-0.3f, 0.1f), portraitValue = new Vector2(0, -0.1f) } };
		GameObject play = Button("Play", hm.leftbuttons, root, "GotoIngame");
		GameObject settingsButton = Button("Settings", hm.leftbuttons, root, "GotoSettings");
		GameObject share = Button("Share", hm.leftbuttons, root, "share");
		GameObject fb = Button("Facebook", hm.leftbuttons, root, "facebook");
		Spacer sp = hm.leftbuttons.AddComponent<Spacer>();
		sp.mode = Spacer.Mode.Vertical;
		sp.fromPos = hm.leftbuttons;
		// The Spacer gets the four button icons in the order play, settings, share, Facebook,
		// placed vertically from leftbuttons.
		sp.gameObjects = new UIWidget[] { Sprite("icon", play, "btn_play", 200, 60), Sprite("icon", settingsButton, "btn", 200, 60), Sprite("icon", share, "btn", 200, 60), Sprite("icon", fb, "btn", 200, 60) };

		hm.rightButtons = Obj("rightButtons", root, 400, 100);
		GameObject games = Button("Google Play", hm.rightButtons, root, "social");
		Sprite("icon", games, "ICN_GooglePlayGames_ON").gameObject.AddComponent<PlayServicesAlpha>();
		Button("Leaderboards", hm.rightButtons, root, "showLeaderboardAchievements");
		Button("More games", hm.rightButtons, root, "moreGames");
		Button("Other games", hm.rightButtons, root, "otherGames");
		Button("Newsletter", hm.rightButtons, root, "newsLetter");
		Button("App of the day", hm.rightButtons, root, "AppOfTheDay");
		hm.toremoveifbuy = Obj("toremoveifbuy", hm.rightButtons);
		Button("Remove ads", hm.toremoveifbuy, root, "OnRemoveAds");
		GameObject restore = Button("Restore", hm.toremoveifbuy, root, "OnClickRestaure");
		// noamazone gets the Google Play button and the Restore button in its toremove list.
		root.AddComponent<noamazone>().toremove.AddRange(new GameObject[] { games, restore });

		hm.promoGameObject = Obj("promo", root, 0, -300);
		Button("Solitaire", hm.promoGameObject, root, "solilink_solitaire");
		Button("Spider", hm.promoGameObject, root, "solilink_spider");
		Button("FreeCell", hm.promoGameObject, root, "solilink_freecell");

		hm.quit = Obj("quit", root);
		ResizeFontTranslation rft = Label("question", hm.quit, "Do you want to quit?", 0, 100, true).gameObject.AddComponent<ResizeFontTranslation>();
		rft.lng.Add("English");
		rft.v.Add(90);
		Button("Quit", hm.quit, root, "OnQuit");
		Button("Cancel", hm.quit, root, "onCancelQuit");
		GameObject frame = Obj("frame", hm.quit);
		frame.AddComponent<NinepatchMinWidth>().minW = 800;
		Add<UIStretch>("patch", frame).style = UIStretch.Style.Both;
		// The quit box starts inactive, like googleplus, its board and reprendre below; Program
		// skips inactive objects, so none of them can be shown or tapped until activated.
		hm.quit.SetActive(false);

		hm.googleplus = Obj("googleplus", root);
		Button("Sign in", hm.googleplus, root, "social_login");
		hm.googleplus.SetActive(false);
		hm.googleplus_board = Obj("googleplus_board", root);
		Button("Achievements", hm.googleplus_board, root, "social_achievments");
		Button("Leaderboard", hm.googleplus_board, root, "social_leaderboards");
		Button("Sign out", hm.googleplus_board, root, "social_logout");
		hm.googleplus_board.SetActive(false);
		hm.reprendre = Obj("reprendre", root);
		hm.reprendre.SetActive(false);

		GameObject banner = Obj("banner", root);
		banner.AddComponent<AdsShower>();
		banner.AddComponent<bottomPub>();

		hm.settings = Settings(root, root);
		// The only settings button handed to HomeManager is the scores label of the settings built
		// just above.
		hm.settingsButtons = new GameObject[] { hm.settings.GetComponent<SettingsScript>().scoresLabel.gameObject };
	}

	// ---- the game list ----

	static readonly string[] sorts = {"Name", "Favourites", "Category", "Last played", "Most played"};
	/// <summary>
	/// Parallel to sorts: entry i names the button, its message and, cast, its Repository.kindSort,
	/// so the enum's order must follow this list.
	/// </summary>
	static readonly string[] sortFunctions = {"SortByName", "SortByFav", "SortByCat", "SortByLast", "SortByMost"};

	static void AllGames() {
		GameObject root = Root("allgames");
		Background(root);
		Repository repo = root.AddComponent<Repository>();

		GameObject top = Obj("top", root, 0, 250);
		GameObject bottom = Obj("bottom", root, 0, -300);
		GameObject list = Obj("list", root);
		list.AddComponent<UIPanel>();
		list.AddComponent<UIDraggablePanel>();
		DragFromTo dft = list.AddComponent<DragFromTo>();
		dft.p = list.GetComponent<UIPanel>();
		dft.top = top;
		dft.bottom = bottom;
		list.AddComponent<SpringPanel>().enabled = false;
		list.AddComponent<ResetScrollOnResize>();
		collidFromTo cft = list.AddComponent<collidFromTo>();
		list.AddComponent<BoxCollider>();
		cft.topleft = top;
		cft.bottomright = bottom;

		GameObject gamesRoot = Obj("gamesRoot", list);
		gamesRoot.AddComponent<UIAnchor>().relativeOffset = new Vector2(0, 0.3f);
		gamesRoot.AddComponent<UIDraggablePanel>();
		// The same anchorOnResize is reached both as the repository's anchorOrder and through
		// gamesRoot.
		repo.anchorOrder = gamesRoot.AddComponent<anchorOnResize>();
		repo.gamesRoot = gamesRoot;

		Engine.BuildingAssets = true;
		// The game-list entry template, built with no parent inside the BuildingAssets bracket;
		// its runGame lets Program show an entry by the game's name.
		GameObject btn = Obj("game", null);
		GameObject entry = Obj("entry", btn);
		runGame rg = entry.AddComponent<runGame>();
		entry.AddComponent<BoxCollider>().size = new Vector3(600, 240, 1);
		Label("name", entry, string.Empty, 0, 60);
		Label("note", entry, string.Empty, 0, 0);
		Label("difficulty", entry, string.Empty, 0, -60);
		// The star is a button on the entry itself, sending OnFav to the entry, at x 250.
		GameObject star = Button("star", entry, entry, "OnFav", 250, 0);
		rg.favoriteSprite = Sprite("icon", star, "ICN_favourites", 60, 60);
		Engine.BuildingAssets = false;
		repo.prefabBTN = btn;

		disableanchors da = root.AddComponent<disableanchors>();
		// Each sort holder links to the one made before it through prev, the first getting null.
		BoutonsSuperposes prev = null;
		for (int i = 0; i < sorts.Length; i++) {
			GameObject holder = Obj("sort " + sorts[i], root);
			BoutonsSuperposes bs = holder.AddComponent<BoutonsSuperposes>();
			bs.thiskindsort = (Repository.kindSort)i;
			bs.r = repo;
			bs.prev = prev;
			prev = bs;
			da.anchors.Add(holder.AddComponent<UIAnchor>());
			// Holders are placed at x -0.4, -0.2, 0, 0.2 and 0.4 for i = 0 to 4, all at 0.45 up.
			holder.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.4f + 0.2f * i, 0.45f);
			GameObject b = Button(sorts[i], holder, root, sortFunctions[i]);
			b.AddComponent<UIStretch>().style = UIStretch.Style.Both;
			Sprite("pic", b, "ICN_sort", 60, 60);
			Label("label", b, sorts[i], 0, 0, true).gameObject.AddComponent<TextScale>();
		}
		GameObject random = Button("Random", root, root, "onRandom", 0, -320);
		// The Back button is built inline, and its collider becomes the Random button's
		// otherCollider.
		random.AddComponent<collidLike>().otherCollider = Button("Back", root, root, "OnBackButton", -500, -320).GetComponent<BoxCollider>();
	}

	// ---- one game ----

	static void Interpreted() {
		GameObject root = Root("interpreted");
		// The camera is found by the child name Root gives it.
		GameObject cam = root.transform.Find("Camera").gameObject;
		UITexture bg = Background(root);
		Forth forth = root.AddComponent<Forth>();
		ForthCardsPlugin cards = root.AddComponent<ForthCardsPlugin>();
		forth.plugins.Add(cards);
		SpawnScriptForth spawn = root.AddComponent<SpawnScriptForth>();
		// The same card and pile prefabs are handed both to Forth and to the spawn script.
		forth.prefabCarte = spawn.maCarte = CardPrefab();
		forth.prefabDeck = spawn.deckPrefab = DeckPrefab();

		GameObject board = Obj("DeckBoard", root);
		// The board sits at depth -4000, above the background's -5000.
		board.AddComponent<UITexture>().depth = -4000;
		board.AddComponent<UIStretch>().style = UIStretch.Style.Both;
		board.AddComponent<decksSizeOrientation>();

		GameObject decks = Obj("decks", root);
		decks.AddComponent<UIPanel>();
		// One object is both uiPannel and decks.
		spawn.uiPannel = spawn.decks = decks;

		spawn.buttons = Obj("buttons", root, 0, -320);
		// Undo and redo use AutoBtnMessage, at x -200 and -100, each with its icon in a one-item
		// array.
		GameObject undo = Button<AutoBtnMessage>("undo", spawn.buttons, root, "OnClickBack", -200);
		GameObject redo = Button<AutoBtnMessage>("redo", spawn.buttons, root, "OnClickNext", -100);
		spawn.back = new UISprite[] { Sprite("icon", undo, "ICN_undo", 60, 60) };
		spawn.next = new UISprite[] { Sprite("icon", redo, "ICN_redo", 60, 60) };
		Button("New game", spawn.buttons, root, "OnClickRetry");
		Button("Help", spawn.buttons, root, "OnHelp");
		Button("Settings", spawn.buttons, root, "OnClickSettings");
		Button("Statistics", spawn.buttons, root, "OnClickStats");
		Button("menu", spawn.buttons, root, "OnClickBackButton", 200);

		GameObject score = Obj("score", root, 0, 330);
		spawn.scoreMoves = Label("moves", score, string.Empty, -100);
		spawn.scoreTime = Label("time", score, string.Empty, 100);
		// The game name label is built here, before the rules page copies it with SameText.
		spawn.SoliNameLbl = new UILabel[] { Label("game", score, string.Empty, -400) };

		spawn.moveSnd = Sound("move", root);
		spawn.returnSnd = Sound("flip", root);
		spawn.poseSnd = Sound("place", root);
		spawn.distribSnd = Sound("deal", root);

		spawn.backLayout = Obj("backLayout", root);
		Button("Resume", spawn.backLayout, root, "OnClickBackButton");
		Button("Restart", spawn.backLayout, root, "resetGame");
		Button("Other games", spawn.backLayout, root, "OnOtherGames");
		Button("Home", spawn.backLayout, root, "OnClickHome");
		// The pause menu and the new-game question start inactive; goodJob, rate and Stats are
		// left active here.
		spawn.backLayout.SetActive(false);

		spawn.eraseLayer = Obj("eraseLayer", root);
		Label("question", spawn.eraseLayer, "Start a new game?", 0, 100, true);
		Button("Yes", spawn.eraseLayer, root, "OnNewGameDoIt");
		Button("No", spawn.eraseLayer, root, "OnClickBackButton");
		spawn.eraseLayer.SetActive(false);

		spawn.goodJob = Obj("goodJob", root);
		spawn.goodJob.AddComponent<UIPanel>();
		spawn.goodJob.AddComponent<pannelHack>();
		Label("congratulations", spawn.goodJob, "Congratulations!", 0, 100, true).gameObject.AddComponent<AlphaScript>();
		UISlicedSprite glow = Add<UISlicedSprite>("glow", spawn.goodJob);
		glow.gameObject.AddComponent<AlphaScript>();
		GameObject frame = Obj("frame", spawn.goodJob);
		// The frame's enfantemoi is given the glow object.
		frame.AddComponent<enfantemoi>().g = glow.gameObject;
		Button("Play again", spawn.goodJob, root, "newGameDoIt");
		Button("Statistics", spawn.goodJob, root, "OnClickStats");
		Button("Home", spawn.goodJob, root, "OnClickHome");

		spawn.rate = Obj("rate", root);
		Label("question", spawn.rate, "Do you like this game?", 0, 100, true);
		Button("Rate", spawn.rate, root, "Rate");
		Button("Later", spawn.rate, root, "OnClickBackButton");
		// The checkbox goes into ratetodisable and sends dontaskagain to the root.
		spawn.ratetodisable.Add(Checkbox("don't ask again", spawn.rate, root, "dontaskagain", false).gameObject);

		spawn.stats = Obj("Stats", root);
		StatsScript st = spawn.stats.AddComponent<StatsScript>();
		// Rows cover 1, 7 and 30 days and -1 for all time, placed from y 120 down in steps of 60.
		StatsRow("today", spawn.stats, 1, 120);
		StatsRow("7 days", spawn.stats, 7, 60);
		StatsRow("30 days", spawn.stats, 30, 0);
		StatsRow("all time", spawn.stats, -1, -60);
		// Reset sends ResetStats to the stats object itself, whose StatsScript can then open the
		// confirmation.
		Button("Reset", spawn.stats, spawn.stats, "ResetStats");
		Button("Back", spawn.stats, root, "OnClickBackButton");
		// One object is both the spawn's resetStats and the StatsScript's resetConfirm.
		spawn.resetStats = st.resetConfirm = Obj("resetStats", root);
		ResetStats rs = spawn.resetStats.AddComponent<ResetStats>();
		rs.statsScript = st;
		rs.stats = spawn.stats;
		Label("question", spawn.resetStats, "Reset the statistics?", 0, 100, true);
		// Yes sends onResetOui to the confirmation's own ResetStats, and No goes back through the
		// root.
		Button("Yes", spawn.resetStats, spawn.resetStats, "onResetOui");
		Button("No", spawn.resetStats, root, "OnClickBackButton");

		spawn.settings = Settings(root, root);

		spawn.rules = Obj("rules", root);
		UITexture rulesBg = Add<UITexture>("background", spawn.rules);
		// The rules page reuses the game background's texture and the name label made earlier, so
		// bg and SoliNameLbl must be set before these lines.
		rulesBg.gameObject.AddComponent<SameTexture>().tex1 = bg;
		Label("game", spawn.rules, string.Empty, 0, 320).gameObject.AddComponent<SameText>().text = spawn.SoliNameLbl[0];
		spawn.goal = HelpText("goal", spawn.rules, 250);
		spawn.howtoplay = HelpText("howtoplay", spawn.rules, 100);
		GameObject overview = Obj("overview", spawn.rules, 0, -150);
		Schema schema = overview.AddComponent<Schema>();
		schema.deckroot = Obj("piles", overview);
		schema.anchorRoot = Sprite("area", overview, "cadre", 600, 250);
		schema.uifont = font;
		schema.boutonsAtlas = atlas;
		schema.cadreSpriteName = "cadre";
		Engine.BuildingAssets = true;
		// A mini-pile template for the rules schema: an anchor with a stretched sprite child on
		// the shared atlas, built inside the BuildingAssets bracket.
		GameObject mini = Obj("pile", null);
		mini.AddComponent<UIAnchor>();
		UIStretch miniSize = Add<UIStretch>("deco", mini);
		miniSize.style = UIStretch.Style.Both;
		miniSize.gameObject.AddComponent<UISprite>().atlas = atlas;
		Engine.BuildingAssets = false;
		schema.prefabDeck = mini;
		Button("Back", spawn.rules, root, "OnClickBackButton", 0, -320);
		spawn.rules.SetActive(false);
	}

	/// <summary>
	/// One statistics row: a title and five blank value labels named "0" to "4" at x -200, -80, 40,
	/// 160 and 280, for nDays days.
	/// </summary>
	static void StatsRow(string name, GameObject stats, int days, float y) {
		GameObject row = Obj(name, stats, 0, y);
		StatsLine line = row.AddComponent<StatsLine>();
		line.nDays = days;
		Label("title", row, name, -400, 0, true);
		for (int i = 0; i < 5; i++) Label("" + i, row, string.Empty, -200 + 120 * i);
	}

	/// <summary>
	/// A help text: multi-line, pivoted at its top, with a collider and a width cap of 0.8, as the
	/// goal and how-to-play texts use.
	/// </summary>
	static UILabel HelpText(string name, GameObject parent, float y) {
		UILabel l = Label(name, parent, string.Empty, 0, y);
		l.multiLine = true;
		l.pivot = UIWidget.Pivot.Top;
		l.gameObject.AddComponent<BoxCollider>();
		l.gameObject.AddComponent<textCollide>();
		l.gameObject.AddComponent<textMaxWidthPercent>().w = 0.8f;
		return l;
	}
}
