/*
 * Lays out NGUI playing cards and their labels. The two helper behaviours run every frame, in edit
 * mode too: one fits a BoxCollider to a UILabel, the other sizes a label's line width from the
 * screen. CardScript paints a card's face or back, animates a flip by squeezing its x scale, eases
 * the card toward target_position, and sends taps, drags and drops to its DeckScript. Every card
 * shares static state: the back style, the globalZ depth counter and the silent and allowTouch
 * switches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class textCollide : MonoBehaviour {
	BoxCollider box;
	UILabel lbl;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (box==null) box = GetComponent<BoxCollider>();
		if (lbl==null) lbl = GetComponent<UILabel>();
		// Width comes from the label's relativeSize and height is (line count + 2) times the y
		// scale; three lines at scale 20 give a height of 100.
		box.size = new Vector2(lbl.relativeSize.x, (lbl.processedText.Split("\n".ToCharArray()).Length + 2)*lbl.transform.localScale.y);
		// The center starts at half the size, is zeroed on centred pivot axes, and is then negated
		// unless the pivot is on the left or bottom edge. For a TopRight pivot with size (40,100),
		// (20,50) becomes (-20,-50).
		box.center = box.size / 2;
		if (lbl.pivot == UIWidget.Pivot.Center || lbl.pivot == UIWidget.Pivot.Top || lbl.pivot == UIWidget.Pivot.Bottom) box.center = new Vector2(0, box.center.y);
		if (lbl.pivot == UIWidget.Pivot.Center || lbl.pivot == UIWidget.Pivot.Left || lbl.pivot == UIWidget.Pivot.Right) box.center = new Vector2(box.center.x,0);
		if (!(lbl.pivot==UIWidget.Pivot.Left || lbl.pivot == UIWidget.Pivot.BottomLeft || lbl.pivot == UIWidget.Pivot.TopLeft)) box.center = new Vector2(-box.center.x, box.center.y);
		if (!(lbl.pivot==UIWidget.Pivot.Bottom || lbl.pivot == UIWidget.Pivot.BottomLeft || lbl.pivot == UIWidget.Pivot.BottomRight)) box.center = new Vector2(box.center.x, -box.center.y);
		lbl.maxLineCount = 100000;
		lbl.lineHeight = (int)(box.size.y)+1;
	}
}

[ExecuteInEditMode]
public class textMaxWidthPercent : MonoBehaviour {
	public float w;
	void Update () {
		// With w = 0.5, a screen 800 pixels wide and a pixel adjustment of 1, lineWidth is 400.
		GetComponent<UILabel>().lineWidth = (int)(Screen.width * w * UIRoot.GetPixelSizeAdjustment(gameObject));
	}
}



public class CardScript : MonoBehaviour {
	public static Color colorBack = new Color(0.5372549f, 0f,0f, 0f);
	static string backName = "carte_dos_couleur";
	public static string decoName = "carte_dos_01";
	public static bool silent=false;
	public static void setGlobalBack(string name,Color c) {
		decoName = name;
		colorBack = c;
	}
	/// <summary>
	/// Writes the shared statics, so other cards take the new back the next time their color setter
	/// runs. Only this card is repainted at once, and only if it shows its back.
	/// </summary>
	public void setBack(string name, Color c) {
		decoName = name;
		colorBack = c;
		if (!show) {
			bgdeco.spriteName = name;
			bg.color = c;
		}
	}
	public static void setBacks(string name, Color c) {
		decoName = name;
		colorBack = c;
	}
	/// <summary>
	/// Indexed by v, so v must be 0 to 12.
	/// </summary>
	static string[] text = new string[] {"A","2","3","4","5","6","7","8","9","10","J","Q","K"};

	Color c_black = new Color (0.2627451f, 0.2627451f, 0.2627451f,1);
	Color c_red = new Color (0.75686276f, 0.15294118f, 0.17578125f);
	public float tmpSpeed;
	public float baseSpeed;
	public float normalSpeed;
	public UISprite labelImg;
	public UISprite bg;
	public UISprite black;
	public UISprite bgdeco;

	int _color;

	public UISprite selectedSprite;

	bool selected_=false;
	public bool selected {
		get {
			return selected_;
		}
		set {
			selected_ = value;
			selectedSprite.enabled = selected_;
		}
	}

	/// <summary>
	/// Repaints the whole card for the side in _show, so reassigning the same value refreshes it.
	/// Values 0 and 1 get the red label and 2 and up the dark one. Values outside 0 to 3 keep the
	/// previous face sprite.
	/// </summary>
	public int color {
		get {
			return _color;
		}
		set {
			_color = value;
			labelImg.color = isBlack () ? c_black : c_red;
			name = "card (" + v + " de " + _color + ") ";
			if (!show) {
				bg.spriteName = backName;
				bg.color = colorBack;
				bgdeco.spriteName = decoName;
				
				bgdeco.enabled = true;
				labelImg.enabled = false;
			} else {
				labelImg.enabled = true;
				bgdeco.enabled = false;

				bg.color = Color.white;

				if (value == 0) bg.spriteName = "IMG_Coeur";
				if (value == 1) bg.spriteName = "IMG_Carreau";
				if (value == 2) bg.spriteName = "IMG_Pic";
				if (value == 3) bg.spriteName = "IMG_trefle";
			}
		}
	}
	public int _v;
	public int v {
		get {
			return _v;
		}
		set {
			_v = value;
			name = "card (" + v + " de " + _color + ") ";
			labelImg.spriteName = text[_v];
		}
	}

	public float startRotate;
	public float lastRotateFrame;
	public float RotateTime;
	public float defaultRotateTime;
	public bool toshow = false;

	public bool _show = true;
	public bool show {
		get {
			return _show;
		}
		set {
			// toshow is the side being turned to and _show is the side drawn now. Update swaps
			// _show to toshow halfway through RotateTime. Setting the side the card is already
			// turning to does nothing, so no extra return sound is counted.
			if (value == toshow) return;
			toshow = value;
			_show = !value;
			color = _color;
			startRotate = Time.time;
			lastRotateFrame = Time.time;
			if (deck && deck.spawn) deck.spawn.soundCardsReturn++;
		}
	}

	/// <summary>
	/// Shows the face without animating: moving startRotate 1000 seconds back puts the flip window
	/// in the past.
	/// </summary>
	public void setShow() {
		_show = true;
		toshow = true;
		color = color;
		startRotate = Time.time-1000;
		lastRotateFrame = Time.time-500;
	}

	public void setBack() {
		_show = false;
		toshow = false;
		color = color;
		startRotate = Time.time-1000;
		lastRotateFrame = Time.time-500;
	}

	bool grise_ = false;
	public bool grise {
		get {
			return grise_;
		}
		set {
			grise_ = value;
			black.enabled = value;
		}
	}

	public GameObject card() {
		return gameObject;
	}

	public bool isBlack() {
		return color >= 2;
	}

	Vector3 target_position_;
	public Vector3 target_position {
		set {
			target_position_ = value;
		}
		get {
			return target_position_;
		}
	}

	public int index;
	public bool drag;
	public bool superDrag;
	public DeckScript deck;

	public void playMove() {
		if (silent) return;
		if (deck && deck.spawn) deck.spawn.soundCardsMove++;
	}

	public void playPose() {
		if (silent) return;
		if (deck && deck.spawn) deck.spawn.soundCardsPlace++;
	}
	
	void Start () {
		grise = false;
		// Screen.width / 10 is integer division, so an 805-pixel screen gives a speed of 80.
		baseSpeed = normalSpeed = Screen.width/10;
		GetComponent<Collider>().enabled = true;
		if (GetComponent<UIPanel>())
			Debug.LogError("WARNING : le prefab de cartes a un UIPannel et c'est pas normal...");
	}

	int updateCount = 0;
	Vector3 exScale;
	Vector3 normalScale;
	public Vector3 currentPos;
	void Update () {
		updateCount++;
		// The rest scale is only taken after two frames with the same scale, so the squeezed scale
		// of a flip is not kept as the normal size.
		if (exScale == transform.localScale) {
			normalScale = exScale;
		}
		exScale = transform.localScale;
		currentPos = transform.localPosition;
		if (_show != toshow) {
			if (Time.time-startRotate > RotateTime/2) {
				_show = toshow;
				color = _color;
			}
		}
		float moveX = 0;
		float moveY = 0;
		if (Time.time - startRotate < RotateTime) {
			// w runs from 1 to 0 at the midpoint and back to 1. With RotateTime 0.4 and 0.1 s
			// elapsed, w = |(0.1 - 0.2) / 0.4 * 2| = 0.5.
			float w = Mathf.Abs((Time.time-startRotate-RotateTime/2)/RotateTime*2);
			moveX += (1-w)/20;
			w = Mathf.Sin(w*Mathf.PI/2);
			moveY = (1-w)/15;	
			transform.localScale = new Vector3(w*normalScale.x,normalScale.y,normalScale.z);
			// toReturn makes the step after the flip restore normalScale exactly once.
			toReturn = true;
		} else if (toReturn) {
			transform.localScale = normalScale;
			toReturn = false;
		}

		if (!drag && !superDrag) {
			Vector3 pos = gameObject.transform.localPosition;
			// A nonzero tmpSpeed overrides baseSpeed until the card reaches its target, where it
			// is reset to 0.
			float speed = (tmpSpeed == 0 ? baseSpeed : tmpSpeed);
			float DELTA = speed * Time.deltaTime;
			float dX = target_position.x - pos.x;
			float dY = target_position.y - pos.y;
			float dist = Mathf.Sqrt (dX * dX + dY * dY);
			if (dist != 0) {
				// The step is DELTA / sqrt(distance) of the offset, so farther cards move faster.
				// At distance 100 with DELTA 5, the card covers 50 units. It snaps once
				// sqrt(distance) is at most DELTA.
				dist = Mathf.Sqrt(dist);
				if (dist > DELTA) {
					gameObject.transform.localPosition = new Vector3 (pos.x + dX * DELTA/dist + moveY*3, pos.y + dY * DELTA/dist + moveX*3, target_position.z);
				} else {
					gameObject.transform.localPosition = target_position;
				}
			} else {
				tmpSpeed = 0;
				// At the target in x and y, only a pending z change from superZ is applied.
				if (transform.localPosition.z != target_position.z)
					gameObject.transform.localPosition = target_position;
			}
		}
		if (drag) {
			// While dragging, the deck gets this card every frame.
			deck.drag (this);
		}
	}

	public void superZ() {
		// Bumps the shared counter and gives the five sprites consecutive depths, with the
		// selection overlay on top. At globalZ 3 the depths run from -1985 to -1981. The new z,
		// -globalZ/10, also moves the card toward the camera.
		if (deck != null && deck.spawn != null) deck.spawn.lastSuperZ = 0;
		++globalZ;
		bg.depth = globalZ * 5 - 2000;
		bgdeco.depth = globalZ * 5 + 1- 2000;
		labelImg.depth = globalZ * 5 + 2- 2000;
		black.depth = globalZ * 5 + 3- 2000;
		selectedSprite.depth = globalZ * 5 + 4- 2000;
		target_position = new Vector3 (target_position.x, target_position.y, -globalZ / 10f);
	}

	public static int globalZ=0;

	/// <summary>
	/// The card counts as busy while dragged, while flipping, or while more than about 0.32 units
	/// from its target (0.1 squared).
	/// </summary>
	public bool inAnim() {
		if (drag) return true;
		Vector3 pos = gameObject.transform.localPosition;
		float dX = pos.x - target_position.x;
		float dY = pos.y - target_position.y;
		return (Time.time - startRotate < RotateTime || dX * dX + dY * dY > 0.1f);
	}

	public static bool allowTouch = true;
	public void OnClick()
	{
		if (!allowTouch) return;
		float dX = target_position.x - transform.localPosition.x;
		float dY = target_position.y - transform.localPosition.y;
		float sqrDist = dX * dX + dY * dY;
		// Taps are ignored unless the card is within sqrt(40), about 6.3 units, of its target, so
		// moving cards do not react.
		if (sqrDist > 40) return;
		// autoMove may change deck, so the first deck is kept to realign it as well as the new
		// deck.
		DeckScript startDeck = deck;
		if (deck != null) {
			if (deck.autoMove(this)) {
				startDeck.align();
				deck.align();
				deck.save ();
			} else {
				deck.onTap ();
			}
		}
	}

	public CardState state(int deckIndex) {
		CardState state = new CardState ();
		state.deckIndex = deckIndex;
		state.cardIndex = index;
		state.show = toshow;
		// The card's z order is saved as its background depth.
		state.z = bg.depth;
		return state;
	}

	public bool isBack() {
		return !toshow;
	}
	public bool isFront() {
		return toshow;
	}
	bool toReturn = false;
	public void OnDrag(Vector2 delta) {
		if (!allowTouch) return;
		if (drag) {
			// The drag delta is in screen pixels, so the card is moved through screen space and
			// converted back to world space.
			Vector3 pos = deck.spawn.camera.WorldToScreenPoint(transform.position);
			pos += (Vector3)delta;
			transform.position = deck.spawn.camera.ScreenToWorldPoint(pos);
		}
	}

	public void OnPress(bool pressed) {
		if (!allowTouch) return;
		if (pressed) {
			if (deck != null && deck.canStartDrag (this)) {
				deck.startDrag (this);
				drag = true;
			}
		} else {
			if (deck != null) {
				deck.endDrag ();
			}
			// On release, the card is offered to the decks its collider overlaps, nearest first,
			// until one accepts it.
			PickDeck((BoxCollider)GetComponent<Collider>(),
		         (DeckScript decktarget) => {
				return decktarget.dragndrop(this);
			});
			drag = false;
		}
	}

	void PickDeck(BoxCollider mycollider, Func<DeckScript,bool> withDeck)
	{
		if (deck == null) return;
		if (deck.spawn == null) return;
		List<DeckScript> ldecks = new List<DeckScript> ();
		foreach (DeckScript decktarget in deck.spawn.allDecks) {
			BoxCollider targetcol = (BoxCollider)decktarget.GetComponent<Collider>();
			// Overlap is tested on x and y only, and z is ignored.
			if (mycollider.bounds.max.x > targetcol.bounds.min.x) {
				if (mycollider.bounds.min.x < targetcol.bounds.max.x) {
					if (mycollider.bounds.max.y > targetcol.bounds.min.y) {
						if (mycollider.bounds.min.y < targetcol.bounds.max.y) {
							ldecks.Add(decktarget);
						}
					}
				}
			}
		}
		// Decks are sorted by squared planar distance from the card, closest first.
		ldecks.Sort (delegate(DeckScript a,
		                      DeckScript b) {
			return norm(distance(a) - distance(b));
		});
		foreach (DeckScript d in ldecks) {
			if (withDeck(d)) {
				break;
			}
		}
	}

	/// <summary>
	/// Turns a float difference into a comparer result of -1, 0 or 1.
	/// </summary>
	int norm(float f) {
		if (f == 0)
			return 0;
		if (f < 0)
			return -1;
		return 1;
	}

	float distance(DeckScript d) {
		Vector2 posa = new Vector2(transform.localPosition.x, transform.localPosition.y);
		Vector2 posb = new Vector2(d.transform.localPosition.x, d.transform.localPosition.y);
		// Uses local positions and compares squared distances, so no square root is needed.
		return (posa - posb).sqrMagnitude;
	}
}
