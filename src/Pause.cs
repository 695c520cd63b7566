/*
 * Shows a pause button during play and, when it is tapped, sets Time.timeScale to 0 and builds a
 * pause menu with GuiController widgets addressed by string names. TouchTap is the single input
 * path: it hit-tests the tap against each known name and sends it to a builder. Each builder exits
 * the current widgets and creates the next set, such as the Quit Game? or Restart? yes/no dialogs.
 * Confirming either dialog starts a coroutine that shows a Loading. bar, waits 30 frames, restores
 * Time.timeScale to 1 and sets a flag on GameController.
 */
using System.Collections;
using UnityEngine;

public class Pause : MonoBehaviour
{
	/// <summary>
	/// Resting screen position of the pause button while the game runs. PauseOff and
	/// networkdisconnect send it back here, and Start does so only outside multiplayer.
	/// </summary>
	private const float PauseX = -0.45f;

	private const float PauseY = 0f;

	/// <summary>
	/// Font applied to every text bar the menus create. It is a public field, so it is assigned on
	/// the component rather than in code.
	/// </summary>
	public Font MenuFont;

	/// <summary>
	/// GUI that creates, positions, hit-tests and removes every widget by name. It is looked up by
	/// tag in Start.
	/// </summary>
	private GuiController GC;

	private Interface GCinterface;

	private GameController GameControl;

