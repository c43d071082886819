/*
 * Checks the news list fed from the backend's noticias table. Seed clears the table, uploads one
 * 40x30 photo and inserts rows whose title, body and link come from each array. OpenFeed then
 * opens the menu, shows the news panel and waits until the list holds the expected number of
 * items, and the tests read an item's parts or the detail panel opened from it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NewsTests {

	/// <summary>Only these rows in noticias, each with a 40x30 photo.</summary>
	static void Seed (params string[][] rows) {
		DBConnection db = Play.Noticias ();
		Play.Run (db.ClearTable ());
		string photo = Path.Combine (Play.NewFolder (), "foto.png");
		// Every row points to this one photo, so any sprite read later should be 40x30.
		File.WriteAllBytes (photo, new Texture2D (40, 30).EncodeToPNG ());
		Play.Run (db.UploadFileCo (photo));
		// Columns follow Play.Noticias: a null id, then title, body, short text, photo path, link,
		// date and a null update.
		foreach (string[] row in rows)
			Play.Run (db.InsertQuery (new object[] { null, row [0], row [1], "corto " + row [0], "noticias/fotos/foto.png", row [2], "2026-01-01 10:00:00", null }));
	}

	/// <summary>Opens the news list right at start, before the rows are read; returns the list.</summary>
	static Transform OpenFeed (int items) {
		Play.Open (0);
		Play.Click ("Boton1");
		Transform lista = GameObject.Find ("ListaNoticias").transform;
		// Until fails after 20 seconds, so a count the feed never reaches is a failure, not a
		// hang.
		Play.Until (() => lista.childCount == items);
		Play.Frames (1);
		return lista;
	}

	static T Part<T> (Transform item, string name) {
		return item.GetComponentsInChildren<Transform> ().First (t => t.name == name).GetComponent<T> ();
	}

	[Fact]
	public void FeedListsUpToTwentyRowsWithTheirPhotos () {
		// Of 21 rows only 20 are listed, and 30 more frames still add no 21st.
		Seed (Enumerable.Range (1, 21).Select (i => new[] { "Nota " + i, "Cuerpo", "" }).ToArray ());
		Transform lista = OpenFeed (20);
		Transform first = lista.GetChild (0);
		// A short title comes back with a line break appended.
		Assert.Equal ("Nota 1\n", Part<Text> (first, "Titulo").text);
		Assert.Equal ("corto Nota 1", Part<Text> (first, "ShortDesc").text);
		// Width 40 shows that the row's photo was downloaded into the sprite.
		Assert.Equal (40, Part<Image> (first, "PanelImagen").sprite.rect.width);
		Play.Frames (30);
		Assert.Equal (20, lista.childCount);
	}

	[Fact]
	public void ReadShowsTheItemWithButtonsOnlyForItsLinks () {
		Seed (new[] { "Con enlaces", "Cuerpo uno@http://articulo.example/1", "http://video.example/1" }, new[] { "Sin enlaces", "Cuerpo dos", "" });
		OpenFeed (2);
		// Items follow insertion order, so the second BotonLeer opens the second row.
		Play.Click ("BotonLeer", 2);
		Assert.NotNull (GameObject.Find ("Panel4"));
		Assert.Equal ("Sin enlaces\n", Play.Get<Text> ("TituloNoticia").text);
		// The body is shown with one line break before it and three after it.
		Assert.Equal ("\nCuerpo dos\n\n\n", Play.Get<Text> ("CuerpoNoticia").text);
		Assert.Equal (30, Play.Get<Image> ("ImagenNoticia").sprite.rect.height);
		// A row with an empty link and no '@' in its body shows neither link button.
		Assert.Null (GameObject.Find ("BotonVideo"));
		Assert.Null (GameObject.Find ("BotonNoticiaCompleta"));
		Play.Click ("Boton1");
		Play.Click ("BotonLeer", 1);
		// Everything after '@' in the body becomes the article link, and only the text before it
		// is shown.
		Assert.Equal ("\nCuerpo uno\n\n\n", Play.Get<Text> ("CuerpoNoticia").text);
		Assert.NotNull (GameObject.Find ("BotonVideo"));
		Assert.NotNull (GameObject.Find ("BotonNoticiaCompleta"));
	}

	[Fact]
	public void LinkButtonsOpenTheirUrlAndABlankLinkIsNotInteractable () {
		// The second row's link is a single space, not empty.
		Seed (new[] { "Uno", "Cuerpo@http://articulo.example/1", "http://video.example/1" }, new[] { "Dos", "Cuerpo", " " });
		OpenFeed (2);
		Play.Click ("BotonLeer", 1);
		Play.Click ("BotonVideo");
		Play.Click ("BotonNoticiaCompleta");
		Assert.Equal (new[] { "http://video.example/1", "http://articulo.example/1" }, Host.OpenedURLs.TakeLast (2));
		Play.Click ("Boton1");
		Play.Click ("BotonLeer", 2);
		// A blank link keeps the video button visible but not interactable, with an empty label.
		Assert.False (Play.Get<Button> ("BotonVideo").interactable);
		Assert.Equal (string.Empty, Play.Get<OpenNewsVideo> ("BotonVideo").GetComponentInChildren<Text> ().text);
	}

	[Fact]
	public void ShortTitlesGetALineBreakAndABodyWithoutAtHasNoArticleLink () {
		Play.Open (0);
		PopulateNoticiasContainer pop = Play.Get<UIManager> ("UIManager").Paneles [1].GetComponent<PopulateNoticiasContainer> ();
		// Items go straight into the panel's container with a null image, with no backend
		// involved.
		pop.InsertNoticeToPanel (null, "Veinticuatro caracteres!", "corto", "Cuerpo@http://articulo.example/2", "video");
		pop.InsertNoticeToPanel (null, "Veinticinco caracteres!!!", "corto", "Cuerpo sin enlace", "video");
		Play.Click ("Boton1");
		Transform lista = GameObject.Find ("ListaNoticias").transform;
		// A 24-character title gets the line break, but the 25-character one does not.
		Assert.Equal ("Veinticuatro caracteres!\n", Part<Text> (lista.GetChild (0), "Titulo").text);
		Assert.Equal ("http://articulo.example/2", Part<Text> (lista.GetChild (0), "URLNoticia").text);
		Assert.Equal ("Veinticinco caracteres!!!", Part<Text> (lista.GetChild (1), "Titulo").text);
		// A body with no '@' leaves the article link empty.
		Assert.Equal (string.Empty, Part<Text> (lista.GetChild (1), "URLNoticia").text);
	}
}
