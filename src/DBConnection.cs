/*
 * Wraps a set of server PHP scripts that run table queries. Most coroutines build a GET query
 * string from shared connection state, wait on a WWW request and report through public fields. The
 * constructor derives every script URL from hostname once. SetParameters and SetTable must run
 * before any table query, since each one reads host, database, credentials, table and fields. A
 * caller starts a coroutine, yields on it, then reads conectionError and, for selects and
 * GetAddress, queryResult. One instance holds one result at a time, so a later call overwrites
 * what an earlier one left.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class DBConnection {

	/// <summary>
	/// Changing hostname after construction does not move the endpoints, since SetURLs runs only
	/// from the constructor.
	/// </summary>
	public string hostname = string.Empty;
	/// <summary>
	/// Query URLs end with '?' so parameters append directly; the upload, mail and address URLs
	/// take a form body or add their own '?'.
	/// </summary>
	private string insertURL;
	private string updateURL;
	private string deleteURL;
	private string clearURL;
	private string selectURL;
	private string selectoURL;
	private string uploadURL;
	private string sendEmailURL;
	private string getAddressURL;
	private string host;
	private string database;
	/// <summary>
	/// With no credentials given, the literal text NULL is sent as user and password, the same
	/// placeholder the queries use for null values.
	/// </summary>
	private string user = "NULL";
	private string password = "NULL";
	/// <summary>
	/// Sent as the hash parameter with every table query.
	/// </summary>
	private string hash = "hashcode";
	private string table;
	/// <summary>
	/// Column names set by SetTable; insert, update and every select iterate it, so it must be
	/// non-null before those calls.
	/// </summary>
	public string[] fields;
	/// <summary>
	/// Raw response body of the last select or address lookup; selects reset it to empty at start
	/// and fill it only on success.
	/// </summary>
	public string queryResult = string.Empty;
	/// <summary>
	/// Set only by insert, select and address calls; update, delete, clear, upload and mail leave
	/// it as it was.
	/// </summary>
	public bool conectionError;

	public DBConnection(string hostname) {
		this.hostname = hostname;
		SetURLs ();
	}

	private void SetURLs () {
		insertURL = hostname + "/insert.php?";
		updateURL = hostname + "/update.php?";
		deleteURL = hostname + "/delete.php?";
		clearURL = hostname + "/clear.php?";
		// Both select fields resolve to the same script; the query kind is sent separately in the
		// fun parameter as ALL, ROW or ROW2.
		selectURL = hostname + "/selecto.php?";
		selectoURL = hostname + "/selecto.php?";
		uploadURL = hostname + "/upload.php";
		sendEmailURL = hostname + "/enviarCorreo.php";
		getAddressURL = hostname + "/GetAddress.php";
	}

	/// <summary>
	/// Makes a URL fit for logging by replacing the escaped password pair with ***. The match must
	/// use the same escaping as the query builders; for example, password abc turns
	/// &amp;password=abc into &amp;password=***. Null or empty input comes back unchanged.
	/// </summary>
	private string MaskPassword (string url) {
		if (string.IsNullOrEmpty (url) || string.IsNullOrEmpty (password))
			return url;
		return url.Replace ("&password=" + WWW.EscapeURL (password), "&password=***");
	}

	/// <summary>
	/// Resets credentials to the NULL placeholder so a previous user and password are not reused.
	/// </summary>
	public void SetParameters (string host, string database) {
		this.host = host;
		this.database = database;
		user = "NULL";
		password = "NULL";
	}

	public void SetParameters (string host, string database, string user, string password) {
		this.host = host;
		this.database = database;
		this.user = user;
		this.password = password;
	}

	/// <summary>
	/// Table name and column list are kept until the next call and shared by every later query on
	/// this instance.
	/// </summary>
	public void SetTable (string nombre, string[] fields) {
		table = nombre;
		this.fields = fields;
	}

	/// <summary>
	/// Sends one row. Values go as val1..valN in list order and column names as field1..fieldM, so
	/// list and fields are matched by position; null entries become the text NULL. For list {5,
	/// null} and fields {id, name} the query gains
	/// &amp;val1=5&amp;val2=NULL&amp;field1=id&amp;field2=name.
	/// </summary>
	public IEnumerator InsertQuery (object[] list) {
		// Cleared first so a failure from an earlier call is not read as this one's outcome.
		conectionError = false;

		string post_url = insertURL + "host=" + WWW.EscapeURL (host) + "&database=" + WWW.EscapeURL (database) + "&user=" + WWW.EscapeURL (user) + "&password=" + WWW.EscapeURL (password) + "&table=" + WWW.EscapeURL (table) + "&hash=" + WWW.EscapeURL (hash);

		int i = 1;

		foreach (object val in list) {
			if (val != null)
				post_url += "&val" + i + "=" + WWW.EscapeURL (val.ToString ());
			else
				post_url += "&val" + i + "=" + WWW.EscapeURL ("NULL");
			i++;
		}

		// Field numbering restarts at 1 so field k pairs with val k.
		i = 1;

		foreach (string val in fields) {
			if (val != null)
				post_url += "&field" + i + "=" + WWW.EscapeURL (val.ToString ());
			else
				post_url += "&field" + i + "=" + WWW.EscapeURL ("NULL");
			i++;
		}

		// Post the URL to the site and create a download object to get the result.
		Debug.Log (MaskPassword (post_url));
		WWW hs_get = new WWW (post_url);
		// Suspends until the request finishes; callers must yield on this coroutine before reading
		// conectionError.
		yield return hs_get;

		if (hs_get.error != null) {
			Debug.Log ("No se pudo descargar la trivia: " + MaskPassword (post_url));
			Debug.Log ("Error" + hs_get.error);
			conectionError = true;
		} else {
			Debug.Log ("exito");
			conectionError = false;
		}

	}

	/// <summary>
	/// Updates rows matching col = colVal, sending new values and column names numbered as in
	/// InsertQuery, with col2 and colVal2 filled with NULL. colVal must be non-null since ToString
	/// is called on it.
	/// </summary>
	public IEnumerator UpdateQuery (object[] list, string col, object colVal) {
		Debug.Log ("Database with users");
		string post_url = updateURL + "host=" + WWW.EscapeURL (host) + "&database=" + WWW.EscapeURL (database) + "&user=" + WWW.EscapeURL (user) + "&password=" + WWW.EscapeURL (password) + "&table=" + WWW.EscapeURL (table) + "&col=" + WWW.EscapeURL (col) + "&colVal=" + WWW.EscapeURL (colVal.ToString ()) + "&col2=" + WWW.EscapeURL ("NULL") + "&colVal2=" + WWW.EscapeURL ("NULL") + "&hash=" + WWW.EscapeURL (hash);

		int i = 1;

		foreach (object val in list) {
			if (val != null)
				post_url += "&val" + i + "=" + WWW.EscapeURL (val.ToString ());
			else
				post_url += "&val" + i + "=" + WWW.EscapeURL ("NULL");
			i++;
		}

		i = 1;

		foreach (string val in fields) {
			if (val != null)
				post_url += "&field" + i + "=" + WWW.EscapeURL (val.ToString ());
			else
				post_url += "&field" + i + "=" + WWW.EscapeURL ("NULL");
			i++;
		}

		// Post the URL to the site and create a download object to get the result.
		Debug.Log (MaskPassword (post_url));
		WWW hs_get = new WWW (post_url);
		yield return hs_get;

		if (hs_get.error != null) {
			Debug.Log ("No se pudo actualizar la fila: " + MaskPassword (post_url));
			Debug.Log ("Error" + hs_get.error);
		} else
			Debug.Log ("exito");
	}

	/// <summary>
	/// Same as the one-column update but with a second column condition; both colVal and colVal2
	/// must be non-null.
	/// </summary>
	public IEnumerator UpdateQuery (object[] list, string col, object colVal, string col2, object colVal2) {
		Debug.Log ("Database with users");
		string post_url = updateURL + "host=" + WWW.EscapeURL (host) + "&database=" + WWW.EscapeURL (database) + "&user=" + WWW.EscapeURL (user) + "&password=" + WWW.EscapeURL (password) + "&table=" + WWW.EscapeURL (table) + "&col=" + WWW.EscapeURL (col) + "&colVal=" + WWW.EscapeURL (colVal.ToString ()) + "&col2=" + WWW.EscapeURL (col2) + "&colVal2=" + WWW.EscapeURL (colVal2.ToString ()) + "&hash=" + WWW.EscapeURL (hash);

		int i = 1;

		foreach (object val in list) {
			if (val != null)
				post_url += "&val" + i + "=" + WWW.EscapeURL (val.ToString ());
			else
				post_url += "&val" + i + "=" + WWW.EscapeURL ("NULL");
			i++;
		}

		i = 1;

		foreach (string val in fields) {
			if (val != null)
				post_url += "&field" + i + "=" + WWW.EscapeURL (val.ToString ());
			else
				post_url += "&field" + i + "=" + WWW.EscapeURL ("NULL");
			i++;
		}

		// Post the URL to the site and create a download object to get the result.
		Debug.Log (MaskPassword (post_url));
		WWW hs_get = new WWW (post_url);
		yield return hs_get;

		if (hs_get.error != null) {
			Debug.Log ("No se pudo descargar la trivia: " + MaskPassword (post_url));
			Debug.Log ("Error" + hs_get.error);
		} else
			Debug.Log ("exito");
	}

	/// <summary>
	/// Deletes rows matching col = colVal; no values or fields are sent, so fields is not read
	/// here.
	/// </summary>
	public IEnumerator DeleteRowQuery (string col, object colVal) {
		Debug.Log ("Database with users");
		string post_url = deleteURL + "host=" + WWW.EscapeURL (host) + "&database=" + WWW.EscapeURL (database) + "&user=" + WWW.EscapeURL (user) + "&password=" + WWW.EscapeURL (password) + "&table=" + WWW.EscapeURL (table) + "&col=" + WWW.EscapeURL (col) + "&colVal=" + WWW.EscapeURL (colVal.ToString ()) + "&col2=" + WWW.EscapeURL ("NULL") + "&colVal2=" + WWW.EscapeURL ("NULL") + "&hash=" + WWW.EscapeURL (hash);

		// Post the URL to the site and create a download object to get the result.
		Debug.Log (MaskPassword (post_url));
		WWW hs_get = new WWW (post_url);
		yield return hs_get;

		if (hs_get.error != null) {
			Debug.Log ("No se pudo descargar la trivia: " + MaskPassword (post_url));
			Debug.Log ("Error" + hs_get.error);
		} else
			Debug.Log ("exito");
	}

	/// <summary>
	/// Two-condition form of the delete; colVal2 must be non-null as well.
	/// </summary>
	public IEnumerator DeleteRowQuery (string col, object colVal, string col2, object colVal2) {
		Debug.Log ("Database with users");
		string post_url = deleteURL + "host=" + WWW.EscapeURL (host) + "&database=" + WWW.EscapeURL (database) + "&user=" + WWW.EscapeURL (user) + "&password=" + WWW.EscapeURL (password) + "&table=" + WWW.EscapeURL (table) + "&col=" + WWW.EscapeURL (col) + "&colVal=" + WWW.EscapeURL (colVal.ToString ()) + "&col2=" + WWW.EscapeURL (col2) + "&colVal2=" + WWW.EscapeURL (colVal2.ToString ()) + "&hash=" + WWW.EscapeURL (hash);

		// Post the URL to the site and create a download object to get the result.
		Debug.Log (MaskPassword (post_url));
		WWW hs_get = new WWW (post_url);
		yield return hs_get;

		if (hs_get.error != null) {
			Debug.Log ("No se pudo descargar la trivia: " + MaskPassword (post_url));
			Debug.Log ("Error" + hs_get.error);
		} else
			Debug.Log ("exito");
	}

	/// <summary>
	/// Requests every row with fun=ALL. Column names are sent as val1..valN here, not as fieldN the
	/// way insert and update send them. The response text is stored raw in queryResult for the
	/// caller to parse.
	/// </summary>
	public IEnumerator SelectAll () {

		// Reset before the request so a caller never sees the previous result if this one fails.
		queryResult = string.Empty;
		conectionError = false;

		string post_url = selectURL + "host=" + WWW.EscapeURL (host) + "&database=" + WWW.EscapeURL (database) + "&user=" + WWW.EscapeURL (user) + "&password=" + WWW.EscapeURL (password) + "&table=" + WWW.EscapeURL (table) + "&col=" + WWW.EscapeURL (null) + "&colVal=" + WWW.EscapeURL (null) + "&col2=" + WWW.EscapeURL (null) + "&colVal2=" + WWW.EscapeURL (null) + "&fun=" + WWW.EscapeURL ("ALL") + "&hash=" + WWW.EscapeURL (hash);
		
		int i = 1;
		
		foreach (string val in fields) {
			if (val != null)
				post_url += "&val" + i + "=" + WWW.EscapeURL (val.ToString ());
			else
				post_url += "&val" + i + "=" + WWW.EscapeURL ("NULL");
			i++;
		}
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_get = new WWW (post_url);
		yield return hs_get;
		
		if (hs_get.error != null) {
			Debug.Log ("No se pudo descargar " + MaskPassword (post_url));
			Debug.Log ("Error" + hs_get.error);
			conectionError = true;
		} else {
			Debug.Log ("exito" + hs_get.text);
			queryResult = hs_get.text;
		}
		
	}

	/// <summary>
	/// Selects rows where col = colVal with fun=ROW; result and error handling match SelectAll.
	/// </summary>
	public IEnumerator SelectRow (string col, object colVal) {

		queryResult = string.Empty;
		conectionError = false;

		string post_url = selectURL + "host=" + WWW.EscapeURL (host) + "&database=" + WWW.EscapeURL (database) + "&user=" + WWW.EscapeURL (user) + "&password=" + WWW.EscapeURL (password) + "&table=" + WWW.EscapeURL (table) + "&col=" + WWW.EscapeURL (col) + "&colVal=" + WWW.EscapeURL (colVal.ToString ()) + "&col2=" + WWW.EscapeURL ("NULL") + "&colVal2=" + WWW.EscapeURL ("NULL") + "&fun=" + WWW.EscapeURL ("ROW") + "&hash=" + WWW.EscapeURL (hash);
		
		int i = 1;
		
		foreach (string val in fields) {
			if (val != null)
				post_url += "&val" + i + "=" + WWW.EscapeURL (val.ToString ());
			else
				post_url += "&val" + i + "=" + WWW.EscapeURL ("NULL");
			i++;
		}
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_get = new WWW (post_url);
		yield return hs_get;
		
		if (hs_get.error != null) {
			Debug.Log ("No se pudo descargar " + MaskPassword (post_url));
			Debug.Log ("Error" + hs_get.error);
			conectionError = true;
		} else {
			queryResult = hs_get.text;
			Debug.Log("query result; " + queryResult);
		}
	}

	/// <summary>
	/// Two-condition select sent with fun=ROW2 through selectoURL.
	/// </summary>
	public IEnumerator SelectRow (string col, object colVal, string col2, object colVal2) {

		queryResult = string.Empty;
		conectionError = false;

		Debug.Log ("Database with users");
		string post_url = selectoURL + "host=" + WWW.EscapeURL (host) + "&database=" + WWW.EscapeURL (database) + "&user=" + WWW.EscapeURL (user) + "&password=" + WWW.EscapeURL (password) + "&table=" + WWW.EscapeURL (table) + "&col=" + WWW.EscapeURL (col) + "&colVal=" + WWW.EscapeURL (colVal.ToString ()) + "&col2=" + WWW.EscapeURL (col2) + "&colVal2=" + WWW.EscapeURL (colVal2.ToString ()) + "&fun=" + WWW.EscapeURL ("ROW2") + "&hash=" + WWW.EscapeURL (hash);

		int i = 1;

		foreach (string val in fields) {
			if (val != null)
				post_url += "&val" + i + "=" + WWW.EscapeURL (val.ToString ());
			else
				post_url += "&val" + i + "=" + WWW.EscapeURL ("NULL");
			i++;
		}

		// Post the URL to the site and create a download object to get the result.
		Debug.Log (MaskPassword (post_url));
		WWW hs_get = new WWW (post_url);
		yield return hs_get;

		if (hs_get.error != null) {
			Debug.Log ("No se pudo descargar " + MaskPassword (post_url));
			Debug.Log ("Error" + hs_get.error);
			conectionError = true;
		} else {
			queryResult = hs_get.text;
		}
	}

	/// <summary>
	/// Sends only connection, table and hash parameters, with no row condition.
	/// </summary>
	public IEnumerator ClearTable () {
		Debug.Log ("Database with users");
		string post_url = clearURL + "host=" + WWW.EscapeURL (host) + "&database=" + WWW.EscapeURL (database) + "&user=" + WWW.EscapeURL (user) + "&password=" + WWW.EscapeURL (password) + "&table=" + WWW.EscapeURL (table) + "&hash=" + WWW.EscapeURL (hash);

		// Post the URL to the site and create a download object to get the result.
		Debug.Log (MaskPassword (post_url));
		WWW hs_get = new WWW (post_url);
		yield return hs_get;

		if (hs_get.error != null) {
			Debug.Log ("No se pudo descargar la trivia: " + MaskPassword (post_url));
			Debug.Log ("Error" + hs_get.error);
		} else
			Debug.Log ("exito");
	}

	public IEnumerator UploadFileCo(string localFileName) {
		WWW localFile = new WWW("file:///" + localFileName);
		yield return localFile;
		if (localFile.error == null)
			Debug.Log("Loaded file successfully");
		else {
			Debug.Log("Open file error: "+localFile.error);
			yield break; // stop the coroutine here
		}
		WWWForm postForm = new WWWForm();
		postForm.AddBinaryData("theFile", localFile.bytes, localFileName, "text/plain");
		WWW upload = new WWW(uploadURL, postForm);		
		yield return upload;
		if (upload.error == null)
			Debug.Log("upload done :" + upload.text);
		else
			Debug.Log("Error during upload: " + upload.error);
	}	

	/// <summary>
	/// Posts address, subject and body as form fields; the response is not inspected and no flag is
	/// set.
	/// </summary>
	public IEnumerator enviarCorreo (string correo, string asunto, string mensaje) {
		
		WWWForm form = new WWWForm ();
		form.AddField ("correo", correo);
		form.AddField ("asunto", asunto);
		form.AddField ("mensaje", mensaje);
		
		WWW w = new WWW (sendEmailURL, form);
		yield return w;

	}

	/// <summary>
	/// Looks up an address for a coordinate pair. Unlike the selects, queryResult takes w.text even
	/// when the request failed, so check conectionError first.
	/// </summary>
	public IEnumerator GetAddress (float lat, float lon) {
		
		queryResult = string.Empty;

		// InvariantCulture keeps a dot as the decimal separator whatever the device locale, so
		// 19.5 is sent as 19.5, not 19,5.
		Debug.Log ("[URL GETADDRESS] = " + getAddressURL + "?&latitude=" + lat.ToString (CultureInfo.InvariantCulture) + "&longitude=" + lon.ToString (CultureInfo.InvariantCulture));
		WWW w = new WWW (getAddressURL + "?&latitude=" + lat.ToString (CultureInfo.InvariantCulture) + "&longitude=" + lon.ToString (CultureInfo.InvariantCulture));
		yield return w;

		conectionError = w.error != null;
		queryResult = w.text;
		Debug.Log (queryResult);
	}

}
