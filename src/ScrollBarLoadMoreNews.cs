using UnityEngine;

public class ScrollBarLoadMoreNews : MonoBehaviour {

	public GameObject ScrollBar;
	public GameObject LoadNewsButton;
	public NoticiasManager MyNoticiasManager;
	public static int ContNoticias = 1;

	// Use this for initialization
	void Start () {
		LoadNewsButton.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// This is polled every frame. While notIndex stays 0, another load is requested each
		// frame.
		if(MyNoticiasManager.notIndex == 0){
			MyNoticiasManager.LoadMoreNews();
		}

	}
}
