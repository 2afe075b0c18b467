/*
 * Sets up one level-select button. The label shows its level number, a lock icon shows while the
 * button is locked, and three star slots switch between active and inactive objects to match the
 * stars earned. The parameterless SetUnlocked reads this state from the saved mission data on
 * every OnEnable, and the overload applies a state passed in. The stored isUnlocked flag is what
 * the selection screen checks before starting a level.
 */
using UnityEngine;

public class LevelButtonController : MonoBehaviour {

	// Stars Prefabs
	[SerializeField]
	private GameObject[] inactiveStars;
	[SerializeField]
	private GameObject[] activeStars;
	[SerializeField]
	private GameObject lockedIcon;

	// Level Buttion Label
	[SerializeField]
	private TextMesh label;
	[SerializeField]
	private int _level;


	bool _isUnlocked;

	public bool isUnlocked {
		get{return _isUnlocked;}
		set{_isUnlocked = value;}
	}
	
	public int level{
		get{return _level;}
		set{_level = value;}
	}

	// Use this for initialization
	void Start () {
		
	}

	void OnEnable()
	{
		SetUnlocked();
	}

	public void SetUnlocked(bool unlocked, int stars)
	{
		_isUnlocked = unlocked;
		
		if(label)
		{
			label.text = _level.ToString("n0",Configuration.Instance.currentCulture);
			label.renderer.enabled = true;
		}
		
		if(unlocked)
		{
			// Unlocked buttons show stars clamped to 0..3, and locked ones always show none; a
			// locked mission with 2 saved stars shows three inactive stars.
			stars = Mathf.Clamp(stars, 0, 3);
			if(lockedIcon){lockedIcon.SetActive(false);}
			
		}else {
			stars = 0;
			if(lockedIcon){lockedIcon.SetActive(true);}

		}
		
		// Both star arrays need at least three entries; a null entry is only skipped for its slot.
		for(int i = 0; i < 3; i++)
		{
			if(i < stars)
			{
				if(activeStars[i]){activeStars[i].SetActive(true);}
				if(inactiveStars[i]){inactiveStars[i].SetActive(false);}
				
			}else
			{
				if(activeStars[i]){activeStars[i].SetActive(false);}
				if(inactiveStars[i]){inactiveStars[i].SetActive(true);}
			}
		}
	}

	public bool SetUnlocked()
	{
		MissionData mission = Configuration.Instance.GetMissionData(level);
		bool _unlocked = mission.isUnlocked;
		int _stars = mission.stars;

		_isUnlocked = _unlocked;

		// With no active star objects configured it returns false before touching the label, icon
		// or stars, even for an unlocked mission, though _isUnlocked is already set.
		if(activeStars.Length <= 0)
		{
			return false;
		}
		
		if(label)
		{
			label.text = _level.ToString("n0",Configuration.Instance.currentCulture);
			label.renderer.enabled = true;
		}
		
		if(_unlocked)
		{
			_stars = Mathf.Clamp(_stars, 0, 3);
			if(lockedIcon){lockedIcon.SetActive(false);}
			
		}else {
			_stars = 0;
			if(lockedIcon){lockedIcon.SetActive(true);}
			
		}
		
		for(int i = 0; i < 3; i++)
		{
			if(i < _stars)
			{
				if(activeStars[i]){activeStars[i].SetActive(true);}
				if(inactiveStars[i]){inactiveStars[i].SetActive(false);}
				
			}else
			{
				if(activeStars[i]){activeStars[i].SetActive(false);}
				if(inactiveStars[i]){inactiveStars[i].SetActive(true);}
			}
		}

		// The caller uses the result to find the last unlocked level.
		return _unlocked;
	}
}
