// Stand-in for the Game Center plugin (sign-in, achievements, leaderboards): one local player named by GAME_PLAYER, no server.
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
	public string playerId;
	public string alias;

	public override string ToString()
	{
		return alias + " (" + playerId + ")";
	}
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

/// <summary>One entry of a leaderboard.</summary>
public class GameCenterScore
{
	public string leaderboardId;
	public string playerId;
	public string alias;
	public long value;
	public string formattedValue;
	public int rank;
}

public static class GameCenterBinding
{
	static readonly List<GameCenterAchievement> achievements = new List<GameCenterAchievement>();

	/// <summary>Raised with a board's scores when retrieveScores is answered. There is no server,
	/// so it is never raised.</summary>
	public static event Action<List<GameCenterScore>> scoresLoaded
	{
		add { }
		remove { }
	}

	public static bool isGameCenterAvailable()
	{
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
		Debug.Log("Game Center achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements)));
	}

	public static void reportScore(long score, string leaderboardId)
	{
		Debug.Log("Game Center: score " + score + " on " + leaderboardId);
	}

	/// <summary>Asks for a board's scores; the answer would come through scoresLoaded.</summary>
	public static void retrieveScores(string leaderboardId, GameCenterLeaderboardTimeScope timeScope)
	{
		Debug.Log("Game Center: scores of " + leaderboardId + " (" + timeScope + ") asked for; no server answers");
	}

	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope)
	{
		Debug.Log("Game Center leaderboard: " + timeScope);
	}
}
