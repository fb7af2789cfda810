// Stand-in for the phone plugin's PluginScript (ads, purchases, analytics, sharing, cross-promotion):
// each call prints what the service would do; purchases answer unpaid unless a test sets AnswerPaid.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps one instance across scene loads and destroys any later copy. Purchase and restore results
/// reach the scene by reflection: any OnInapp(bool, InAppType, string) on the components of active
/// scene objects is called. Opening a games list sends MMUSIAListOpen to those objects, and Escape
/// while it is open sends MMUSIAListClose.
/// </summary>
public class PluginScript : MonoBehaviour
{
	public static PluginScript Instance;
	public static bool AnswerPaid;
	bool listOpen;

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// LateUpdate, so that the scene's own Update still sees the list open in the frame of this Escape
	void LateUpdate()
	{
		if (listOpen && Input.GetKeyDown(KeyCode.Escape))
		{
			listOpen = false;
			Console.WriteLine("games list closed");
			toScene("MMUSIAListClose");
		}
	}

	static List<GameObject> sceneObjects()
	{
		return Engine.SceneObjects.FindAll(go => go.activeInHierarchy);
	}

	static void toScene(string message)
	{
		foreach (GameObject go in sceneObjects())
			go.SendMessage(message);
	}

	static void answerInapp(bool ok, InAppType t, string name)
	{
		object[] args = { ok, t, name };
		foreach (GameObject go in sceneObjects())
		{
			foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = c.GetType().GetMethod("OnInapp", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(bool), typeof(InAppType), typeof(string) }, null);
				try
				{
					if (m != null)
						m.Invoke(c, args);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
			}
		}
	}

	public string getPName()
	{
		return "com.renrivan.game.SolitaireCollection";
	}

	public void track(string page)
	{
		Console.WriteLine("track " + page);
	}

	public void showPub(int index, int x, int y)
	{
		Console.WriteLine("banner " + index + " shown");
	}

	public void hidePub(int index)
	{
		Console.WriteLine("banner " + index + " hidden");
	}

	public void showPromo()
	{
		Console.WriteLine("promo shown");
	}

	public void submitAchievement(string id)
	{
		Console.WriteLine("achievement " + id);
	}

	public void submitScore(string board, int score)
	{
		Console.WriteLine("score " + score + " to " + board);
	}

	public void rate()
	{
		Console.WriteLine("rate the app in the store");
	}

	public void showNews()
	{
		Console.WriteLine("news shown");
	}

	public void showFacebook(string page)
	{
		Console.WriteLine("facebook page " + page);
	}

	public void showLeaderboardAchievements()
	{
		Console.WriteLine("leaderboards and achievements shown");
	}

	public void share(string text, string title, string subject, string url)
	{
		Console.WriteLine("share \"" + title + "\" (" + subject + "): " + text);
	}

	public void showBuyFeature(string id, string title, string description, string feature)
	{
		Console.WriteLine("buy " + id + ": " + (AnswerPaid ? "paid" : "not paid"));
		answerInapp(AnswerPaid, AnswerPaid ? InAppType.InAppBuyed : InAppType.InAppFailed, id);
	}

	public void restorePurchases()
	{
		string id = getPName() + ".RemoveAds";
		Console.WriteLine("restore purchases: " + (AnswerPaid ? id + " restored" : "none"));
		answerInapp(AnswerPaid, AnswerPaid ? InAppType.InAppRestored : InAppType.InAppRestoredFailed, id);
	}

	public void showOtherGames()
	{
		openList("other games");
	}

	public void showMoreGames()
	{
		openList("more games");
	}

	void openList(string what)
	{
		Console.WriteLine(what + " list open");
		listOpen = true;
		toScene("MMUSIAListOpen");
	}
}
