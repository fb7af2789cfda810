// Stands in for NGUI's UIButtonMessage and UICheckbox.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName = "";

	protected void OnClick() {
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject);
	}
}

// A tap toggles it; a change after Start sends functionName(isChecked) to eventReceiver, before Start it only sets startsChecked.
public class UICheckbox : MonoBehaviour {
	public bool startsChecked = true;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	bool mChecked, mStarted;

	public bool isChecked {
		get { return mStarted ? mChecked : startsChecked; }
		set {
			if (!mStarted) startsChecked = value;
			else if (mChecked != value) {
				mChecked = value;
				if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, mChecked);
			}
		}
	}

	void Start() {
		mChecked = startsChecked;
		mStarted = true;
	}

	protected void OnClick() {
		if (enabled) isChecked = !isChecked;
	}
}
