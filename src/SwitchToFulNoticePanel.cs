/*
 * When its button is clicked, copies the image, title, body and both URLs from the news entry two
 * levels up into UIManager's public fields, then opens panel 4, whose setup reads those fields.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SwitchToFulNoticePanel : MonoBehaviour {

	Transform[] ObjetosDeLaNoticia;

	// Use this for initialization
	void Start () {
		Button myButton = GetComponent<Button>();
		myButton.onClick.AddListener(()=> SwapScene(4));

		// The button must sit two levels below the entry root, and the children are listed once in
		// Start, so children added later are not seen.
		ObjetosDeLaNoticia = transform.parent.gameObject.transform.parent.GetComponentsInChildren<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	private void SwapScene(int Scene){
		foreach(Transform Item in ObjetosDeLaNoticia){

			if(Item.name.Equals("PanelImagen")){
				GameObject.Find("UIManager").GetComponent<UIManager>().SpriteNoticia = Item.GetComponent<Image>().sprite;
			}
			if(Item.name.Equals("Titulo")){
				GameObject.Find("UIManager").GetComponent<UIManager>().TituloNoticia = Item.GetComponent<Text>().text;
			}
			// Text is copied as displayed, with the newlines added around the body when the entry
			// was filled.
			if(Item.name.Equals("LongDesc")){
				GameObject.Find("UIManager").GetComponent<UIManager>().CuerpoNoticia = Item.GetComponent<Text>().text;
			}
			// The URLVideo element feeds URLNoticia, and the URLNoticia element feeds
			// URLNoticiaCompleta.
			if(Item.name.Equals("URLVideo")){
				GameObject.Find("UIManager").GetComponent<UIManager>().URLNoticia = Item.GetComponent<Text>().text;
			}
			if(Item.name.Equals("URLNoticia")){
				GameObject.Find("UIManager").GetComponent<UIManager>().URLNoticiaCompleta = Item.GetComponent<Text>().text;
			}
		}

		GameObject.Find("UIManager").GetComponent<UIManager>().ActivatePanel(Scene);	
	}
}
