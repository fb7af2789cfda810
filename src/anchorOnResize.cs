/*
 * Lets the UIAnchor place the object with the draggable panel off. This lasts ten frames after
 * start, after a screen resize, or after actualiseAnchor is called. Then it swaps: anchor off,
 * dragging on.
 */
using UnityEngine;

public class anchorOnResize : MonoBehaviour {

	UIAnchor uia;
	UIDraggablePanel uidp;
	public int n;
	int exsize;
	// Use this for initialization
	void Start () {
		uia = GetComponent<UIAnchor>();
		uidp = GetComponent<UIDraggablePanel>();
		n=10;
		uidp.enabled=false;
	}
	
	public void actualiseAnchor()
	{
		n=10;
		uia.enabled=true;
		uidp.enabled=false;
	}
	
	// Update is called once per frame
	void Update () {
		n--;
		int size = Screen.width*10000+Screen.height;
		if(size!=exsize)
		{
			actualiseAnchor();
		}else
		{
			if(n<=0)
			{
				uia.enabled=false;
				uidp.enabled=true;
			}
		}
		exsize=size;
	}
}
