/*
 * Runs DBConnection against the backend stub: insert, select, update and delete on noticias, the
 * error flag, a file upload, a mail and an address lookup. Query results land in queryResult, with
 * fields joined by '^' and each row ended by '|'.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class RemoteTests {

	[Fact]
	public void RowsAreInsertedSelectedUpdatedAndDeleted () {
		DBConnection db = Play.Noticias ();
		Play.Run (db.ClearTable ());
		// Values follow the column order of Play.Noticias; a null date reads back as an empty
		// field.
		Play.Run (db.InsertQuery (new object[] { null, "Uno", "texto", "corto", "noticias/fotos/a.png", "a", "2026-02-03 04:05:06", null }));
		Play.Run (db.InsertQuery (new object[] { null, "Dos", "texto", "corto", "noticias/fotos/b.png", "b", null, null }));
		Assert.False (db.conectionError);
		// From here, selects return only these three columns.
		db.SetTable ("noticias", new string[] { "titulo", "link", "fcRegistro" });
		Play.Run (db.SelectAll ());
		Assert.Equal ("Uno^a^2026-02-03 04:05:06|Dos^b^|", db.queryResult);
		Play.Run (db.SelectRow ("titulo", "Dos"));
		Assert.Equal ("Dos^b^|", db.queryResult);
		// The two column-value pairs must both match, and no row has title Dos with link a, so the
		// result is empty.
		Play.Run (db.SelectRow ("titulo", "Dos", "link", "a"));
		Assert.Equal (string.Empty, db.queryResult);

		db.SetTable ("noticias", new string[] { "titulo", "link" });
		Play.Run (db.UpdateQuery (new object[] { "Uno bis", "c" }, "titulo", "Uno"));
		// A null value clears the link, so that row reads back as "Dos bis^".
		Play.Run (db.UpdateQuery (new object[] { "Dos bis", null }, "titulo", "Dos", "link", "b"));
		Play.Run (db.SelectAll ());
		Assert.Equal ("Uno bis^c|Dos bis^|", db.queryResult);

		Play.Run (db.DeleteRowQuery ("titulo", "Uno bis"));
		// Dos bis has an empty link, not c, so this delete removes nothing.
		Play.Run (db.DeleteRowQuery ("titulo", "Dos bis", "link", "c"));
		Play.Run (db.SelectAll ());
		Assert.Equal ("Dos bis^|", db.queryResult);
		Play.Run (db.ClearTable ());
		Play.Run (db.SelectAll ());
		Assert.Equal (string.Empty, db.queryResult);
	}

	[Fact]
	public void InsertSetsConectionErrorWhenTheBackendAnswersAnError () {
		DBConnection db = Play.Noticias ();
		// An unknown table makes the backend answer with an error.
		db.SetTable ("no_existe", new string[] { "titulo" });
		Play.Run (db.InsertQuery (new object[] { "Uno" }));
		Assert.True (db.conectionError);
	}

	[Fact]
	public void UploadedFileIsServedBack () {
		string file = Path.Combine (Play.NewFolder (), "subida.png");
		byte[] png = new Texture2D (3, 2).EncodeToPNG ();
		File.WriteAllBytes (file, png);
		Play.Run (Play.Noticias ().UploadFileCo (file));
		Assert.Equal (png, Play.Fetch (Play.Backend + "/noticias/fotos/subida.png").bytes);
	}

	[Fact]
	public void MessageIsSent () {
		string asunto = "Asunto " + Guid.NewGuid ();
		Play.Run (Play.Noticias ().enviarCorreo ("cliente@correo.example", asunto, "Hola"));
		// The stub appends every mail to correo.txt, so a unique subject singles out this one.
		Assert.Contains ("Para: cliente@correo.example\nAsunto: " + asunto + "\nHola\n", File.ReadAllText (Path.Combine (Play.Files, "correo.txt")));
	}

	[Fact]
	public void AddressOfTheNearestPlace () {
		DBConnection db = Play.Noticias ();
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The lookup runs under a culture that writes decimals with a comma; the old culture is
		// restored before the assert.
		CultureInfo.CurrentCulture = new CultureInfo ("es-ES");
		Play.Run (db.GetAddress (25.7f, -100.3f));
		CultureInfo.CurrentCulture = culture;
		Assert.Equal ("Av. Constitucion 1000, Centro, Monterrey, Nuevo Leon", db.queryResult);
	}
}
