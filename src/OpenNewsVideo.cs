/*
 * Turns a button into a link to urlVideo, opened through the object named WebBrowser. Every frame
 * it enables the button with a Más info label, or disables it with a blank label when urlVideo is
 * null, empty or a single space.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenNewsVideo : MonoBehaviour {

	public string urlVideo = string.Empty;
	
	void Start () {

		Button btn = GetComponent<Button>();
		btn.onClick.AddListener(() => {
			OpenVideo();
		});
	}

	void Update () {
		if (urlVideo == null || urlVideo == string.Empty || urlVideo == " ") {
			GetComponent<Button>().interactable = false;
			GetComponent<Image>().fillCenter = false;
			if(GetComponentInChildren<Text>() != null)
				GetComponentInChildren<Text>().text = string.Empty;
			Debug.Log ("Desactivando boton de noticia");
		} else {
			GetComponent<Button>().interactable = true;
			GetComponent<Image>().fillCenter = true;
			if(GetComponentInChildren<Text>() != null)
				GetComponentInChildren<Text>().text = "Más info";
			Debug.Log ("Activando boton de noticia");

		}
	}

	public void OpenVideo () {
		// Needs a scene object named WebBrowser carrying OpenWebBrowser, otherwise the call
		// throws.
		GameObject.Find("WebBrowser").GetComponent<OpenWebBrowser>().OpenBrowser(urlVideo);

	}

}
