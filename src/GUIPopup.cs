/*
 * Shows one localized message with an accept button and an optional cancel button, and stores
 * callbacks for each. ShowPopup lays out the buttons against the bottom edge of the scaled
 * background, and adds an icon material when the text contains a quad tag. Every way of closing
 * hides the GUI and notifies GuiManager.
 */
using UnityEngine;

public class GUIPopup : GuiBehaviour
{
	[SerializeField] private MultilanguageTextMesh textMesh;
	[SerializeField] private GameObject acceptButton;
	[SerializeField] private GameObject cancelButton;
	[SerializeField] private Material iconMaterial;
	[SerializeField] private Transform backgroundTransform;

	private System.Action acceptCallback;
	private System.Action cancelCallback;

	public void ShowPopup(
		string messageID,
		bool showCancel = true,
		System.Action acceptCallback = null,
		System.Action cancelCallback = null,
		float scale = 2f)
	{
		textMesh.stringID = messageID;
		textMesh.UpdateText();
		backgroundTransform.localScale = Vector3.one * scale;

		// Read after scaling, so the buttons sit 0.25 above the resized background's lower edge.
		float minPosY = backgroundTransform.GetComponent<SpriteRenderer>().bounds.min.y;

		if(showCancel)
		{
			cancelButton.SetActive(true);
			acceptButton.transform.localPosition = new Vector3(-1.5f, minPosY + 0.25f, -2.5f);
			cancelButton.transform.localPosition = new Vector3(1.5f, minPosY + 0.25f, -2.5f);
		}
		else
		{
			cancelButton.SetActive(false);
			acceptButton.transform.localPosition = new Vector3(0f, minPosY + 0.25f, -2.5f);
		}

		this.acceptCallback = acceptCallback;
		this.cancelCallback = cancelCallback;

		MeshRenderer tempMeshR = textMesh.GetComponent<MeshRenderer>();
		if(textMesh.text.text.Contains("<quad"))
		{
			// The second material is there for quad tags, which draw with material index 1.
			tempMeshR.materials = new Material[2]{tempMeshR.materials[0], iconMaterial};
		}
		else
		{
			tempMeshR.materials = new Material[1]{tempMeshR.materials[0]};
		}

		SetGuiActive(true);
		inputActive = true;
	}

	public void HidePopup()
	{
		SetGuiActive(false);
		inputActive = false;

		GuiManager.instance.OnPopupClosed();
	}

	public void AcceptPopupButtonOnClick()
	{
		if(acceptCallback != null)
		{ 
			acceptCallback();
		}

		SetGuiActive(false);

		GuiManager.instance.OnPopupClosed();
	}

	public void CancelPopupButtonOnClick()
	{
		if(cancelCallback != null)
		{ 
			cancelCallback();
		}

		SetGuiActive(false);

		GuiManager.instance.OnPopupClosed();
	}

	private void Update()
	{
		// Escape acts as cancel when the cancel button is visible, and as accept otherwise.
		if(inputActive && (Input.GetKeyDown(KeyCode.Escape)))
		{
			if(cancelButton.activeInHierarchy)
			{
				CancelPopupButtonOnClick();
			}
			else
			{
				AcceptPopupButtonOnClick();
			}
		}
	}
}
