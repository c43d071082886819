// Replacement for the app's PHP backend under /giant/: insert.php, update.php, delete.php, clear.php,
// selecto.php, upload.php (with the news photos it serves back), enviarCorreo.php and GetAddress.php.
// Rows live in MariaDB, reached with the host, database, user and password that each request carries.
// No mail server: enviarCorreo.php appends each message to files/correo.txt. GetAddress.php answers
// from the small places.tsv beside this file. Listens where --urls says; files is the setting "files".
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MySqlConnector;

WebApplication app = WebApplication.CreateBuilder (args).Build ();
string files = Path.GetFullPath (app.Configuration ["files"] ?? "files");
string fotos = Path.Combine (files, "noticias", "fotos");
string[][] places = File.ReadAllLines (Path.Combine (AppContext.BaseDirectory, "places.tsv")).Select (l => l.Split ('\t')).ToArray ();

app.MapGet ("/giant/insert.php", (HttpRequest r) => Sql (r, c => {
	string[] fields = Numbered (r, "field");
	return "INSERT INTO " + Id (r, "table") + " (" + string.Join (", ", fields.Select (Quote)) + ") VALUES (" + string.Join (", ", Numbered (r, "val").Select (v => Value (c, v))) + ")";
}));
app.MapGet ("/giant/update.php", (HttpRequest r) => Sql (r, c => {
	string[] values = Numbered (r, "val");
	return "UPDATE " + Id (r, "table") + " SET " + string.Join (", ", Numbered (r, "field").Select ((f, i) => Quote (f) + " = " + Value (c, values [i]))) + Where (r, c, r.Query ["col2"] != "NULL");
}));
app.MapGet ("/giant/delete.php", (HttpRequest r) => Sql (r, c => "DELETE FROM " + Id (r, "table") + Where (r, c, r.Query ["col2"] != "NULL")));
app.MapGet ("/giant/clear.php", (HttpRequest r) => Sql (r, c => "DELETE FROM " + Id (r, "table")));
app.MapGet ("/giant/selecto.php", (HttpRequest r) => Sql (r, c => {
	string select = "SELECT " + string.Join (", ", Numbered (r, "val").Select (Quote)) + " FROM " + Id (r, "table");
	switch ((string)r.Query ["fun"]) {
	case "ROW":
		return select + Where (r, c, false);
	case "ROW2":
		return select + Where (r, c, true);
	default:
		return select;
	}
}));

app.MapPost ("/giant/upload.php", async (HttpRequest r) => {
	IFormCollection form = await r.ReadFormAsync ();
	Directory.CreateDirectory (fotos);
	foreach (IFormFile file in form.Files)
		using (FileStream saved = File.Create (Path.Combine (fotos, Path.GetFileName (file.FileName))))
			await file.CopyToAsync (saved);
	return "subidos: " + string.Join (", ", form.Files.Select (f => Path.GetFileName (f.FileName)));
});
app.MapGet ("/giant/noticias/fotos/{name}", (string name) => {
	string path = Path.Combine (fotos, Path.GetFileName (name));
	return File.Exists (path) ? Results.Bytes (File.ReadAllBytes (path), "application/octet-stream") : Results.NotFound ();
});
app.MapPost ("/giant/enviarCorreo.php", async (HttpRequest r) => {
	IFormCollection form = await r.ReadFormAsync ();
	Directory.CreateDirectory (files);
	File.AppendAllText (Path.Combine (files, "correo.txt"), "Para: " + form ["correo"] + "\nAsunto: " + form ["asunto"] + "\n" + form ["mensaje"] + "\n\n");
	return "enviado";
});
app.MapGet ("/giant/GetAddress.php", (double latitude, double longitude) =>
	places.OrderBy (p => Math.Pow (Number (p [0]) - latitude, 2) + Math.Pow (Number (p [1]) - longitude, 2)).First () [2]);

app.Run ();

// Runs the statement that build writes; a SELECT answers each row's values joined by '^', each row
// followed by '|'. A refused name answers 400, a database error 500, with the message.
static IResult Sql (HttpRequest r, Func<MySqlCommand, string> build) {
	try {
		MySqlConnectionStringBuilder settings = new MySqlConnectionStringBuilder {
			Server = r.Query ["host"], Database = r.Query ["database"], UserID = r.Query ["user"], Password = r.Query ["password"]
		};
		using (MySqlConnection db = new MySqlConnection (settings.ConnectionString)) {
			db.Open ();
			MySqlCommand command = db.CreateCommand ();
			command.CommandText = build (command);
			StringBuilder body = new StringBuilder ();
			using (MySqlDataReader reader = command.ExecuteReader ())
				while (reader.Read ()) {
					for (int i = 0; i < reader.FieldCount; i++)
						body.Append (i > 0 ? "^" : string.Empty).Append (Text (reader.GetValue (i)));
					body.Append ('|');
				}
			return Results.Text (body.ToString ());
		}
	} catch (ArgumentException e) {
		return Results.Text (e.Message, statusCode: 400);
	} catch (Exception e) {
		return Results.Text (e.Message, statusCode: 500);
	}
}

static string[] Numbered (HttpRequest r, string prefix) {
	return Enumerable.Range (1, int.MaxValue - 1).Select (i => (string)r.Query [prefix + i]).TakeWhile (v => v != null).ToArray ();
}

static string Quote (string name) {
	if (name == null || name.Contains ('`'))
		throw new ArgumentException ("nombre no permitido: " + name);
	return "`" + name + "`";
}

static string Id (HttpRequest r, string key) {
	return Quote (r.Query [key]);
}

// Adds value as a parameter ("NULL" stands for SQL NULL) and returns its placeholder.
static string Value (MySqlCommand c, string value) {
	string name = "@p" + c.Parameters.Count;
	c.Parameters.AddWithValue (name, value == "NULL" ? DBNull.Value : (object)value);
	return name;
}

static string Where (HttpRequest r, MySqlCommand c, bool twoKeys) {
	string where = " WHERE " + Id (r, "col") + " = " + Value (c, r.Query ["colVal"]);
	return twoKeys ? where + " AND " + Id (r, "col2") + " = " + Value (c, r.Query ["colVal2"]) : where;
}

static string Text (object value) {
	if (value is DateTime)
		return ((DateTime)value).ToString ("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	return value is DBNull ? string.Empty : Convert.ToString (value, CultureInfo.InvariantCulture);
}

static double Number (string text) {
	return double.Parse (text, CultureInfo.InvariantCulture);
}
