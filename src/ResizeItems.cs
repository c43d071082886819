/*
 * Once, on Awake, sets horizontal spacing on each object tagged ContextualMenu: 5 on screens over
 * 1030 pixels tall, otherwise 10.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResizeItems : MonoBehaviour {

	GameObject[] ContextualMenus;

	void Awake() {
		ContextualMenus = GameObject.FindGameObjectsWithTag("ContextualMenu");
		foreach(GameObject item in ContextualMenus){
			if(Screen.height > 1030)
			item.GetComponent<HorizontalLayoutGroup>().spacing = 5;
			else
			item.GetComponent<HorizontalLayoutGroup>().spacing = 10;
		}
	}

}
