// Stand-in for the phone plugin's AndroidPlugin namespace: device facts (Core), game-services
// sign-in, achievements and leaderboards (GameServices), and the app-of-the-day promotion.
using System;

namespace AndroidPlugin
{
	/// <summary>
	/// Gives fixed device facts (density 1, never Amazon); the service calls only print, and
	/// sign-in only sets a local flag.
	/// </summary>
	public static class Core
	{
		public static float ScreenDensity { get { return 1f; } }

		public static bool IsAmazon()
		{
			return false;
		}
	}

	public static class GameServices
	{
		static bool signedIn;

		public static bool isSignedIn()
		{
			return signedIn;
		}

		public static void signIn()
		{
			signedIn = true;
			Console.WriteLine("signed in to game services");
		}

		public static void signOut()
		{
			signedIn = false;
			Console.WriteLine("signed out of game services");
		}

		public static class Achievements
		{
			public static void show()
			{
				Console.WriteLine("achievements shown");
			}
		}

		public static class Leaderboards
		{
			public static void showAll()
			{
				Console.WriteLine("leaderboards shown");
			}
		}
	}

	public class AppOfTheDayU5
	{
		public static readonly AppOfTheDayU5 Instance = new AppOfTheDayU5();

		public void Clicked()
		{
			Console.WriteLine("app of the day shown");
		}
	}
}
