// Stand-in for the Unity engine's player services: Debug, Screen, Time, Resources, Application, GUI,
// GUIStyle and the Android bridge (AndroidJavaClass, AndroidJavaObject), which records its calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public static class Screen {
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
	}

	public static class Time {
		public static float deltaTime {
			// Fixed at 1/30 in this stub; Unity gives the measured length of the last frame.
			get { return 1f / 30f; }
		}

		public static int frameCount { get; internal set; }
	}

	public static class Resources {
		public static void UnloadUnusedAssets () {
			GC.Collect ();
		}
	}

	public static class Application {

		public static string persistentDataPath { get; internal set; } = Path.GetFullPath ("PlayerData/persistent");
		public static string dataPath { get; internal set; } = Path.GetFullPath ("PlayerData/data");

		public static void OpenURL (string url) {
			// Only prints and records the URL, unlike Unity, which opens it in the device's
			// browser.
			Console.WriteLine ("OpenURL " + url);
			Host.OpenedURLs.Add (url);
		}

		/// <summary>At the end of this frame the scene is cleared and level index is built.</summary>
		public static void LoadLevel (int index) {
			Host.levelRequested = index;
		}
	}

	public class GUIStyle {
	}

	public static class GUI {

		internal static Vector2? tap;
		internal static List<(string, Rect)> drawing = new List<(string, Rect)> ();

		public static void Box (Rect position, string text) {
			drawing.Add (("Box", position));
		}

		public static void DrawTexture (Rect position, Texture image) {
			drawing.Add (("Texture " + image.width + "x" + image.height, position));
		}

		public static bool Button (Rect position, Texture image, GUIStyle style) {
			return Pressed (position);
		}

		public static bool Button (Rect position, string text, GUIStyle style) {
			return Pressed (position);
		}

		/// <summary>True when the pending tap lies in position; the tap is then used up.</summary>
		static bool Pressed (Rect position) {
			drawing.Add (("Button", position));
			if (tap == null || !position.Contains (tap.Value))
				return false;
			tap = null;
			return true;
		}
	}

	public class AndroidJavaObject {

		static readonly AndroidJavaObject currentActivity = new AndroidJavaObject ("android.app.Activity");
		public readonly string className;
		/// <summary>Every call made on this object, in order.</summary>
		public readonly List<string> calls = new List<string> ();

		public AndroidJavaObject (string className, params object[] args) {
			this.className = className;
		}

		public void Call (string methodName, params object[] args) {
			Record (methodName, args);
			if (this == currentActivity && methodName == "startActivity")
				Console.WriteLine ("startActivity " + args [0]);
		}

		public T Call<T> (string methodName, params object[] args) {
			Record (methodName, args);
			// Gives back this same object cast to T, unlike Unity, which returns what the Java
			// method returns.
			return (T)(object)this;
		}

		public T CallStatic<T> (string methodName, params object[] args) {
			AndroidJavaObject result = new AndroidJavaObject (className);
			result.Record (methodName, args);
			return (T)(object)result;
		}

		public T GetStatic<T> (string fieldName) {
			if (typeof (T) == typeof (string))
				return (T)(object)(className + "." + fieldName);
			return (T)(object)(fieldName == "currentActivity" ? currentActivity : new AndroidJavaObject (className + "." + fieldName));
		}

		void Record (string methodName, object[] args) {
			calls.Add (methodName + "(" + string.Join (", ", args) + ")");
		}

		public override string ToString () {
			return className + " " + string.Join (" ", calls);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className) {
		}
	}
}
