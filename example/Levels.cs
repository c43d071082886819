/*
 * Level0 and Level1 build their objects top down: Child makes a named GameObject and hangs it
 * under a parent, so these calls fix the scene tree and the names that Find and the click command
 * look up. Script fields are filled right after AddComponent, so the scripts already hold their
 * references when a later Host.Frame runs their Awake and Start. Program registers both methods
 * with Host, which runs one after emptying the scene, so nothing built by one level outlives the
 * switch to the other.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// Builds in code what the app's two scenes hold, wired as the inspector would: level 0 (menu, news,
/// full news, distributors) and level 1 (AR targets, screenshot overlay, instructions).
/// </summary>
public static class Levels {

	/// <summary>
	/// Paired by index with Direcciones and with the three Estado buttons and Direccion texts of
	/// Level0, whose loops run to 3, so each array needs at least three entries.
	/// </summary>
	static readonly string[] Estados = { "Jalisco", "Nuevo Leon", "Yucatan" };
	static readonly string[] Direcciones = { "Av. Hidalgo 400, Guadalajara", "Av. Constitucion 1000, Monterrey", "Calle 60 300, Merida" };

	public static void Level0 () {
		GameObject manager = new GameObject ("UIManager");
		UIManager ui = manager.AddComponent<UIManager> ();
		manager.AddComponent<ResizeItems> ();

		GameObject menu = new GameObject ("Menu");
		menu.tag = "ContextualMenu";
		menu.AddComponent<HorizontalLayoutGroup> ();
		for (int i = 0; i < 6; i++) {
			// A fresh copy for each pass: a lambda capturing i itself would see its final value,
			// 6, so every button would call ActivatePanel (6).
			int panel = i;
			Child ("Boton" + i, menu).AddComponent<Button> ().onClick.AddListener (() => ui.ActivatePanel (panel));
		}

		NoticiasManager noticias = new GameObject ("NoticiasManager").AddComponent<NoticiasManager> ();
		new GameObject ("WebBrowser").AddComponent<OpenWebBrowser> ();

		GameObject prefabs = new GameObject ("Prefabs");
		// While Prefabs is inactive, Noticia and its children are not activeInHierarchy, so
		// Host.Frame sends them no messages and Find skips them.
		prefabs.SetActive (false);
		GameObject noticia = Child ("Noticia", prefabs);
		Child ("PanelImagen", noticia).AddComponent<Image> ();
		foreach (string name in new string[] { "Titulo", "ShortDesc", "LongDesc", "URLVideo", "URLNoticia" })
			Child (name, noticia).AddComponent<Text> ();
		GameObject leer = Child ("BotonLeer", Child ("Contenido", noticia));
		leer.AddComponent<Button> ();
		leer.AddComponent<SwitchToFulNoticePanel> ();

		// Panel0 to Panel5 stay roots; menu button i activates Paneles [i], so both counts must
		// stay 6.
		ui.Paneles = new GameObject [6];
		for (int i = 0; i < 6; i++)
			ui.Paneles [i] = new GameObject ("Panel" + i);

		PopulateNoticiasContainer pop = ui.Paneles [1].AddComponent<PopulateNoticiasContainer> ();
		pop.PanelNoticias = Child ("ListaNoticias", ui.Paneles [1]);
		pop.PrefabNoticias = noticia;
		noticias.pop = pop;
		ScrollBarLoadMoreNews more = ui.Paneles [1].AddComponent<ScrollBarLoadMoreNews> ();
		more.ScrollBar = Child ("ScrollBar", ui.Paneles [1]);
		more.LoadNewsButton = Child ("BotonMasNoticias", ui.Paneles [1]);
		more.MyNoticiasManager = noticias;

		ui.GOContainerNoticia = Child ("ContenedorNoticia", ui.Paneles [4]);
		ui.GOSpriteNoticia = Child ("ImagenNoticia", ui.GOContainerNoticia);
		ui.GOSpriteNoticia.AddComponent<Image> ();
		ui.GOTituloNoticia = Child ("TituloNoticia", ui.GOContainerNoticia);
		ui.GOTituloNoticia.AddComponent<Text> ();
		ui.GOCuerpoNoticia = Child ("CuerpoNoticia", ui.GOContainerNoticia);
		ui.GOCuerpoNoticia.AddComponent<Text> ();
		ui.GOVideoButton = LinkButton ("BotonVideo", ui.GOContainerNoticia);
		ui.GONewsButton = LinkButton ("BotonNoticiaCompleta", ui.GOContainerNoticia);

		ui.GOPanelDistribuidores = Child ("PanelDistribuidores", ui.Paneles [5]);
		DeactivateDirections directions = ui.GOPanelDistribuidores.AddComponent<DeactivateDirections> ();
		directions.myColor = new Color (1, 0.6f, 0);
		// The cast holds because every GameObject built here gets a RectTransform in its
		// constructor.
		directions.ScrollRectTransform = (RectTransform)ui.GOPanelDistribuidores.transform;
		directions.ScrollRect = Child ("ListaDistribuidores", ui.GOPanelDistribuidores).AddComponent<ScrollRect> ();
		directions.ButtonEstado = new GameObject [3];
		directions.direcciones = new GameObject [3];
		for (int i = 0; i < 3; i++) {
			int estado = i;
			directions.ButtonEstado [i] = Child ("Estado" + i, ui.GOPanelDistribuidores);
			directions.ButtonEstado [i].AddComponent<Button> ().onClick.AddListener (() => directions.DeactivateSelectedDirection (estado));
			directions.ButtonEstado [i].AddComponent<Text> ().text = Estados [i];
		}
		for (int i = 0; i < 3; i++) {
			directions.direcciones [i] = Child ("Direccion" + i, ui.GOPanelDistribuidores);
			directions.direcciones [i].AddComponent<Text> ().text = Direcciones [i];
		}
	}

	public static void Level1 () {
		for (int i = 0; i < 2; i++) {
			GameObject target = new GameObject ("ImageTarget" + i);
			// TrackableName repeats the object name, which the target command of Program looks up
			// with GameObject.Find.
			target.AddComponent<TrackableBehaviour> ().TrackableName = "ImageTarget" + i;
			target.AddComponent<TrackableEventHandler> ();
			GameObject video = Child ("Video" + i, target);
			VideoPlaybackBehaviour playback = video.AddComponent<VideoPlaybackBehaviour> ();
			playback.AutoPlay = true;
			playback.ClipLength = 30;
			video.AddComponent<Renderer> ();
			video.AddComponent<Collider> ();
		}

		screenshot_calsazo screenshot = new GameObject ("Screenshot").AddComponent<screenshot_calsazo> ();
		// The art is missing here: blank placeholders.
		screenshot.TextureButtonShare = screenshot.TextureButtonClose = screenshot.TextureHeader = screenshot.TextureFooter = new Texture2D (1, 1);
		screenshot.mySSImage = new Texture2D (1, 1);

		GameObject show = new GameObject ("ButtonShowInstruccions");
		GameObject instrucciones = new GameObject ("Instrucciones");
		// Each button hides its own side and shows the other; the lambdas capture show and
		// instrucciones, so they keep working after Level1 returns.
		show.AddComponent<Button> ().onClick.AddListener (() => {
			instrucciones.SetActive (true);
			show.SetActive (false);
		});
		Child ("BotonCerrarInstrucciones", instrucciones).AddComponent<Button> ().onClick.AddListener (() => {
			instrucciones.SetActive (false);
			show.SetActive (true);
		});
	}

	/// <summary>
	/// Setting the parent moves the new object out of Host.roots, where its constructor put it,
	/// into the parent's children, so Host.Objects lists it under the parent.
	/// </summary>
	static GameObject Child (string name, GameObject parent) {
		GameObject child = new GameObject (name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// The video and full-news buttons share this shape: Button, Image, OpenNewsVideo, and a child
	/// named Text holding a Text component.
	/// </summary>
	static GameObject LinkButton (string name, GameObject parent) {
		GameObject button = Child (name, parent);
		button.AddComponent<Button> ();
		button.AddComponent<Image> ();
		button.AddComponent<OpenNewsVideo> ();
		Child ("Text", button).AddComponent<Text> ();
		return button;
	}
}
