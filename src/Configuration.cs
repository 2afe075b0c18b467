/*
 * Holds the game's saved settings and progress in one lazily created instance. The first access to
 * Instance builds it, and loadData copies stored PlayerPrefs values into fields, falling back to
 * defaults for keys never saved. Most setters update the field and write the same key at once, so
 * no separate save call is needed. A few values, such as camera, input selection and leaderboard
 * login, are read from PlayerPrefs on every call instead of being cached. Language changes go
 * through the currentLanguage setter, which also updates the ad library and the culture used to
 * build mission keys.
 */
using BxLib.BxAds;
using System;
using System.Globalization;
using UnityEngine;

public class Configuration
{
	private static Configuration g_instance;
    /// <summary>
    /// Raised at the end of the currentLanguage setter with the clamped index 0 to 3; it is null
    /// when nothing has subscribed, which the setter checks.
    /// </summary>
    public static Action<int> OnLanguageChanged;
	private sInputMode _inputMode;
	private ePlayerCarType _playerCarType;
	private eWeaponType _weaponType;
	private int _weaponIndex;
	private eGameMode  _gameMode;
	private bool _loginLeaderboardShowed;
	private bool _soundEnabled;
	private bool _musicEnabled;
	/// <summary>
	/// Held only in memory: setNightMode never writes it, so each new instance starts with it
	/// false.
	/// </summary>
	private bool _nightMode;
	private int _autoAimMode;
	private int _moveMode;
    /// <summary>
    /// Stays null until the currentLanguage setter is called, because loadData sets only the
    /// language index.
    /// </summary>
    private CultureInfo _currentCulture;
    private int _currentLanguage;
    private float _highScore;
    private eInputMode _turnMode;
    /// <summary>
    /// One entry per spawner; stars of -1 mark a locked mission, and 0 or more mark an unlocked
    /// one.
    /// </summary>
    private MissionData[] _missionData;
    private Vector3 _shadowOffset;
    private bool _tutorialShown;
    private int _ownedCars;
    private int _ownedWeapons;
    private int _totalMeters;
    private int _maxMeters;
    private int _totalKills;
    private int _maxKills;
    private int _crashTimes;

    /// <summary>
    /// Achievement tiers from 0 to 5, recomputed only when UpdateAchievementLevels runs.
    /// </summary>
    public int AchievementTotalMetersCurrent;
    public int AchievementTotalKillsCurrent;
    public int AchievementTotalScoreCurrent;

    public static Configuration Instance
    {
        get
        {
            // g_instance is assigned before loadData runs, so the Instance calls made inside the
            // mission methods during loading return this same object instead of building another.
            if (g_instance == null)
            {
                g_instance = new Configuration();
                g_instance.loadData();
            }

            return g_instance;
        }
    }

    public CultureInfo currentCulture
    {
        get { return _currentCulture; }
    }

    public int currentLanguage
    {
        get { return _currentLanguage; }
        set 
        {
            // Out-of-range values are clamped before anything is switched, e.g. 7 becomes 3 (RU)
            // and -2 becomes 0 (EN).
            _currentLanguage = Mathf.Clamp(value, 0, 3);
            switch (_currentLanguage)
            {
                case 0:
                    // EN
                    BxAds.GetInstance().SetApplicationLanguage("en");
                    _currentCulture = CultureInfo.CreateSpecificCulture("en");
                    break;
                case 1:
                    // ES
                    BxAds.GetInstance().SetApplicationLanguage("es");
                    _currentCulture = CultureInfo.CreateSpecificCulture("es");
                    break;
                case 2:
                    // PT
                    BxAds.GetInstance().SetApplicationLanguage("pt");
                    _currentCulture = CultureInfo.CreateSpecificCulture("pt");
                    break;
                case 3:
                    // RU
                    BxAds.GetInstance().SetApplicationLanguage("ru");
                    _currentCulture = CultureInfo.CreateSpecificCulture("ru");
                    break;
                default:
                    // EN by default
                    goto case 0;
            }

            // The event fires after the culture has been replaced, so listeners that read
            // currentCulture see the new one.
            if (OnLanguageChanged != null)
            {
                OnLanguageChanged(_currentLanguage);
            }
        }
    }

    public Vector3 shadowOffset
    {
        get { return _shadowOffset; }
        set { _shadowOffset = value; }
    }

    private void resetGame()
    {
        // Wipes every PlayerPrefs key, not only those this class uses; fields already loaded keep
        // their values until loadData runs again.
        PlayerPrefs.DeleteAll();
    }

