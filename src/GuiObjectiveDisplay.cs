/*
 * Fills a mission panel with the level's goal text, up to three objective lines, a level badge and
 * score figures, all localized through BxAds language lookups. Initialize compares the game's
 * current level controller with the cached one and checks a dirty flag that language changes
 * raise. It then either rebuilds everything or only refreshes the objective marks. DestroyButtons
 * removes the badge and clears the cache, so the next Initialize rebuilds. Objective lines stack
 * downward, each placed below the height of the text above it.
 */
using UnityEngine;
using BxLib.BxAds;

public class GuiObjectiveDisplay : MonoBehaviour 
{
    [SerializeField]
    private Transform missionInfo;
    [SerializeField]
    private Transform missionIcon;
    [SerializeField]
    private ObjectiveLineDisplay[] objectiveLines;
    [SerializeField]
    private MultilanguageTextMesh textMesh;
	[SerializeField]
	private GameObject onIcon;
	[SerializeField]
	private GameObject offIcon;
	[SerializeField]
	private GameObject levelBadge;
	[SerializeField]
	private TextMesh textTitle;
	[SerializeField]
	private TextMesh textTotalScore;
	[SerializeField]
	private TextMesh textBounty;
	[SerializeField]
	private TextMesh textMoney;
	[SerializeField]
	private GameObject guiLevelSelect;

	/// <summary>
	/// Badge created on each rebuild; it is destroyed by DestroyButtons.
	/// </summary>
	private GameObject levelBadgeInstance;
	/// <summary>
	/// Level the panel was last built for; null forces a rebuild.
	/// </summary>
	private LevelModuleController _currentLevel;
	/// <summary>
	/// Raised by a language change so that the next Initialize rebuilds the text in the new
	/// language.
	/// </summary>
	private bool _dirty;

	[SerializeField]
	private bool showGoal = true;

    public void DestroyButtons()
    {
		if(levelBadgeInstance != null)
		{
			Destroy(levelBadgeInstance);
		}
		_currentLevel = null;
    }
	
	void Awake()
	{
		// The handler only sets the flag, so text refreshes on the next Initialize rather than
		// immediately; it stays subscribed until OnDestroy.
		Configuration.OnLanguageChanged += ReloadDescriptions;
	}
	
	void OnDestroy()
	{
		Configuration.OnLanguageChanged -= ReloadDescriptions;
	}
	
	void ReloadDescriptions(int lang)
	{
		_dirty = true;
	}
    
    public void Initialize()
    {
		if(Game.instance.levelController == _currentLevel && !_dirty)
		{
			UpdateStars();
		} else {
			_dirty = false;
			DestroyButtons();
			
			// Must be assigned before InitializeMissionDescriptions, which reads the goal distance
			// and achievements from it.
			_currentLevel = Game.instance.levelController;

			InitializeMissionDescriptions(missionInfo);

			// Parented under the mission icon with local position zero and scale one, so it sits
			// at the icon's anchor.
			levelBadgeInstance = Instantiate(levelBadge)as GameObject;
			levelBadgeInstance.transform.parent = missionIcon;
			levelBadgeInstance.transform.localPosition = Vector3.zero;
			levelBadgeInstance.transform.localScale = Vector3.one;
			LevelButtonController levelBadgeController = levelBadgeInstance.GetComponent<LevelButtonController>();
			levelBadgeController.level = Game.instance.currentLevel;
			levelBadgeController.SetUnlocked();
			
			if(textTitle)
			{
				textTitle.text = Game.instance.currentLevel.ToString("n0", Configuration.Instance.currentCulture);
			}
		}
    }
	
	public void UpdateStars()
	{
		if(_currentLevel != null)
		{
			// Only the first three achievements are shown. One counts as met when the player's
			// stored quantity for that achievement type is at least the required quantity.
			for (int i = 0; i < 3; i++)
	        {
	            if (_currentLevel.achievements.Length > i)
	            {
	                objectiveLines[i].MarkObjective(_currentLevel.achievements[i].quantity <= Game.instance.achievements[(int)_currentLevel.achievements[i].type].quantity);
				}
			}
            
        }
    }
	
