// Stands in for NGUI's UIPanel, UIDraggablePanel and SpringPanel.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public float alpha = 1f;
	public Vector4 clipRange;
}

public class UIDraggablePanel : MonoBehaviour {
}

// Moves its object to target, then disables itself.
public class SpringPanel : MonoBehaviour {
	public Vector3 target;
	public float strength = 10f;

	void Update() {
		Vector3 p = transform.localPosition;
		p += (target - p) * Mathf.Clamp01(strength * Time.deltaTime);
		if ((target - p).magnitude < 0.01f) {
			p = target;
			enabled = false;
		}
		transform.localPosition = p;
	}
}
