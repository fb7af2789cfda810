/*
 * Keeps per-key game statistics in PlayerPrefs as 30 daily buckets plus a total. newGame and
 * endGame make sure the buckets match the key and today's date, then update today and the total
 * and save them. StatsLine rows are refreshed lazily through their update flag.
 */
using UnityEngine;
using System;

public class StatsScript : MonoBehaviour {

	[System.Serializable]
	public class Day
	{
		public int nPartie;
		public int nVictoire;
		public float totalTime;
		public float minTime;
		public string key;
		/// <summary>
		/// Each field is stored under its own name followed by the key, reading 0 when absent.
		/// </summary>
		public Day(string key)
		{
			this.key = key;
			nPartie = PlayerPrefs.GetInt ("nPartie" + key);
			nVictoire = PlayerPrefs.GetInt ("nVictoire" + key);
			totalTime = PlayerPrefs.GetFloat ("totalTime" + key);
			minTime = PlayerPrefs.GetFloat ("minTime" + key);
		}
		
		public void reset()
		{
			nPartie = 0;
			nVictoire = 0;
			totalTime= 0;
			minTime=0;
			save();
		}
		public void save()
		{
			PlayerPrefs.SetInt ("nPartie" + key, nPartie);
			PlayerPrefs.SetInt ("nVictoire" + key, nVictoire);
			PlayerPrefs.SetFloat ("totalTime" + key, totalTime);
			PlayerPrefs.SetFloat("minTime" + key, minTime);
			PlayerPrefs.Save();
		}
		
		public void newGame()
		{
			nPartie ++;
			save();
		}
		
		/// <summary>
		/// The first win sets minTime directly; otherwise the stored 0 would stay the minimum.
		/// After times 40 and then 30, minTime is 30.
		/// </summary>
		public void endGame(float time, int moves)
		{
			nVictoire++;  
			if (nVictoire != 1)
			{
				minTime = Mathf.Min(minTime, time);
			}
			else
			{
				minTime = time;
			}
			save();
		}
	}
	
	public Day[] days;
	public Day total;
	public GameObject resetConfirm;
	
	public string key;

	public StatsLine[] lines;
	
	void Awake()
	{
		lines = GetComponentsInChildren<StatsLine>();
	}
	
	/// <summary>
	/// Hides the confirmation whenever this object is active. ResetStats deactivates this object
	/// first, so the confirmation stays visible.
	/// </summary>
	void Update()
	{
		if (resetConfirm.activeSelf)
			resetConfirm.SetActive(false);
	}
	
	public void ResetStats()
	{
		gameObject.SetActive(false);
		resetConfirm.SetActive(true);
	}

	public void newGame(string key)
	{
		init (key);
		// Stores the start time as a file-time string under "lasttime" plus the key.
		long time = DateTime.Now.ToFileTime();
		PlayerPrefs.SetString("lasttime" + key, time.ToString());
		PlayerPrefs.Save();
		days[0].newGame();
		total.newGame();
	}
	
	public void OnEnable()
	{
		updateScreen();
	}
	
	/// <summary>
	/// The data is rebuilt only when missing, when the stats key changes or when the day has
	/// changed. days[0] is today and days[i] is i days ago, keyed by key_dayOfYear_year.
	/// </summary>
	public void init(string key)
	{
		if ((null == days) || (days.Length != 30) || (null == total) || (this.key != key)
			|| (days[0].key != key + "_" + DateTime.Now.DayOfYear + "_" + DateTime.Now.Year))
		{
			// Flags the rows before rebuilding; they read the data on their next Update, after the
			// new days exist.
			updateScreen();
			this.key = key;
			days = new Day[30];
			for (int i=0; i<30; i++)
			{
				// Each bucket uses its own date's day-of-year and year, so keys stay correct
				// across a year boundary.
				DateTime date = System.DateTime.Now.AddDays(-i);
				days[i] = new Day(this.key + "_" + date.DayOfYear + "_" + date.Year);
			}
			// The total uses the bare key, so its PlayerPrefs names have no date suffix.
			total = new Day(this.key);
		}
	}
	
	public void endGame(string key, float time, int moves)
	{
		init (key);
		days[0].endGame(time, moves);
		total.endGame(time, moves);
		updateScreen();
	}
	
	public void reset()
	{
		// Each day and the total zero their fields and save immediately.
		foreach(Day d in days)
		{
			d.reset();
		}
		total.reset();
		updateScreen();
	}
	
	public void updateScreen()
	{
		foreach (StatsLine l in lines)
			l.update = true;
	}
}
