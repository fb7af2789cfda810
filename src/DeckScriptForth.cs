/*
 * A card deck component that hands its rules (accept, pop, auto-move, drag start, end check, tap,
 * align, per-frame update) to Forth routines whenever the matching address field is nonzero, with
 * built-in fallbacks otherwise. Without an align routine, cards either share one point or are
 * fanned in one direction, with the spacing found by bisection. Each trial layout is checked by
 * raycasts and viewport bounds against the last card, and the deck's box collider is stretched to
 * cover the fan. Update re-aligns after the screen width changes, first disabling colliders for
 * four frames.
 */
using UnityEngine;

public class DeckScriptForth : DeckScript {
	public bool debug = false;
	Forth f;
	collidLike collidlike;

	public float maxY = 1f;
	public float minY = 0f;
	public float maxX = 1f;
	public float minX = 0f;
	public float limite = 0;
	public int bad_align;

	public bool toAlign;
	public int onAlignAdresse;
	
	public bool alignedBottom;
	public bool alignedTop;
	public bool alignedLeft;
	public bool alignedRight;
	
	public int acceptAdresse;
	public int canPopAdresse;
	public int canMoveAdresse;
	public int cancanStartDragAdresse;
	public int isEndedAdresse;
	public int onTapAdresse;
	
	public bool asImage {
		set {
			UISprite ui = GetComponentInChildren<UISprite>();
			ui.spriteName = value ? "emplacement_A" : "emplacement";
		}
	}

	public bool kingImage {
		set {
			UISprite ui = GetComponentInChildren<UISprite>();
			ui.spriteName = value ? "emplacement_K" : "emplacement";
		}
	}

	public bool queenImage {
		set {
			UISprite ui = GetComponentInChildren<UISprite>();
			ui.spriteName = value ? "emplacement_J" : "emplacement";
		}
	}

	public bool jockImage {
		set {
			UISprite ui = GetComponentInChildren<UISprite>();
			ui.spriteName = value ? "emplacement_Q" : "emplacement";
		}
	}

	public bool trashImage {
		set {
			UISprite ui = GetComponentInChildren<UISprite>();
			ui.spriteName = value ? "emplacement_trash" : "emplacement";
		}
	}

	public bool shuffleImage {
		set {
			UISprite ui = GetComponentInChildren<UISprite>();
			ui.spriteName = value ? "emplacement_shuffle" : "emplacement";
		}
	}
	
	/// <summary>
	/// Finds the Forth component on the object named "root"; every scripted hook and align call
	/// goes through it, so it must run before them.
	/// </summary>
	void Awake () {
		f = GameObject.Find ("root").GetComponent<Forth>();
		collidlike = GetComponent<collidLike>();
	}

	/// <summary>
	/// Puts every card at the deck's local x,y with z fixed at 200, so the cards lie in one pile.
	/// </summary>
	public void alignStack () {
		Vector3 p = transform.localPosition;
		p = new Vector3 (p.x, p.y, 200f);
	
		foreach (CardScript c in this.cards) {
			c.target_position = p;
			c.superZ ();
		}		
	}
	
	/// <summary>
	/// Converts pt from card-local space as if the card already stood at its target x,y (z 0), then
	/// restores its real position. It fails if a ray either way along the card's z axis hits
	/// anything other than this deck or a card, or if the point leaves the viewport box set by
	/// minX..maxX and minY..maxY.
	/// </summary>
	bool test (CardScript c, Vector3 pt, bool setCollider) {
		Vector3 realPosition = c.transform.localPosition;
		c.transform.localPosition = new Vector3 (
			c.target_position.x,
			c.target_position.y,
			0f
		);
		Vector3 p = c.transform.TransformPoint (pt);
		c.transform.localPosition = realPosition;

		Vector3 backDir = c.transform.TransformDirection(new Vector3(0f, 0f, -1f));
		RaycastHit[] hitsBack = Physics.RaycastAll (p, backDir);

		Vector3 forwardDir = c.transform.TransformDirection(new Vector3(0f, 0f, 1f));
		RaycastHit[] hitsForward = Physics.RaycastAll (p, forwardDir);

		RaycastHit[][] allHits = {hitsBack, hitsForward};

		foreach (RaycastHit[] hitList in allHits) foreach (RaycastHit hit in hitList) {
			if( hit.collider.gameObject!=gameObject  &&  hit.collider.gameObject.GetComponent<CardScript>()==null ) {
				return false;
			}
		}

		Vector2 coords = Camera.main.WorldToViewportPoint(p);

		if (coords.y < minY || coords.y > maxY || coords.x < minX || coords.x > maxX) {
			return false;
		}

		// When requested, the deck's box collider is resized so that it reaches the tested point,
		// converted back into deck-local space.
		if (setCollider) {
			BoxCollider box = GetComponent<Collider>() as BoxCollider;
			Vector3 localPoint;
			
			localPoint = Camera.main.ViewportToWorldPoint (coords);
			localPoint = this.transform.InverseTransformPoint(localPoint);

			float z = 0.1f;
			
			if (alignedTop) {
				UISprite ui = GetComponentInChildren<UISprite>();
				Vector3 spriteScale = ui.transform.localScale;
				// Example: localPoint.y 3 and sprite scale y 1 give height 4 and centre y -1.
				box.size = new Vector3 (localPoint.x*2, localPoint.y+spriteScale.y, z);
				box.center = new Vector3 (0, -localPoint.y / 2f + spriteScale.y/2f, 0);

			} else if (alignedBottom) {
				// The point lies below the deck here, so localPoint.y is negative; -5 gives height
				// 5 centred at -2.5, spanning from the deck origin down to the point.
				box.size = new Vector3 (localPoint.x*2, -localPoint.y, z);
				box.center = new Vector3 (0, -box.size.y / 2f, 0);
			} else if (alignedLeft) {
				UISprite ui = GetComponentInChildren<UISprite>();
				Vector3 spriteScale = ui.transform.localScale;
				box.size = new Vector3 (-localPoint.x + spriteScale.x/2f, -localPoint.y, z);
				box.center = new Vector3 (localPoint.x / 2f + spriteScale.x/4f, -box.size.y / 2f, 0);
			} else if (alignedRight) {
				UISprite ui = GetComponentInChildren<UISprite>();
				Vector3 spriteScale = ui.transform.localScale;
				box.size = new Vector3 (localPoint.x+spriteScale.x/2f, -localPoint.y, z);
				box.center = new Vector3 (localPoint.x / 2f - spriteScale.x/4f, -box.size.y / 2f, 0);
			}
		}
		
		return true;
	}

