using UnityEngine;

public class splash : MonoBehaviour {
	public UITexture uit;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Fades in: alpha is 0 at start, 2/3 at 1s and about 0.89 at 2s. The next scene loads
		// after 3s.
		uit.alpha = 1-1/(Time.time * Time.time * 2 + 1);
		if (Time.time > 3) {
			Application.LoadLevel ("loading");
		}
	}
}
