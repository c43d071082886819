// Stand-in for the Unity engine's scene and player loop: Object, GameObject, Component, Transform,
// RectTransform, MonoBehaviour, coroutines. Host holds the few calls a host program needs that Unity has not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {

		public virtual string name { get; set; }
		bool destroyed;

		/// <summary>False for null and, as in Unity, for a destroyed object.</summary>
		public static implicit operator bool (Object o) {
			return (object)o != null && !o.destroyed;
		}

		public static void Destroy (Object obj) {
			// Only marks the object: it stays in the scene, its scripts keep getting messages and
			// Find still returns it, unlike Unity, which removes it after the current frame.
			if ((object)obj != null)
				obj.destroyed = true;
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			// Position and rotation are ignored and original must be a GameObject, unlike Unity,
			// which places the copy there and also copies components.
			return ((GameObject)original).Clone (null);
		}

		public static Object[] FindObjectsOfType (Type type) {
			Component[] found = Host.Objects ().Where (g => g.activeInHierarchy).SelectMany (g => g.components).Where (type.IsInstanceOfType).ToArray ();
			Object[] result = (Object[])Array.CreateInstance (type, found.Length);
			Array.Copy (found, result, found.Length);
			return result;
		}
	}

	public class GameObject : Object {

		internal readonly List<Component> components = new List<Component> ();
		bool active = true;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject (string name) {
			this.name = name;
			// Every object gets a RectTransform here, where Unity gives a new GameObject a plain
			// Transform.
			transform = AddComponent<RectTransform> ();
			Host.roots.Add (this);
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			active = value;
		}

		public T AddComponent<T> () where T : Component, new () {
			// Awake is not called here but at the next Host.Frame, whereas Unity calls it inside
			// AddComponent when the object is active.
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T GetComponentInChildren<T> () {
			return GetComponentsInChildren<T> ().FirstOrDefault ();
		}

		public T[] GetComponentsInChildren<T> () {
			return Tree ().Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();
		}

		public static GameObject Find (string name) {
			return Host.Objects ().FirstOrDefault (g => g.activeInHierarchy && g.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Host.Objects ().Where (g => g.activeInHierarchy && g.tag == tag).ToArray ();
		}

		internal IEnumerable<GameObject> Tree () {
			yield return this;
			foreach (Transform child in transform.children.ToArray ())
				foreach (GameObject g in child.gameObject.Tree ())
					yield return g;
		}

		internal GameObject Clone (Transform parent) {
			GameObject copy = new GameObject (parent == null ? name + "(Clone)" : name);
			copy.tag = tag;
			copy.active = active;
			RectTransform from = (RectTransform)transform, to = (RectTransform)copy.transform;
			to.anchoredPosition = from.anchoredPosition;
			to.localScale = from.localScale;
			to.parent = parent;
			foreach (Component c in components)
				if (c != transform)
					copy.components.Add (c.CloneFor (copy));
			foreach (Transform child in transform.children)
				child.gameObject.Clone (copy.transform);
			return copy;
		}
	}

	public class Component : Object {

		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> () {
			return gameObject.GetComponentInChildren<T> ();
		}

		public T[] GetComponentsInChildren<T> () {
			return gameObject.GetComponentsInChildren<T> ();
		}

		internal virtual Component CloneFor (GameObject owner) {
			// Shallow copy: fields that point into the copied hierarchy still point at the
			// originals, unlike Unity's Instantiate, which redirects them to the copies.
			Component copy = (Component)MemberwiseClone ();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Transform : Component {

		internal readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null)
					parentTransform.children.Remove (this);
				else
					Host.roots.Remove (gameObject);
				parentTransform = value;
				if (value != null)
					value.children.Add (this);
				else
					Host.roots.Add (gameObject);
			}
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild (int index) {
			return children [index];
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);
	}

	public class MonoBehaviour : Component {

		const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine) {
			Coroutine coroutine = new Coroutine (routine);
			coroutine.Step ();
			if (!coroutine.done)
				Host.running.Add (coroutine);
			return coroutine;
		}

		public Coroutine StartCoroutine (string methodName) {
			return StartCoroutine ((IEnumerator)GetType ().GetMethod (methodName, Methods).Invoke (this, null));
		}

		internal void Send (string message) {
			MethodInfo method = GetType ().GetMethod (message, Methods, Type.EmptyTypes);
			if (method == null)
				return;
			try {
				method.Invoke (this, null);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine (e.InnerException);
			}
		}

		internal override Component CloneFor (GameObject owner) {
			MonoBehaviour copy = (MonoBehaviour)base.CloneFor (owner);
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	public sealed class WaitForEndOfFrame {
	}

	public sealed class Coroutine {

		readonly IEnumerator routine;
		object wait;
		int frame;
		internal bool done;

		internal Coroutine (IEnumerator routine) {
			this.routine = routine;
		}

		internal void Step () {
			try {
				if (routine.MoveNext ()) {
					wait = routine.Current;
					frame = Time.frameCount;
					return;
				}
			} catch (Exception e) {
				Console.Error.WriteLine (e);
			}
			done = true;
		}

		internal bool Due (bool endOfFrame) {
			if (wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (wait is WWW)
				return ((WWW)wait).isDone;
			if (wait is Coroutine)
				return ((Coroutine)wait).done;
			return Time.frameCount > frame;
		}
	}

	/// <summary>
	/// Host-only calls, not Unity's: what the player program needs to build levels, run frames and
	/// deliver taps.
	/// </summary>
	public static class Host {

		internal static readonly List<GameObject> roots = new List<GameObject> ();
		internal static readonly List<Coroutine> running = new List<Coroutine> ();
		internal static int levelRequested = -1;
		static readonly Dictionary<int, Action> levels = new Dictionary<int, Action> ();

		/// <summary>What OnGUI drew in the last frame, in drawing order.</summary>
		public static List<(string what, Rect rect)> Drawn { get; private set; } = new List<(string, Rect)> ();
		/// <summary>Every URL given to Application.OpenURL.</summary>
		public static readonly List<string> OpenedURLs = new List<string> ();

		public static void RegisterLevel (int index, Action builder) {
			levels [index] = builder;
		}

		/// <summary>Every object of the scene, depth first in scene order.</summary>
		public static List<GameObject> Objects () {
			return roots.ToArray ().SelectMany (g => g.Tree ()).ToList ();
		}

		/// <summary>A touch at GUI point (x, y), origin top left, for the next OnGUI.</summary>
		public static void Tap (float x, float y) {
			GUI.tap = new Vector2 (x, y);
		}

		public static void SetFolders (string persistentDataPath, string dataPath) {
			Application.persistentDataPath = persistentDataPath;
			Application.dataPath = dataPath;
		}

		public static void SetScreen (int width, int height) {
			Screen.width = width;
			Screen.height = height;
		}

		public static void Frame () {
			Time.frameCount++;
			List<MonoBehaviour> all = Objects ().SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ();
			foreach (MonoBehaviour m in all)
				if (!m.awoken && m.gameObject.activeInHierarchy) {
					m.awoken = true;
					m.Send ("Awake");
				}
			foreach (MonoBehaviour m in all)
				if (m.awoken && !m.started && m.gameObject.activeInHierarchy) {
					m.started = true;
					m.Send ("Start");
				}
			foreach (MonoBehaviour m in all)
				if (m.started && m.gameObject.activeInHierarchy)
					m.Send ("Update");
			Resume (false);
			GUI.drawing = new List<(string, Rect)> ();
			foreach (MonoBehaviour m in all)
				if (m.started && m.gameObject.activeInHierarchy)
					m.Send ("OnGUI");
			Drawn = GUI.drawing;
			GUI.tap = null;
			Resume (true);
			if (levelRequested >= 0) {
				int level = levelRequested;
				levelRequested = -1;
				roots.Clear ();
				running.Clear ();
				levels [level] ();
			}
		}

		static void Resume (bool endOfFrame) {
			foreach (Coroutine c in running.ToArray ())
				if (!c.done && c.Due (endOfFrame))
					c.Step ();
			running.RemoveAll (c => c.done);
		}
	}
}
