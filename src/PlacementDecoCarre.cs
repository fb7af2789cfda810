/*
 * Lays out four border sprites around haut, which is put at the local origin, using their scales
 * as sizes. It runs in edit mode when update is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlacementDecoCarre : MonoBehaviour
{
	public UISprite haut;

	public UISprite bas;

	public UISprite gauche;

	public UISprite droite;

	public bool update;

	public void PlaceChilds()
	{
		float z = this.haut.transform.position.z;
		float hautDrop = -this.haut.transform.localScale.y;
		float hautWidth = this.haut.transform.localScale.x;
		float gaucheDrop = -this.gauche.transform.localScale.x;
		float droiteWidth = this.droite.transform.localScale.y;
		this.haut.transform.localPosition = Vector3.zero;
		// bas and gauche share one position; with haut scale (400, 20), gauche x scale 30 and
		// droite y scale 25, they go to y=-50, and droite goes to x=375, y=-50.
		this.bas.transform.localPosition = new Vector3(this.haut.transform.localPosition.x, this.haut.transform.localPosition.y + hautDrop + gaucheDrop, z);
		this.gauche.transform.localPosition = new Vector3(this.haut.transform.localPosition.x, this.haut.transform.localPosition.y + hautDrop + gaucheDrop, z);
		this.droite.transform.localPosition = new Vector3(this.haut.transform.localPosition.x + hautWidth - droiteWidth, this.haut.transform.localPosition.y + hautDrop + gaucheDrop, z);
	}

	private void Update()
	{
		if (this.update)
		{
			this.update = false;
			this.PlaceChilds();
		}
	}
}
