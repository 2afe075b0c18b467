/*
 * Shows one objective line. SetObjective places it, refreshes the font and size, sets the text and
 * picks the on or off star, activating the object if needed; MarkObjective only switches the
 * stars.
 */
using UnityEngine;

public class ObjectiveLineDisplay : MonoBehaviour {

	[SerializeField]
	private GameObject starOn;
	[SerializeField]
	private GameObject starOff;
	[SerializeField]
	private MultilanguageTextMesh textMesh;

	public ObjectiveLineDisplay () {
	
	}
	
	public void SetObjective(string line, bool on, Vector3 position)
	{

		transform.localPosition = position;
		
		textMesh.SetFont();
		textMesh.ResizeText();
		textMesh.text.text = line;
		
		starOn.SetActive(on);
		starOff.SetActive(!on);
		
		if(!gameObject.activeInHierarchy)
		{
		 	gameObject.SetActive(true);
		} 

	}
	
	public void MarkObjective(bool on)
	{
		starOn.SetActive(on);
		starOff.SetActive(!on);
	}
}