	/// <summary>
	/// Lays the cards out from the deck position, each offset from the previous one by dx,dy. Cards
	/// whose isBack() is true advance only two thirds of dy. Unless force is set, the trial fails
	/// when any of the last card's four test points is rejected; &amp;&amp; stops at the first
	/// failure, so later tests neither run nor resize the collider.
	/// </summary>
	bool alignBottom (float dx, float dy, bool force) {
		Vector3 p = this.transform.localPosition;
		Vector3 nextPos = new Vector3 (p.x, p.y, p.z);

		float z = initZ;

		CardScript last = null;
		foreach (CardScript c in cards) {
			last = c;
			c.target_position = new Vector3 (nextPos.x, nextPos.y, z);
			if (c.isBack()) {
				nextPos = new Vector3 (nextPos.x + dx, nextPos.y + dy*2f/3f, nextPos.z);
			} else {
				nextPos = new Vector3 (nextPos.x + dx, nextPos.y + dy, nextPos.z);
			}
			// Spacing grows 2% per card: with dy -1 the offsets are -1, -1.02, -1.0404 and so on.
			dx *= 1.02f;
			dy *= 1.02f;
			z -= DZ;
			c.GetComponent<Collider>().enabled = true;
		}

		if (last != null && !force) {
			bool ok = true;
			ok = ok && test(last, new Vector3(-0.5f, -1f, 0f), alignedLeft);
			ok = ok && test(last, new Vector3(0.5f, -1f, 0f), alignedRight || alignedBottom);
			ok = ok && test(last, new Vector3(-0.5f, 0f, 0f), false);
			ok = ok && test(last, new Vector3(0.5f, 0f, 0f), alignedTop);
			if (!ok) return false;
		}
		return true;
	}

	bool alignBottom (float dx, float dy) {
		return alignBottom(dx, dy, false);
	}
	
	/// <summary>
	/// Bisects the spacing between a (dxa,dya) and b (dxb,dyb) by testing their midpoint. A fit
	/// moves the search toward a and a miss toward b. The search stops on a fit once the summed
	/// range is under lim. On a miss with a range under lim/10, the midpoint is forced anyway and
	/// bad_align counts it. Example: a = -0.5, b = 0 tries -0.25; if that fits, the next range is
	/// -0.5..-0.25.
	/// </summary>
	public void alignBottom (float dxa, float dxb, float dya, float dyb, float lim) {
		float dy = (dya+dyb)/2f;
		float dx = (dxa+dxb)/2f;
		if (alignBottom (dx, dy)) {
			if (Mathf.Abs (dyb - dya) + Mathf.Abs (dxb - dxa) < lim)
				return;
			alignBottom (dxa, dx, dya, dy, lim);
		} else if (Mathf.Abs (dyb - dya) + Mathf.Abs (dxb - dxa) < lim/10) {
			alignBottom (dx, dy, true);
			bad_align++;
		} else {
			alignBottom (dx, dxb, dy, dyb, lim);
		}
	}
	
