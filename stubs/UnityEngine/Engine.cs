// Stand-in for the Unity engine's player loop: the scene's objects, messages, frames, coroutines,
// scene loading, Time, Input, Application, WaitForSeconds and WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		public static List<GameObject> roots = new List<GameObject>();
		public static List<(GameObject body, Collider other)> triggers = new List<(GameObject, Collider)>();
		public static Func<string, Action> scenes;
		public static bool quit;
		internal static List<GameObject> dying = new List<GameObject>();
		internal static string nextLevel;
		static List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
		static double time;
		static float fixedTime;

		public static IEnumerable<GameObject> Tree(GameObject g) {
			return new[] { g }.Concat(g.transform.children.ToArray().SelectMany(t => Tree(t.gameObject)));
		}

		public static List<GameObject> All() {
			return roots.ToArray().SelectMany(Tree).ToList();
		}

		public static void Call(Component c, string message, object arg = null) {
			MethodInfo method = c.GetType().GetMethod(message, Any);
			// A missing method is skipped silently, whereas Unity's SendMessage by default logs an
			// error when no component has it.
			if (method == null) {
				return;
			}
			ParameterInfo[] p = method.GetParameters();
			try {
				method.Invoke(c, p.Length == 0 ? null : new[] { arg is string s ? Convert.ChangeType(s, p[0].ParameterType, CultureInfo.InvariantCulture) : arg });
			} catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException);
			}
		}

		public static void Broadcast(string message, object arg = null) {
			foreach (GameObject g in All()) {
				g.SendMessage(message, arg);
			}
		}

		internal static void Wake(GameObject g) {
			foreach (GameObject o in Tree(g).ToList()) {
				foreach (Component c in o.components.ToArray()) {
					if (!c.awoken && o.activeInHierarchy) {
						c.awoken = true;
						Call(c, "Awake");
					}
				}
			}
		}

		internal static void Step(MonoBehaviour owner, IEnumerator routine) {
			try {
				if (routine.MoveNext()) {
					routines.Add((owner, routine, time + (routine.Current is WaitForSeconds w ? w.seconds : 0f)));
				}
			} catch (Exception e) {
				Console.WriteLine(e);
			}
		}

		internal static void Kill(GameObject g) {
			foreach (GameObject o in Tree(g)) {
				o.destroyed = true;
				o.components.ForEach(c => c.destroyed = true);
			}
			if (g.transform.parent) {
				g.transform.parent.children.Remove(g.transform);
			}
			roots.Remove(g);
		}

		public static void Frame() {
			time += Time.deltaTime;
			List<Component> all = All().SelectMany(g => g.components).ToList();
			List<Component> fresh = all.Where(c => !c.begun && c.gameObject.activeInHierarchy).ToList();
			fresh.ForEach(c => c.begun = true);
			Send(fresh, "Start");
			for (fixedTime += Time.deltaTime; fixedTime > 0.0199f; fixedTime -= 0.02f) {
				Send(all, "FixedUpdate");
				foreach ((GameObject body, Collider other) in triggers.ToArray()) {
					if (other.gameObject.activeInHierarchy) {
						body.SendMessage("OnTriggerStay", other);
					}
				}
			}
			Send(all, "Update");
			foreach (var r in routines.ToArray()) {
				if (time >= r.at - 1e-6 && r.owner.gameObject.activeInHierarchy) {
					routines.Remove(r);
					Step(r.owner, r.routine);
				}
			}
			dying.ForEach(Kill);
			dying.Clear();
			Input.pressed.Clear();
			Input.clicked.Clear();
			if (nextLevel != null) {
				Load(nextLevel);
			}
		}

		static void Send(List<Component> all, string message) {
			foreach (Component c in all.Where(c => c.begun && c.gameObject.activeInHierarchy)) {
				Call(c, message);
			}
		}

		public static void Load(string level) {
			nextLevel = null;
			Action build = scenes(level);
			if (build == null) {
				Console.WriteLine("no scene " + level);
				return;
			}
			roots.Where(g => !g.kept).ToList().ForEach(Kill);
			Application.loadedLevelName = level;
			build();
		}
	}

	public static class Time {
		public static float timeScale = 1f;
		public static float deltaTime => 0.02f * timeScale;
		/// <summary>
		/// Fixed at 0.02 and read-only, whereas Unity lets fixedDeltaTime be set.
		/// </summary>
		public static float fixedDeltaTime => 0.02f;
	}

	/// <summary>
	/// Only five keys exist here, where Unity's KeyCode has many more, so any other key name fails
	/// to parse.
	/// </summary>
	public enum KeyCode { Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

	public static class Input {
		public static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		public static HashSet<int> clicked = new HashSet<int>();
		public static Vector3 acceleration;

		public static bool GetKey(KeyCode key) {
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key) {
			return pressed.Contains(key);
		}

		public static bool GetMouseButtonDown(int button) {
			return clicked.Contains(button);
		}
	}

	public enum RuntimePlatform { Android }

	public static class Application {
		/// <summary>
		/// Always Android in this stub, whatever machine runs it.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string productName { get; set; }
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string name) {
			Engine.nextLevel = name;
		}

		public static void Quit() {
			Engine.Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
			Engine.quit = true;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	// The GET is done when the object is made; HTTP_PROXY, where set, is the proxy it goes through.
	public class WWW {
		public string data, error;

		/// <summary>
		/// Unlike Unity's WWW, which downloads in the background, this constructor blocks until the
		/// response or the error arrives.
		/// </summary>
		public WWW(string url) {
			string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
			using HttpClient client = new HttpClient(new HttpClientHandler { Proxy = proxy == null ? null : new WebProxy(proxy), UseProxy = proxy != null });
			try {
				data = client.GetStringAsync(url).Result;
			} catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}
	}
}
