// Stand-in for the Unity engine's UI and events: UnityEvent, UnityAction, Button, Image, Text,
// ScrollRect, HorizontalLayoutGroup; and the Renderer and Collider components.
using UnityEngine.Events;

namespace UnityEngine.Events {

	public delegate void UnityAction ();

	public class UnityEvent {

		UnityAction listeners;

		public void AddListener (UnityAction call) {
			listeners += call;
		}

		public void Invoke () {
			if (listeners != null)
				listeners ();
		}
	}
}

namespace UnityEngine.UI {

	public class Button : Component {
		public UnityEvent onClick = new UnityEvent ();
		public bool interactable = true;

		internal override Component CloneFor (GameObject owner) {
			Button copy = (Button)base.CloneFor (owner);
			// Copies get an event with no listeners, whereas Unity's Instantiate keeps a button's
			// persistent listeners set in the editor.
			copy.onClick = new UnityEvent ();
			return copy;
		}
	}

	public class Image : Component {
		public Sprite sprite;
		public bool fillCenter = true;
	}

	public class Text : Component {
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class ScrollRect : Component {
		public bool inertia = true;
	}

	public class HorizontalLayoutGroup : Component {
		public float spacing;
	}
}

namespace UnityEngine {

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class Collider : Component {
		public bool enabled = true;
	}
}
