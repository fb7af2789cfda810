/*
 * Keeps the child stretch at least minW UI units wide: factor is minW over the screen width in UI
 * units, floored at 1; minW 1000 on 800 units gives stretch 1.25 and scale 0.8.
 */
using UnityEngine;

public class NinepatchMinWidth : MonoBehaviour
{
	public int minW;

	private UIStretch uis;

	private void Start()
	{
		this.uis = base.GetComponentInChildren<UIStretch>();
	}

	private void Update()
	{
		float factor = this.minW / (Screen.width * UIRoot.GetPixelSizeAdjustment(base.gameObject));
		if (factor < 1f)
		{
			factor = 1f;
		}
		this.uis.relativeSize = Vector2.one * factor;
		base.transform.localScale = Vector3.one / factor;
	}
}
