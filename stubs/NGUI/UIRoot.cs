// Stands in for NGUI's UIRoot and NGUITools.
using UnityEngine;

public class UIRoot : MonoBehaviour {
	// UI units per screen pixel: one world unit is one screen pixel, so it is the inverse of the root's scale.
	public float pixelSizeAdjustment {
		get { return 1f / transform.localScale.y; }
	}

	public static float GetPixelSizeAdjustment(GameObject go) {
		for (Transform t = go.transform; t != null; t = t.parent) {
			UIRoot root = t.GetComponent<UIRoot>();
			if (root != null) return root.pixelSizeAdjustment;
		}
		return 1f;
	}
}

public static class NGUITools {
	public static GameObject GetRoot(GameObject go) {
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	public static Camera FindCameraForLayer(int layer) {
		foreach (Camera cam in Camera.allCameras) {
			if ((cam.cullingMask & (1 << layer)) != 0) return cam;
		}
		return null;
	}

	// World centre and size of a widget, or of the screen (the view of go's camera) when there is none.
	internal static bool ContainerRect(UIWidget w, GameObject go, out Vector3 centre, out Vector3 size) {
		centre = size = Vector3.zero;
		if (w != null) {
			w.GetWorldRect(out centre, out size);
			return true;
		}
		Camera cam = FindCameraForLayer(go.layer);
		if (cam == null) cam = Camera.main;
		if (cam == null) return false;
		Vector3 a = cam.ViewportToWorldPoint(Vector3.zero), b = cam.ViewportToWorldPoint(new Vector3(1, 1, 0));
		centre = (a + b) / 2;
		size = new Vector3(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y), 0);
		return true;
	}
}
