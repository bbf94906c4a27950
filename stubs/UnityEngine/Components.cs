// Stand-ins for Unity's components that only hold what the scripts set: Camera, Rigidbody, colliders, Animator, UI.Text.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Camera : Component {
		public static Camera main => Engine.All().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	}

	/// <summary>
	/// There is no physics here: unlike Unity's Rigidbody, nothing moves the body.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 centerOfMass;
	}

	public class Collider : Component {
	}

	public class WheelCollider : Collider {
		public float steerAngle, motorTorque, brakeTorque;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class Animator : Component {
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) {
			bools[name] = value;
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}
}
