/*
 * Shows one UI panel at a time by turning off every panel in Paneles and turning on the one at the
 * given index. Panel 4 is the full news view, filled from fields that SwitchToFulNoticePanel sets
 * before it calls ActivatePanel. Panel 5 resets a container's vertical position. Index 2 also
 * loads scene 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

	public GameObject[] Paneles;
	public Sprite SpriteNoticia;
	public string TituloNoticia, CuerpoNoticia, URLNoticia, URLNoticiaCompleta;
	public GameObject GOSpriteNoticia, GOTituloNoticia, GOCuerpoNoticia, GOContainerNoticia, GOVideoButton, GONewsButton, GOPanelDistribuidores;

	// Use this for initialization
	void Start () {
		// The first panel in Paneles is the starting screen.
		ActivatePanel(0);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void DeactivateAllPanels(){
		foreach (GameObject item in Paneles){
			item.SetActive(false);
		}
	}

	public void ActivatePanel(int PanelID){
		// Runs on every switch so assets no panel uses any more can be released.
		Resources.UnloadUnusedAssets();

		if(PanelID == 2)
			Application.LoadLevel(1);

		DeactivateAllPanels();
		// An index below 0 or at least Paneles.Length matches nothing, so every panel stays off.
		for (int i = 0; i < Paneles.Length; i++){
			if(i == PanelID){
				Paneles[i].SetActive(true);

				if(PanelID == 4){
					GameObject.Find("NoticiasManager").GetComponent<NoticiasManager>().LoadMoreNews();
					GOSpriteNoticia.GetComponent<Image>().sprite = SpriteNoticia;
					GOTituloNoticia.GetComponent<Text>().text = TituloNoticia;
					GOCuerpoNoticia.GetComponent<Text>().text = CuerpoNoticia;
					// Only y changes; the container returns to -600 each time the view opens, and
					// x stays as it is.
					GOContainerNoticia.GetComponent<RectTransform>().anchoredPosition = new Vector2(GOContainerNoticia.GetComponent<RectTransform>().anchoredPosition.x, -600);

					// A button is hidden only for a null or empty URL, so a URL of one space still
					// shows it.
					if(URLNoticia == null || URLNoticia == string.Empty)
						GOVideoButton.SetActive(false);
					else
					{
						GOVideoButton.SetActive(true);
						GOVideoButton.GetComponent<OpenNewsVideo>().urlVideo = URLNoticia;
					}
					
					if(URLNoticiaCompleta == null || URLNoticiaCompleta == string.Empty)
						GONewsButton.SetActive(false);
					else
					{
						GONewsButton.SetActive(true);
						GONewsButton.GetComponent<OpenNewsVideo>().urlVideo = URLNoticiaCompleta;
					}


					GameObject.Find("NoticiasManager").GetComponent<NoticiasManager>().LoadMoreNews();
				}

				if(PanelID == 5)
				{
					// Resets the container to y -600 each time panel 5 opens, keeping its x.
					GOPanelDistribuidores.GetComponent<RectTransform>().anchoredPosition = new Vector2(GOPanelDistribuidores.GetComponent<RectTransform>().anchoredPosition.x, -600);
				}

			}
		}
	}
}
