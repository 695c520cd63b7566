/*
 * Runs a car selection screen. Car models on a slider object are dragged sideways, the car nearest
 * the slider position becomes the selection, and four swatch widgets pick its colour. Start builds
 * the widgets and subscribes to touch messages. TouchTap handles buttons and swatches, TouchHeld
 * moves the target X and TouchRelease snaps it to a car slot. Update eases the slider, derives the
 * selected index from its position and writes the selection to Interface every frame.
 */
using UnityEngine;

public class SelectCar : MonoBehaviour
{
	public Font MenuFont;

	public Font MenuFontX2;

	/// <summary>
	/// Slider X now; WantX below is the value it eases toward. Car i sits at X = -i * XModulo, so
	/// with XModulo 2 car 2 is at -4.
	/// </summary>
	public float CurrentX;

	public float WantX;

	public float XModulo = 2f;

	public float CurrentXRotation;

	public float WantXRotation;

	/// <summary>
	/// Index into Cars of the selected car. Update recomputes it from CurrentX.
	/// </summary>
	public int StoreIndex;

	public int CarColor;

	public bool MultiplayerMode;

	public int NumItems;

	public GameObject Slider;

	public Car[] Cars;

	/// <summary>
	/// False until the first tap on this screen; until then TouchHeld and TouchRelease do nothing.
	/// </summary>
	public bool HasTouch;

	public float MinXRotation = -30f;

	public float MaxXRotation = 77f;

	private float Rotation;

	private GuiController GC;

	/// <summary>
	/// Bounds for WantX while dragging. Cars must hold an entry for every index Update can derive
	/// from this range.
	/// </summary>
	public float Min;

	public float Max;

	/// <summary>
	/// Position of the previous touch event, used as the origin of the next drag delta.
	/// </summary>
	private Vector2 FirstTouch;

	private Interface GCinterface;

