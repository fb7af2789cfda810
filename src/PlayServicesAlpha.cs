/*
 * Each frame picks one of two sprite names for this object's UISprite from whether the player is
 * signed in to game services.
 */
using AndroidPlugin;
using UnityEngine;

public class PlayServicesAlpha : MonoBehaviour
{
	private UISprite ui;

	private void Update()
	{
		bool signedIn = GameServices.isSignedIn();
		if (this.ui == null)
		{
			this.ui = base.GetComponent<UISprite>();
		}
		this.ui.spriteName = ((!signedIn) ? "ICN_GooglePlayGames_ON" : "ICN_GooglePlayGames_ON2");
	}
}
