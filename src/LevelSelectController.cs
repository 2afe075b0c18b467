/*
 * Builds the level-selection grid at start and handles its input. Buttons are laid out four per
 * row under a generated parent, and moving that parent vertically scrolls the grid within a
 * clamped range. On start and on each reactivation the grid scrolls to the last unlocked level.
 * Clicking an unlocked button starts its level, and Escape or the menu button returns to mode
 * selection.
 */
using UnityEngine;

public class LevelSelectController : GuiBehaviour {

	[SerializeField]
	private GameObject guiLevelSelection;
	[SerializeField]
	private GameObject levelButton;
	
	private LevelButtonController 	_lastUnlockedLevel;
	private GameObject				_levelButtons;
	
	// Use this for initialization
	void Start () {

		InitializeLevelButtons();
		
		Vector3 pos = _levelButtons.transform.localPosition;
		// The offset is the negated y of the last unlocked button, clamped to 0..(childCount/4 −
		// 2)×2.2 with integer division; 20 buttons give a maximum of 3×2.2 = 6.6. At least one
		// level must be unlocked, or _lastUnlockedLevel is null.
		pos.y = Mathf.Clamp(-_lastUnlockedLevel.transform.localPosition.y, 0, (float)((_levelButtons.transform.childCount/(4)-2) *2.2));
		_levelButtons.transform.localPosition = pos;
		
	}
	
	// Update is called once per frame
	void Update () {
		if(inputActive && Input.GetKeyDown(KeyCode.Escape)) {
			MenuOnClick();
		}
	}

	public override void SetGuiActive (bool value)
	{
		base.SetGuiActive (value);
		
		if(value && _levelButtons != null)
		{
			Vector3 pos = _levelButtons.transform.localPosition;
			pos.y = Mathf.Clamp(-_lastUnlockedLevel.transform.localPosition.y, 0, (float)((_levelButtons.transform.childCount/(4)-2) *2.2));
			_levelButtons.transform.localPosition = pos;
		}
	}
	
	void InitializeLevelButtons()
	{
		_levelButtons = new GameObject();
		_levelButtons.name = "Level Buttons";
		_levelButtons.transform.parent = guiLevelSelection.transform;
		_levelButtons.transform.localPosition = Vector3.zero;
		_levelButtons.transform.localScale = Vector3.one;
		
		// One button is created per spawner, minus three.
		int numOfButtons = PrefabsList.instance.GetSpawners().Length-3;
		
		for(int i = 0; i < numOfButtons; i++)
		{
			// With i = 9, the button goes to row 2, column 1, at (2, −4.4, −0.1) and gets level
			// 10.
			int row = i / 4;
			int column = i - row * 4;
			Vector3 pos = new Vector3(column*2, row * -2.2f, -0.1f);
			
			GameObject btn = GameObject.Instantiate(levelButton) as GameObject;
			btn.transform.parent = _levelButtons.transform;
			btn.transform.localPosition = pos;
			btn.transform.localScale = Vector3.one;
			btn.name = "LevelButton";
			LevelButtonController levelController = btn.GetComponent<LevelButtonController>();
			levelController.level = i+1;
			
			// Buttons are created in level order, so the last unlocked one found is the highest
			// unlocked level.
			if(levelController.SetUnlocked())
			{
				_lastUnlockedLevel = levelController;
			}
		}
	}

	void LevelButtonOnClick(PointerEventArgs eventArgs)
	{
		AudioController.instance.PlayButtonSound();

		LevelButtonController levelController = eventArgs.gameObject.GetComponent<LevelButtonController>();
		
		// A locked button only plays the click sound.
		if(levelController.isUnlocked)
		{
			Game.instance.currentLevel = levelController.level;	
			Game.instance.SetGameState(eGameState.Begin);
		}
	}
	
	void MenuOnClick()
	{
		AudioController.instance.PlayButtonSound();
		GuiManager.instance.ChangeGUI(GUIType.ModeSelection, null);
	}
	
	private void LevelScrollAreaOnPointerHold(DragEventArgs pointerDrag)
	{
		// Vertical drags of 1 unit or less are ignored so jitter doesn't scroll the grid.
		if(Mathf.Abs(pointerDrag.deltaPosition.y) <= 1f){
			return;
		}
		
		float pointerY = pointerDrag.deltaPosition.y;
		// A drag of 100 moves the grid 1.5 local units before the same clamp as at start.
		pointerY *= 0.015f;
		
		Vector3 localPos = _levelButtons.transform.localPosition + Vector3.up * pointerY;
		localPos.y = Mathf.Clamp(localPos.y, 0, (float)((_levelButtons.transform.childCount/(4)-2) *2.2));
		_levelButtons.transform.localPosition = localPos;
	}
}
