/*
 * Exercises XMLCreator in a fresh data folder from Play.Xml: XML records, local video files and
 * images, and uploads to the backend stub at Play.Backend, whose stored files are read back under
 * Play.Files. Records read back as values each followed by '|'.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LocalFilesTests {

	static readonly string Upload = Play.Backend + "/upload.php";

	[Fact]
	public void XmlRecordsAreWrittenReadListedAndDeleted () {
		XMLCreator xml = Play.Xml ();
		xml.createXML ("uno", new object[] { "a", 1 });
		// The record name has a space and the values include '&' and an empty string, so escaping
		// and empty values are both covered.
		xml.createXML ("mi dato", new object[] { "Juan & Ana", string.Empty }, new object[] { "nombre", "correo" });
		Assert.Equal ("a|1|", xml.GetData ("uno"));
		// Read by field name, an empty value comes back as "no", and the full read shows the same.
		Assert.Equal ("no", xml.GetData ("mi dato", "correo"));
		// Both readers closed their file: it opens unshared.
		new FileStream (xml.xmlPath + "/uno.xml", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose ();
		new FileStream (xml.xmlPath + "/mi dato.xml", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose ();
		Assert.Equal ("Juan & Ana|no|", xml.GetData ("mi dato"));
		// The listing has one more entry than there are files, an empty name that sorting puts
		// first.
		Assert.Equal (new[] { "", "mi dato", "uno" }, xml.checkIfXMLExists ().OrderBy (n => n));
		xml.deleteXML ("uno");
		// Unsorted, the empty name comes last, after the remaining record.
		Assert.Equal (new[] { "mi dato", "" }, xml.checkIfXMLExists ());
	}

	[Fact]
	public void FirstXmlFormNeverOverwritesAndAFolderWithoutXmlListsNull () {
		XMLCreator xml = Play.Xml ();
		// A folder with no XML gives null, not an empty array.
		Assert.Null (xml.checkIfXMLExists ());
		xml.createXML ("uno", new object[] { "a" });
		// A second create under the same name leaves the first record's values.
		xml.createXML ("uno", new object[] { "b" });
		Assert.Equal ("a|", xml.GetData ("uno"));
	}

	[Fact]
	public void LocalVideosAreListedAndDeleted () {
		XMLCreator xml = Play.Xml ();
		File.WriteAllText (xml.xmlPath + "/clip.mp4", "mp4");
		File.WriteAllText (xml.xmlPath + "/clip.mov", "mov");
		// The mp4 listing ends with an empty name and the mov listing does not.
		Assert.Equal (new[] { "clip", "" }, xml.checkIfMp4Exists (xml.xmlPath));
		Assert.Equal (new[] { "clip" }, xml.checkIfMovExists (xml.xmlPath));
		// The path has no extension, and both the mp4 and the mov with that stem go.
		xml.deleteVid (xml.xmlPath + "/clip");
		Assert.Null (xml.checkIfMp4Exists (xml.xmlPath));
		Assert.Null (xml.checkIfMovExists (xml.xmlPath));
	}

	[Fact]
	public void ImagesAreDownloadedSavedReadAndDeleted () {
		XMLCreator xml = Play.Xml ();
		// The upload puts remota.png on the backend first, so the download that follows has a file
		// to fetch and save as bajada.
		Play.Run (xml.UploadImageCo ("remota", new Texture2D (5, 4), Upload));
		Play.Run (xml.DownloadImage (Play.Backend + "/noticias/fotos/remota.png", "bajada", false));
		Assert.Equal (xml.xmlPath + "/bajada.png", xml.getImagePath ());
		// Clearing imagen first shows that the width check comes from the reload of the saved
		// file.
		xml.imagen = null;
		Play.Run (xml.DownloadImageDontWrite (xml.getImagePath (), true));
		Assert.Equal (5, xml.imagen.width);
		xml.saveImage (new Texture2D (7, 6), "guardada");
		Play.Run (xml.getImage ("guardada"));
		Assert.Equal (6, xml.imagen.height);
		xml.deleteImage ("guardada");
		Assert.False (File.Exists (xml.xmlPath + "/guardada.png"));
	}

	[Fact]
	public void ImageAndVideosAreUploaded () {
		XMLCreator xml = Play.Xml ();
		// The backend's file folder outlives each test, so a random name keeps runs from reading
		// each other's uploads.
		string name = Guid.NewGuid ().ToString ("N");
		File.WriteAllText (xml.xmlPath + "/clip.mp4", "mp4");
		File.WriteAllText (xml.xmlPath + "/clip.mov", "mov");
		Play.Run (xml.UploadImageCo (name, new Texture2D (2, 2), Upload));
		Play.Run (xml.UploadVidCo (xml.xmlPath + "/clip", Upload, name));
		Play.Run (xml.UploadVidIos (xml.xmlPath + "/clip", Upload, name));
		Assert.False (xml.connectionError);
		string fotos = Path.Combine (Play.Files, "noticias", "fotos", name);
		Assert.Equal (2, Play.Fetch ("file://" + fotos + ".png").texture.width);
		Assert.Equal ("mp4", File.ReadAllText (fotos + ".mp4"));
		Assert.Equal ("mov", File.ReadAllText (fotos + ".mov"));
	}

	[Fact]
	public void IosVideoUploadPostsNothingWithoutTheLocalFile () {
		XMLCreator xml = Play.Xml ();
		string name = Guid.NewGuid ().ToString ("N");
		// The file does not exist; no error is set and no .mov reaches the backend.
		Play.Run (xml.UploadVidIos (xml.xmlPath + "/falta", Upload, name));
		Assert.False (xml.connectionError);
		Assert.False (File.Exists (Path.Combine (Play.Files, "noticias", "fotos", name + ".mov")));
	}
}
