using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On the Interface prefab: reports achievements to Game Center, showing each in a popup, and
/// answers from the lap records Game Center returns for the boards, which are numbered as the
/// built-in tracks. Until a record is returned there is no data.
/// </summary>
public class GameCenterInterface : MonoBehaviour {

	public AchievementPopup PopupPrefab;

	Interface GCinterface;

	// Board number to its lap record as Game Center formats it.
	Dictionary<int,string> LapRecords = new Dictionary<int,string>();

	void Awake()
	{
		GCinterface = (Interface)GetComponent(typeof(Interface));
	}

	public void GainAchievement(string id, float percent, string message)
	{
		GameCenterBinding.reportAchievement(id, percent);

		AchievementPopup popup = (AchievementPopup)Instantiate(PopupPrefab);
		popup.SetMessage(message);
	}

	/// <summary>
	/// Game Center callback: the lap record of a board, e.g. (1, "12.34 player1").
	/// </summary>
	public void lapRecordLoaded(int board, string record)
	{
		LapRecords[board] = record;
	}

	public bool HasLeaderboardData(int board)
	{
		return LapRecords.ContainsKey(board);
	}

	// Names the track, for the main menu that steps through the boards.
	public string GetLapRecord(int board)
	{
		return GCinterface.GetNameFromString(GCinterface.GetTrackBuildString(-board)) + " Record : " + LapRecords[board];
	}

	// For the track picker, which shows the track itself.
	public string GetLapRecord2(int board)
	{
		return "Best Lap : " + LapRecords[board];
	}

	// One more than the highest board number that has a record.
	public int GetLeaderboardCount()
	{
		int count = 0;
		foreach (int board in LapRecords.Keys)
		{
			if (board >= count)
			{
				count = board + 1;
			}
		}
		return count;
	}
}
