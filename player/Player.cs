// The example that plays the Unity player's part and starts the game: it builds each scene's objects
// in code, the way the scene would hold them, and plays frames on the commands typed (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the Unity player's role from the console. Main reads commands and Command turns each one
/// into input, messages or frames for Engine. Scene hands Engine a builder for each level name; the
/// builder lays out objects with Obj and the other helpers and fills component fields through Wire
/// and the shared named map.
/// </summary>
public static class Player {
	/// <summary>
	/// Scene objects by name for the level being built. Scene replaces the map on every load, Town
	/// seeds it, and Wire reads and adds to it, so the builders of one level share objects that
	/// have the same name.
	/// </summary>
	static Dictionary<string, GameObject> named;

	/// <summary>
	/// The invariant culture keeps number parsing and formatting from depending on the machine's
	/// locale. The first Frame gives the menu's woken components their Start before any command is
	/// read. The loop ends on quit or at the end of input; a command that throws is printed with
	/// its line, and reading goes on.
	/// </summary>
	public static void Main() {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Application.productName = "City Bus";
		Engine.scenes = Scene;
		Engine.Load("menu");
		Engine.Frame();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			// Text after '#' is dropped and runs of spaces collapse, so "tap Escape  # back" gives
			// [tap, Escape]. A line that holds only a comment gives no words and is skipped.
			string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try {
				if (words.Length > 0) {
					Command(words);
				}
			} catch (Exception e) {
				Console.WriteLine("cannot " + line + ": " + e.Message);
			}
		}
	}

	/// <summary>
	/// Runs one command chosen by its first word; a missing word or an unparsable value throws, and
	/// Main reports it. key holds a key and marks it pressed for the next frame only, since Frame
	/// clears pressed at its end; release drops it from held; tap is key, one frame, then release;
	/// mouse marks a button clicked and plays one frame so that it is seen.
	/// </summary>
	static void Command(string[] w) {
		switch (w[0]) {
		case "click":
			// Picks the first active component, in scene order, whose type name is w[1]. It calls
			// w[2] on that component with the optional fourth word, which Engine.Call converts to
			// the method's parameter type.
			Component c = Live().SelectMany(g => g.components).FirstOrDefault(k => k.GetType().Name == w[1]);
			if (c) {
				Engine.Call(c, w[2], w.Length > 3 ? w[3] : null);
			} else {
				Console.WriteLine("no active " + w[1]);
			}
			break;
		case "key":
			Input.held.Add(Enum.Parse<KeyCode>(w[1]));
			Input.pressed.Add(Enum.Parse<KeyCode>(w[1]));
			break;
		case "release":
			Input.held.Remove(Enum.Parse<KeyCode>(w[1]));
			break;
		case "tap":
			Command(new[] { "key", w[1] });
			Engine.Frame();
			Command(new[] { "release", w[1] });
			break;
		case "mouse":
			Input.clicked.Add(int.Parse(w[1]));
			Engine.Frame();
			break;
		case "tilt":
			// Only the sideways x axis is set, and the value stays until the next tilt.
			Input.acceleration = new Vector3(float.Parse(w[1]), 0f, 0f);
			break;
		case "run":
			// Seconds become 0.02-second frames, so run 1.5 gives 75 frames; the loop stops early
			// once a frame sets quit.
			for (int i = (int)Math.Round(double.Parse(w[1]) / 0.02); i > 0 && !Engine.quit; i--) {
				Engine.Frame();
			}
			break;
		case "enter":
		case "leave":
		case "hit":
			Touch(w[0], w[1]);
			break;
		case "pause":
		case "resume":
			// pause sends OnApplicationPause(true) to every live object, and resume sends false.
			Engine.Broadcast("OnApplicationPause", w[0] == "pause");
			break;
		case "quit":
			Application.Quit();
			break;
		case "show":
			Show();
			break;
		default:
			Console.WriteLine("unknown command " + w[0]);
			break;
		}
	}

	// The bus in play reaches, leaves or hits the scene's active object with that tag.
	static void Touch(string how, string tag) {
		// The bus is the first active object with a GameControl. enter moves the bus onto the
		// other object and records the pair, so each fixed step sends OnTriggerStay until leave
		// removes it; hit sends OnCollisionEnter with a Collision naming the other object.
		GameObject bus = Live().FirstOrDefault(g => g.GetComponent<GameControl>());
		GameObject other = Live().FirstOrDefault(g => g.tag == tag);
		if (!bus || !other) {
			Console.WriteLine("no bus or no " + tag);
		} else if (how == "hit") {
			bus.SendMessage("OnCollisionEnter", new Collision { gameObject = other });
		} else if (how == "enter") {
			bus.transform.position = other.transform.position;
			Engine.triggers.Add((bus, other.GetComponent<Collider>()));
			bus.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
		} else {
			Engine.triggers.Remove((bus, other.GetComponent<Collider>()));
			bus.SendMessage("OnTriggerExit", other.GetComponent<Collider>());
		}
	}

	/// <summary>
	/// Prints the level name, then one line per active object: its name, any Text in quotes, its
	/// position and Euler rotation only when they are non-zero, and a wheel's steer, motor and
	/// brake to two decimals.
	/// </summary>
	static void Show() {
		Console.WriteLine(Application.loadedLevelName);
		foreach (GameObject g in Live()) {
			string line = g.name;
			Text text = g.GetComponent<Text>();
			WheelCollider wheel = g.GetComponent<WheelCollider>();
			if (text) {
				line += " \"" + text.text + "\"";
			}
			if (g.transform.position.magnitude > 0f) {
				line += " at " + g.transform.position;
			}
			if (g.transform.rotation.eulerAngles.magnitude > 0f) {
				line += " rot " + g.transform.rotation.eulerAngles;
			}
			if (wheel) {
				line += $" steer {wheel.steerAngle:F2} motor {wheel.motorTorque:F2} brake {wheel.brakeTorque:F2}";
			}
			Console.WriteLine(line);
		}
	}

	/// <summary>
	/// Active objects in tree order, each root followed by its descendants; inactive objects and
	/// prefabs are left out.
	/// </summary>
	static IEnumerable<GameObject> Live() {
		return Engine.All().Where(g => g.activeInHierarchy);
	}

	/// <summary>
	/// Engine.Load calls this before clearing the old scene and runs the returned builder
	/// afterwards. named is reset here so that a new level does not reuse the last one's objects.
	/// An unknown name gives null, and Load then keeps the current scene.
	/// </summary>
	static Action Scene(string name) {
		named = new Dictionary<string, GameObject>();
		switch (name) {
		case "menu":
			return Menu;
		case "change_car":
			// ChangeCar sits on the camera, and Wire makes every GameObject field that the
			// component leaves null.
			return () => Wire(Obj("ChangeCar", MainCamera()).AddComponent<ChangeCar>());
		case "change_level":
			return () => Wire(Obj("ChangeLevel", MainCamera()).AddComponent<ChangeLevel>());
		case "game1":
			// Both games are the same town; game2 is shifted 200 along x.
			return () => Town(0f);
		case "game2":
			return () => Town(200f);
		}
		return null;
	}

	/// <summary>
	/// The banners start inactive, and the button's effect is a prefab, so neither is live in the
	/// scene when the menu opens.
	/// </summary>
	static void Menu() {
		MainCamera();
		Wire(Obj("Menu").AddComponent<MenuScript>());
		GameObject global = Obj("GlobalObject");
		global.AddComponent<GlobalObject>();
		global.AddComponent<GlobalMessage>();
		global.AddComponent<GlobalWord>().words = new[] {
			"Your bus in _producName_ is waiting for you",
			"Passengers are waiting at the bus stop",
			"A new bus is on sale in _producName_"
		};
		global.AddComponent<GlobalTime>();
		global.AddComponent<GlobalEnergy>();
		GameObject banners = Obj("Banners");
		banners.AddComponent<textureBannerController>().BannerObject = new[] { Banner("Banner1", banners), Banner("Banner2", banners) };
		Obj("Test").AddComponent<test>();
		Button button = Obj("TapButton").AddComponent<Button>();
		button.effectToPlay = Prefab("Effect").transform;
		button.effectPos = new Vector3(0f, 1f, 2f);
		button.effectAngle = 90f;
	}

	/// <summary>
	/// Lays out one town around x. CashMeter and CashText go into named before Wire(main), so its
	/// fields of those names get these objects and CashText keeps its Text; Wire makes the other
	/// empty fields.
	/// </summary>
	static void Town(float x) {
		MainControl main = MainCamera().AddComponent<MainControl>();
		named["CashMeter"] = Obj("CashMeter");
		named["CashText"] = Obj("CashText", named["CashMeter"]);
		named["CashText"].AddComponent<Text>();
		main.CarPrefab = Prefab("CarPrefab");
		Wire(main).StartPoint.transform.position = new Vector3(x, 0f, 0f);
		main.cars = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// Four buses stand in a row 10 behind x and 6 apart: with x = 0 they are at z 0, 6, 12
			// and 18.
			GameObject bus = main.cars[i] = Obj("Bus" + (i + 1), null, x - 10f, 0f, 6f * i);
			bus.AddComponent<Rigidbody>();
			GameControl control = bus.AddComponent<GameControl>();
			control.wheelsForward = new[] { Wheel("FrontWheelLeft", bus, -1f, 2f), Wheel("FrontWheelRight", bus, 1f, 2f) };
			control.wheelsBack = new[] { Wheel("BackWheelLeft", bus, -1f, -2f), Wheel("BackWheelRight", bus, 1f, -2f) };
			control.cameraPoints = new[] { Obj("CameraBehind", bus, 0f, 4f, -8f), Obj("CameraAbove", bus, 0f, 15f, 0f), Obj("CameraDriver", bus, 0f, 2f, 2f) };
			control.centerOfMass = Obj("CenterOfMass", bus, 0f, 0.5f, 0f);
			// Wired last, so only the fields not set above are filled.
			Wire(control);
		}
		main.BusStopes = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			// Three stops stand 40 apart at z 50, centred on x: x = 0 gives -40, 0 and 40. Each
			// stop has five human points 0.2 apart, from -0.4 to 0.4 on its local x.
			GameObject stop = main.BusStopes[i] = Trigger("BusStop" + (i + 1), "busstop", x + 40f * i - 40f, 50f);
			for (int j = 0; j < 5; j++) {
				Obj("HumanPoint" + (j + 1), stop, 0.2f * j - 0.4f, 0f, 0.6f).tag = "human_point";
			}
		}
		main.HumanPrefabs = new[] { Person(Prefab("Passenger1")), Person(Prefab("Passenger2")) };
		Trigger("FuelStation", "fuel", x + 20f, 0f);
		Trigger("Road", "road", x, 20f);
		Trigger("Wall", "wall", x - 20f, 0f);
		// The pedestrian starts on its first point; its second point is 4 further along z.
		Human pedestrian = Person(Obj("Pedestrian", null, x + 5f, 0f, 10f)).GetComponent<Human>();
		pedestrian.isPassanger = false;
		pedestrian.points = new[] { Obj("PedestrianPoint1", null, x + 5f, 0f, 10f), Obj("PedestrianPoint2", null, x + 5f, 0f, 14f) };
		Obj("TrafficCar", null, x + 10f, 0f, 30f).AddComponent<Car>().points = new[] {
			Obj("CarPoint1", null, x + 10f, 0f, 30f), Obj("CarPoint2", null, x + 10f, 0f, 30.5f), Obj("CarPoint3", null, x + 10.5f, 0f, 30.5f)
		};
		Obj("Windmill", null, x - 20f, 0f, 40f).AddComponent<RotatorScript>().angle = 90f;
	}

	/// <summary>
	/// A new object is a root. Giving it a parent takes it out of roots, and its position is then
	/// set relative to that parent.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f) {
		GameObject g = new GameObject(name);
		if (parent) {
			g.transform.parent = parent.transform;
		}
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// Camera.main looks for this tag; the camera sits at (0, 5, -10).
	/// </summary>
	static GameObject MainCamera() {
		GameObject g = Obj("Main Camera", null, 0f, 5f, -10f);
		g.tag = "MainCamera";
		g.AddComponent<Camera>();
		return g;
	}

	// A prefab: kept out of the scene, so that it gets no messages.
	static GameObject Prefab(string name) {
		// Because the object is not a root, activeInHierarchy is false, so components added later
		// get no Awake either; Instantiate wakes the copies.
		GameObject g = Obj(name);
		Engine.roots.Remove(g);
		return g;
	}

	static GameObject Banner(string name, GameObject parent) {
		GameObject g = Obj(name, parent);
		// The object is made inactive before the component is added, so FullScreenBanner gets no
		// Awake until SetActive(true).
		g.SetActive(false);
		g.AddComponent<FullScreenBanner>();
		return g;
	}

	static GameObject Person(GameObject g) {
		g.tag = "human";
		g.AddComponent<Animator>();
		g.AddComponent<Human>();
		return g;
	}

	static GameObject Trigger(string name, string tag, float x, float z) {
		GameObject g = Obj(name, null, x, 0f, z);
		g.tag = tag;
		// Touch finds these objects by tag and passes this Collider as the other side.
		g.AddComponent<Collider>();
		return g;
	}

	static WheelCollider Wheel(string name, GameObject bus, float x, float z) {
		return Obj(name, bus, x, 0f, z).AddComponent<WheelCollider>();
	}

	// Fills the component's empty GameObject fields with the scene's objects of those names, made where
	// missing; a label or text gets a Text.
	static T Wire<T>(T component) where T : Component {
		// typeof(T) is the static type given, and GetFields without flags sees only public fields.
		// A name used by an earlier component reuses that object, so two components with a field
		// of the same name share it; objects made here are roots at the origin.
		foreach (FieldInfo f in typeof(T).GetFields().Where(f => f.FieldType == typeof(GameObject) && f.GetValue(component) == null)) {
			if (!named.TryGetValue(f.Name, out GameObject g)) {
				g = named[f.Name] = Obj(f.Name);
				if (f.Name.EndsWith("Label") || f.Name.EndsWith("Text")) {
					g.AddComponent<Text>();
				}
			}
			f.SetValue(component, g);
		}
		return component;
	}
}
