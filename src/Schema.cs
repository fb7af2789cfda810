/*
 * Builds a miniature map of the game's deck layout. OnEnable reads every deck in the root
 * SpawnScriptBase and merges their deco sprite extents into gap-free segments on each axis. It
 * then spawns one mini deck per deck, anchored at its relative place within those segments. Each
 * distinct description also gets a framed label placed at the barycentre of its decks. Update
 * resizes every mini card each frame, and OnDisable destroys everything generated so the next
 * enable rebuilds it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Schema : MonoBehaviour {
	/// <summary>
	/// The 80:112 card aspect is kept when Update scales each mini card.
	/// </summary>
	private const int picsW = 80, picsH = 112;
	
	public GameObject prefabDeck, deckroot;
	public UISprite anchorRoot;
	public UIFont uifont;
	public float nx, ny;
	public List<UIStretch> cardsShemas;
	public float containerHeight, containerWidth ;
	public UIAtlas  boutonsAtlas;
	public string  cadreSpriteName;
	void OnDisable()
	{
		// Removes mini decks, labels and frames alike, because all of them are parented under
		// deckroot.
		foreach (Transform child in deckroot.transform)
		{
			GameObject.Destroy(child.gameObject);
		}
	}
	void OnEnable()
	{
		cardsShemas.Clear();
		// Incremented for each deco sprite so later decks draw above earlier ones; labels continue
		// from the same counter.
		float depth = 40;
		SpawnScriptBase sb = NGUITools.GetRoot(gameObject).GetComponent<SpawnScriptBase>();
		// allDecks must not be empty, because decosUI[0] and Segment.getSegments both read the
		// first element.
		UISprite[] decosUI = new UISprite[sb.allDecks.Count];
		int i=0;
		foreach (DeckScript ds in sb.allDecks)
		{
			decosUI[i] = ds.GetComponentInChildren<UISprite>();
			i++;
		}
		// Merged segments drop empty space between columns or rows, so sumW and sumH measure only
		// the extent that decks actually cover.
		List<Segment> segH = Segment.getSegments(decosUI, Segment.Mode.Horizontal);
		List<Segment> segV = Segment.getSegments(decosUI, Segment.Mode.Vertical);
		float sumW = 0;
		float sumH = 0;
		foreach (Segment s in segH) {sumW += s.len;}
		foreach (Segment s in segV) {sumH += s.len;}
		// nx and ny count how many deck widths and heights the covered extent spans. For example,
		// three separate columns with sprite scale 80 give sumW = 240 and nx = 3.
		nx = sumW/decosUI[0].transform.localScale.x;
		ny = sumH/decosUI[0].transform.localScale.y;
		foreach (DeckScript ds in sb.allDecks)
		{
			GameObject go = Instantiate(prefabDeck) as GameObject;
			// The Barycentre step below reads ds.schema, so this loop must run first.
			ds.schema = go;
			go.transform.parent = deckroot.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			UISprite[] uiss = go.GetComponentsInChildren<UISprite>();
			foreach (UISprite uis in uiss)
			{
				if (uis.gameObject.name == "deco")
				{
					uis.depth = (int)depth++;
					uis.spriteName = ds.GetComponentInChildren<UISprite>().spriteName;
				}
			}
			UIStretch[] uistr = go.GetComponentsInChildren<UIStretch>();
			UIAnchor anchor = go.GetComponent<UIAnchor>();
			anchor.widgetContainer = anchorRoot;
			float decX = 0;
			float decY = 0;
			// Measures the deck's x along the covered axis with gaps removed. Segments that end
			// before it add their whole length; the segment containing it adds the distance from
			// its start. With segments [0,100] and [200,300], x = 250 gives 100 + 50 = 150.
			for (i=0; i<segH.Count; i++)
			{
				if (ds.transform.localPosition.x + 1 > segH[i].end)
				{decX += segH[i].len;}
				else if (ds.transform.localPosition.x + 1 > segH[i].start)
				{
					decX += ds.transform.localPosition.x - segH[i].start;
				}
			}
			
			// Does the same measurement vertically; the +1 tolerance keeps a position sitting on a
			// boundary from being lost.
			for (i=0; i<segV.Count; i++)
			{
				if (ds.transform.localPosition.y + 1 > segV[i].end)
				{decY += segV[i].len;}
				else if (ds.transform.localPosition.y + 1 > segV[i].start)
				{
					decY += ds.transform.localPosition.y - segV[i].start;
				}
			}

			print("decX = " + decX + " decY = " + decY + " sumW=" + sumW + " sumH=" + sumH + " py=");
			
			// Maps 0..1 to -0.45..0.45 horizontally and to -0.32..0.48 vertically. For example,
			// 0.75 gives relX = 0.225. A single row is centred with relY = 0.
			float relX = (decX/sumW - 0.5f)*0.9f;
			float relY = (decY/sumH - 0.40f)*0.8f;
			if (segV.Count == 1) {relY = 0;}
			anchor.relativeOffset = new Vector2(relX, relY);
			foreach (UIStretch uis in uistr)
			{
				uis.widgetContainer = anchorRoot;
				// Update resizes every UIStretch collected here.
				cardsShemas.Add(uis);
			}
		}

		// Ensures only one label per distinct non-empty description, shared by every deck with
		// that description.
		Hashtable ht = new Hashtable();
		foreach (DeckScript ds in sb.allDecks)
		{
			if ((ds.descr != string.Empty) && (!ht.Contains(ds.descr)))
			{
				ht.Add(ds.descr, true);
				string descr = ds.descr;
				GameObject labelGo = new GameObject();
				labelGo.layer = LayerMask.NameToLayer("GUI");
				labelGo.transform.parent = deckroot.transform;				
				Barycentre barycentre = labelGo.AddComponent<Barycentre>();
				barycentre.dec = new Vector3(10,30,0);
				foreach (DeckScript ds2 in sb.allDecks)
				{
					if (ds2.descr == descr)
					{
						barycentre.gameobjects.Add(ds2.schema);
					}
				}
				
				// The 32 scale sets the label's base size before TextScale adjusts it.
				labelGo.transform.localScale = 32*Vector3.one;
				labelGo.transform.localPosition = Vector3.zero;
				UILabel lab = labelGo.AddComponent<UILabel>();
				TextScale ts = labelGo.AddComponent<TextScale>();
				ts.fstRedim = 0.25f;
				ts.relativeMargin = 0.1f;
				// Stepping by 2 leaves depth - 1 free for the frame drawn behind the label.
				depth+=2;lab.depth = (int)depth;
				
				// The translation key is the description with underscores turned into spaces and
				// the ends trimmed, so "red_pile_" looks up "red pile".
				lab.text = TextManager.translate[descr.Replace("_", " ").Trim()];
				lab.font = uifont;
				lab.color = Color.black;
				lab.pivot = UIWidget.Pivot.Center;
				GameObject frameGo = new GameObject();
				frameGo.layer = LayerMask.NameToLayer("GUI");
				frameGo.transform.parent = deckroot.transform;
								frameGo.transform.localPosition = Vector3.zero;
				// The frame follows the label and stretches to 105% of its size on both axes.
				UIAnchor anchor = frameGo.AddComponent<UIAnchor>();
				anchor.widgetContainer = lab;
				UIStretch str = frameGo.AddComponent<UIStretch>();
				str.relativeSize = new Vector2(1.05f,1.05f);
				str.widgetContainer = lab;
				str.style = UIStretch.Style.Both;

				UISprite uis = frameGo.AddComponent<UISprite>();
				uis.atlas = boutonsAtlas;
				uis.spriteName = cadreSpriteName;
				uis.type = UISprite.Type.Sliced;
				uis.depth = (int)depth-1;
				uis.alpha = 0.9f;
			}
		}
		
	
		
	}
	

	/// <summary>
	/// Disables each stretch and sets its scale directly. The ratio is the smaller of the width fit
	/// and the height fit, so nx cards span at most 80% of the container width and ny cards at most
	/// 80% of its height. For example, w = 800 and nx = 4 give a width fit of 800 / 80 * 0.2 = 2,
	/// so a card is 160 wide.
	/// </summary>
	void Update () 
	{
		foreach (UIStretch uis in cardsShemas)
		{
			uis.enabled = false;
			float w = uis.widgetContainer.transform.localScale.x;
			float h = uis.widgetContainer.transform.localScale.y;
			float xRatio = (0.8f / nx);
			float yRatio = (0.8f / ny);
			float ratio = Mathf.Min(w/picsW*xRatio, h*yRatio/picsH);
			uis.transform.localScale = new Vector3(ratio*picsW, ratio*picsH, 1);
		}
	}
}