	/// <summary>
	/// Picks the double-size font for the iPad and iPhone4 resolutions, then creates the widgets.
	/// Swatches c1 to c4 sit 0.1 apart from x -0.15 to 0.15, and Update replaces their colours and
	/// the name text every frame. Back slides in from x -2 only outside multiplayer. The forward
	/// button always slides in from x 2 and reads Track or Race depending on the mode.
	/// </summary>
	private void Start()
	{
		GameObject GO = GameObject.FindWithTag("GuiController");
		GC = (GuiController)GO.GetComponent(typeof(GuiController));
		GO = GameObject.FindWithTag("Interface");
		GCinterface = (Interface)GO.GetComponent(typeof(Interface));
		Font font = MenuFont;
		if (GCinterface.ScreenResolution == Interface._ScreenResolution.iPad || GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)
		{
			font = MenuFontX2;
		}
		string name = "CarName";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(0f, -2f, 0f));
		GC.SetTarget(name, new Vector3(0f, -0.4f, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, Color.white);
		GC.SetFont(name, font);
		GC.SetText(name, "Default Track 1");
		GC.SetImageColour(name, new Color(0.1f, 0.1f, 0.1f, 0.6f));
		GC.SetScale(name, 0.75f, 0.75f);
		name = "c1";
		float yoffset = -0.29f;
		float xoffset = -0.15f;
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "whiteblob");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, false);
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		name = "c2";
		xoffset = -0.05f;
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "whiteblob");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, false);
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		name = "c3";
		xoffset = 0.05f;
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "whiteblob");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, false);
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		name = "c4";
		xoffset = 0.15f;
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "whiteblob");
		GC.SetPosition(name, new Vector3(xoffset, -2f, 0f));
		GC.SetTarget(name, new Vector3(xoffset, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, false);
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		name = "opback";
		yoffset = -0.4f;
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarLeft");
		GC.SetPosition(name, new Vector3(-2f, yoffset, 0f));
		if (!MultiplayerMode)
		{
			GC.SetTarget(name, new Vector3(-0.45f, yoffset, 0f));
		}
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, font);
		GC.SetText(name, "Back");
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0.06f, 0f));
		GC.DoubleCollision(name, setCollide: true);
		name = "race";
		GC.CreateNew(name);
		GC.Activate(name, true);
		GC.ImageActive(name, true);
		GC.SetImage(name, "BarRight");
		GC.SetPosition(name, new Vector3(2f, yoffset, 0f));
		GC.SetTarget(name, new Vector3(0.45f, yoffset, 0f));
		GC.SetImageAnchor(name, TextAnchor.MiddleCenter);
		GC.TextActive(name, true);
		GC.TextAlign(name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f, 0.81f, 0.18f, 1f));
		GC.SetFont(name, font);
		if (!MultiplayerMode)
		{
			GC.SetText(name, "Track");
		}
		else
		{
			GC.SetText(name, "Race");
		}
		GC.SetImageColour(name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		GC.SetTextOffset(name, new Vector2(-0.06f, 0f));
		GC.DoubleCollision(name, setCollide: true);
		// StoreIndex takes the value clamped to 0..3. CurrentX and WantX use the stored index
		// directly, so the slider starts on that car's slot without easing; index 2 with XModulo 2
		// gives -4.
		int selectedCarIndex = GCinterface.SelectedCarIndex;
		selectedCarIndex = Mathf.Clamp(selectedCarIndex, 0, 3);
		CurrentX = (WantX = -GCinterface.SelectedCarIndex * XModulo);
		StoreIndex = selectedCarIndex;
		Debug.Log(StoreIndex);
		CarColor = GCinterface.SelectedCarColour;
		HasTouch = false;
		Messenger<TouchInformation>.AddListener("TouchTap", new Callback<TouchInformation>(TouchTap));
		Messenger<TouchInformation>.AddListener("TouchHeld", new Callback<TouchInformation>(TouchHeld));
		Messenger<TouchInformation>.AddListener("TouchRelease", new Callback<TouchInformation>(TouchRelease));
	}

	/// <summary>
	/// Exits every widget Start created and destroys this object. Unity defers Destroy to the end
	/// of the frame, so the Exit calls after it still run.
	/// </summary>
	private void Stop()
	{
		GC.Exit("race");
		GC.Exit("opback");
		GC.Exit("CarName");
		Destroy(gameObject);
		GC.Exit("c1");
		GC.Exit("c2");
		GC.Exit("c3");
		GC.Exit("c4");
	}

	private void OnDisable()
	{
		Messenger<TouchInformation>.RemoveListener("TouchTap", new Callback<TouchInformation>(TouchTap));
		Messenger<TouchInformation>.RemoveListener("TouchHeld", new Callback<TouchInformation>(TouchHeld));
		Messenger<TouchInformation>.RemoveListener("TouchRelease", new Callback<TouchInformation>(TouchRelease));
	}

	/// <summary>
	/// Any tap turns on drag handling. Race writes the selection to Interface and asks a parent
	/// object to switch to the track screen, or to the multiplayer screen in multiplayer mode. Back
	/// switches to the main menu, and swatch taps set CarColor to 0 through 3. The tap position is
	/// stored last as the drag origin.
	/// </summary>
	private void TouchTap(TouchInformation TI)
	{
		HasTouch = true;
		if (GC.CheckForTap("race", (int)TI.Position.x, (int)TI.Position.y))
		{
			GCinterface.SelectedCarIndex = StoreIndex;
			GCinterface.SelectedCarColour = CarColor;
			if (!MultiplayerMode)
			{
				gameObject.SendMessageUpwards("ChangeScreen", FEControl.Screens.SelectTrack);
			}
			else
			{
				gameObject.SendMessageUpwards("ChangeScreen", FEControl.Screens.Multiplayer);
			}
		}
		if (GC.CheckForTap("opback", (int)TI.Position.x, (int)TI.Position.y))
		{
			gameObject.SendMessageUpwards("ChangeScreen", FEControl.Screens.MainMenu);
		}
		if (GC.CheckForTap("c1", (int)TI.Position.x, (int)TI.Position.y))
		{
			GCinterface.AudioControl.PlayBeep4();
			CarColor = 0;
		}
		if (GC.CheckForTap("c2", (int)TI.Position.x, (int)TI.Position.y))
		{
			GCinterface.AudioControl.PlayBeep4();
			CarColor = 1;
		}
		if (GC.CheckForTap("c3", (int)TI.Position.x, (int)TI.Position.y))
		{
			GCinterface.AudioControl.PlayBeep4();
			CarColor = 2;
		}
		if (GC.CheckForTap("c4", (int)TI.Position.x, (int)TI.Position.y))
		{
			GCinterface.AudioControl.PlayBeep4();
			CarColor = 3;
		}
		FirstTouch = TI.Position;
	}

	/// <summary>
	/// Adds only the movement since the previous event, scaled so one screen width equals 15 units.
	/// On a 1000-pixel-wide screen, a 100-pixel drag adds 100 * 15 / 1000 = 1.5. The result is
	/// clamped to Min and Max, and the origin moves so the same distance is never added twice.
	/// </summary>
	private void TouchHeld(TouchInformation TI)
	{
		if (HasTouch)
		{
			Vector2 drag = TI.Position - FirstTouch;
			WantX += drag.x * (1f / Screen.width * 15f);
			WantX = Mathf.Clamp(WantX, Min, Max);
			FirstTouch = TI.Position;
		}
	}

	/// <summary>
	/// Snaps the target to the slot of whichever car Update selected during the drag.
	/// </summary>
	private void TouchRelease(TouchInformation TI)
	{
		if (HasTouch)
		{
			WantX = -StoreIndex * XModulo;
		}
	}

	private void Update()
	{
		// Rotation is a running total of 25 degrees per second. Each car is reset to a 20 degree
		// tilt before being turned by it, so the spin does not compound across frames.
		Rotation += Time.deltaTime * 25f;
		CurrentXRotation = Mathf.Lerp(CurrentXRotation, WantXRotation, Time.deltaTime * 5f);
		foreach (Car car in Cars)
		{
			car.transform.localRotation = Quaternion.Euler(20f, 0f, 0f);
			car.transform.Rotate(0f, Rotation, 0f);
		}
		// Covers a fraction deltaTime * 5 of the remaining distance each frame, so the slider
		// approaches WantX smoothly.
		CurrentX = Mathf.Lerp(CurrentX, WantX, Time.deltaTime * 5f);
		Slider.transform.position = new Vector3(CurrentX, 35.2f, -73f);
		// Maps the position to a car index, with boundaries halfway between slots. With XModulo 2,
		// CurrentX -4 gives |-4 - 1| / 2 = 2.5, so index 2. -3 gives 4 / 2 = 2, while -2.9 gives
		// 3.9 / 2 = 1.95, so index 1.
		float distance = Mathf.Abs(CurrentX - XModulo / 2f);
		int index = (int)(distance / XModulo);
		// Moving to a different car resets the colour to its first swatch.
		if (index != StoreIndex)
		{
			CarColor = 0;
			StoreIndex = index;
		}
		// Colour, skin, name and index are pushed out on every frame, not only when they change.
		GCinterface.SelectedCarColour = CarColor;
		Cars[StoreIndex].InitCarSkin(CarColor);
		GC.SetText("CarName", Cars[StoreIndex].Name);
		GCinterface.SelectedCarName = Cars[StoreIndex].Name;
		GCinterface.SelectedCarIndex = StoreIndex;
		// The swatches show the current car's four colours, matching the CarColor values 0 to 3
		// set in TouchTap.
		GC.SetImageColour("c1", Cars[StoreIndex].GetSwatchColor(0));
		GC.SetImageColour("c2", Cars[StoreIndex].GetSwatchColor(1));
		GC.SetImageColour("c3", Cars[StoreIndex].GetSwatchColor(2));
		GC.SetImageColour("c4", Cars[StoreIndex].GetSwatchColor(3));
	}
}
