// The scenes' part: builds the shared prefabs and the front end from the game's real components, with placeholder art.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Host
{
	/// <summary>
	/// One shared placeholder font, handed out by Add, Text and InterfacePrefab.
	/// </summary>
	static readonly Font font = new Font { name = "placeholder font" };
	/// <summary>
	/// Paired by index with the rows of imageSizes, width then height in pixels: "logo" is 256 x
	/// 128.
	/// </summary>
	static readonly string[] images = { "BarLeft", "BarRight", "leftbar", "logo", "gamecenter", "whiteblob", "white", "pause", "camera", "arrow", "1st", "2nd" };
	static readonly int[,] imageSizes = { { 256, 48 }, { 256, 48 }, { 256, 48 }, { 256, 128 }, { 64, 64 }, { 32, 32 }, { 32, 32 }, { 48, 48 }, { 48, 48 }, { 48, 48 }, { 64, 64 }, { 64, 64 } };
	/// <summary>
	/// Sprite sizes are divided by this to make UV rects, so 256 x 48 becomes 0.5 x 0.09375.
	/// </summary>
	const int AtlasSize = 512;

	// ---- helpers ----

	/// <summary>A new object under parent (local origin), tagged.</summary>
	static GameObject Obj(string name, GameObject parent = null, string tag = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		if (parent != null) go.transform.parent = parent.transform;
		// The position is local to parent, or in world space when there is none.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>Adds a component and gives every public Font field of it the placeholder font.</summary>
	static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields())
			if (f.FieldType == typeof(Font)) f.SetValue(c, font);
		return c;
	}

	static Camera Cam(string name, string tag, bool ortho, Vector3 position, GameObject parent = null)
	{
		GameObject go = Obj(name, parent, tag, position.x, position.y, position.z);
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = ortho;
		// Half the screen height, so the orthographic GUI camera maps one world unit to one pixel;
		// an odd height such as 321 gives 160 by integer division.
		cam.orthographicSize = Screen.height / 2;
		return cam;
	}

	/// <summary>A sprite of the given size, its one animation named after it.</summary>
	static GameObject Sprite(string name, GameObject parent, float w, float h, float x = 0, float y = 0)
	{
		GameObject go = Obj(name, parent, null, x, y);
		// Each sprite gets its own 512 x 512 texture, which the UV rects below are fractions of.
		go.AddComponent<Renderer>().material.mainTexture = new Texture2D(AtlasSize, AtlasSize);
		PackedSprite s = go.AddComponent<PackedSprite>();
		// The rect starts at the texture's corner and spans the sprite's size: a 24 x 24 sprite
		// covers 0.046875 of each side.
		s.animations = new[] { new UVAnimation(name, new Rect(0, 0, w / AtlasSize, h / AtlasSize)) };
		s.SetSize(w, h);
		return go;
	}

	static GUIText Text(string name, GameObject parent)
	{
		GUIText t = Obj(name, parent).AddComponent<GUIText>();
		t.font = font;
		return t;
	}

	static AudioSource Sound(string name, GameObject parent)
	{
		return Obj(name, parent).AddComponent<AudioSource>();
	}

	/// <summary>A solid box mesh from min to max, with a renderer.</summary>
	static GameObject Box(string name, GameObject parent, Vector3 min, Vector3 max)
	{
		GameObject go = Obj(name, parent);
		Vector3[] v = new Vector3[8];
		// Bits 0, 1 and 2 of i pick max over min for x, y and z: i = 5 gives (max.x, min.y,
		// max.z). The mesh gets zero normals and no triangles.
		for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
		go.AddComponent<MeshFilter>().mesh = new Mesh { name = name, vertices = v, normals = new Vector3[8] };
		go.AddComponent<MeshRenderer>();
		return go;
	}

	// ---- shared prefabs ----

	/// <summary>GuiObject with a GUIText child and a sprite child holding every image the scripts set.</summary>
	static GuiObject GuiObjectPrefab()
	{
		GameObject go = Engine.Asset("GuiObject");
		GuiObject g = go.AddComponent<GuiObject>();
		g.Text = Text("Text", go);
		GameObject image = Sprite("Image", go, 32, 32);
		PackedSprite s = image.GetComponent<PackedSprite>();
		// Replaces the single animation that Sprite made with one per entry of images, in the same
		// order as imageSizes.
		s.animations = new UVAnimation[images.Length];
		for (int i = 0; i < images.Length; i++)
			s.animations[i] = new UVAnimation(images[i], new Rect(0, 0, (float)imageSizes[i, 0] / AtlasSize, (float)imageSizes[i, 1] / AtlasSize));
		g.Image = s;
		// The image starts hidden; the renderer is turned off while the GUIText child stays as it
		// is.
		image.renderer.enabled = false;
		return g;
	}

	/// <summary>The persistent Interface: settings, comms, store, audio and Game Center.</summary>
	static Interface InterfacePrefab()
	{
		GameObject go = Engine.Asset("Interface");
		go.tag = "Interface";
		Interface i = go.AddComponent<Interface>();
		// Added to the same object as Interface, so its Awake finds that Interface with
		// GetComponent.
		i.AchievementInterface = go.AddComponent<GameCenterInterface>();
		GameObject popup = Engine.Asset("AchievementPopup");
		popup.AddComponent<GUIText>().font = font;
		popup.AddComponent<AchievementPopup>();
		i.AchievementInterface.PopupPrefab = popup.GetComponent<AchievementPopup>();
		i.StoreInterface = go.AddComponent<StoreController>();
		AudioController a = go.AddComponent<AudioController>();
		a.Beep1 = Sound("Beep1", go); a.Beep2 = Sound("Beep2", go); a.Beep3 = Sound("Beep3", go);
		a.Beep4 = Sound("Beep4", go); a.Beep5 = Sound("Beep5", go); a.Music = Sound("Music", go);
		i.AudioControl = a;
		i.CommsInterface = Obj("Comms", go).AddComponent<Comms>();
		i.Spinner = Engine.Asset("Spinner");
		Sprite("whiteblob", i.Spinner, 32, 32, 0, -100);
		i.TrackMaterial = new Material { mainTexture = new Texture2D(256, 256) };
		return i;
	}

	/// <summary>The 15 track pieces in Pieces order: straights of a length, or curves of an angle (left turns negative) and radius.</summary>
	static TrackPiece[] PiecePrefabs()
	{
		// Columns: name, straight length, turn angle in degrees, radius. A curve has length 0,
		// which makes Piece treat it as an arc.
		object[,] table = {
			{ "Stright", 7f, 0f, 0f }, { "Left45", 0f, -45f, 4.5f }, { "Right45", 0f, 45f, 4.5f }, { "HalfStright", 3.5f, 0f, 0f },
			{ "Grid", 3.5f, 0f, 0f }, { "Quarter", 1.9f, 0f, 0f }, { "Cross", 7.7f, 0f, 0f }, { "Short", 1.3f, 0f, 0f },
			{ "Left22", 0f, -22.5f, 4.8f }, { "Right22", 0f, 22.5f, 4.8f }, { "Eighth", 0.9f, 0f, 0f },
			{ "LeftHairPin", 0f, -90f, 4.35f }, { "RightHairPin", 0f, 90f, 4.35f }, { "HairEnter", 7f, 0f, 0f }, { "HairExit", 7f, 0f, 0f } };
		TrackPiece[] pieces = new TrackPiece[15];
		for (int i = 0; i < 15; i++)
		{
			TrackPiece p = Piece((string)table[i, 0], (float)table[i, 1], (float)table[i, 2], (float)table[i, 3]);
			// Each piece's number is its position in this table.
			p.TrackIndexNunber = i;
			pieces[i] = p;
		}
		// Index 6 is Cross; 11 and 12 are the hairpins, and 13 and 14 take hairpin spacing only on
		// the side that meets a hairpin.
		pieces[6].SwitchPiece = true;
		pieces[11].SpacingIn = pieces[11].SpacingOut = pieces[12].SpacingIn = pieces[12].SpacingOut = TrackPiece.TrackSpacing.Hairpin;
		pieces[13].SpacingOut = pieces[14].SpacingIn = TrackPiece.TrackSpacing.Hairpin;
		return pieces;
	}

	// A piece starts at its origin heading +z; a left turn turns toward -x. Lanes 0.78 either side, a point about every unit;
	// the Cross piece's lanes cross over, left at the entry to right at the exit.
	static TrackPiece Piece(string name, float length, float angle, float radius)
	{
		const float lane = 0.78f, halfWidth = 1.55f;
		GameObject go = Engine.Asset(name);
		TrackPiece p = go.AddComponent<TrackPiece>();
		p.Name = name;
		// side is -1 for a left turn and +1 for a right; straights never use it.
		float turn = angle * Mathf.Deg2Rad, side = Mathf.Sign(angle);
		float arc = length > 0 ? length : Mathf.Abs(turn) * radius;
		// The arc length sets the number of lane points: Left45 is 0.785 x 4.5 = 3.53, giving 4;
		// Short at 1.3 gives 1; it is never below 1.
		int n = Mathf.Max(1, Mathf.RoundToInt(arc));
		Func<float, float, Vector3> at = (s, offset) =>
		{
			if (length > 0) return new Vector3(offset, 0, s * length);
			// Along a curve the offset changes the radius, so on a right turn a positive offset
			// gives the inner lane. At s = 0 the point is (offset, 0, 0), as on a straight.
			float a = Mathf.Abs(turn) * s, r = radius - side * offset;
			return new Vector3(side * (radius - r * Mathf.Cos(a)), 0, r * Mathf.Sin(a));
		};
		p.LeftSpline = new Transform[n];
		p.RightSpline = new Transform[n];
		// Points sit at s = i/n for i below n, so a piece's end point is not among its own lane
		// points.
		for (int i = 0; i < n; i++)
		{
			// On Cross (n = 8) cross rises from 0 to 1.365, so the left lane moves from -0.78
			// toward +0.78 and passes 0 at i = 4; the right lane mirrors it.
			float cross = name == "Cross" ? 2 * lane * i / n : 0;
			Vector3 l = at((float)i / n, cross - lane), r = at((float)i / n, lane - cross);
			p.LeftSpline[i] = Obj("L" + i, go, null, l.x, 0, l.z).transform;
			p.RightSpline[i] = Obj("R" + i, go, null, r.x, 0, r.z).transform;
		}
		// The exit is on the centre line at s = 1, turned by the piece's angle: for Right45 it is
		// (1.32, 0, 3.18) facing 45 degrees right.
		Vector3 exit = at(1, 0);
		p.LinkOut = Obj("LinkOut", go, null, exit.x, 0, exit.z).transform;
		p.LinkOut.localRotation = Quaternion.Euler(0, angle, 0);
		// The model: a slab 3.1 wide and 0.1 thick along the piece, in eight segments.
		const int K = 8;
		// Four vertices per cross-section (bottom left, bottom right, top left, top right) over K
		// + 1 sections; four triangles per segment take 12 indices.
		Vector3[] v = new Vector3[4 * (K + 1)];
		int[] tri = new int[12 * K];
		for (int j = 0; j <= K; j++)
		{
			Vector3 l = at((float)j / K, -halfWidth), r = at((float)j / K, halfWidth), up = new Vector3(0, 0.1f, 0);
			v[4 * j] = l; v[4 * j + 1] = r; v[4 * j + 2] = l + up; v[4 * j + 3] = r + up;
			if (j == K) break;
			int a0 = 4 * j, a1 = 4 * (j + 1);
			// Two triangles cover the top and two the bottom, the bottom pair wound the other way
			// so the two faces point apart; the sides get none.
			Array.Copy(new[] { a0 + 2, a0 + 3, a1 + 2, a0 + 3, a1 + 3, a1 + 2, a0, a1, a0 + 1, a0 + 1, a1, a1 + 1 }, 0, tri, 12 * j, 12);
		}
		p.Model = Obj("Model", go);
		p.Model.AddComponent<MeshFilter>().mesh = new Mesh { name = name, vertices = v, normals = new Vector3[v.Length], triangles = tri };
		p.Model.AddComponent<MeshRenderer>();
		p.Model.AddComponent<Collider>();
		return p;
	}

	/// <summary>A car: model, wheels, brake lights, smoke, sounds and the camera points of the in-car views.</summary>
	static Car CarPrefab(int index)
	{
		// index picks both the name and the Asset name, so it must be 0 to 3.
		string[] names = { "Rally Car", "Race Car", "GT Car", "Classic Car" };
		GameObject go = Engine.Asset("Car" + index);
		Car car = go.AddComponent<Car>();
		car.Name = names[index];
		go.AddComponent<Rigidbody>();
		car.CarModel = Box("CarModel", go, new Vector3(-0.4f, 0, -0.9f), new Vector3(0.4f, 0.4f, 0.9f));
		car.CarMaterial = car.CarModel.renderer.material;
		car.Wheels = new Transform[4];
		// Even wheels sit on the left at -0.4 and the first two at the front, +0.6.
		for (int i = 0; i < 4; i++) car.Wheels[i] = Obj("Wheel" + i, go, null, i % 2 == 0 ? -0.4f : 0.4f, 0.1f, i < 2 ? 0.6f : -0.6f).transform;
		car.BrakeLights = new[] { Obj("BrakeLeft", go, null, -0.3f, 0.2f, -0.9f).transform, Obj("BrakeRight", go, null, 0.3f, 0.2f, -0.9f).transform };
		car.TireSmoke = Obj("TireSmoke", go).AddComponent<ParticleEmitter>();
		car.SoundEngine = Sound("Engine", go);
		car.SoundSkid = Sound("Skid", go);
		car.SoundBang = Sound("Bang", go);
		car.head = Obj("head", go, null, 0, 0.5f, 0).transform;
		car.headtarget = Obj("headtarget", go, null, 0, 0.4f, 3).transform;
		car.above = Obj("above", go, null, 0, 6, -2).transform;
		car.chase = Obj("chase", go, null, 0, 1.5f, -4).transform;
		car.target = Obj("target", go, null, 0, 0, 2).transform;
		car.Colours = new[] { "red", "blue", "green", "yellow" };
		car.Swatch = new[] { Color.red, Color.blue, Color.green, Color.yellow };
		return car;
	}

	/// <summary>The cameras, the GUI pool and the input of every scene.</summary>
	static GuiController CommonObjects(out Camera main, out Camera gui)
	{
		main = Cam("Main Camera", "MainCamera", false, new Vector3(0, 20, -30));
		main.transform.LookAt(Vector3.zero);
		gui = Cam("Gui Camera", "GuiCamera", true, new Vector3(0, 0, -100));
		GuiController gc = Obj("GuiController", null, "GuiController").AddComponent<GuiController>();
		gc.GuiObjectPreFab = GuiObjectPrefab();
		gc.GuiCamera = gui;
		// The pool holds 40 GuiObjects made from the prefab.
		gc.NumObjects = 40;
		Obj("InputController").AddComponent<InputController>();
		return gc;
	}

	// ---- scene_frontend ----

	static void BuildFrontend()
	{
		Camera main, gui;
		CommonObjects(out main, out gui);
		GameObject feObject = Obj("FEControl", null, "FEControl");
		FEControl fe = Add<FEControl>(feObject);
		fe.gText = Text("gText", feObject);
		fe.Background_mainmenu = Obj("Background_mainmenu");
		fe.Background_mainmenu.AddComponent<GUITexture>();
		fe.Background = Obj("Background");
		fe.Background.AddComponent<GUITexture>().color = Color.clear;
		fe.InterfacePrefab = InterfacePrefab();
		fe.Track = new Texture2D(256, 256);
		TrackPiece[] pieces = PiecePrefabs();

		// Slots are indexed by FEControl.Screens value; screen files each object under its parsed
		// name, so a name missing from the enum throws and unfilled slots stay null.
		GameObject[] screens = new GameObject[20];
		Func<string, GameObject> screen = name => { GameObject s = Engine.Asset(name); screens[(int)Enum.Parse(typeof(FEControl.Screens), name)] = s; return s; };
		Add<MainMenu>(screen("MainMenu"));
		Add<Multiplayer>(screen("Multiplayer"));
		Add<StartServer>(screen("StartServer"));
		Add<JoinServer>(screen("JoinServer"));
		Add<GameCenter>(screen("GameCenter"));
		Add<Options>(screen("Options"));
		Achievements achievements = Add<Achievements>(screen("Achievements"));
		GameObject display = Engine.Asset("AchievementsDisplay");
		achievements.AchievementsDisplayPrefab = display.AddComponent<AchievementsDisplay>();
		achievements.AchievementsDisplayPrefab.MainText = Text("MainText", display);
		achievements.AchievementsDisplayPrefab.SubText = Text("SubText", display);
		Add<Loading>(screen("Loading"));
		Add<Credits>(screen("Credits"));
		TrackScreen(screen("SelectTrack"), pieces, false, false);
		TrackScreen(screen("EditorSelectTrack"), pieces, true, false);
		Store store = Add<Store>(screen("Store"));
		// The slot holds the object that screen("Store") has just made.
		store.Slider = Obj("Slider", screens[(int)FEControl.Screens.Store]);
		// The second icon sits 300 pixels to the right of the first.
		store.Icons = new[] { Sprite("TrackPack", store.Slider, 200, 150), Sprite("WorldCircuits", store.Slider, 200, 150, 300) };
		CarScreen(screen("SelectCar"), false);
		CarScreen(screen("MultiplayerSelectCar"), true);
		TrackScreen(screen("MultiplayerSelectTrack"), pieces, false, true);
		StoreInfo info = Add<StoreInfo>(screen("StoreInfo"));
		info.Slider = Obj("Slider", screens[(int)FEControl.Screens.StoreInfo]);
		Add<Audio>(screen("Audio"));
		Add<GameOptions>(screen("GameOptions"));
		Add<News>(screen("News")).NewsText = (TextAsset)Resources.Load("Text/EN/news");
		Add<GameCenter>(screen("Leaderboards"));
		fe.ScreenPrefabs = screens;
	}

	/// <summary>The track carousel: its own TrackGenerator under the Spinner, and the camera point.</summary>
	static void TrackScreen(GameObject go, TrackPiece[] pieces, bool editor, bool multiplayer)
	{
		SelectTrack s = Add<SelectTrack>(go);
		s.EditorMode = editor;
		s.MultiplayerMode = multiplayer;
		s.TrackSlider = Obj("TrackSlider", go);
		s.Spinner = Obj("Spinner", s.TrackSlider).transform;
		s.SpinnerCam = Obj("SpinnerCam", go, null, 0, 25, -35).transform;
		// Each carousel gets its own generator under its Spinner, sharing the same piece prefabs.
		s.TrackGen = TrackGenerator(s.Spinner.gameObject, pieces, false);
	}

	static TrackGenerator TrackGenerator(GameObject parent, TrackPiece[] pieces, bool editor)
	{
		TrackGenerator tg = Obj("TrackGenerator", parent, "TrackGenerator").AddComponent<TrackGenerator>();
		tg.PreFabPieces = pieces;
		tg.EditorMode = editor;
		return tg;
	}

	/// <summary>The car carousel: four display cars on the slider.</summary>
	static void CarScreen(GameObject go, bool multiplayer)
	{
		SelectCar s = Add<SelectCar>(go);
		s.MultiplayerMode = multiplayer;
		s.Slider = Obj("Slider", go);
		s.Cars = new Car[4];
		// Cars sit at -i * XModulo, so the last one, i = 3, lies at exactly this Min.
		s.Min = -3 * s.XModulo;   // the drag reaches the last car (Max 0: the first)
		for (int i = 0; i < 4; i++)
		{
			Car car = CarPrefab(i);
			car.KillCar = true;
			car.transform.parent = s.Slider.transform;
			// Spacing the cars by XModulo along -x is what lets the drag limits line up with them.
			car.transform.localPosition = new Vector3(-i * s.XModulo, 0, 0);
			s.Cars[i] = car;
		}
	}
}
