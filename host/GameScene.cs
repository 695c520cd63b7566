// The race and track editor scenes: built from the game's real components, with placeholder art.
using UnityEngine;

public static partial class Host
{
	// ---- scene_game ----

	static void BuildGame()
	{
		Camera main, gui;
		CommonObjects(out main, out gui);

		// The camera, its orbit around the track centre and its fixed points.
		CameraController cam = main.gameObject.AddComponent<CameraController>();
		GameObject orbit = Obj("OrbitCamCenter");
		cam.OrbitCamCenter = orbit.transform;
		cam.OrbitCam = Obj("OrbitCam", orbit, null, 0, 20, -40).transform;
		cam.OrbitCamClose = Obj("OrbitCamClose", orbit, null, 0, 8, -15).transform;
		cam.FixedCam = Obj("FixedCam", null, null, 30, 15, -40).transform;
		cam.FixedCam2 = Obj("FixedCam2", null, null, -30, 20, -30).transform;
		cam.FixedCam3 = Obj("FixedCam3", null, null, 0, 35, 0).transform;

		TrackGenerator track = TrackGenerator(null, PiecePrefabs(), false);

		// The start lights: a board, the red and green lamps and a 3x5 grid of LEDs (row by row, top first).
		GameObject lights = Obj("StartLights");
		GuiStartControl start = lights.AddComponent<GuiStartControl>();
		start.Board = GuiSprite("board", lights, gui, 120, 130, 0, 85);
		start.Red = GuiSprite("red", lights, gui, 24, 24, -35, 130);
		start.Green = GuiSprite("green", lights, gui, 24, 24, 35, 130);
		start.Leds = new PackedSprite[15];
		for (int i = 0; i < 15; i++)
			start.Leds[i] = GuiSprite("led" + i, lights, gui, 14, 14, (i % 3 - 1) * 16, 100 - i / 3 * 16);
		foreach (PackedSprite s in lights.GetComponentsInChildren<PackedSprite>()) s.Hide(true);

		// The throttle: dial, slider and thumb on the right, 20 speed bars (which its Start scales to the screen).
		GameObject throttleObject = Obj("Throttle");
		GuiThrottleControl throttle = throttleObject.AddComponent<GuiThrottleControl>();
		throttle.GuiCamera = gui;
		throttle.Dial = GuiSprite("dial", throttleObject, gui, 90, 90, 185, -105).gameObject;
		throttle.Needle = Obj("Needle", throttle.Dial).transform;
		throttle.AnalogBackGround = GuiSprite("slider", throttleObject, gui, 64, 220, 200, -30).gameObject;
		throttle.AnalogThumb = GuiSprite("thumb", throttleObject, gui, 56, 48, 200, -116).gameObject;
		throttle.SpeedGO = Obj("Speed", throttleObject);
		throttle.SpeedBars = new PackedSprite[20];
		for (int i = 0; i < 20; i++)
			throttle.SpeedBars[i] = GuiSprite("bar" + i, throttle.SpeedGO, gui, 20, 6, 120, -135 + i * 10, false);
		throttle.SpeedText = Text("SpeedText", throttleObject);
		throttle.SpeedText2 = Text("SpeedText2", throttleObject);

		Obj("CameraButton").AddComponent<GuiCameraControl>();
		Add<Pause>(Obj("Pause"));

		GameObject slide = Obj("WinSlide");
		WinTextSlide win = slide.AddComponent<WinTextSlide>();
		win.Top = Text("WinTop", slide);
		win.Top.transform.localPosition = new Vector3(0.5f, 1.2f, 0);
		win.Bot = Text("WinBot", slide);
		win.Bot.transform.localPosition = new Vector3(0.5f, -0.2f, 0);
		win.Top.gameObject.active = win.Bot.gameObject.active = false;

		// The room, its extras (hidden on slow machines) and the toys dropped around the track.
		GameObject roomObject = Obj("Room");
		Box("Floor", roomObject, new Vector3(-60, -1, -90), new Vector3(60, 0, 90));
		Room room = roomObject.AddComponent<Room>();
		room.SlowRemoveObjects = new[] { Box("Shelf", roomObject, new Vector3(-60, 0, 88), new Vector3(60, 20, 90)) };
		Toys toys = Obj("Toys").AddComponent<Toys>();
		toys.TrackGen = track;
		toys.DropToys = new GameObject[3];
		for (int i = 0; i < 3; i++) toys.DropToys[i] = Box("Toy" + i, toys.gameObject, new Vector3(-1, 0, -1), new Vector3(1, 2, 1));

		// Last, so that the listeners of "trackbuilt" and "startgame" are in place when its Start sends them.
		GameObject gcObject = Obj("GameController", null, "GameController");
		GameObject[] pins = { Obj("Pin0", gcObject, null, -0.78f), Obj("Pin1", gcObject, null, 0.78f) };
		foreach (GameObject pin in pins) pin.AddComponent<Rigidbody>().isKinematic = true;
		GameObject lcd = Box("LCD", null, new Vector3(-4, 0, 0), new Vector3(4, 2, 0.2f));
		lcd.transform.position = new Vector3(0, 5, 60);
		AudioSource[] sounds = { Sound("CompleteLap", gcObject), Sound("BestLap", gcObject), Sound("Win", gcObject) };
		GameController game = Add<GameController>(gcObject);
		gcObject.AddComponent<GUIText>().enabled = false;
		game.InterfacePrefab = InterfacePrefab();
		game.MainCamera = main;
		game.GuiCamera = gui;
		game.CamController = cam;
		game.TrackGen = track;
		game.CarPrefabs = new Car[4];
		for (int i = 0; i < 4; i++) game.CarPrefabs[i] = CarPrefab(i);
		game.Cars = new Car[2];
		game.Pins = pins;
		game.ShadowProjectors = new[] { Obj("Shadow0").AddComponent<LinkPosition>(), Obj("Shadow1").AddComponent<LinkPosition>() };
		game.BrakeLight = new Transform[4];
		for (int i = 0; i < 4; i++) game.BrakeLight[i] = GuiSprite("brakelight", null, gui, 16, 16, 960, 640).transform;
		game.LapTimeColor = new Color(0.95f, 0.81f, 0.18f, 1);
		game.Flag = Obj("Flag", null, null, 0.5f, 0.5f);
		game.Flag.AddComponent<GUITexture>().pixelInset = new Rect(-64, -64, 128, 128);
		game.Flag.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0);
		game.Flag.active = false;
		game.FlagColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		game.Tinsel = Obj("Tinsel");
		game.Tinsel.active = false;
		game.Spark = Obj("Spark").AddComponent<ParticleEmitter>();
		game.Snow = Obj("Snow", null, null, 0, 30, 0).AddComponent<ParticleEmitter>();
		game.Snow.enabled = false;
		game.LCD = lcd.AddComponent<TextMesh>();
		game.LCD.font = font;
		game.WinSlide = win;
		game.DisconnectMessage = GuiSprite("disconnect", null, gui, 200, 40, 0, 0);
		game.DisconnectMessage.Hide(true);
		game.CompleteLap = sounds[0];
		game.BestLap = sounds[1];
		game.Win = sounds[2];
	}

	/// <summary>A sprite drawn through the GUI camera, at x,y pixels from the screen centre, laid out for 480x320 and scaled to the screen.</summary>
	static PackedSprite GuiSprite(string name, GameObject parent, Camera gui, float w, float h, float x, float y, bool scale = true)
	{
		float sx = scale ? Screen.width / 480f : 1, sy = scale ? Screen.height / 320f : 1;
		PackedSprite s = Sprite(name, parent, w * sx, h * sy, x * sx, y * sy).GetComponent<PackedSprite>();
		s.SetCamera(gui);
		return s;
	}

	// ---- scene_Editor ----

	static void BuildEditor()
	{
		Camera main, gui;
		CommonObjects(out main, out gui);
		main.transform.position = new Vector3(0, 60, -40);
		main.transform.LookAt(new Vector3(0, 0, 10));
		TrackEditor editor = Add<TrackEditor>(Obj("TrackEditor"));
		editor.TrackGen = TrackGenerator(null, PiecePrefabs(), true);
	}
}
