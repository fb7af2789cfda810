/*
 * Keeps a single click-sound player alive across scenes, and ignores clicks for half a second
 * after it wakes or a level loads.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public static SoundManager instance;
	float silent = 0;
	public AudioSource buttons;
	
	void Awake()
	{
		silent = Time.time + 0.5f;
		if (instance != null)
		{
			// A later duplicate destroys itself, so the first instance stays the shared one.
			Destroy(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}
	
	public void clickButton()
	{
		if (Time.time <silent)
			return;
		if (!buttons.isPlaying)
		{
			buttons.Play();
		}
	}
	
	public void OnLevelWasLoaded()
	{
		silent = Time.time + 0.5f;
	}
}
