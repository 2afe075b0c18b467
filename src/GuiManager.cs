/*
 * Scene-wide manager for the GUI panels, reached through the lazily found instance. GUIs is
 * indexed by casting GUIType to int, so the inspector array order must match the enum. Panel
 * switches go through ChangeGUIRoutine, which fades out and hides the active panel, then shows and
 * fades in the target. The target is the banner variant of the HUD when the in-game banner is on,
 * and its input is enabled only after the fade. The popup, HUD input limits, curtain scene
 * transitions and delayed win/lose ad calls also pass through here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiManager: MonoBehaviour {
	[SerializeField]
	private GuiBehaviour[] GUIs;
	[SerializeField]
	private GUIPopup GUIPopup;
	[SerializeField]
	private GUIAnimationController sceneCurtain;
    /// <summary>
    /// HUD controllers found on the panels in Awake; LimitHUD writes to each of them.
    /// </summary>
    private List<HUDController> HUDs;

	//HUD LIMITOR
	private bool _movementEnabled = false;
	private bool _fireEnabled = false;
    private bool _reloadEnabled = false;
	private bool _pauseEnabled = false;
	private GUIType _currentGUI = GUIType.None;
	/// <summary>
	/// The panel to go back to. ChangeGUI sets it but ChangeGUIBack does not, so a second back call
	/// targets the same panel again.
	/// </summary>
	private GUIType _backGUI = GUIType.None;

    private static GuiManager _instance;
    public static GuiManager instance {
        get {
            // The manager is found on first use and cached. If no GuiManager exists, null is
            // returned and the search repeats on the next access.
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(GuiManager)) as GuiManager;
            }
            return _instance;
        }       
    }

    [SerializeField]
    private Camera _guiCamera;
    public Camera guiCamera {
        get {
            return _guiCamera;
        }
        set {
            _guiCamera = value;
        }
    }

	#region Utility Properties
	public bool movementEnabled {
		get {
			return _movementEnabled;
		}
		set {
			_movementEnabled = value;
		}
	}

	public bool fireEnabled {
		get {
			return _fireEnabled;
		}
		set {
			_fireEnabled = value;
		}
	}

    public bool reloadEnabled {
        get {
            return _reloadEnabled;
        }
        set {
            _reloadEnabled = value;
        }
    }

	public bool pauseEnabled {
		get {
			return _pauseEnabled;
		}
		set {
			_pauseEnabled = value;
		}
	}
	#endregion

	public bool isPopupShowing{ get { return GUIPopup.activeInHierarchy; } }
	public GUIType currentGUI {get{return _currentGUI;} set{_currentGUI = value;}} 
	// With the in-game banner on, the HUD is shown as its banner variant (see ChangeGUIRoutine).
	private GUIType shownGUI {get{return currentGUI == GUIType.HUD && BxLib.BxAds.BxAds.GetInstance().IsInGameBannerEnabled() ? GUIType.HUDAds : currentGUI;}}

	void Awake(){
		//List of HUDS
		HUDs = new List<HUDController>();
		
		// Every panel starts hidden and is shown only through ChangeGUIRoutine.
		foreach(GuiBehaviour gui in GUIs) {
			gui.SetGuiActive(false);
			HUDController hudController = gui.GetComponent<HUDController>();
			if (hudController) {
				HUDs.Add(hudController);
			}
		}
		GUIPopup.HidePopup();
	}

	
	public void AttachListener(GUIType gui, GameObject listener) {
		// The panel must carry a GuiController; its button messages then go to the given listener.
		GUIs[(int)gui].GetComponent<GuiController>().Listener = listener;
	}

	public void LimitHUD(bool movement, bool fire, bool reload, bool pause) {
		Debug.Log("ZombieDebug LimitHUD(" + movement + "," + fire + "," + reload + "," + pause+")");
		foreach(HUDController item in HUDs) {
			item.movementEnabled = movement;
			item.fireEnabled = fire;
            item.reloadEnabled = reload;
			item.pauseEnabled = pause;
		}

		_movementEnabled = movement;
		_fireEnabled = fire;
        _reloadEnabled = reload;
		_pauseEnabled = pause;
	}
	
	public void ShowEndGameButtons(){
		GuiEndGame guiEndGame = GUIs[(int)GUIType.EndGame].GetComponent<GuiEndGame>();
		if (guiEndGame)
			guiEndGame.ShowButtons();
	}		
	
	public void ShowPopup(string messageID, bool showCancel = true, System.Action acceptCallback = null, System.Action cancelCallback=null,float scale=2.0f){
		GUIPopup.ShowPopup(messageID, showCancel, acceptCallback, cancelCallback,scale);

		// Input is blocked on the panel actually shown (shownGUI), so with the banner on, HUDAds
		// is muted rather than HUD. OnPopupClosed undoes this.
		if(currentGUI!= GUIType.None){
			GUIs[(int)shownGUI].inputActive = false;
		}	
	}

	public void HidePopup(){
		GUIPopup.HidePopup();
	}


	//This function is called by the GUIPopup, after hiding.
	public void OnPopupClosed(){
		if(currentGUI!= GUIType.None){
			GUIs[(int)shownGUI].inputActive = true;
		}		
	}

	#region Change GUI
	public IEnumerator ChangeGUIRoutine(GUIType type, System.Action callback) {

        // Entering the HUD notifies the ads library and moves the banner to the top, before the
        // old panel fades out.
        if (type == GUIType.HUD) {
            BxLib.BxAds.BxAds.GetInstance().EnterGame();

            BxLib.BxAds.BxAds.GetInstance().SetBannerPosition(BxLib.BxAds.BxAds.BXBannerType.Top);
        }

        // Only the first active panel in array order is faded and hidden. Its input goes off
        // before the fade, so it cannot react mid-animation.
        foreach (GuiBehaviour gui in GUIs) {
			if (gui.activeSelf) {
				GUIAnimationController guiAnim = gui.GetComponent<GUIAnimationController>();
				gui.inputActive = false;
				if (guiAnim) {
					yield return StartCoroutine(guiAnim.FadeOutCoroutine(0.5f));
				}
				gui.SetGuiActive(false);
				break;
			}
		}
		if (type != GUIType.None) {
            if (type == GUIType.HUD) {
                if (BxLib.BxAds.BxAds.GetInstance().IsInGameBannerEnabled()) {
                    // The viewport rect keeps the full width and the bottom 0.915 of the screen
                    // height for the game camera.
                    Game.instance.cameraController.camera.rect = new Rect(0, 0, 1, 0.915f);
                    GUIs[(int)GUIType.HUDAds].SetGuiActive(true);

                    GUIAnimationController guiAnim = GUIs[(int)GUIType.HUDAds].GetComponent<GUIAnimationController>();
                    if (guiAnim) {
                        yield return StartCoroutine(guiAnim.FadeInCoroutine(0.5f));
                    }
                    // Input is switched on only after the fade-in has finished, as in the other
                    // two branches.
                    GUIs[(int)GUIType.HUDAds].inputActive = true;
                } else {
                    GUIs[(int)GUIType.HUD].SetGuiActive(true);

                    GUIAnimationController guiAnim = GUIs[(int)GUIType.HUD].GetComponent<GUIAnimationController>();
                    if (guiAnim) {
                        yield return StartCoroutine(guiAnim.FadeInCoroutine(0.5f));
                    }
                    GUIs[(int)GUIType.HUD].inputActive = true;
                }
            } else {
                GUIs[(int)type].SetGuiActive(true);

                GUIAnimationController guiAnim = GUIs[(int)type].GetComponent<GUIAnimationController>();
                if (guiAnim) {
                    yield return StartCoroutine(guiAnim.FadeInCoroutine(0.5f));
                }
                GUIs[(int)type].inputActive = true;
            }
		}

		// The callback runs after the new panel is in place, or right after hiding when type is
		// None.
		if (callback != null) {
			callback();
		}
    }
	
    public void ChangeGUI(GUIType type, System.Action callback=null) {
		// currentGUI changes at once, before the fades finish, so it already names the target
		// while the transition runs.
		if (_currentGUI==type) return;

		_backGUI = _currentGUI;
		_currentGUI = type;

		StartCoroutine(ChangeGUIRoutine(type, callback));
    }

    public void ChangeGUIBack(System.Action callback) {
		_currentGUI = _backGUI;
		StartCoroutine(ChangeGUIRoutine(_backGUI, callback));
    }

    public void ChangeGUIBack() {
		_currentGUI = _backGUI;
		StartCoroutine(ChangeGUIRoutine(_backGUI, null));
    }
	
	private Coroutine changeSceneCoroutine;
    public void ChangeScene(string sceneName) {
		// A newer scene change stops the one in progress before starting its own.
		if (changeSceneCoroutine != null) {
			StopCoroutine(changeSceneCoroutine);
		}
		changeSceneCoroutine = StartCoroutine(ChangeSceneCoroutine(sceneName));
    }
	
	public void CallBxAdsDie(bool win, float time){
		StartCoroutine(CallBxAdsDieRoutine(win, time));
	}
	
	private IEnumerator CallBxAdsDieRoutine(bool win, float time){
		// WaitForSeconds uses scaled time, so the delay stretches with Time.timeScale and never
		// ends while the scale is 0.
		yield return new WaitForSeconds(time);
		
		if (win){
			BxLib.BxAds.BxAds.GetInstance().OnWin();
		}
		else{
			BxLib.BxAds.BxAds.GetInstance().OnLose();
		}
	}

    IEnumerator ChangeSceneCoroutine(string sceneName) {
		// The curtain covers the screen with a 1 s fade-in, waits for the async load to finish,
		// then runs a 1 s fade-out and is hidden again. With GuiAnimationSides as the curtain,
		// fade-in brings its pieces on screen and fade-out moves them off.
		sceneCurtain.gameObject.SetActive(true);
		yield return StartCoroutine(sceneCurtain.FadeInCoroutine(1f));
        yield return Application.LoadLevelAsync(sceneName);
		yield return StartCoroutine(sceneCurtain.FadeOutCoroutine(1f));
		sceneCurtain.gameObject.SetActive(false);
    }
    #endregion
	
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus == false) {
			Configuration.Instance.currentLanguage = Configuration.Instance.currentLanguage; //set the language again. in case coming from facebook or changed external
        }    	
    }
}
