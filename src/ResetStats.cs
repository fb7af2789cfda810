/*
 * Button handler that resets the stats, shows the stats object and hides this one.
 */
using UnityEngine;

public class ResetStats : MonoBehaviour {

	public StatsScript statsScript;
	public GameObject stats;	
	public void onResetOui() {
		statsScript.reset ();
		stats.SetActive (true);
		gameObject.SetActive (false);
	}	
}
