// The start: does the Unity player's part. Builds levels 0 and 1 (Levels), opens level 0, runs frames at
// 30 a second and reads one command a line from standard input; end of input quits.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public static class Program {

	public static void Main (string[] args) {
		// Defaults equal the Screen defaults; a flag in the last position has no value after it
		// and is ignored, and a value that is not an integer makes int.Parse throw before anything
		// is built.
		int width = 1080, height = 1920;
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args [i] == "-screen-width")
				width = int.Parse (args [i + 1]);
			if (args [i] == "-screen-height")
				height = int.Parse (args [i + 1]);
		}
		Host.SetScreen (width, height);
		Host.RegisterLevel (0, Levels.Level0);
		Host.RegisterLevel (1, Levels.Level1);
		// LoadLevel only records the request; the first Frame runs on an empty scene and builds
		// level 0 at its end, so Awake and Start of its scripts run on the next Frame, inside the
		// loop.
		Application.LoadLevel (0);
		Host.Frame ();

		BlockingCollection<string> commands = new BlockingCollection<string> ();
		// Console.ReadLine blocks, so input is read on its own thread while frames keep running;
		// as a background thread it does not hold the process open after the loop ends.
		new Thread (() => {
			string line;
			while ((line = Console.ReadLine ()) != null)
				commands.Add (line);
			commands.CompleteAdding ();
		}) { IsBackground = true }.Start ();

		Stopwatch clock = Stopwatch.StartNew ();
		double nextFrame = 0, waitUntil = 0;
		while (true) {
			Host.Frame ();
			// At most one command is taken per frame, and none until the time a wait asked for has
			// passed.
			if (clock.Elapsed.TotalSeconds >= waitUntil) {
				string command;
				if (commands.TryTake (out command))
					waitUntil = clock.Elapsed.TotalSeconds + Run (command);
				else if (commands.IsCompleted)
					break;
			}
			// Frame times are fixed from the start: frame k is due at k/30 s, so after a late
			// frame rest is negative, nothing sleeps and frames run back to back until the
			// schedule is met.
			nextFrame += 1.0 / 30;
			double rest = nextFrame - clock.Elapsed.TotalSeconds;
			if (rest > 0)
				Thread.Sleep (TimeSpan.FromSeconds (rest));
		}
	}

	/// <summary>Runs one command; returns how many seconds of frames to let run before the next.</summary>
	static double Run (string line) {
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (words.Length > 0 ? words [0] : string.Empty) {
			case "click":
				int n = words.Length > 2 ? int.Parse (words [2]) : 1;
				// N counts from 1 in depth-first scene order: "click Estado0 2" skips the first
				// active Estado0 and takes the second.
				GameObject found = Host.Objects ().Where (g => g.activeInHierarchy && g.name == words [1]).Skip (n - 1).FirstOrDefault ();
				Button button = found ? found.GetComponent<Button> () : null;
				if (button == null)
					Console.WriteLine ("no active button " + words [1] + " " + n);
				else if (!button.interactable)
					Console.WriteLine (words [1] + " is not interactable");
				else
					button.onClick.Invoke ();
				return 0;
			case "tap":
				Host.Tap (float.Parse (words [1]), float.Parse (words [2]));
				return 0;
			case "target":
				// An unknown name gives null from Find and so a NullReferenceException, which the
				// catch below prints.
				GameObject.Find (words [1]).GetComponent<TrackableBehaviour> ().SetStatus (Enum.Parse<TrackableBehaviour.Status> (words [2]));
				return 0;
			case "wait":
				return double.Parse (words [1]);
			case "show":
				Show ();
				return 0;
			}
		} catch (Exception e) {
			// A missing word (IndexOutOfRangeException) or a number that does not parse lands
			// here; the message is printed and no wait is set.
			Console.WriteLine (line + ": " + e.Message);
			return 0;
		}
		// Reached for an empty line and for any unknown first word.
		Console.WriteLine ("commands: click NAME [N], tap X Y, target NAME STATUS, wait SECONDS, show");
		return 0;
	}

	static void Show () {
		Console.WriteLine ("== screen");
		foreach (GameObject g in Host.Objects ().Where (g => g.activeInHierarchy)) {
			string line = g.name;
			// Two spaces of indent per ancestor show the depth in the tree.
			for (Transform t = g.transform.parent; t != null; t = t.parent)
				line = "  " + line;
			Text text = g.GetComponent<Text> ();
			if (text)
				line += " text \"" + text.text.Replace ("\n", "\\n") + "\" " + text.color;
			Image image = g.GetComponent<Image> ();
			if (image && image.sprite)
				line += " image " + image.sprite.rect.width + "x" + image.sprite.rect.height;
			Button button = g.GetComponent<Button> ();
			if (button)
				line += button.interactable ? " button" : " button (not interactable)";
			Vector2 position = ((RectTransform)g.transform).anchoredPosition;
			if (position.x != 0 || position.y != 0)
				line += " at " + position;
			HorizontalLayoutGroup layout = g.GetComponent<HorizontalLayoutGroup> ();
			if (layout)
				line += " spacing " + layout.spacing;
			Renderer renderer = g.GetComponent<Renderer> ();
			if (renderer)
				line += " renderer " + (renderer.enabled ? "on" : "off");
			Collider collider = g.GetComponent<Collider> ();
			if (collider)
				line += " collider " + (collider.enabled ? "on" : "off");
			VideoPlaybackBehaviour video = g.GetComponent<VideoPlaybackBehaviour> ();
			if (video)
				line += " video " + video.CurrentState;
			Console.WriteLine (line);
		}
		foreach ((string what, Rect rect) in Host.Drawn)
			Console.WriteLine ("GUI " + what + " " + rect);
		Console.WriteLine ("==");
	}
}
