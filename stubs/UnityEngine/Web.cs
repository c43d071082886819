// Stand-in for the Unity engine's WWW and WWWForm: requests over HttpClient (which honours http_proxy),
// file:// URLs read from the local disk; a form is always sent as multipart/form-data.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {

	public class WWW {

		static readonly HttpClient client = new HttpClient ();
		readonly Task request;

		/// <summary>Null on success; the failure, or the HTTP status when it is 400 or more.</summary>
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte [0];

		public WWW (string url) : this (url, null) {
		}

		public WWW (string url, WWWForm form) {
			request = Task.Run (() => Fetch (url, form));
		}

		public bool isDone {
			get { return request.IsCompleted; }
		}

		public string text {
			get { return Encoding.UTF8.GetString (bytes); }
		}

		/// <summary>A new texture of the downloaded image, or null when it is not an image.</summary>
		public Texture2D texture {
			get { return Texture2D.Decode (bytes); }
		}

		async Task Fetch (string url, WWWForm form) {
			try {
				if (url.StartsWith ("file:")) {
					bytes = File.ReadAllBytes ("/" + url.Substring (5).TrimStart ('/'));
					return;
				}
				using (HttpResponseMessage response = form == null ? await client.GetAsync (url) : await client.PostAsync (url, form.content)) {
					bytes = await response.Content.ReadAsByteArrayAsync ();
					if ((int)response.StatusCode >= 400)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}

		/// <summary>Form encoding: space as '+'.</summary>
		public static string EscapeURL (string s) {
			return WebUtility.UrlEncode (s);
		}
	}

	public class WWWForm {

		internal readonly MultipartFormDataContent content = new MultipartFormDataContent ();

		public void AddField (string fieldName, string value) {
			content.Add (new StringContent (value), fieldName);
		}

		public void AddBinaryData (string fieldName, byte[] contents, string fileName, string mimeType) {
			ByteArrayContent part = new ByteArrayContent (contents);
			part.Headers.ContentType = MediaTypeHeaderValue.Parse (mimeType);
			content.Add (part, fieldName, fileName);
		}
	}
}
