/*
 * Logs a URL and hands it to the system through Application.OpenURL.
 */
using UnityEngine;

public class OpenWebBrowser : MonoBehaviour {

	public void OpenBrowser (string URL) {
		Debug.Log ("Web Browser:" + URL);
		Application.OpenURL (URL);
	}
}
