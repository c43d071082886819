/*
 * Shows an IMGUI screenshot button, captures the screen into a texture, and shows it as a framed
 * preview with close and share buttons. Start computes all layout values once from the screen
 * size. Pressing the shot button clears any old capture and runs CaptureScreen, which waits until
 * the end of the frame, stores the texture and sets isShot. OnGUI then switches from the normal
 * buttons to the preview. Sharing writes the capture as a PNG to the external directory and hands
 * it to Android through an ACTION_SEND intent; closing deletes that file and returns to the normal
 * view.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class screenshot_calsazo : MonoBehaviour {
	
	public Texture2D TextureButtonFacebook,TextureButtonTwitter,TextureButtonMail,TextureButtonShare,TextureButtonClose,TextureHeader,TextureFooter, TextureBrand;
	public GUIStyle EstiloGui;
	public GUIStyle MyBackGUIStyle,MyAboutGUIStyle;
	private Texture2D texCaptureScreen;
	private int nCloseSize;
	private int nIconSize;
	private int HeaderHeight;
	private int HeaderWidth;
	private string text = "Ya viste la nueva -app- de Velora que interactúa con sus anuncios? Descárgala en http://descarga.example/app ";
	private string mainSubject = "Velora";
	/// <summary>
	/// Both sides of the preview are divided by this factor, so it fills about half the screen in
	/// each direction.
	/// </summary>
	private float nScaleFactor = 1.97f;
	private string screenshotFilename = "Share.png";
	/// <summary>
	/// False while a capture is pending or shown; the shot and back buttons are drawn only while it
	/// is true.
	/// </summary>
	private bool isUI = true;
	
	
	public GameObject ButtonInstrucciones;
	public GUIStyle myGUIStyleSS;
	public Texture mySSImage;
	public GameObject Manager;
	/// <summary>
	/// Static, so every instance shares the preview state.
	/// </summary>
	public static bool isShot = false;
	// Use this for initialization
	void Start () {

		// Example with a 1080×1920 screen: HeaderHeight = 75, HeaderWidth = 548 and Xpos = 266,
		// which centres the header over the preview.
		HeaderHeight = (int)(Screen.height / 25.6);
		HeaderWidth =  (int)(Screen.width  / nScaleFactor);

		Xpos = Screen.width/2 - HeaderWidth/2;
		Ypos = Screen.width/2 - HeaderWidth/2;
		nCloseSize = HeaderHeight;
	    nIconSize = (int)(Screen.width * 0.12f);
		
		buttonLeftPos =  Xpos + (int)(nCloseSize/3.5f); 
		buttonMiddlePos = Screen.width/2 - (int)(nCloseSize/1.75f);
		buttonRightPos = Xpos + HeaderWidth - nIconSize*1;
		// For the same 1080×1920 screen this is (int)(960 + 487.3) = 1447, the bottom edge of the
		// preview, so the footer and share button sit just below it.
		buttonBottomPos = (int)(Screen.height/2 + (Screen.height / (nScaleFactor * 2) ));
		
		
		// A GameObject with this name must exist and be active at start, as Find returns only
		// active objects. It is hidden at once, and the shot and back buttons appear only while it
		// is active again.
		ButtonInstrucciones = GameObject.Find("ButtonShowInstruccions");
		ButtonInstrucciones.SetActive(false);
		
	}


    IEnumerator CaptureScreen()
	{
		Debug.Log ("CaptureScreen");
		// Clearing isUI first keeps the buttons out of the frame being captured.
		isUI =false;
		ButtonInstrucciones.SetActive(false);
		// We should only read the screen buffer after rendering is complete
		yield return new WaitForEndOfFrame();
		texCaptureScreen =ScreenCapture.Capture();
		isShot = true;
	}
	
	void OnGUI(){
		if(isShot){
			GUI.Box(new Rect(0,0,Screen.width,Screen.height),string.Empty);
			if(texCaptureScreen!=null){
				// Preview rectangle centred on the screen: 548×974 at (266, 473) for a 1080×1920
				// screen.
				GUI.DrawTexture(new Rect(Screen.width/2 - Screen.width / (nScaleFactor * 2), Screen.height/2 - Screen.height / (nScaleFactor * 2),Screen.width / nScaleFactor , Screen.height / nScaleFactor),texCaptureScreen);
			}
			if(TextureHeader != null)
			{
				// The header sits HeaderHeight pixels above the top of the preview.
				GUI.DrawTexture(new Rect(Xpos,Screen.height/2 - Screen.height / (nScaleFactor * 2) - HeaderHeight,HeaderWidth,HeaderHeight),TextureHeader);
			}
			if(TextureFooter != null)
			{
				GUI.DrawTexture(new Rect(Xpos,buttonBottomPos,HeaderWidth,HeaderHeight),TextureFooter);
			}

			
			
			// The close button overlaps the preview's top-right corner by nCloseSize in each
			// direction.
			if(GUI.Button(new Rect(Screen.width/2 + Screen.width / (nScaleFactor * 2) - nCloseSize ,Screen.height/2 - Screen.height / (nScaleFactor * 2) - nCloseSize,Screen.width * 0.12f, Screen.width * 0.12f),TextureButtonClose,EstiloGui))
			{
				ClearScreeshot();
				ButtonInstrucciones.SetActive(true);
			}
			if(GUI.Button(new Rect(Screen.width/2 - HeaderHeight/2f ,buttonBottomPos,Screen.width * 0.12f,Screen.width * 0.12f),TextureButtonShare,EstiloGui))
			{
				Debug.Log ("Share for android..................................................");
				// The external folder must exist before the PNG is written into it.
				check_dataFolder();
				string internalpathToStore = Path.Combine(PathLocation.getInternalDirectory(),screenshotFilename);
				string pathToStore = Path.Combine(PathLocation.getExternalDirectory(),screenshotFilename);
				byte[] bytes = texCaptureScreen.EncodeToPNG();
				// Each share overwrites the same Share.png, and send_social passes that path.
				File.WriteAllBytes(pathToStore,bytes);
					send_social(pathToStore);
						Debug.Log ("End Share for android..................................................");

			}
		}
		if(isUI){
			if(ButtonInstrucciones.activeSelf && GUI.Button(new Rect(Screen.width * 0.87f,Screen.height - Screen.width * 0.212f,Screen.width * 0.13f,Screen.width * 0.13f),mySSImage,myGUIStyleSS))
			{
				ClearScreeshot();
				StartCoroutine("CaptureScreen");
			}

			if(ButtonInstrucciones.activeSelf && GUI.Button(new Rect(Screen.width * 0.01f,0f,Screen.width * 0.12f,Screen.width * 0.12f),string.Empty,MyBackGUIStyle))
			{
				Application.LoadLevel(0);
			}

		}
		// The brand image shows only while no preview is open.
		if(! isShot && TextureBrand != null)
		{
			GUI.DrawTexture(new Rect(0,Screen.height - Screen.width * 0.15f,Screen.width/2,Screen.width * 0.15f),TextureBrand);
		}

	}

	int buttonLeftPos, buttonMiddlePos, buttonRightPos,buttonBottomPos, Xpos, Ypos;
	
	/// <summary>
	/// Destroying the texture frees it now rather than leaving it for garbage collection; the
	/// shared PNG is also removed so each share starts from a new file.
	/// </summary>
	void ClearScreeshot(){
		Debug.Log("[ClearScreeshot]...................................................");
		isUI =true;
		isShot = false;
		if(texCaptureScreen!=null)
			Destroy(texCaptureScreen);
		texCaptureScreen = null;
		string pathToFind = Path.Combine(PathLocation.getExternalDirectory(),screenshotFilename);
		Debug.Log ("pathToFind : "+pathToFind);
		if(System.IO.File.Exists(pathToFind)){
			Debug.Log("[ClearScreeshot] File is into device..........................................................");
			System.IO.File.Delete(pathToFind);
		} 
	}
	
	void send_social(string ImageToShare){
		Debug.Log ("-------------------------SHARE----------------------------------");
		Debug.Log("ImageToShare = "+ImageToShare);
		if(System.IO.File.Exists(ImageToShare)){
			Debug.Log ("ImageToShare exist");
		}
        
         AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
         AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
         intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
         
         AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
         AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + ImageToShare);
         
         intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
         intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
         intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), mainSubject);
         intentObject.Call<AndroidJavaObject>("setType", "image/png");
         
         AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
         AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
         currentActivity.Call("startActivity", intentObject);
		Debug.Log ("--------------------------END SHARE----------------------------------");
	}
	void check_dataFolder(){
		string FolderDirectory = PathLocation.getExternalDirectory();
		Debug.Log ("-------------------------DIRECTORY----------------------------------");
		Debug.Log("FolderDirectory = "+FolderDirectory);
		if(!Directory.Exists(FolderDirectory)){
			Directory.CreateDirectory(FolderDirectory);
			if(Directory.Exists(FolderDirectory)){
				Debug.Log ("Directory created");
			}
		}
		else{
			Debug.Log ("Directory already exist");
		}
		Debug.Log ("-------------------------END DIRECTORY----------------------------------");
	}
}
