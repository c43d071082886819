using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Runs the example's levels on the engine stand-in as the start does, one test at a time, each on a
/// data folder of its own.
/// </summary>
static class Play {

	public const string Backend = "http://www.newsbackend.example/giant";
	public static readonly string Files = Path.Combine (Root (), "stubs", "Backend", "files");

	static Play () {
		Host.RegisterLevel (0, Levels.Level0);
		Host.RegisterLevel (1, Levels.Level1);
	}

	/// <summary>A new data folder, then level opened and started.</summary>
	public static void Open (int level, int screenHeight = 1920) {
		NewFolder ();
		Host.SetScreen (1080, screenHeight);
		Application.LoadLevel (level);
		Frames (2);
	}

	public static string NewFolder () {
		string folder = Directory.CreateTempSubdirectory ("giant").FullName;
		Host.SetFolders (folder + "/persistent", folder + "/data");
		return folder;
	}

	public static void Frames (int count) {
		for (int i = 0; i < count; i++)
			Host.Frame ();
	}

	public static void Until (Func<bool> done) {
		Stopwatch clock = Stopwatch.StartNew ();
		while (!done ()) {
			Assert.True (clock.Elapsed.TotalSeconds < 20, "timed out");
			Host.Frame ();
		}
	}

	/// <summary>The Nth active object named name: its button is clicked, then a frame runs.</summary>
	public static void Click (string name, int n = 1) {
		Host.Objects ().Where (g => g.activeInHierarchy && g.name == name).ElementAt (n - 1).GetComponent<Button> ().onClick.Invoke ();
		Frames (1);
	}

	public static T Get<T> (string name) {
		return GameObject.Find (name).GetComponent<T> ();
	}

	/// <summary>Runs a coroutine from a behaviour of the scene, as the scripts do, until it ends.</summary>
	public static void Run (IEnumerator routine) {
		bool done = false;
		MonoBehaviour runner = new GameObject ("runner").AddComponent<MonoBehaviour> ();
		runner.StartCoroutine (Then (runner, routine, () => done = true));
		Until (() => done);
	}

	static IEnumerator Then (MonoBehaviour runner, IEnumerator routine, Action done) {
		yield return runner.StartCoroutine (routine);
		done ();
	}

	public static WWW Fetch (string url) {
		WWW request = new WWW (url);
		Until (() => request.isDone);
		return request;
	}

	/// <summary>The news table as NoticiasManager reaches it.</summary>
	public static DBConnection Noticias () {
		DBConnection db = new DBConnection (Backend);
		db.SetParameters ("localhost", "calsazo_giant", "DB_USER", "DB_PASSWORD");
		db.SetTable ("noticias", new string[8] { "idNoticia", "titulo", "texto", "shortText", "imagen", "link", "fcRegistro", "fcUpdate" });
		return db;
	}

	public static XMLCreator Xml () {
		NewFolder ();
		return new XMLCreator ("registros", 0);
	}

	static string Root () {
		string folder = AppContext.BaseDirectory;
		while (!File.Exists (Path.Combine (folder, "Project.sln")))
			folder = Path.GetDirectoryName (folder);
		return folder;
	}
}
