/*
 * Fits a label's scale to its space. resize binary-searches a uniform scale separately for each of
 * the label's four corners, chosen by pivot, and keeps the smallest result. A scale counts as
 * fitting when the corner lands inside the box collider, or between the camera's horizontal
 * viewport margins when there is no collider. Update reruns this for ten frames after start, after
 * a resize or when n is reset, and whenever the text changes. It then applies the smallest size
 * among this label and every TextScale in memetaille, so a group shares one scale.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TextScale : MonoBehaviour {
	/// <summary>
	/// Scale from the last resize; float.MaxValue while the label is disabled, so a hidden label
	/// never limits its group.
	/// </summary>
	public float thissize;
	public List<TextScale> memetaille;
	
	UILabel label;
	
	public Camera camera;
	
	public BoxCollider collider;
	
	/// <summary>
	/// Without a collider, this is the viewport fraction kept clear at left and right. With a
	/// collider, it is a factor applied to the found scale.
	/// </summary>
	public float relativeMargin;
	
	/// <summary>
	/// Multiplies the search's upper bound of 96.
	/// </summary>
	public float fstRedim=1;
	// Use this for initialization
	string extext;
	void Start () {
		n=0;
		resize();
	}

	int exsize;
	/// <summary>
	/// Frames since the last reset; resize runs while it is below 10, and other components set it
	/// to 0 to force a refit.
	/// </summary>
	public int n;

	public bool debug;
	
	// Update is called once per frame
	void Update () {
		if (camera==null)
		{
			camera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		if(label==null)
		{
			label=gameObject.GetComponent<UILabel>();
		}
		if(label==null)
			return;
		if(!label.enabled)
		{
			thissize = float.MaxValue;
			return;
		}
		
		int size = Screen.width*10000+Screen.height;
		if(size!=exsize)
		{
			n=0;
		}
		exsize=size;
		if(n++<10 || label.text != extext)
		{
			resize();
		}
		float mymin = thissize;
		if(memetaille != null)
		{
			foreach(TextScale ts in memetaille)
			{
				if(ts.thissize<mymin)
				{
					mymin=ts.thissize;
				}
			}
		}
		
		
				
		// Only x and y take the size; z stays 1.
		transform.localScale= mymin*Vector3.up  + mymin*Vector3.right + Vector3.forward;
	}
	
	public void resize()
	{
		if(label==null)
		{
			label=gameObject.GetComponent<UILabel>();
		}
		if(label==null)
			return;
		
		extext=label.text;
		
		if (camera==null)
		{
			return;
		}
		
		// The collider's state is saved and the collider enabled while find raycasts against it,
		// then restored at the end.
		bool backCollider = collider==null?true:collider.enabled;
		
		
		if(collider!=null)
		{
			collider.enabled=true;
		}
		Vector2 size = label.relativeSize;
		
		float ret = 96;
		
		// find decrements before checking, so n of 10 yields nine probes before the final midpoint
		// is returned.
		int n=10;
		
		
		// Corner offsets are local to the pivot. With BottomLeft the label spans 0 to size, and
		// with Center it spans plus or minus half the size. Taking the minimum over four corners
		// keeps the whole label inside the bounds.
		switch(label.pivot)
		{
		case UIWidget.Pivot.Bottom:
			ret= Mathf.Min(
				find(0,96*fstRedim,new Vector3(size.x/2,size.y,1),n),
				find(0,96*fstRedim,new Vector3(-size.x/2,size.y,1),n),
				find(0,96*fstRedim,new Vector3(size.x/2,0,1),n),
				find(0,96*fstRedim,new Vector3(-size.x/2,0,1),n)
				);
			break;
		case UIWidget.Pivot.BottomLeft:
			ret= Mathf.Min(
				find(0,96*fstRedim,new Vector3(0,0,1),n),
				find(0,96*fstRedim,new Vector3(size.x,0,1),n),
				find(0,96*fstRedim,new Vector3(0,size.y,1),n),
				find(0,96*fstRedim,new Vector3(size.x,size.y,1),n)
				);
			break;
		case UIWidget.Pivot.BottomRight:
			ret= Mathf.Min(
				find(0,96*fstRedim,new Vector3(0,0,1),n),
				find(0,96*fstRedim,new Vector3(-size.x,0,1),n),
				find(0,96*fstRedim,new Vector3(0,size.y,1),n),
				find(0,96*fstRedim,new Vector3(-size.x,size.y,1),n)
				);
			break;
		case UIWidget.Pivot.Center:
			ret= Mathf.Min(
				find(0,96*fstRedim,new Vector3(size.x/2,size.y/2,1),n),
				find(0,96*fstRedim,new Vector3(-size.x/2,-size.y/2,1),n),
				find(0,96*fstRedim,new Vector3(size.x/2,-size.y/2,1),n),
				find(0,96*fstRedim,new Vector3(-size.x/2,size.y/2,1),n)
				);
			break;
		case UIWidget.Pivot.Left:
			ret= Mathf.Min(
				find(0,96*fstRedim,new Vector3(0,size.y/2,1),n),
				find(0,96*fstRedim,new Vector3(0,-size.y/2,1),n),
				find(0,96*fstRedim,new Vector3(size.x,size.y/2,1),n),
				find(0,96*fstRedim,new Vector3(size.x,-size.y/2,1),n)
				);
			break;
		case UIWidget.Pivot.Right:
			ret= Mathf.Min(
				find(0,96*fstRedim,new Vector3(0,size.y/2,1),n),
				find(0,96*fstRedim,new Vector3(0,-size.y/2,1),n),
				find(0,96*fstRedim,new Vector3(-size.x,size.y/2,1),n),
				find(0,96*fstRedim,new Vector3(-size.x,-size.y/2,1),n)
				);

			break;
		case UIWidget.Pivot.Top:
			ret= Mathf.Min(
				find(0,96*fstRedim,new Vector3(size.x/2,-size.y,1),n),
				find(0,96*fstRedim,new Vector3(-size.x/2,-size.y,1),n),
				find(0,96*fstRedim,new Vector3(size.x/2,0,1),n),
				find(0,96*fstRedim,new Vector3(-size.x/2,0,1),n)
				);
			break;
		case UIWidget.Pivot.TopLeft:
			ret= Mathf.Min(
				find(0,96*fstRedim,new Vector3(size.x,-size.y,1),n),
				find(0,96*fstRedim,new Vector3(size.x,0,1),n),
				find(0,96*fstRedim,new Vector3(0,0,1),n),
				find(0,96*fstRedim,new Vector3(0,-size.y,1),n)
				);
			break;
		case UIWidget.Pivot.TopRight:
			ret= Mathf.Min(
				find(0,96*fstRedim,new Vector3(-size.x,-size.y,1),n),
				find(0,96*fstRedim,new Vector3(-size.x,0,1),n),
				find(0,96*fstRedim,new Vector3(0,0,1),n),
				find(0,96*fstRedim,new Vector3(0,-size.y,1),n)
				);
			break;
		}
		
		if(collider!=null)
		{
			ret*=relativeMargin;
		}
		
		thissize = ret;
		
		if(debug) Debug.Log("---------");
		if(collider!=null)
		{
			collider.enabled=backCollider;
		}
	}
	/// <summary>
	/// Binary search over a scale in [f1, f2]. It sets the transform to the midpoint scale and
	/// projects corner v to the viewport. If the corner still lies inside the bounds, the search
	/// keeps the upper half; otherwise the lower. When n reaches 0 it returns the midpoint rounded
	/// up, so a final interval of 3.0 to 3.19 gives 4.
	/// </summary>
	float find(float f1, float f2, Vector3 v, int n)
	{
		n--;
		if(n==0)
		{
			f2=(f1+f2)/2;
			f2=Mathf.Ceil(f2);
			return f2;
		}
		float med = (f1+f2)/2;
		
		// Changes the real transform as a side effect; Update assigns the final scale afterwards.
		transform.localScale = med * Vector3.one ;
		var p = transform.TransformPoint(v);
		
		Vector2 viewPort = camera.WorldToViewportPoint(p);
		
		// True here means the corner still fits, which moves the search upward; it becomes false
		// when the corner falls outside.
		bool toobig=true;
		
		if(debug) Debug.Log("f1="+f1+"  \tf2="+f2+" (viewPort.x="+viewPort.x+" / "+(camera.rect.xMax-relativeMargin)+")");
		
		if(collider!=null)
		{
			var ray = camera.ViewportPointToRay(viewPort);
			RaycastHit rh;
			if(!collider.Raycast(ray, out rh, 100000000f))
			{
				toobig=false;
			}
			
		}else{
			if(viewPort.x<camera.rect.xMin + relativeMargin )
			{
				if(debug) Debug.Log("trop gauche");
				toobig=false;
			}
			if(viewPort.x>camera.rect.xMax - relativeMargin)
			{
				if(debug) Debug.Log("trop droite");
				toobig=false;
			}
		}
		
		if(!toobig)
		{
			return find(f1,med,v,n);
		}
		
		
		return find(med,f2,v,n);
	}
}
