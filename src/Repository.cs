/*
 * Builds the game list screen from two tab-separated text resources: a dependency table and the
 * game list, one button per game placed 260 units apart downward. Sorting swaps only the stored
 * positions, so list indices given to the buttons stay valid. Loading a game hands its ordered
 * source files to the interpreter scene through static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Repository : MonoBehaviour
{
	[Serializable]
	public class Game
	{
		private string key_;

		public string name;

		public List<string> sources;

		public int note;

		public int difficulty;

		public int nbrgames;

		public DateTime lastgame;

		public string categorie;

		public Vector3 position;

		public bool favorite;

		public bool hide;

		public GameObject gameObject;

		/// <summary>
		/// Setting the key loads the play count, favorite flag and last play time stored in
		/// PlayerPrefs under it; with no stored time lastgame keeps its default, equal to
		/// DateTime.MinValue, which is also what a parse failure sets.
		/// </summary>
		public string key
		{
			get
			{
				return this.key_;
			}
			set
			{
				this.key_ = value;
				this.nbrgames = PlayerPrefs.GetInt("nPartie" + this.key_);
				this.favorite = (PlayerPrefs.GetInt(this.key_ + "_favorite") == 1);
				try
				{
					string lastTime = PlayerPrefs.GetString("lasttime" + this.key_);
					if (lastTime != string.Empty)
					{
						long fileTime = long.Parse(lastTime);
						this.lastgame = DateTime.FromFileTime(fileTime);
					}
				}
				catch (Exception ex)
				{
					Debug.LogError(ex);
					this.lastgame = DateTime.MinValue;
				}
			}
		}
	}

	[Serializable]
	public class Deps
	{
		public string name;

		public List<string> need;
	}

	public enum kindSort
	{
		Name,
		Fav,
		Cat,
		Last,
		Most
	}

	private const float scale = 1f;

	public anchorOnResize anchorOrder;

	/// <summary>
	/// Indexed by difficulty, so a game's difficulty must be 0 to 10.
	/// </summary>
	private static string[] difficultyStrings = new string[]
	{
		"Easy",
		"Easy",
		"Medium",
		"Medium",
		"Advanced",
		"Advanced",
		"Hard",
		"X-Hard",
		"XX-Hard",
		"Xtreme",
		"Impossible"
	};

	public GameObject prefabBTN;

	public GameObject gamesRoot;

	public List<Repository.Game> games;

	public List<Repository.Deps> alldeps;

	private bool rev;

	public Repository.kindSort sortkind;

	public void updateOrder()
	{
		this.anchorOrder.actualiseAnchor();
	}

	public bool getFav(int indice)
	{
		return this.games[indice].favorite;
	}

	public void setFav(int indice, bool b)
	{
		this.games[indice].favorite = b;
		PlayerPrefs.SetInt(this.games[indice].key + "_favorite", (!b) ? 0 : 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Trace: for file A where A needs B and B needs C, sources go from [Stdlib, A] to [Stdlib, A,
	/// B, C], then C, B and A are each moved to the end in turn, giving [Stdlib, C, B, A].
	/// </summary>
	private void AddSourceFile(string filename, Repository.Game g)
	{
		// Skipping files already present stops repeats and endless recursion on cyclic
		// dependencies: the file is listed before its dependencies are followed.
		if (g.sources.Contains(filename))
		{
			return;
		}
		g.sources.Add(filename);
		foreach (Repository.Deps deps in this.alldeps)
		{
			if (deps.name == filename)
			{
				foreach (string need in deps.need)
				{
					this.AddSourceFile(need, g);
				}
			}
		}
		// Moved after its dependencies, so sources are ordered dependencies first.
		g.sources.Remove(filename);
		g.sources.Add(filename);
	}

	private void Start()
	{
		// Each line is a file name followed by the files it needs.
		string text = ((TextAsset)Resources.Load("Games/dependencies", typeof(TextAsset))).text;
		string[] depLines = text.Split("\n".ToCharArray());
		foreach (string depLine in depLines)
		{
			string[] cells = depLine.Split("\t".ToCharArray());
			List<string> names = new List<string>(cells);
			// Empty cells from repeated tabs are removed before the two-column check.
			names.RemoveAll((string s) => s.Equals(string.Empty));
			if (names.Count >= 2)
			{
				Repository.Deps deps = new Repository.Deps();
				deps.name = names[0];
				deps.need = new List<string>();
				for (int j = 1; j < names.Count; j++)
				{
					deps.need.Add(names[j]);
				}
				this.alldeps.Add(deps);
			}
		}
		text = ((TextAsset)Resources.Load("Games/repos", typeof(TextAsset))).text;
		string[] gameLines = text.Split("\n".ToCharArray());
		Vector3 localPosition = Vector3.zero;
		foreach (string gameLine in gameLines)
		{
			string[] gameCells = gameLine.Split("\t".ToCharArray());
			List<string> fields = new List<string>(gameCells);
			fields.RemoveAll((string s) => s.Equals(string.Empty));
			// Lines with fewer than five fields are skipped: indices 0 to 4 are read.
			if (fields.Count >= 5)
			{
				// The raw line is tested, so only a # as its first character marks a comment.
				if (gameLine[0] != '#')
				{
					Repository.Game game = new Repository.Game();
					game.name = fields[0];
					// The key is set before the label is built, since its setter loads the times
					// and count shown below.
					game.key = fields[1];
					game.note = int.Parse(fields[2]);
					game.difficulty = int.Parse(fields[3]);
					game.categorie = fields[4];
					game.sources = new List<string>();
					this.games.Add(game);
					// Stdlib is placed first, so it precedes every listed file and is skipped if
					// named again.
					game.sources.Add("Games/Stdlib");
					for (int l = 5; l < fields.Count; l++)
					{
						this.AddSourceFile(fields[l], game);
					}
					GameObject button = UnityEngine.Object.Instantiate<GameObject>(this.prefabBTN);
					button.transform.parent = this.gamesRoot.transform;
					button.transform.localPosition = localPosition;
					game.position = localPosition;
					button.transform.localScale = Vector3.one * scale;
					localPosition += Vector3.down * 260f * scale;
					UILabel[] labels = button.GetComponentsInChildren<UILabel>();
					foreach (UILabel label in labels)
					{
						if (label.name == "name")
						{
							label.text = game.name;
						}
						if (label.name == "note")
						{
							label.text = string.Empty;
							// Only play times within the last 30 days are shown, in the largest
							// nonzero unit: 26 hours ago gives 1 day, 50 minutes ago gives 0 days,
							// 0 hours and 50 minutes.
							if (game.lastgame.CompareTo(DateTime.Now.AddDays(-30.0)) == 1)
							{
								int daysAgo = (int)(DateTime.Now - game.lastgame).TotalDays;
								int hoursAgo = (int)(DateTime.Now - game.lastgame).TotalHours;
								int minutesAgo = (int)(DateTime.Now - game.lastgame).TotalMinutes;
								if (daysAgo != 0)
								{
									label.text = TextManager.translate["%1$d days ago"].Replace("%1$d", string.Empty + daysAgo);
								}
								else if (hoursAgo != 0)
								{
									label.text = TextManager.translate["%1$d hours ago"].Replace("%1$d", string.Empty + hoursAgo);
								}
								else
								{
									label.text = TextManager.translate["%1$d minutes ago"].Replace("%1$d", string.Empty + minutesAgo);
								}
							}
							label.multiLine = true;
							if (game.nbrgames != 0)
							{
								label.text = label.text + "\n" + TextManager.translate["%1$d games done"].Replace("%1$d", string.Empty + game.nbrgames);
							}
							Debug.Log(label.text);
						}
						if (label.name == "difficulty")
						{
							label.text = string.Empty + Repository.difficultyStrings[game.difficulty];
						}
					}
					// Points at the index just added, which stays valid because sort never
					// reorders the list.
					button.GetComponentInChildren<runGame>().index = this.games.Count - 1;
					button.GetComponentInChildren<runGame>().repos = this;
					game.gameObject = button;
				}
			}
		}
		base.StartCoroutine(this.foo());
	}

	public IEnumerator foo()
	{
		// The name sort that sets the first order runs 0.1 seconds after Start.
		yield return new WaitForSeconds(0.1f);
		this.SortByName(base.gameObject);
		yield break;
	}

	public void load(int index)
	{
		SoundManager.instance.clickButton();
		Debug.Log("Load game " + index);
		// The interpreter scene takes its files from these static fields once the loading scene
		// opens it.
		Forth.overrideFilenames = this.games[index].sources;
		SpawnScriptForth.soliName = this.games[index].name;
		SpawnLoading.sceneToLoad = "interpreted";
		Application.LoadLevel("loading");
	}

	/// <summary>
	/// Repeats full pair passes until none swaps. After it, a game comparing greater sits lower on
	/// screen, so the order runs ascending from the top, descending when rev is set. Only positions
	/// move; the list itself stays in place.
	/// </summary>
	private void sort(Func<Repository.Game, Repository.Game, int> compare)
	{
		bool swapped = false;
		do
		{
			swapped = false;
			for (int i = 0; i < this.games.Count; i++)
			{
				for (int j = 0; j < this.games.Count; j++)
				{
					bool iAbove = this.games[i].position.y > this.games[j].position.y;
					int order = compare(this.games[i], this.games[j]);
					if (this.rev)
					{
						order = -order;
					}
					// Swaps when a greater game is above or a lesser one is below; equal pairs,
					// including a game with itself, never swap.
					if ((order > 0 && iAbove) || (order < 0 && !iAbove))
					{
						Vector3 position = this.games[i].position;
						this.games[i].position = this.games[j].position;
						this.games[j].position = position;
						swapped = true;
					}
				}
			}
		}
		while (swapped);
	}

	/// <summary>
	/// Deactivates the button of each game meeting the condition and activates every other one.
	/// </summary>
	private void hide(Func<Repository.Game, bool> cond)
	{
		for (int i = 0; i < this.games.Count; i++)
		{
			this.games[i].gameObject.SetActive(!cond(this.games[i]));
		}
	}

	private void sel(GameObject g)
	{
	}

	public void SortByName(GameObject g)
	{
		Debug.Log("sort by name");
		this.rev = false;
		this.sort((Repository.Game a, Repository.Game b) => string.Compare(a.name.ToLower(), b.name.ToLower()));
		this.hide((Repository.Game a) => false);
		this.sortkind = Repository.kindSort.Name;
		this.sel(g);
		this.updateOrder();
	}

	public void SortByFav(GameObject g)
	{
		this.rev = true;
		// With rev set, favorites rise to the top, and all others are hidden.
		this.sort((Repository.Game a, Repository.Game b) => (!a.favorite) ? (b.favorite ? -1 : 0) : ((!b.favorite) ? 1 : 0));
		this.hide((Repository.Game a) => !a.favorite);
		this.sortkind = Repository.kindSort.Fav;
		this.sel(g);
		this.updateOrder();
	}

	public void SortByCat(GameObject g)
	{
		this.rev = false;
		// Comparing b before a puts categories in descending order from the top.
		this.sort((Repository.Game a, Repository.Game b) => string.Compare(b.categorie, a.categorie));
		this.hide((Repository.Game a) => false);
		this.sortkind = Repository.kindSort.Cat;
		this.sel(g);
		this.updateOrder();
	}

	public void SortByLast(GameObject g)
	{
		this.rev = true;
		this.sort((Repository.Game a, Repository.Game b) => a.lastgame.CompareTo(b.lastgame));
		// Never-played games keep DateTime.MinValue and are hidden; the rest run most recent
		// first.
		this.hide((Repository.Game a) => a.lastgame == DateTime.MinValue);
		this.sortkind = Repository.kindSort.Last;
		this.sel(g);
		this.updateOrder();
	}

	public void SortByMost(GameObject g)
	{
		this.rev = true;
		// Most-played first; games with no plays are hidden.
		this.sort((Repository.Game a, Repository.Game b) => a.nbrgames - b.nbrgames);
		this.hide((Repository.Game a) => a.nbrgames == 0);
		this.sortkind = Repository.kindSort.Most;
		this.sel(g);
		this.updateOrder();
	}

	public void OnBackButton()
	{
		SpawnLoading.sceneToLoad = "home";
		Application.LoadLevel("loading");
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.OnBackButton();
		}
	}

	private void onRandom()
	{
		Debug.Log("Load Random Game");
		// Random.Range with ints excludes the upper bound, giving 0 to Count - 1.
		this.load(UnityEngine.Random.Range(0, this.games.Count));
	}
}