	public void alignDichotomie () {
		nalign = global_nalign++;
		float savedLimite = limite;
		
		// Without a child sprite, the alignment is deferred to the next Update through toAlign.
		UISprite ui = GetComponentInChildren<UISprite>();
		if( collidlike ) {
			collidlike.enabled = false;
		}
		
		if (ui!=null) {
			Vector3 spriteScale = ui.transform.localScale;
			BoxCollider box = GetComponent<Collider>() as BoxCollider;
			// An empty deck gets a sprite-sized collider hanging below its origin.
			if (cards.Count == 0) {
				box.size = new Vector3 (spriteScale.x, spriteScale.y, 1f);
				box.center = new Vector3 (0, -box.size.y / 2f, 0);
			}
			
			// Each fan search starts from half the sprite size in the fan's direction (a) and from
			// zero spacing (b).
			if (alignedLeft) {
				alignBottom (-spriteScale.x / 2f, 0f, 0, 0, 0.1f);
			} else if (alignedRight) {
				alignBottom (spriteScale.x / 2f, 0f, 0, 0, 0.1f);				
			} else if (alignedBottom) {
				alignBottom (0f, 0f, -spriteScale.y/2, 0, 0.1f);
			} else if (alignedTop) {
				alignBottom (0f, 0f, spriteScale.y/2, 0, 0.1f);
			}
			toAlign = false;			
		} else {
			toAlign = true;
			return;
		}
		
		
		foreach (CardScript c in cards) {
			c.superZ ();
		}
		limite = savedLimite;				
	}
	
	/// <summary>
	/// An align routine takes priority over the aligned* flags.
	/// </summary>
	public override void align () {
		if (onAlignAdresse != 0) {
			f.startCall (onAlignAdresse);
			f.forthCall ();
		} else if (alignedBottom || alignedLeft || alignedRight || alignedTop) {
			alignDichotomie ();
		} else {
			alignStack ();
		}
	}

	/// <summary>
	/// Without a routine, accept, canPop and autoMove all refuse.
	/// </summary>
	public override bool accept (CardScript c) {
		if (acceptAdresse != 0) {
			f.startCall (acceptAdresse);
			f.addCallParam (c);
			return f.forthCallBool ();
		}
		return false;
	}
	
	public override bool canPop (CardScript c) {
		if (canPopAdresse != 0) {
			f.startCall (canPopAdresse);
			f.addCallParam (c);
			bool result = f.forthCallBool ();
			
			if (debug)
				Debug.Log (name+".canPop("+c.name+") = "+result);
			return result;
		}
		return false;
	}
	
	public override bool autoMove (CardScript c) {
		if (canMoveAdresse != 0) {
			f.startCall (canMoveAdresse);
			f.addCallParam (c);
			return f.forthCallBool ();
		}
		return false;
	}

	public override void Start () {
		base.Start ();
		UIAnchor anchor = GetComponent<UIAnchor> ();
		if (anchor.widgetContainer == null) {
			GameObject board = GameObject.Find ("DeckBoard");
			if (board != null) {
				anchor.widgetContainer = board.GetComponent<UITexture> ();
			}
		}
	}

	public override bool canStartDrag (CardScript c) {
		if (cancanStartDragAdresse != 0) {
			f.startCall (cancanStartDragAdresse);
			f.addCallParam (c);
			bool result = f.forthCallBool ();
			
			if (debug)
				Debug.Log (name+".canStartDrag("+c.name+") = "+result);
			return result;
		}
		// Without a drag routine, a drag may start exactly where a pop is allowed.
		return canPop (c);
	}
	
	public override bool isEnded () {
		if (isEndedAdresse != 0) {
			f.startCall (isEndedAdresse);
			bool result = f.forthCallBool ();
			if (debug)
				Debug.Log (name+".isEnded() = "+result);
			return result;
		}
		return isEmpty;
	}
	
	public override void onTap () {
		if (onTapAdresse != 0) {
			f.startCall (onTapAdresse);
			f.forthCall ();
		}
	}

	private float width;
	public int UpdateAdresse;
	private int reenableCountdown;
	
	public override void Update () {
		base.Update ();

		if (toAlign) {
			align ();
			toAlign = false;
		}

		// Counts down once per frame; a value of 4 reaches 0 on the fourth following frame, which
		// is the only frame the re-enable branch can fire.
		reenableCountdown--;
		
		// width starts at 0, so the first frame that allows touch normally takes this branch too.
		if (width != Screen.width && CardScript.allowTouch) {
			width = Screen.width;
			this.toAlign = true;
			GetComponent<Collider>().enabled = false;
			foreach (CardScript c in this.cards) {
				c.GetComponent<Collider>().enabled = false;
			}
			reenableCountdown = 4;
		} else if (!GetComponent<Collider>().enabled && reenableCountdown == 0) {
			GetComponent<Collider>().enabled = true;
			foreach (CardScript c in this.cards) {
				c.GetComponent<Collider>().enabled = true;
			}
			if( collidlike!=null ) {
				collidlike.enabled = true;
			}
			// Aligns again once the colliders are back, because the raycasts in test only hit
			// enabled colliders.
			toAlign = true;
		}
		
		if (UpdateAdresse != 0) {
			f.startCall (UpdateAdresse);
			f.forthCall ();
		}
	}
}
