// Stands in for NGUI's UICamera: one on each camera; delivers the player's taps and drags as NGUI's events.
using UnityEngine;

public class UICamera : MonoBehaviour {
	public LayerMask eventReceiverMask = -1;

	// True when go has an enabled collider and an enabled UICamera of an enabled camera takes
	// events from go's layer.
	public static bool Reaches(GameObject go) {
		if (go == null || !go.activeInHierarchy) return false;
		Collider box = go.GetComponent<Collider>();
		if (box == null || !box.enabled) return false;
		foreach (Camera cam in Camera.allCameras) {
			UICamera uc = cam.GetComponent<UICamera>();
			if (uc != null && uc.enabled && (uc.eventReceiverMask.value & (1 << go.layer)) != 0) return true;
		}
		return false;
	}

	public static void Tap(GameObject go) {
		if (!Reaches(go)) return;
		go.SendMessage("OnPress", true);
		go.SendMessage("OnPress", false);
		go.SendMessage("OnClick");
	}

	public static void Drag(GameObject go, Vector2 delta) {
		if (!Reaches(go)) return;
		go.SendMessage("OnPress", true);
		go.SendMessage("OnDrag", delta);
		go.SendMessage("OnPress", false);
	}
}
