// Stand-in for the Unity engine's objects: Object, GameObject, Component, Transform, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object obj) {
			return obj != null && !obj.destroyed;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Component component = original as Component;
			GameObject copy = Copy(component ? component.gameObject : (GameObject)original, null);
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Wake(copy);
			return component ? copy.components.First(c => c.GetType() == component.GetType()) : copy;
		}

		static GameObject Copy(GameObject original, Transform parent) {
			GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
			if (parent) {
				copy.transform.parent = parent;
			}
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.rotation = original.transform.rotation;
			foreach (Component c in original.components.Skip(1)) {
				// A shallow field copy: references into the original's hierarchy keep pointing
				// there, where Unity's Instantiate retargets them to the copy.
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				clone.awoken = clone.begun = false;
				copy.components.Add(clone);
			}
			foreach (Transform child in original.transform.children) {
				Copy(child.gameObject, copy.transform);
			}
			return copy;
		}

		/// <summary>
		/// Only a GameObject is accepted; Unity also destroys a component, which this cast rejects
		/// with an exception.
		/// </summary>
		public static void Destroy(Object obj) {
			Engine.dying.Add((GameObject)obj);
		}

		public static void DestroyImmediate(Object obj) {
			Engine.Kill((GameObject)obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		internal bool active = true, kept;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject(string name = "New Game Object") {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.roots.Add(this);
		}

		public bool activeInHierarchy => active && !destroyed && (transform.parent ? transform.parent.gameObject.activeInHierarchy : Engine.roots.Contains(this));

		/// <summary>
		/// Only Awake is sent; unlike Unity, activation sends no OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) {
			active = value;
			Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			Engine.Wake(this);
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return Engine.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public void SendMessage(string methodName, object value = null) {
			foreach (Component c in components.ToArray()) {
				if (activeInHierarchy) {
					Engine.Call(c, methodName, value);
				}
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		internal bool awoken, begun;

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation;

		public Transform parent {
			get { return parentTransform; }
			// Unlike Unity, which keeps the world position and accepts null, this setter keeps
			// localPosition and needs a parent.
			set {
				Engine.roots.Remove(gameObject);
				parentTransform = value;
				value.children.Add(this);
			}
		}

		public Vector3 position {
			get { return parent ? parent.position + localPosition : localPosition; }
			set { localPosition = parent ? value - parent.position : value; }
		}

		public void LookAt(Transform target) {
			Vector3 d = target.position - position;
			if (d.magnitude > 0f) {
				rotation = Quaternion.Euler(-MathF.Asin(d.y / d.magnitude) * 180f / MathF.PI, MathF.Atan2(d.x, d.z) * 180f / MathF.PI, 0f);
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			Vector3 e = rotation.eulerAngles;
			rotation = Quaternion.Euler(e.x + xAngle, e.y + yAngle, e.z + zAngle);
		}
	}

	public class MonoBehaviour : Component {
		public void StartCoroutine(IEnumerator routine) {
			Engine.Step(this, routine);
		}

		public void StartCoroutine(string methodName) {
			StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.Any).Invoke(this, null));
		}

		public static void print(object message) {
			Console.WriteLine(message);
		}
	}
}