    public void loadData()
    {
        // Each read supplies a default for a key that was never written, e.g. a fresh install gets
        // sound and music on and auto-aim mode 1.
        _turnMode = (eInputMode)PlayerPrefs.GetInt("TurnMode", (int)eInputMode.turnAccelerometer);
		_inputMode.accelerateMode = (eInputMode)PlayerPrefs.GetInt("AccelerationMode", (int)eInputMode.AUTO);
        _playerCarType = (ePlayerCarType)PlayerPrefs.GetInt("PlayerCar", (int)ePlayerCarType.CarF150);
        // This line and the next both read the "Weapon" key, which SetWeaponIndex writes, so the
        // type and the index start from the same stored number.
        _weaponType = (eWeaponType)PlayerPrefs.GetInt("Weapon", (int)eWeaponType.Machinegun);
        _weaponIndex = PlayerPrefs.GetInt("Weapon", 0);
        _soundEnabled = PlayerPrefs.GetInt("Sound", 1) == 1 ? true : false;
        _musicEnabled = PlayerPrefs.GetInt("Music", 1) == 1 ? true : false;
		_autoAimMode = PlayerPrefs.GetInt ("AutoAimMode", 1);
		_moveMode = PlayerPrefs.GetInt("MoveMode", 1);

        _ownedCars = PlayerPrefs.GetInt("OwnedCars", 1);
        _ownedWeapons = PlayerPrefs.GetInt("OwnedWeapons", 1);

        _highScore = PlayerPrefs.GetFloat("HighScore", 0);

        // The purchase flag is stored as a float and counts only when it is exactly 1; the ad
        // library is then told the purchase completed on every load.
        if (PlayerPrefs.GetFloat("RemoveAdsPurchased", 0f) == 1f)
        {
            BxAds.GetInstance().OnPurchaseCompleted();
        }

        _tutorialShown = PlayerPrefs.GetInt("TutorialShown", 0) == 1 ? true : false;

        _totalMeters = PlayerPrefs.GetInt("TotalMeters", 0);
        _maxMeters = PlayerPrefs.GetInt("MaxMeters", 0);
        _totalKills = PlayerPrefs.GetInt("TotalKills", 0);
        _maxKills = PlayerPrefs.GetInt("MaxKills", 0);
        _crashTimes = PlayerPrefs.GetInt("CrashTimes", 0);

        // Must run after the totals are read, since the tiers are computed from _totalMeters and
        // _totalKills.
        UpdateAchievementLevels();

        // The array must be loaded before unlocking, because unlocking indexes it; missions 0 and
        // 1 are unlocked on every load.
        LoadMissionData();
        SetMissionUnlocked(0);
        SetMissionUnlocked(1);

        // Program language init
		string deviceLanguage = BxAds.GetInstance().GetApplicationLanguage();
		
		// Only the first two letters count, lower-cased: "pt-BR" gives "pt" and index 2, while a
		// shorter string or any unlisted code falls back to English.
		if(deviceLanguage.Length < 2)
			deviceLanguage = "en";
		else 
		{
			deviceLanguage = deviceLanguage.Substring(0, 2);
			deviceLanguage = deviceLanguage.ToLower();
		}
		switch(deviceLanguage)
		{
		case "en":
    		// EN
    		_currentLanguage = 0;
			break;
		case "es":
    		// ES
    		_currentLanguage = 1;
			break;
		case "pt":
    		// PT
    		_currentLanguage = 2;
			break;
		case "ru":
    		// RU
    		_currentLanguage = 3;
			break;
		default:
    		// EN by default
			goto case "en";
		}
    }


    /// <summary>
    /// Checks the highest threshold first, so the first match wins and each total maps to exactly
    /// one tier; a total that reaches threshold 3 but not 4 gives tier 3. AddTotalMeters and
    /// AddTotalKills do not call this, so the tiers reflect the totals as of the last call.
    /// </summary>
    public void UpdateAchievementLevels()
    {
        if (_totalMeters >= Common.AchievementValueTotalMeters5)
        {
            AchievementTotalMetersCurrent = 5;
        }
        else if (_totalMeters >= Common.AchievementValueTotalMeters4)
        {
            AchievementTotalMetersCurrent = 4;
        }
        else if (_totalMeters >= Common.AchievementValueTotalMeters3)
        {
            AchievementTotalMetersCurrent = 3;
        }
        else if (_totalMeters >= Common.AchievementValueTotalMeters2)
        {
            AchievementTotalMetersCurrent = 2;
        }
        else if (_totalMeters >= Common.AchievementValueTotalMeters1)
        {
            AchievementTotalMetersCurrent = 1;
        }
        else
        {
            AchievementTotalMetersCurrent = 0;
        }

        if (_totalKills >= Common.AchievementValueTotalKills5)
        {
            AchievementTotalKillsCurrent = 5;
        }
        else if (_totalKills >= Common.AchievementValueTotalKills4)
        {
            AchievementTotalKillsCurrent = 4;
        }
        else if (_totalKills >= Common.AchievementValueTotalKills3)
        {
            AchievementTotalKillsCurrent = 3;
        }
        else if (_totalKills >= Common.AchievementValueTotalKills2)
        {
            AchievementTotalKillsCurrent = 2;
        }
        else if (_totalKills >= Common.AchievementValueTotalKills1)
        {
            AchievementTotalKillsCurrent = 1;
        }
        else
        {
            AchievementTotalKillsCurrent = 0;
        }
    }

