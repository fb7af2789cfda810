/*
 * Scales its transform every frame so cards fit the screen. Width is the smaller of screen width
 * times percentW and height times percentH, times globalScale and the UIRoot pixel adjustment, and
 * height follows the 80:112 picture ratio. The static percentages are shared by every instance;
 * SetNDecks fits x by y cards.
 */
using UnityEngine;

//permet de calibrer la taille des cartes suivant la taille de l'ecran
public class cardsSize : MonoBehaviour {
	public float globalScale = 1;//pour changer manuellement la taille
	private const int picsW = 80;
	private const int picsH = 112;
	public static float percentW = 0.085f;
	public static float percentH = 0.2f;

	public static void SetDefault(){
		percentW = 0.085f;
		percentH = 0.2f;
	}

	public static void SetNDecks(float x,float y){
		percentW = 1/x;
		percentH = 1/y;
	}

	public int ndeckX;
	public int ndeckY;

	private float exMaxScale;
	private AdsSize adsize;

	// Use this for initialization
	void Start () {
		GameObject go;
		go = GameObject.Find ("Camera");
		if (go != null) {
			adsize = go.GetComponent<AdsSize> ();
		}
	}

	int n;

	UIRoot thisUIROOT;

	void Update () {
		n++;
		float w = Screen.width;
		float h =	Screen.height;
		if (adsize != null) {
			h *= adsize.ratioHeight;
		}
		// The longer side loses 10% as a margin, after height has been reduced by the ad ratio.
		if (w > h) {
			w *= 0.9f;
		} else {
			h *= 0.9f;
		}
		if (thisUIROOT == null) {
			thisUIROOT = NGUITools.GetRoot (gameObject).GetComponent<UIRoot> ();
		}
		float scale = globalScale*Mathf.Min (w * percentW, h * percentH)*thisUIROOT.pixelSizeAdjustment;
		// The scale is rewritten only when it changes, but always on the first three frames.
		if (scale != exMaxScale || n < 4) {
			transform.localScale = new Vector3 (scale, scale * picsH / picsW, 1);
			exMaxScale = scale;
		}
	}
}
