/*
 * Places the object centred horizontally near the bottom of the view. On Android it is lifted by
 * 52 density-scaled pixels, using the display density read from DisplayMetrics at start. On other
 * platforms it sits at the bottom edge. Local z is reset to 0 after positioning.
 */
using UnityEngine;

public class bottomPub : MonoBehaviour {

	private float Density;
	// Use this for initialization
	
	public Camera c;
	
	void Start () {
		if (Application.platform != RuntimePlatform.Android)
			return;
		AndroidJavaClass unityplayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		
		AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");
		AndroidJavaObject activity = unityplayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject windowmanager = activity.Call<AndroidJavaObject>("getWindowManager");
		AndroidJavaObject defaultdisplay = windowmanager.Call<AndroidJavaObject>("getDefaultDisplay");
		defaultdisplay.Call("getMetrics",metrics);
		Density = metrics.Get<float>("density");
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
		if (c==null)
		{
			c = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		
		float y ;
		if(Application.platform == RuntimePlatform.Android)
		{
			int realheight = Screen.height;
			
			// Converts to a viewport fraction: density 2 on a 1920-pixel-high screen gives
			// 104/1920, about 0.054.
			y= 52f * Density / realheight;
		}
		else
		{
			y = 0;
		}
		
		// The Vector2 converts to a Vector3 with z 0, so the point sits at zero depth from the
		// camera.
		transform.position = c.ViewportToWorldPoint(new Vector2(0.5f,y));
		transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,0);
	}
}
