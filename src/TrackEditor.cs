using UnityEngine;

/// <summary>
/// Track editor scene: edits the chosen user track piece by piece through the TrackGenerator and
/// saves it back under "UserTrack" + the selected index when the loop is closed.
/// </summary>
public class TrackEditor : MonoBehaviour
{
	public Font MenuFont;
	public Font MenuFontX2;
	public TrackGenerator TrackGen;

	GuiController GC;
	Interface GCinterface;
	Font BigFont;
	int Kind;
	// Taps on Add, Undo and Save wait until the flying piece has been placed, because the generator
	// lists a new piece at once but only builds it when the flight ends.
	float BusyUntil;
	const float FlyTime = 0.5f;

	void Start()
	{
		GameObject GO = GameObject.FindWithTag("GuiController");
		GC = (GuiController)GO.GetComponent(typeof(GuiController));
		GO = GameObject.FindWithTag("Interface");
		GCinterface = (Interface)GO.GetComponent(typeof(Interface));

		BigFont = MenuFont;
		if (GCinterface.ScreenResolution == Interface._ScreenResolution.iPad
		|| GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)
		{
			BigFont = MenuFontX2;
		}

		TrackGen.BuildEditorTrack();

		string G = "Info";
		GC.CreateNew(G);
		GC.Activate(G, true);
		GC.ImageActive(G, false);
		GC.SetPosition(G, new Vector3(0, 0.4f, 0));
		GC.TextActive(G, true);
		GC.TextAlign(G, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(G, Color.white);
		GC.SetFont(G, BigFont);
		GC.SetText(G, TrackGen.GetName());

		// Piece chooser above a bottom row of Back, Undo, Add and Save.
		Button("Piece", "BarLeft", new Vector3(0, -2, 0), new Vector3(0, -0.2f, 0), "", 0, false);
		Button("opback", "BarLeft", new Vector3(-2, -0.4f, 0), new Vector3(-0.45f, -0.4f, 0), "Back", 0.06f, true);
		Button("Undo", "BarLeft", new Vector3(-0.15f, -2, 0), new Vector3(-0.15f, -0.4f, 0), "Undo", 0, true);
		Button("Add", "BarRight", new Vector3(0.15f, -2, 0), new Vector3(0.15f, -0.4f, 0), "Add", 0, true);
		Button("Save", "BarRight", new Vector3(2, -0.4f, 0), new Vector3(0.45f, -0.4f, 0), "Save", -0.06f, true);

		Kind = (int)TrackGenerator.Pieces.Stright;
		GC.SetText("Piece", TrackGen.PreFabPieces[Kind].Name);

		Messenger<TouchInformation>.AddListener("TouchTap", new Callback<TouchInformation>(TouchTap));
	}

	void Button(string G, string Image, Vector3 From, Vector3 To, string Text, float TextX, bool Double)
	{
		GC.CreateNew(G);
		GC.Activate(G, true);
		GC.ImageActive(G, true);
		GC.SetImage(G, Image);
		GC.SetPosition(G, From);
		GC.SetTarget(G, To);
		GC.SetImageAnchor(G, TextAnchor.MiddleCenter);
		GC.TextActive(G, true);
		GC.TextAlign(G, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(G, new Color(0.95f, 0.81f, 0.18f, 1));
		GC.SetFont(G, BigFont);
		GC.SetText(G, Text);
		GC.SetImageColour(G, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(G, 0.5f, 0.5f);
		GC.SetTextOffset(G, new Vector2(TextX, 0));
		GC.DoubleCollision(G, Double);
	}

	void OnDisable()
	{
		Messenger<TouchInformation>.RemoveListener("TouchTap", new Callback<TouchInformation>(TouchTap));
	}

	void TouchTap(TouchInformation TI)
	{
		int X = (int)TI.Position.x;
		int Y = (int)TI.Position.y;

		if (GC.CheckForTap("opback", X, Y))
		{
			Application.LoadLevel("scene_frontend");
			return;
		}

		if (GC.CheckForTap("Piece", X, Y))
		{
			NextKind();
			return;
		}

		if (Time.time < BusyUntil)
			return;

		if (GC.CheckForTap("Add", X, Y))
		{
			TrackPiece TP = TrackGen.CreateFloatingTrack(Kind);
			TP.FlyToCenterAndDestroy(TrackGen.GetTargetNextPosition(), FlyTime);
			TrackGen.AddPieceAndInstantiate(Kind, FlyTime);
			BusyUntil = Time.time + FlyTime + 0.1f;
			return;
		}

		if (GC.CheckForTap("Undo", X, Y))
		{
			TrackGen.DeleteLastPiece();
			return;
		}

		if (GC.CheckForTap("Save", X, Y))
		{
			Save();
		}
	}

	/// <summary>
	/// Steps to the next kind still in stock; Grid and Eighth are never offered.
	/// </summary>
	void NextKind()
	{
		int Count = TrackGen.PreFabPieces.Length;
		for (int I = 0; I < Count; I++)
		{
			Kind = (Kind + 1) % Count;
			if (Kind != (int)TrackGenerator.Pieces.Grid && Kind != (int)TrackGenerator.Pieces.Eighth
			&& TrackGen.GetNumberUsed(Kind) < TrackGen.GetPieceCount(Kind))
				break;
		}
		GC.SetText("Piece", TrackGen.PreFabPieces[Kind].Name);
	}

	/// <summary>
	/// Stores "Track_Name=4,0,...," (SaveString starts with '='), the form GetTrackBuildString reads.
	/// </summary>
	void Save()
	{
		if (!TrackGen.TrackIsLegal)
		{
			GC.SetText("Info", "Track not closed!");
			return;
		}

		string TrackName = TrackGen.GetName().Replace(" ", "_");
		PlayerPrefs.SetString("UserTrack" + GCinterface.SelectedTrackIndex, TrackName + TrackGen.SaveString);
		GCinterface.TrackMade();
		GCinterface.SubmitTrack(GameCenterBinding.playerAlias(), TrackName, TrackGen.SaveString.Substring(1));
		GC.SetText("Info", "Track Saved!");
	}

	void Update()
	{
		if (TrackGen.InformationChanged)
		{
			TrackGen.InformationChanged = false;
			GC.SetText("Info", TrackGen.Information);
		}
	}
}
