/*
 * Drives one entry in a list of games kept by Repository. Clicking it loads game index, and OnFav
 * toggles that game's stored favourite flag. Update spins the star while the game is a favourite
 * and eases the parent toward repos.games[index].position.
 */
using UnityEngine;

public class runGame : MonoBehaviour {

	private const string spriteFav = "ICN_favourites_yellow";
	private const string spriteNFav = "ICN_favourites";
	public UISprite favoriteSprite;
	private bool isFavorite;
	public int index;

	public Repository repos;

	private float magnetTime;

	public void OnFav(){
		isFavorite = !isFavorite;
		repos.setFav (index, isFavorite);
	}

	void OnClick(){
		repos.load (index);
	}

	// Use this for initialization
	void Start () {
		magnetTime = Time.time + 0.5f;
		if (repos == null) {
			Destroy (transform.parent.gameObject);
		} else {
			isFavorite = repos.getFav (index);
		}
	}

	private float rot;
	private float spinSpeed;

	// Update is called once per frame
	void Update () {
		if (isFavorite) {
			rot += Time.deltaTime * 180 * spinSpeed;
			// Spin slows by 1% per frame and returns to full speed when the game is unfavoured.
			spinSpeed *= 0.99f;
			favoriteSprite.transform.localRotation = Quaternion.Euler (0, 0, rot);
			if (favoriteSprite.spriteName != spriteFav) {
				favoriteSprite.spriteName = spriteFav;
			}
		} else {
			if (favoriteSprite.spriteName != spriteNFav) {
				favoriteSprite.spriteName = spriteNFav;
			}
			spinSpeed = 1;
		}
		
		if (repos == null) {
			return;
		}

		// For the first half second the parent jumps the whole gap each frame; after that it
		// closes 15% per frame, snapping once under 1 unit.
		Vector3 deltaposition = repos.games [index].position - transform.parent.localPosition;
		if (deltaposition.magnitude < 1) {
			transform.parent.localPosition = repos.games [index].position;

		} else {
			if (Time.time > magnetTime) {
				deltaposition *= 0.15f;
			}
			transform.parent.localPosition += deltaposition;
		}
	}
}
