using UnityEngine;

/// <summary>
/// The app's folders: the internal one, and the external one the shared screenshot is written to
/// (it may not exist yet).
/// </summary>
public class PathLocation {

	public static string getInternalDirectory () {
		return Application.persistentDataPath;
	}

	public static string getExternalDirectory () {
		return Application.persistentDataPath + "/Pictures";
	}
}
