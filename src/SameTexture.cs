/*
 * Each physics step copies tex1's texture to tex2, which defaults to this object's UITexture; a
 * null source is skipped.
 */
using UnityEngine;

public class SameTexture : MonoBehaviour {
	public UITexture tex1;
	public UITexture tex2;
	void Start () {
		if(tex2==null)
			tex2 = GetComponent<UITexture>();
	}
	
	void FixedUpdate () {
		if(tex1.mainTexture!=null)
				tex2.mainTexture= tex1.mainTexture;
	}
}
