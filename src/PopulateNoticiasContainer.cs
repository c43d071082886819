/*
 * Builds one news entry from a prefab inside the news panel, fills its child elements by matching
 * their names, and increments the shared counter ScrollBarLoadMoreNews.ContNoticias once per
 * inserted entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class PopulateNoticiasContainer : MonoBehaviour {

	public GameObject PanelNoticias;
	public GameObject PrefabNoticias;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void InsertNoticeToPanel(Sprite ImagenNoticia, string Titulo, string ShortDesc, string FullDesc, string URLVideo) {

		GameObject tmpGO = Instantiate(PrefabNoticias, Vector3.zero, Quaternion.identity) as GameObject;
		Transform[] TmpGOElements = tmpGO.GetComponentsInChildren<Transform>();

		//Posteamos o cargamos en el contenedor general la noticia.
		tmpGO.transform.parent = PanelNoticias.transform;
		// Setting the parent through the parent property keeps the world scale, so the scale is
		// reset to 1 to make the entry match the panel.
		tmpGO.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);

		//Este delimitador se usa para meter ambas URLs en un mismo campo.
		string[] urlNuevo = FullDesc.Split ('@');
		bool URLNoticia = false;
		if (urlNuevo.Length == 2) {
			if (urlNuevo[1] != null && urlNuevo[1] != string.Empty && urlNuevo[1] != " ") {
				URLNoticia = true;
			}
		} else {
			URLNoticia = false;
		}
	
		foreach (Transform item in TmpGOElements){
			if(item.name.Equals("PanelImagen")){
				item.GetComponent<Image>().sprite = ImagenNoticia;
			}
			if(item.name.Equals("Titulo")){
				// Titles under 25 characters get a trailing newline, so "Oferta" (6 characters) is
				// shown as "Oferta\n".
				if(Titulo.Length < 25){
				item.GetComponent<Text>().text = Titulo + "\n";}
				else{
					item.GetComponent<Text>().text = Titulo;
				}
			}
			if(item.name.Equals("ShortDesc")){
				item.GetComponent<Text>().text = ShortDesc;
			}
			if(item.name.Equals("LongDesc")){
				item.GetComponent<Text>().text = "\n" + urlNuevo[0] + "\n\n\n";
			}
			if(item.name.Equals("URLVideo")){
				item.GetComponent<Text>().text = URLVideo;
			}
			if(item.name.Equals("URLNoticia")){
				// Without a valid second part, this text keeps whatever the prefab already had.
				if(URLNoticia){item.GetComponent<Text>().text = urlNuevo[1];}
			}
		}
		ScrollBarLoadMoreNews.ContNoticias++;
	}
}