	/// <summary>
	/// Caches the three controllers by tag and then builds the pause button. If a tagged object is
	/// missing, FindWithTag returns null and the GetComponent call throws. The button starts at (0,
	/// -2) and gets its resting target only in single player. In multiplayer it stays at its start
	/// position until networkdisconnect moves it in.
	/// </summary>
	private void Start()
	{
		GameObject GO = GameObject.FindWithTag("GuiController");
		GC = (GuiController)GO.GetComponent(typeof(GuiController));
		GO = GameObject.FindWithTag("Interface");
		GCinterface = (Interface)GO.GetComponent(typeof(Interface));
		GO = GameObject.FindWithTag("GameController");
		GameControl = (GameController)GO.GetComponent(typeof(GameController));
		string name = "button";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "pause");
		GC.SetPosition(name, new Vector3(0f, -2f, 0f));
		if (!GCinterface.CommsInterface.Multiplayer)
		{
			GC.SetTarget(name, new Vector3(PauseX, PauseY, 0f));
		}
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, false);
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		// Like every widget this class builds, the button is set to use real time. PauseOn sets
		// Time.timeScale to 0 while these widgets are on screen.
		GC.UseRealTime(name, setreal: true);
		// Listeners are added here and removed in OnDisable, so taps reach TouchTap only after GC
		// and GCinterface have been cached above.
		Messenger<TouchInformation>.AddListener("TouchTap", new Callback<TouchInformation>(TouchTap));
		Messenger.AddListener("networkdisconnect", new Callback(networkdisconnect));
	}

	private void OnDisable()
	{
		Messenger<TouchInformation>.RemoveListener("TouchTap", new Callback<TouchInformation>(TouchTap));
		Messenger.RemoveListener("networkdisconnect", new Callback(networkdisconnect));
	}

	/// <summary>
	/// Runs on the networkdisconnect message. It gives the button the resting target that Start
	/// withholds in multiplayer.
	/// </summary>
	private void networkdisconnect()
	{
		GC.SetTarget("button", new Vector3(PauseX, PauseY, 0f));
	}

	/// <summary>
	/// Hit-tests the tap point, truncated to whole pixels, against each widget name in turn. The
	/// checks are separate ifs rather than else-ifs, so every name that matches runs its handler,
	/// in this order, for the same tap.
	/// </summary>
	private void TouchTap(TouchInformation TI)
	{
		if (GC.CheckForTap("button", (int)TI.Position.x, (int)TI.Position.y))
		{
			PauseOn();
		}
		if (GC.CheckForTap("resume", (int)TI.Position.x, (int)TI.Position.y))
		{
			PauseOff();
		}
		if (GC.CheckForTap("restart", (int)TI.Position.x, (int)TI.Position.y))
		{
			RestartOn();
		}
		if (GC.CheckForTap("quit", (int)TI.Position.x, (int)TI.Position.y))
		{
			QuitOn();
		}
		// No on the quit dialog. QuitOff exits the dialog widgets, including the one named quit,
		// before PauseOn creates a new quit bar. Calling them in the other order would exit the
		// freshly built Quit bar.
		if (GC.CheckForTap("no", (int)TI.Position.x, (int)TI.Position.y))
		{
			QuitOff();
			PauseOn();
		}
		// Yes plays the confirm beep here. The coroutine then clears the dialog and sets the
		// front-end flag after its delay.
		if (GC.CheckForTap("yes", (int)TI.Position.x, (int)TI.Position.y))
		{
			GCinterface.AudioControl.PlayBeep2();
			StartCoroutine(QuitWait());
		}
		// Same sequence as the quit dialog's No, applied to the restart dialog's rno and ryes
		// widgets.
		if (GC.CheckForTap("rno", (int)TI.Position.x, (int)TI.Position.y))
		{
			RestartOff();
			PauseOn();
		}
		if (GC.CheckForTap("ryes", (int)TI.Position.x, (int)TI.Position.y))
		{
			GCinterface.AudioControl.PlayBeep2();
			StartCoroutine(RestartWait());
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Leaves the pause menu: broadcasts unpause, returns the button to its resting target,
	/// restores Time.timeScale to 1 and exits the four menu widgets. It exits only the menu bars,
	/// not the dialog answers.
	/// </summary>
	private void PauseOff()
	{
		Messenger.Broadcast("unpause");
		GCinterface.AudioControl.PlayBeep3();
		GC.SetTarget("button", new Vector3(PauseX, PauseY, 0f));
		Time.timeScale = 1f;
		GC.Exit("pause1");
		GC.Exit("resume");
		GC.Exit("quit");
		GC.Exit("restart");
	}

	/// <summary>
	/// Broadcasts pause, sends the button back to (0, -2), its Start position, and stops game time.
	/// It then builds four bars at x 0, each starting at y -2 with a stacked target y. Paused sits
	/// at 0.25, Resume at 0.25 - 0.19 = 0.06, Restart at 0.06 - 0.12 = -0.06 and Quit at -0.18.
	/// TouchTap checks only resume, restart and quit; pause1 is a label.
	/// </summary>
	private void PauseOn()
	{
		Messenger.Broadcast("pause");
		GC.SetTarget("button", new Vector3(0f, -2f, 0f));
		Time.timeScale = 0f;
		float yoffset = 0.25f;
		float xoffset = 0f;
		GCinterface.AudioControl.PlayBeep2();
		string name = "pause1";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, MenuFont);
		GC.SetText(name, "Paused");
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0f, 0.005f));
		GC.UseRealTime(name, setreal: true);
		yoffset -= 0.19f;
		name = "resume";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, MenuFont);
		GC.SetText(name, "Resume");
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0f, 0.005f));
		GC.UseRealTime(name, setreal: true);
		yoffset -= 0.12f;
		name = "restart";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, MenuFont);
		GC.SetText(name, "Restart");
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0f, 0.005f));
		GC.UseRealTime(name, setreal: true);
		yoffset -= 0.12f;
		name = "quit";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, MenuFont);
		GC.SetText(name, "Quit");
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0f, 0.005f));
		GC.UseRealTime(name, setreal: true);
		yoffset -= 0.12f;
	}

	/// <summary>
	/// Exits the quit dialog: the title named quit and both answers. The No handler calls PauseOn
	/// right after this to rebuild the menu.
	/// </summary>
	private void QuitOff()
	{
		GCinterface.AudioControl.PlayBeep3();
		GC.Exit("quit");
		GC.Exit("yes");
		GC.Exit("no");
	}

	/// <summary>
	/// Replaces the pause menu with a confirmation. The four menu bars are exited first, then quit
	/// is recreated as a wider title reading Quit Game? at (0, 0). Yes is placed at (-0.15, -0.19)
	/// and No at (0.15, -0.19); for No, x is set to 0.15 rather than offset from Yes. Reusing the
	/// name quit lets QuitOff remove the title with the same Exit call.
	/// </summary>
	private void QuitOn()
	{
		GCinterface.AudioControl.PlayBeep2();
		GC.Exit("pause1");
		GC.Exit("resume");
		GC.Exit("restart");
		GC.Exit("quit");
		float yoffset = 0f;
		float xoffset = 0f;
		string name = "quit";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, MenuFont);
		GC.SetText(name, "Quit Game?");
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.7f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0f, 0.005f));
		GC.UseRealTime(name, setreal: true);
		yoffset -= 0.19f;
		xoffset -= 0.15f;
		name = "yes";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, MenuFont);
		GC.SetText(name, "Yes");
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.4f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0f, 0.005f));
		GC.UseRealTime(name, setreal: true);
		// DoubleCollision is turned on only for the yes and no answer bars, in both dialogs.
		GC.DoubleCollision(name, setCollide: true);
		xoffset = 0.15f;
		name = "no";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, MenuFont);
		GC.SetText(name, "No");
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.4f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0f, 0.005f));
		GC.UseRealTime(name, setreal: true);
		GC.DoubleCollision(name, setCollide: true);
		yoffset -= 0.12f;
	}

	private void RestartOff()
	{
		GCinterface.AudioControl.PlayBeep3();
		GC.Exit("restart");
		GC.Exit("ryes");
		GC.Exit("rno");
	}

	/// <summary>
	/// Same layout as QuitOn. Restart is reused as the Restart? title, with ryes and rno as the
	/// answers, so RestartOff can exit them by those names.
	/// </summary>
	private void RestartOn()
	{
		GCinterface.AudioControl.PlayBeep2();
		GC.Exit("pause1");
		GC.Exit("resume");
		GC.Exit("restart");
		GC.Exit("quit");
		float yoffset = 0f;
		float xoffset = 0f;
		string name = "restart";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, MenuFont);
		GC.SetText(name, "Restart?");
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.7f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0f, 0.005f));
		GC.UseRealTime(name, setreal: true);
		yoffset -= 0.19f;
		xoffset -= 0.15f;
		name = "ryes";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, MenuFont);
		GC.SetText(name, "Yes");
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.4f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0f, 0.005f));
		GC.UseRealTime(name, setreal: true);
		GC.DoubleCollision(name, setCollide: true);
		xoffset = 0.15f;
		name = "rno";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, MenuFont);
		GC.SetText(name, "No");
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.4f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0f, 0.005f));
		GC.UseRealTime(name, setreal: true);
		GC.DoubleCollision(name, setCollide: true);
		yoffset -= 0.12f;
	}

	/// <summary>
	/// Clears whichever dialog is showing by calling both RestartOff and QuitOff, each of which
	/// beeps and exits its widgets, then shows a Loading. bar at (0, 0). It broadcasts unpause
	/// while Time.timeScale is still 0; the calling coroutine restores the time scale later.
	/// </summary>
	private void LoadOn()
	{
		RestartOff();
		QuitOff();
		GCinterface.AudioControl.PlayBeep3();
		float yoffset = 0f;
		float xoffset = 0f;
		string name = "load";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, MenuFont);
		GC.SetText(name, "Loading.");
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0f, 0.005f));
		GC.UseRealTime(name, setreal: true);
		Messenger.Broadcast("unpause");
	}

	/// <summary>
	/// Shows the loading bar and yields 30 times. Each yield return 0 resumes on the next frame,
	/// and frames keep advancing while Time.timeScale is 0. Afterwards it restores normal time and
	/// sets GameController.Restart.
	/// </summary>
	private IEnumerator RestartWait()
	{
		LoadOn();
		for (int i = 0; i < 30; i++)
		{
			yield return 0;
		}
		Time.timeScale = 1f;
		GameControl.Restart = true;
	}

	/// <summary>
	/// Identical to RestartWait, except that it sets GameController.LoadFrontEnd instead of
	/// Restart.
	/// </summary>
	private IEnumerator QuitWait()
	{
		LoadOn();
		for (int i = 0; i < 30; i++)
		{
			yield return 0;
		}
		Time.timeScale = 1f;
		GameControl.LoadFrontEnd = true;
	}
}
