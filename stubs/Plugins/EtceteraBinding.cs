// Stand-in for the Etcetera plugin's review prompt: logs the prompt it would show.
using UnityEngine;

public static class EtceteraBinding
{
	public static void askForReview(int launchesUntilPrompt, int hoursUntilPrompt, string title, string message, string url)
	{
		Debug.Log("Review prompt: " + title + " - " + message + " (" + url + ")");
	}
}
