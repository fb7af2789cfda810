/*
 * Each frame moves the alpha of any attached label and sliced sprite 3% of the remaining way
 * toward fully opaque.
 */
using UnityEngine;

public class AlphaScript : MonoBehaviour {
	UILabel label;
	UISlicedSprite sprite;
	void Start () {
		label = GetComponent<UILabel>();
		sprite = GetComponent<UISlicedSprite>();

	}
	void Update () {

		float apercent = 0.97f;
		if(label!=null)
		{
			label.alpha=label.alpha*apercent+(1-apercent);
		}
		if(sprite!=null)
		{
			sprite.alpha=sprite.alpha*apercent+(1-apercent);	
		}
	}
}
