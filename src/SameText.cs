/*
 * Each time it is enabled, copies another label's text into this object's label.
 */
using UnityEngine;

public class SameText : MonoBehaviour {

	public UILabel text;
	void OnEnable () {
		GetComponent<UILabel>().text = text.text;
	}
}
