/*
 * Persists across scenes and, on Space, sets the window to each listed resolution, waits a second,
 * then captures at scale s, giving a w*s by h*s image. Start halves oversized entries and doubles
 * s so output stays the same, e.g. 2048x1536 at s 1 becomes 1024x768 at s 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class screenshots : MonoBehaviour {

	[System.Serializable]
	public class resolution{
		public int w;
		public int h;
		public int s;
		public string name;
	}

	public List<resolution> resolutions;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (gameObject);
		foreach (resolution res in resolutions) {
			if (res.h > 1000) {
				res.h /= 2;
				res.w /= 2;
				res.s *= 2;
			}
			if (res.w > 1200) {
				res.h /= 2;
				res.w /= 2;
				res.s *= 2;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Space)) {
			StartCoroutine (capture ());
		}
	}

	IEnumerator capture(){
		foreach(resolution res in  resolutions){
			Debug.Log("set resolution "+res.w+"x"+res.h);
			Screen.SetResolution (res.w, res.h, false);
			yield return new WaitForSeconds (1);
			Application.CaptureScreenshot(res.name + "_" + (res.w * res.s) + "x" + (res.h * res.s) + "_" + Random.Range (1, 10000) + ".png", res.s);
		}
	}
}