    public int GetOwnedCars()
    {
        return _ownedCars;
    }

    public void SetOwnedCars(int value)
    {
        _ownedCars = value;
        PlayerPrefs.SetInt("OwnedCars", value);
    }

    public int GetOwnedWeapons()
    {
        return _ownedWeapons;
    }

    public void SetOwnedWeapons(int value)
    {
        _ownedWeapons = value;
        PlayerPrefs.SetInt("OwnedWeapons", value);
    }

    public bool GetTutorialShown()
    {
        return _tutorialShown;
    }

    public void SetTutorialShown(bool value)
    {
        _tutorialShown = value;
        PlayerPrefs.SetInt("TutorialShown", value == true ? 1 : 0);
    }

    private void LoadMissionData()
    {
        if (_missionData == null)
        {
            // Allocated only when null and sized by the spawner count; later calls reuse the array
            // and only reload stars.
            _missionData = new MissionData[PrefabsList.instance.GetSpawners().Length];
        }

        for (int i = 0; i < _missionData.Length; ++i)
        {
            // The key is "Mission" plus the index formatted without decimals, e.g. "Mission2"; an
            // index with no saved key reads -1, which means locked.
            string key = "Mission" + i.ToString("n0", Instance.currentCulture);
            _missionData[i].stars = PlayerPrefs.GetInt(key, -1);
        }
    }

    private void SaveMissionData()
    {
        for (int i = 0; i < _missionData.Length; ++i)
        {
            string key = "Mission" + i.ToString("n0", Instance.currentCulture);
            // A mission whose isUnlocked is false is saved as -1, whatever its stars field holds.
            int starsValue = (_missionData[i].isUnlocked == true) ? _missionData[i].stars : -1;
            PlayerPrefs.SetInt(key, starsValue);
        }
    }

    public MissionData[] GetMissionData()
    {
        return _missionData;
    }

    public MissionData GetMissionData(int index)
    {
        return _missionData[index];
    }

    public void SetMissionData(int index, int value)
    {
        // The value is stored as given, so -1 locks the mission and 0 or more unlocks it with that
        // star count.
        _missionData[index].stars = value;
        string key = "Mission" + index.ToString("n0", Instance.currentCulture);
        PlayerPrefs.SetInt(key, value);
    }

    public void SetMissionUnlocked(int index)
    {
        // Keeps any stars already earned: -1 becomes 0, while 2 stays 2.
        _missionData[index].stars = Mathf.Max(_missionData[index].stars, 0);
        string key = "Mission" + index.ToString("n0", Instance.currentCulture);
        PlayerPrefs.SetInt(key, _missionData[index].stars);
    }

    public void SetMissionLocked(int index)
    {
        _missionData[index].stars = -1;
        string key = "Mission" + index.ToString("n0", Instance.currentCulture);
        PlayerPrefs.SetInt(key, _missionData[index].stars);
    }

    public eInputMode GetTurnMode()
    {
        return  _turnMode;
    }

    public void setAccelerationMode(eInputMode pMode)
    {
        _inputMode.accelerateMode = pMode;
        PlayerPrefs.SetInt("AccelerationMode", (int)pMode);
    }

    public void setTurnMode(eInputMode pMode)
    {
        _turnMode = pMode;
        PlayerPrefs.SetInt("TurnMode", (int)pMode);
    }

    public float GetHighScore()
    {
        return _highScore;
    }

    public void SetHighScore(float value)
    {
        // Only a strictly higher score is stored; an equal or lower one leaves both memory and
        // PlayerPrefs unchanged.
        if (value > _highScore)
        {
            PlayerPrefs.SetFloat("HighScore", value);
            _highScore = value;
        }
    }

    public int GetTotalMeters()
    {
        return _totalMeters;
    }

    public void AddTotalMeters(int value)
    {
        // Zero and negative amounts are ignored, so the running total never goes down.
        if (value > 0)
        {
            _totalMeters += value;
            PlayerPrefs.SetInt("TotalMeters", _totalMeters);
        }
    }

    public int GetMaxMeters()
    {
        return _maxMeters;
    }

    public void SetMaxMeters(int value)
    {
        // Like SetMaxKills, this keeps a best value: a lower or equal run is not written.
        if (value > _maxMeters)
        {
            _maxMeters = value;
            PlayerPrefs.SetInt("MaxMeters", _maxMeters);
        }
    }

    public int GetTotalKills()
    {
        return _totalKills;
    }