    private void InitializeMissionDescriptions(Transform parentTransform)
    {
		int maxText = 22;
        string missionText = string.Empty;
		
		textMesh.SetFont();
		textMesh.ResizeText();
        textMesh.text.text = string.Empty;
        if(textBounty)
        {
            textBounty.text = string.Empty;
        }
		
		if(showGoal)
		{
	        // Below the spawner count minus three, the code checks whether the next mission is
	        // locked (stars below zero). If so, it shows the unlock text with a bounty of goal
	        // distance times money per point; if not, it shows the win text and a bounty of 0.
	        // Later levels always show the win text with the bounty. In every case, # in the label
	        // becomes the goal distance.
	        if (Game.instance.currentLevel < PrefabsList.instance.GetSpawners().Length - 3) 
	        {
				if( Configuration.Instance.GetMissionData(Game.instance.currentLevel +1).stars < 0)
				{
		            missionText += BxAds.GetInstance().GetLanguageValue("lblMissionUnlock");
		            missionText = missionText.Replace("#", _currentLevel.goalDistance.ToString("n0", Configuration.Instance.currentCulture));
		            if (textBounty)
		            {
		                textBounty.text = (_currentLevel.goalDistance * Game.instance.moneyPerPoint).ToString("n0", Configuration.Instance.currentCulture);
		            }
				}
				else
				{
					missionText += BxAds.GetInstance().GetLanguageValue("lblMissionWin");
		            missionText = missionText.Replace("#", _currentLevel.goalDistance.ToString("n0", Configuration.Instance.currentCulture));
		            if (textBounty)
		            {
		                textBounty.text = "0";
		            }
				}
				
				missionText += "\n";
	        } else {
				missionText += BxAds.GetInstance().GetLanguageValue("lblMissionWin") + "\n";
	            missionText = missionText.Replace("#", _currentLevel.goalDistance.ToString("n0", Configuration.Instance.currentCulture));
	            if (textBounty)
	            {
	                textBounty.text = (_currentLevel.goalDistance * Game.instance.moneyPerPoint).ToString("n0", Configuration.Instance.currentCulture);
	            }
			}
			// Goal text wraps at 22 characters, objective text at 24.
			missionText = Common.SplitStringLine(missionText, maxText);
			
			textMesh.text.text += missionText;
		}

        //adjust description to fit in the space
        int missionLines = Common.CountLines (missionText);
        // Each goal line after the first adds ten times the character size; each line after the
        // second subtracts one minus the line spacing. With 3 lines, character size 0.1 and
        // spacing 0.9, this gives 2 × 1 − 1 × 0.1 = 1.9.
        float verticalOffset = (missionLines - 1) * (textMesh.text.characterSize * 10f) - Mathf.Clamp(missionLines - 2, 0, 99999) * (1f - textMesh.text.lineSpacing);
		maxText = 24;
        for (int i = 0; i < 3; i++)
        {
            if (_currentLevel.achievements.Length > i)
            {
                missionText = BxAds.GetInstance().GetLanguageValue(Common.GetEnumDescription(_currentLevel.achievements[i].type));
                missionText = missionText.Replace("#", _currentLevel.achievements[i].quantity.ToString("n0", Configuration.Instance.currentCulture));
                missionText = Common.SplitStringLine(missionText, maxText);
                Vector3 offset = Vector3.down * verticalOffset + Vector3.back * 0.3f;
                objectiveLines[i].SetObjective(missionText, _currentLevel.achievements[i].quantity <= Game.instance.achievements[(int)_currentLevel.achievements[i].type].quantity, offset);
                // The next objective moves down 0.45 per line of this one; unused slots are
                // hidden.
                verticalOffset += Common.CountLines(missionText) * 0.45f;
            }
            else
            {
                objectiveLines[i].gameObject.SetActive(false);
            }
        }
        
        if (textMoney)
        {
            textMoney.text = (Game.instance.TotalScore * Game.instance.moneyPerPoint).ToString("n0", Configuration.Instance.currentCulture);
        }
        
        if (textTotalScore)
        {
            textTotalScore.text = Game.instance.TotalScore.ToString("n0", Configuration.Instance.currentCulture);
        }
    }
}
