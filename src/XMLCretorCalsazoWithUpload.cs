using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Security;

using System;
using Random = System.Random;

public class XMLCreator {
		
		/// <summary>
		/// Starts as the relative folder passed in; CreateDirectory replaces it with the absolute
		/// path that every file method uses.
		/// </summary>
		public string xmlPath;
		/// <summary>
		/// 0 prefixes Application.persistentDataPath and 1 prefixes Application.dataPath; any other
		/// value leaves the path as given.
		/// </summary>
		public int tipoDePath; //0 persistant
		/// <summary>
		/// Holds the last texture loaded by DownloadImage, DownloadImageDontWrite or getImage, and
		/// keeps its old value when a load fails or is skipped.
		/// </summary>
		public Texture2D imagen;
		/// <summary>
		/// Reset to false when an upload starts and set to true only when the POST itself returns
		/// an error.
		/// </summary>
		public bool connectionError;
		/// <summary>
		/// Last name given to DownloadImage; getImagePath builds its result from it.
		/// </summary>
		string nombre=string.Empty;


		//Construcotr 
		public XMLCreator (string DirectoryPath,int tipoDePath) {

			this.xmlPath=DirectoryPath;
			this.tipoDePath=tipoDePath;
			CreateDirectory();
		}
		void CreateDirectory(){
			switch(tipoDePath){
				case 0:
			xmlPath=Application.persistentDataPath +"/"+ xmlPath;
			break;
				case 1:
			xmlPath= Application.dataPath+"/" + xmlPath;
			break;
			}
			
			// Skipping the create when the folder exists lets the same folder be reopened by many
			// instances.
			if (!Directory.Exists (xmlPath)) {
				Directory.CreateDirectory (xmlPath);
				Debug.Log("directory created: " + xmlPath);
			}
		}
		/// <summary>
		/// Joins the value of every text node in document order, each followed by '|': for
		/// &lt;r&gt;&lt;a&gt;1&lt;/a&gt;&lt;b&gt;x&lt;/b&gt;&lt;/r&gt; the result is "1|x|".
		/// </summary>
		public string GetData(string nombre){
			string datos=string.Empty;
			StreamReader fr = new StreamReader (xmlPath +"/"+ nombre+".xml");
			XmlTextReader reader = null;
			reader = new XmlTextReader (fr);
			// With no resolver, external DTDs and entities are not fetched while reading.
			reader.XmlResolver = null;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.Text) {
					datos+= reader.Value+"|";
				}
			}
			reader.Close();
			Debug.Log("Datos= "+ datos);
			return datos;
		}
		/// <summary>
		/// Once an element named val is seen the flag stays set, so the first text node after it is
		/// returned even if it belongs to a later element; null comes back when none follows.
		/// </summary>
		public string GetData(string nombre,string val){
			
			StreamReader fr = new StreamReader (xmlPath +"/"+ nombre+".xml");
			XmlTextReader reader = null;
			reader = new XmlTextReader (fr);
			reader.XmlResolver = null;
			bool getDato=false;
			while (reader.Read()) {
				if(reader.NodeType==XmlNodeType.Element){
					if(reader.Name==val){
						getDato=true;
					}
				}
				if(reader.NodeType==XmlNodeType.Text && getDato){
					string dato=reader.Value;
					reader.Close();
					return dato;
				}
				
			}
			reader.Close();
			return null;
		}
		
		
		/// <summary>
		/// Writes only when the file is missing, so an existing record is never overwritten by this
		/// overload.
		/// </summary>
		public void createXML(string nomb,object[] go){
			
			if(!File.Exists(xmlPath +"/"+ nomb+".xml"))
			{
			// The array is wrapped in Cereal so XmlSerializer has a root type to serialize.
			Cereal data = new Cereal();
			data.vals = go;
			XmlSerializer serializer = new XmlSerializer(typeof(Cereal));
			TextWriter textWriter = new StreamWriter (xmlPath + "/" + nomb + ".xml");
			serializer.Serialize(textWriter,data);
			textWriter.Close();
			}
		}
		/// <summary>
		/// Hand-writes a flat XML record: the root element is nomb with spaces removed, while the
		/// file name keeps the spaces. go must have at least as many entries as fields.
		/// </summary>
		public void createXML(string nomb, object[] go, object[] fields){
			string namecomplete = nomb.Replace(" ", string.Empty);
			StreamWriter writer = new StreamWriter (xmlPath +"/"+ nomb+".xml");
			writer.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>");
			writer.WriteLine("<"+namecomplete+">");
			for(int i=0 ;i<fields.Length;i++){
				// Each value is escaped before writing; a null or empty value is stored as the
				// text "no" so the element is never empty.
				if(go[i]!=string.Empty && go[i]!=null){
					writer.WriteLine("<"+fields[i].ToString()+">"+SecurityElement.Escape(go[i].ToString())+"</"+fields[i].ToString()+">");
				}
				else{
					writer.WriteLine("<"+fields[i].ToString()+">no</"+fields[i].ToString()+">");
				}
            }
			writer.WriteLine("</"+namecomplete+">");
			writer.Close();
			Debug.Log(xmlPath + nomb + ".xml");
			
		}
		
		/// <summary>
		/// Returns the bare names of the .xml files. For a.xml and b.xml the joined string is
		/// "a|b|", which splits into "a", "b" and a final empty entry; with no files the result is
		/// null.
		/// </summary>
		public string[] checkIfXMLExists()
		{
			DirectoryInfo dir = new DirectoryInfo(xmlPath);
			FileInfo[] info = dir.GetFiles("*.xml");
			string xmlFound=string.Empty;
			foreach(FileInfo f in info)
			{
				string vidName=f.Name;
				// Drops the four characters of the ".xml" extension.
				vidName=  vidName.Substring(0,f.Name.Length-4);
				xmlFound+=vidName+"|";
			}
			if (xmlFound != string.Empty) {
				string[] xmls= xmlFound.Split('|');
				Debug.Log(xmls);
				return xmls;
			} else {
				return null;
			}

		}

	    /// <summary>
	    /// A null or empty folder returns null before any directory is opened.
	    /// </summary>
	    public string[] checkIfMp4Exists(string vidPath)
		{
			if (vidPath != null && vidPath != string.Empty) {
				DirectoryInfo dir = new DirectoryInfo(vidPath);
				FileInfo[] info = dir.GetFiles("*.mp4");
				string xmlFound = string.Empty;
				foreach (FileInfo f in info) {
					string vidName = f.Name;
					vidName = vidName.Substring(0, f.Name.Length - 4);
					xmlFound += vidName + "|";
				}
				if (xmlFound != string.Empty) {
					string[] xmls = xmlFound.Split('|');
					Debug.Log(xmls);
					return xmls;
				} else {
					return null;
				}
			} else {
				return null;
			}

		}

	public string[] checkIfMovExists(string vidPath)
		{

				DirectoryInfo dir = new DirectoryInfo(vidPath);
				FileInfo[] info = dir.GetFiles("*.mov");
				string xmlFound = string.Empty;
				foreach (FileInfo f in info) {
					string vidName = f.Name;
					vidName = vidName.Substring(0, f.Name.Length - 4);
					xmlFound += vidName + "|";
				}
				if (xmlFound != string.Empty) {
					// The trailing '|' is cut before splitting, so "a|b|" gives just "a" and "b".
					string[] xmls = xmlFound.Substring(0,xmlFound.Length-1).Split('|');
					Debug.Log("VIDEOS .mov encontrados = "+xmlFound);
					return xmls;
				} else {
					return null;
				}
			

		}
		
		public void deleteXML(string nombre)
		{
			Debug.Log("deleting: " + xmlPath + "/" + nombre + ".xml");
			if(File.Exists(xmlPath +"/"+ nombre+".xml"))
			{
				File.Delete(xmlPath+"/" + nombre +".xml");
			}
		}
		public void deleteImage(string nombre)
		{
			if(File.Exists(xmlPath +"/"+ nombre+".png"))
			{
				File.Delete(xmlPath+"/" + nombre +".png");
			}
		}

		/// <summary>
		/// vidPath carries no extension; both the .mp4 and the .mov copy are removed when present.
		/// </summary>
		public void deleteVid(string vidPath)
		{
			if (File.Exists (vidPath + ".mp4")) {
				File.Delete (vidPath + ".mp4");
				Debug.Log ("VIDEO ELIMINADOOOO "+vidPath+".mp4");
			}
			if(File.Exists(vidPath+".mov")){
				File.Delete (vidPath + ".mov");
				Debug.Log ("VIDEO ELIMINADOOOO "+vidPath+".mov");
				}
		}
		
		
		/// <summary>
		/// Must run as a coroutine. On success, imagen is set and the texture is also written as
		/// nombre.png in the folder.
		/// </summary>
		public IEnumerator DownloadImage(string url,string nombre,bool esLocal){

				if(esLocal){
					url = "file://" + url;
				}
				// Stored before the request, so getImagePath returns this name even when the
				// download fails.
				this.nombre=nombre;

				WWW hs_get = new WWW(url);
				yield return hs_get;

				if(hs_get.error!=null){
			        Debug.Log("No se pudo descargar la imagen: "+url+ " Error="+hs_get.error);
				}
				else{
				imagen = hs_get.texture;
					
					byte[] textureBuffer = hs_get.texture.EncodeToPNG();
					File.WriteAllBytes(xmlPath+"/" + nombre+ ".png", textureBuffer);

					Debug.Log("IMAGEN DESCARGADA : "+xmlPath+"/"+nombre+ ".png");
				
				
				}
			
		}
		/// <summary>
		/// No se guarda la imagen en ningun lado.
		/// </summary>
		/// <returns>The image dont write.</returns>
		/// <param name="url">URL.</param>
		/// <param name="esLocal">If set to <c>true</c> es local.</param>
		public IEnumerator DownloadImageDontWrite(string url,bool esLocal){
			Debug.Log("Descargando imagen : "+url);
			// A null or empty URL ends the coroutine at once and leaves imagen unchanged.
			if(url!=string.Empty && url != null){
			if(esLocal){
				
				url = "file://" + url;
			}

			WWW hs_get = new WWW(url);
			yield return hs_get;

			if(hs_get.error!=null){
				Debug.Log("No se pudo descargar la imagen: "+url+ " Error="+hs_get.error);
			}
			else{
				imagen = hs_get.texture;
				
				// nombre here is the name from the last DownloadImage call, not from this URL.
				Debug.Log("IMAGEN DESCARGADA NO SE GUARDA : "+nombre + ".png");
				
				
			}
			}
			
		}

		/// <summary>
		/// Callers must tell a real path from the fixed message returned when no download has set a
		/// name.
		/// </summary>
		public string getImagePath(){
			if(nombre!=string.Empty){
				return xmlPath+"/"+nombre+".png";
			}
			else{
				return "No se ha descargado imagen";
			}

		}

		public IEnumerator getImage(string name){
			if (File.Exists (xmlPath + "/" + name + ".png")) {
				
				WWW www = new WWW ("file://" + xmlPath + "/" + name + ".png");
				yield return www;
				Debug.Log("Leyendo "+xmlPath + "/" + name + ".png");
				imagen = www.texture;
				
			}
		}
		/// <summary>
		/// Saves the image.
		/// </summary>
		/// <param name="image">Image.</param>
		/// <param name="name">Name.</param>
		public void saveImage(Texture2D image , string name)
		{
			if(image!=null){
			byte[] textureBuffer = image.EncodeToPNG();
			File.WriteAllBytes(xmlPath+"/" + name+ ".png", textureBuffer);
			}
		}

		/// <summary>
		/// Posts the texture as PNG in the multipart field "uploadFile". A null texture skips
		/// everything, including the reset of connectionError.
		/// </summary>
		public IEnumerator UploadImageCo(string localFileName,Texture2D imagen,string uploadURL) {
			
			if(imagen!=null){
			connectionError=false;
			WWWForm postForm = new WWWForm();
			postForm.AddBinaryData("uploadFile",imagen.EncodeToPNG(),
			                       localFileName+".png","image/png");
			WWW upload = new WWW(uploadURL, postForm);
			
			yield return upload;
			if(upload.error==null){
				Debug.Log ("upload done :" + upload.text);
			}else{
				connectionError=true;
							Debug.Log ("Error during upload: " + upload.error);
			}
			}
		}
		public IEnumerator UploadVidCo(string vidPath, string uploadURL,string name) {
			connectionError=false;
			WWWForm postForm = new WWWForm();

			WWW getVid= new WWW("file:///"+vidPath+".mp4");
			yield return getVid;
			Debug.Log("UPLAD VIDEOOOOOOOOOOOOOOOOOOO file:///"+vidPath+".mp4");
			if(getVid.error!=null && getVid.error!=string.Empty){
				Debug.Log("UPLAD ERRORRR "+getVid.error);
				// A failed local read ends the coroutine with connectionError still false, so only
				// a failed POST sets the flag.
				yield break;
			}
			postForm.AddBinaryData("uploadFile",getVid.bytes,
			                       name+".mp4","video/mp4");
			WWW upload = new WWW(uploadURL, postForm);
			
			yield return upload;
			Debug.Log(upload.text);
			if(upload.error==null){
				Debug.Log ("upload done :" + upload.text);
			}else{
				connectionError=true;
				Debug.Log ("Error during upload: " + upload.error);
			}
			
		}
		/// <summary>
		/// As in UploadVidCo, a failed local read here stops before anything is posted.
		/// </summary>
		public IEnumerator UploadVidIos(string vidPath, string uploadURL,string name) {
			connectionError=false;
			WWWForm postForm = new WWWForm();
			
			WWW getVid= new WWW("file:///"+vidPath+".mov");
			yield return getVid;
			Debug.Log("UPLAD VIDEOOOOOOOOOOOOOOOOOOO file://"+vidPath+".mov");
			if(getVid.error!=null && getVid.error!=string.Empty){
				Debug.Log("UPLAD ERRORRR "+getVid.error);
			}
			else{
			postForm.AddBinaryData("uploadFile",getVid.bytes,
			                       name+".mov","video/mov");
			WWW upload = new WWW(uploadURL, postForm);
			
			yield return upload;
			Debug.Log(upload.text);
			if(upload.error==null){
				Debug.Log ("upload done :" + upload.text);
			}else{
				connectionError=true;
				Debug.Log ("Error during upload: " + upload.error);
			}
			}
			
		}
		
		}
/// <summary>
/// Root type for the XmlSerializer in the two-argument createXML; vals holds the serialized array.
/// </summary>
public class Cereal
        {
            public object[] vals;
        }
