/*
 * After any screen size change, spends five frames aiming the SpringPanel at the origin so the
 * scrolled content springs back.
 */
using UnityEngine;

public class ResetScrollOnResize : MonoBehaviour {
	private int wh;
	private int i;
	void Update () {
		// Width and height are packed into one int, so 800 by 600 gives 8000600.
		int wh = Screen.width*10000+Screen.height;
		if (this.wh != wh) {
			this.wh = wh;
			i=5;
		}
			
		if (i!=0) {
			i--;
			SpringPanel spring = GetComponent<SpringPanel> ();
			if (spring != null) {
				spring.target = Vector3.zero;
				spring.enabled = true;
			}
		}
	}
}
