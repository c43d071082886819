/*
 * Shows at most one direction panel from a list at a time, toggled by index. It highlights the
 * matching button label and scrolls the list so the chosen entry sits at a fixed offset.
 * previousDirection remembers the open index, or -2 when none is open, so a second press on the
 * same index closes everything. Scroll inertia is switched off while panels change and the list
 * moves, then back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeactivateDirections : MonoBehaviour {

	public GameObject[] direcciones;
	public GameObject[] ButtonEstado;
	public RectTransform ScrollRectTransform;
	public ScrollRect ScrollRect;

	private Vector2 ScrollRectPos;
	private Vector2 FinalRectPos;

	/// <summary>
	/// Index of the open panel; -2 means none, so any id from 0 up opens a panel.
	/// </summary>
	private int previousDirection;

	public Color myColor;
	// Use this for initialization
	void Start () {

		// previousDirection is still 0 here, so -1 takes the opening branch: labels go white and
		// every panel hides without one being shown. The two lines after restore the idle state
		// that branch leaves unset.
		DeactivateSelectedDirection (-1);
		previousDirection = -2;
		ScrollRect.inertia = true;
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Resets every label to white, then tints the one at id with myColor; an id outside the array,
	/// such as -1, leaves all white. Each entry needs a Text component.
	/// </summary>
	public void SelectedButton (int id) {
		for (int i = 0; i < ButtonEstado.Length;i++) {
			ButtonEstado[i].GetComponent<Text>().color = Color.white;
			if (id == i)
				ButtonEstado[i].GetComponent<Text>().color	= myColor;
		}
	}

	/// <summary>
	/// A new id hides all panels and shows the one at id, saving the current scroll position first.
	/// The same id again hides everything and resets to -2. If id matches no panel, every panel
	/// ends hidden and inertia stays off.
	/// </summary>
	public void DeactivateSelectedDirection (int id) {
		if (id != previousDirection) {
			ScrollRect.inertia = false;
		SelectedButton (id);
		for (int i = 0; i < direcciones.Length; i++) {
			direcciones[i].SetActive(false);

				if (id != previousDirection) {
					if (id == i) {
						// Saved so the default case of SetListAnchoredPosition can return the list
						// here.
						ScrollRectPos = ScrollRectTransform.anchoredPosition;
						direcciones [i].SetActive (true);
						previousDirection = id;
						SetListAnchoredPosition (previousDirection);
						ScrollRect.inertia = true;
					}
				}
			}	
		} else {
				SelectedButton(-1);
				for (int i = 0; i < direcciones.Length; i++) {
					direcciones[i].SetActive(false);
					previousDirection = -2;
					ScrollRect.inertia = true;
				}	
			}
	}

	/// <summary>
	/// Maps a panel index to a fixed vertical scroll offset for the list; for example, index 3 sets
	/// y to 106. Any index not listed restores the position saved in ScrollRectPos.
	/// </summary>
	public void SetListAnchoredPosition (int IDEstado) {
		switch (IDEstado) {
			//Piso 1
		case 0:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 0.0f);
			break;
		case 1:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 38.0f);
			break;
		case 2:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 74.0f);
			break;
		case 3:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 106.0f);
			break;
		case 4:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 140.0f);
			break;
		case 5:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 178.0f);
			break;
		case 6:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 212.0f);
			break;
		case 7:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 248.0f);
			break;
		case 8:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 282.0f);
			break;
		case 9:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 318.0f);
			break;
		case 10:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 352.0f);
			break;
		case 11:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 388.0f);
			break;
		case 12:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 422.0f);
			break;

			//Piso 2:
		case 13:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 492.0f);
			break;
		case 14:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 528.0f);
			break;
		case 15:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 562.0f);
			break;
		case 16:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 600.0f);
			break;
		case 17:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 632.0f);
			break;
		case 18:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 664.0f);
			break;

		case 19:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 630.0f);
			break;
		case 20:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 630.0f);
			break;
		case 21:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 630.0f);
			break;
		case 22:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 630.0f);
			break;
		case 23:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 630.0f);
			break;
		case 24:
			ScrollRectTransform.anchoredPosition = new Vector2(0.0f, 450.0f);
			break;

		default:
			ScrollRectTransform.anchoredPosition = ScrollRectPos;
			break;
		}
	}
}
