/*
 * Shows a "not enough" popup whose buttons and label text switch together, and hides it by
 * deactivating the object.
 */
using UnityEngine;

public class GUINotEnoughController : MonoBehaviour {
	[SerializeField]
	private MultilanguageTextMesh labelText;
	[SerializeField]
	private GameObject[] _buttons;

	public void Show(bool showButtons){
		foreach(GameObject go in _buttons){
			go.SetActive(showButtons);
		}

		if(showButtons){
			labelText.stringID = "lblNotEnough";
		}
		else{
			labelText.stringID = "lblNotEnoughGiftBoxes";
		}

		// Refreshes the label after stringID changes.
		labelText.UpdateText();
		gameObject.SetActive(true);
	}

	public void Hide(){
		gameObject.SetActive(false);
	}
}
