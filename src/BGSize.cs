/*
 * Each frame scales this object so it covers the whole screen at a fixed width-to-height ratio,
 * converted into UI units by the root's pixel size adjustment, and turns it 90 degrees when the
 * screen is taller than wide.
 */
using UnityEngine;

public class BGSize : MonoBehaviour
{
	private UIRoot thisroot;

	private Quaternion qPortrait = Quaternion.Euler(0f, 0f, 90f);

	private Quaternion qLandscape = Quaternion.Euler(0f, 0f, 0f);

	private void Start()
	{
		this.thisroot = NGUITools.GetRoot(base.gameObject).GetComponent<UIRoot>();
	}

	private void Update()
	{
		float aspect = 1.665625f;
		float inverseAspect = 0.60037524f;
		// Each axis takes the larger of the screen side and the ratio applied to the other side
		// (the two constants are reciprocals); at 1920x1080, 1.665625*1080≈1799 < 1920, so width
		// stays 1920 and height becomes 0.60037524*1920≈1153.
		Vector3 landscapeScale = new Vector3(Mathf.Max(Screen.width, aspect * Screen.height), Mathf.Max(Screen.height, inverseAspect * Screen.width), 1f);
		Vector3 portraitScale = new Vector3(Mathf.Max(Screen.height, aspect * Screen.width), Mathf.Max(Screen.width, inverseAspect * Screen.height), 1f);
		base.transform.localScale = this.thisroot.pixelSizeAdjustment * ((Screen.height <= Screen.width) ? landscapeScale : portraitScale);
		base.transform.localRotation = ((Screen.height <= Screen.width) ? this.qLandscape : this.qPortrait);
	}
}
