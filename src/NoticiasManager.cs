/*
 * Downloads every news row once at start, then on request turns up to the first 20 rows into panel
 * entries, each with a downloaded image. Start launches the download and keeps its Coroutine so a
 * later load can wait on it. bIsLoading blocks overlapping loads, and bNoticeLoaded makes the
 * panel fill happen only once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
 
public class NoticiasManager : MonoBehaviour {

	DBConnection db;
	XMLCreator xml;
	string[] noticias; 
	bool bNoticeLoaded;
	bool bIsLoading;
	public int notIndex;
	public PopulateNoticiasContainer pop;
	Coroutine descarga;

	void Start () {
		db = new DBConnection ("http://www.newsbackend.example/giant");

		db.SetParameters ("localhost", "calsazo_giant", "DB_USER", "DB_PASSWORD");
		db.SetTable ("noticias", new string[8]{"idNoticia", "titulo", "texto", "shortText", "imagen", "link","fcRegistro","fcUpdate"});


		xml = new XMLCreator ("im", 0);
		
		descarga = StartCoroutine (DescargarNoticias ());
		bNoticeLoaded = false;
		bIsLoading = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void LoadMoreNews () {
		if (!bIsLoading)
			StartCoroutine (cargarSiguienteGrupo ());
	}
	
	IEnumerator DescargarNoticias () {
		yield return StartCoroutine (db.SelectAll ());
		
		if (db.conectionError == false && db.queryResult != string.Empty && db.queryResult != null) {
			
			// Drops the last character of the response before splitting rows on '|'; for example,
			// 'a^b|c^d|' becomes 'a^b|c^d' and splits into two rows.
			db.queryResult = db.queryResult.Substring (0, db.queryResult.Length - 1);
			noticias = db.queryResult.Split ('|');
		}
	}

	IEnumerator cargarSiguienteGrupo () {
		// notIndex counts requests only; which rows load does not depend on it.
		notIndex++;
		bIsLoading = true;
		// A load asked for before the rows are read waits for them.
		yield return descarga;
		if (db.conectionError == false && db.queryResult != string.Empty && db.queryResult != null) {
			
			if (bNoticeLoaded == false) {
				for (int i = 0; i < 20; i++) {
					if (noticias.Length > i)
						if (noticias[i] != string.Empty && noticias[i] != null) {
							
							// Columns follow the SetTable order, split on '^'. Index 0, the id, is
							// not used, and a row with fewer than eight parts throws.
							string title = noticias [i].Split ('^') [1];
							string text = noticias [i].Split ('^') [2];
							string shortText = noticias [i].Split ('^') [3];
							string imageUrl = noticias [i].Split ('^') [4];
							string link = noticias [i].Split ('^') [5];
							string fcRegistro = noticias [i].Split ('^') [6];
							string fcUpdate = noticias [i].Split ('^') [7];
							
							// Images load one after another. The file name is the third
							// '/'-separated part of the stored path, so the path needs at least
							// three parts.
							yield return StartCoroutine (xml.DownloadImageDontWrite ("http://www.newsbackend.example/giant/noticias/fotos/" + imageUrl.Split ('/') [2], false));
							// Builds a sprite over the whole texture with a centred pivot.
							Sprite imagenNot = Sprite.Create (xml.imagen, new Rect (0, 0, xml.imagen.width, xml.imagen.height), new Vector2 (0.5f, 0.5f));
							pop.InsertNoticeToPanel (imagenNot, title, shortText, text, link);
						}
				}
			}
		}	
		bNoticeLoaded = true;
		bIsLoading = false;
	}

	public void resetIndex () {
		notIndex = 0;
	}

}
