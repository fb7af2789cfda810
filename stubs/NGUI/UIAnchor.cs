// Stands in for NGUI's UIAnchor and UIStretch: placing and sizing against a widget or the screen.
using UnityEngine;

/// <summary>
/// Anchors at the container's centre plus relativeOffset times its size, where NGUI's UIAnchor can
/// also use a side or corner.
/// </summary>
public class UIAnchor : MonoBehaviour {
	public UIWidget widgetContainer;
	public Vector2 relativeOffset;

	void Update() {
		Vector3 centre, size;
		if (!NGUITools.ContainerRect(widgetContainer, gameObject, out centre, out size)) return;
		float z = transform.localPosition.z;
		transform.position = centre + new Vector3(relativeOffset.x * size.x, relativeOffset.y * size.y, 0);
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, p.y, z);
	}
}

public class UIStretch : MonoBehaviour {
	public enum Style {None, Horizontal, Vertical, Both}

	public UIWidget widgetContainer;
	public Style style;
	public Vector2 relativeSize = Vector2.one;

	void Update() {
		Vector3 centre, size;
		if (style == Style.None || !NGUITools.ContainerRect(widgetContainer, gameObject, out centre, out size)) return;
		Transform parent = transform.parent;
		if (parent != null) {
			size = parent.InverseTransformPoint(parent.position + size);
			size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0);
		}
		Vector3 s = transform.localScale;
		if (style != Style.Vertical) s.x = relativeSize.x * size.x;
		if (style != Style.Horizontal) s.y = relativeSize.y * size.y;
		transform.localScale = s;
	}
}
