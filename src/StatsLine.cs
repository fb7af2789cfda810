/*
 * Shows one statistics row. Depending on nDays, it sums the all-time totals from StatsScript or a
 * window of days. Labels are refreshed only when update is set, which also happens in edit mode.
 */
using UnityEngine;


[ExecuteInEditMode]
public class StatsLine : MonoBehaviour {
	public StatsScript s;
	public UILabel victoire, defaite, ngames, meilleur_temps, percent;
	int nVictoire
	{
		get 
		{
			// nDays = -1 selects the totals; otherwise it sums days daysFrom to daysFrom + nDays -
			// 1. Indexes past the 30 stored days are skipped, so nDays = 7 and daysFrom = 0 cover
			// today and the six days before it.
			if (nDays == -1)
			{
				return s.total.nVictoire;
			}
			else
			{
				int sum = 0;
				for (int j=0; j<nDays; j++)
				{
					if (j + daysFrom < s.days.Length)
					{
						sum += s.days[j + daysFrom].nVictoire;
					}
				}
				return sum;
			}
		}
	}
	
	int nPartie
	{
		get 
		{
			if (nDays == -1)
			{
				return s.total.nPartie;
			}
			else
			{
				int sum = 0;
				for (int j=0; j<nDays; j++)
				{
					if (j + daysFrom < s.days.Length)
					{
						sum += s.days[j + daysFrom].nPartie;
					}
				}
				return sum;
			}
		}
	}
	
	float minTime
	{
		get
		{
			if (nDays == -1)
			{
				return s.total.minTime;
			}
			else
			{
				// Considers only days with wins. With none it returns float.MaxValue, which
				// updateScreen hides because nVictoire is then 0.
				float mi = float.MaxValue;
				for (int j=0; j<nDays; j++)
				{
					if (j + daysFrom < s.days.Length && s.days[j + daysFrom].nVictoire > 0)
					{
						mi = Mathf.Min(mi, s.days[j + daysFrom].minTime);
					}
				}
				
				return mi;
			}			
		}
	}
	
	public int nDays, daysFrom;
	public bool update;
	void Awake()
	{
		update = true;
	}
	public void Update()
	{
		// Runs once per request: StatsScript sets update, and this clears it after redrawing.
		if (!update) {return;}
		if (s == null) 
		{	
			s = GameObject.Find("Stats").GetComponent<StatsScript>();
		}
		update = false;
		// Finds the labels by the child names "0" to "4" and resets each one to white.
		UILabel[] parts = GetComponentsInChildren<UILabel>();
		foreach (UILabel l in parts)
		{
			l.color = Color.white;
			if (l.name == "0")
			{
				ngames = l;
			}
			if (l.name == "1")
			{
				victoire = l;
			}
			if (l.name == "2")
			{
				defaite = l;
			}	
			if (l.name == "3")
			{
				percent = l;
			}			
			if (l.name == "4")
			{
				meilleur_temps = l;
			}					
		}
		updateScreen();
	}
	
	public void updateScreen()
	{
		victoire.text = ""+nVictoire;
		// Losses are games minus wins.
		defaite.text = ""+ (nPartie - nVictoire);
		// Uses integer division, so 2 wins in 3 games shows "66%". The field is blank when no
		// games were played.
		percent.text = nPartie == 0 ? "" : nVictoire * 100 / nPartie + "%";
		ngames.text = ""+nPartie;
		meilleur_temps.text = nVictoire == 0 ? "" : "" + SpawnScriptBase.formatTime(minTime);
	}
	
}