    public void AddTotalKills(int value)
    {
        if (value > 0)
        {
            _totalKills += value;
            PlayerPrefs.SetInt("TotalKills", _totalKills);
        }
    }

    public int GetMaxKills()
    {
        return _maxKills;
    }

    public void SetMaxKills(int value)
    {
        if (value > _maxKills)
        {
            _maxKills = value;
            PlayerPrefs.SetInt("MaxKills", _maxKills);
        }
    }

    public ePlayerCarType getPlayerCarType()
    {
        return _playerCarType;
    }
	
	public void setPlayerCarType(ePlayerCarType pType)
    {
        _playerCarType = pType;
        PlayerPrefs.SetInt("PlayerCar", (int)pType);
    }

	public int getPlayerCarColor(ePlayerCarType pType)
	{
		// Each car type has its own colour key built from its enum number, and colour 0 is
		// returned when none was saved.
		return PlayerPrefs.GetInt ("PlayerCarColor_" + (int)pType, 0);
	}

	public void setPlayerCarColor(ePlayerCarType pType, int IdColor)
	{
		PlayerPrefs.SetInt ("PlayerCarColor_" + (int)pType, IdColor);
	}

	public void SetWeaponIndex(int index)
	{
		_weaponIndex = index;
		PlayerPrefs.SetInt("Weapon", index);
	}

	public void SetAutoAim(int autoAimMode)
	{
		// Only modes 1 and 2 are accepted; any other value is dropped without saving, unlike
		// SetMoveMode, which stores whatever it gets.
		if(autoAimMode == 1 || autoAimMode == 2)
		{
			PlayerPrefs.SetInt("AutoAimMode", autoAimMode);
			_autoAimMode = autoAimMode;
		}
	}

	public int GetAutoAim()
	{
		return _autoAimMode;
	}

	public void SetMoveMode(int moveMode)
	{
		PlayerPrefs.SetInt("MoveMode", moveMode);
		_moveMode = moveMode;
	}

	public int GetMoveMode()
	{
		return _moveMode;
	}

	public int  GetWeaponIndex()
	{
		return _weaponIndex;
	}

	public int getCamara()
	{
		// Read from PlayerPrefs on every call rather than cached in a field.
		return PlayerPrefs.GetInt("Camara", 0);
	}

	public void setCamara(int pType)
	{
		PlayerPrefs.SetInt("Camara", pType);
	}

	public void setInputSelectionShowed() 
	{ 
		PlayerPrefs.SetInt("InputSelection", 1); 
	}

	public bool getInputSelectionShowed() 
	{
        return PlayerPrefs.GetInt("InputSelection", 0) == 1 ? true : false; 
	}

	public void SetMusic(bool value)
	{
		_musicEnabled = value;
		PlayerPrefs.SetInt("Music", _musicEnabled == true ? 1 : 0);
	}

	public void ToggleMusic()
	{
		_musicEnabled = !_musicEnabled;
		PlayerPrefs.SetInt("Music", _musicEnabled == true ? 1 : 0);
	}

	public void SetSound(bool value)
	{
		_soundEnabled = value;
		PlayerPrefs.SetInt("Sound", _soundEnabled == true ? 1 : 0);
	}

	public void ToggleSound()
	{
		_soundEnabled = !_soundEnabled;
		PlayerPrefs.SetInt("Sound", _soundEnabled == true ? 1 : 0);
	}

	
	public bool getMusic()
	{
		return _musicEnabled;
	}

	
	public bool getSound()
	{
		return _soundEnabled;
	}

	public bool getNightMode()
	{
		return _nightMode;
	}

	public void setNightMode(bool pMode)
	{
		_nightMode = pMode;
	}

	public float getScaleXFactor()
	{
		// Screen sizes are copied into floats so the ratio is not an integer division.
		float width = Screen.width;
		float height = Screen.height;
		float referenceSize = 0.6f;
		float gui_ratio = (height / width);

		// Equals 0.6 times width over height, clamped to 0.5..2: a 1920x1080 screen gives 0.6 /
		// 0.5625 ≈ 1.07, while a 1080x1920 screen gives about 0.34, which is raised to 0.5.
		float size = referenceSize / gui_ratio;

		if(size > 2.0f)
		{
			size = 2.0f;
		}

		if(size < 0.5f)
		{
			size = 0.5f;
		}

		return size;
	}

	public float getScaleYFactor()
	{
		return 1f;
	}

	public bool getLoginLeaderboardShowed()
	{
        return PlayerPrefs.GetInt("LoginLeaderboardShowed", 0) == 1 ? true : false;
	}
	
	public void setLoginLeaderboardShowed()
	{
		PlayerPrefs.SetInt("LoginLeaderboardShowed", 1);
	}

	public bool getShowUnlockGui()
	{
		return false;
	}
}
