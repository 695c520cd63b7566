// Stand-in for the Game Center plugin (sign-in, achievements, leaderboards): one local player named by GAME_PLAYER; no server, so no lap records ever arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GameCenterLeaderboardTimeScope
{
	Today,
	Week,
	AllTime
}

public class GameCenterPlayer
{
	public string alias;
}

public class GameCenterAchievement
{
	public string identifier;
	public float percentComplete;

	public override string ToString()
	{
		return identifier + " " + percentComplete + "%";
	}
}

public static class GameCenterBinding
{
	static readonly List<GameCenterAchievement> achievements = new List<GameCenterAchievement>();

	public static bool isGameCenterAvailable()
	{
		// Always true in this stub, whereas the plugin reports whether the device can use Game
		// Center.
		return true;
	}

	public static void authenticateLocalPlayer()
	{
		Debug.Log("Game Center: signed in as " + playerAlias());
	}

	/// <summary>The GAME_PLAYER setting, player1 when unset; also the alias.</summary>
	public static string playerIdentifier()
	{
		string player = Environment.GetEnvironmentVariable("GAME_PLAYER");
		return string.IsNullOrEmpty(player) ? "player1" : player;
	}

	public static string playerAlias()
	{
		return playerIdentifier();
	}

	public static void reportAchievement(string identifier, float percentComplete)
	{
		GameCenterAchievement a = achievements.Find(x => x.identifier == identifier);
		if (a == null)
		{
			a = new GameCenterAchievement { identifier = identifier };
			achievements.Add(a);
		}
		a.percentComplete = percentComplete;
		Debug.Log("Game Center: achievement " + a);
	}

	public static void showAchievements()
	{
		// Only logs in this stub, whereas the plugin opens Game Center's achievements screen.
		Debug.Log("Game Center achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements)));
	}

	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope)
	{
		Debug.Log("Game Center leaderboard: " + timeScope);
	}
}
