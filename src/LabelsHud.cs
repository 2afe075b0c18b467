/*
 * Drives the in-game HUD. Score, distance and kills text refresh once every _updateTime seconds.
 * The ammo bar and health bar update every frame. Met achievements pop up one at a time from
 * _pendantAchievements, which holds the level's achievements not yet shown and shrinks as each is
 * announced. Initialize resets cached values and subscribes to language changes at level start,
 * and Terminate removes that subscription.
 */
using UnityEngine;
using System.Collections;

public class LabelsHud : MonoBehaviour {

	/// <summary>
	/// Etiquetas del HUD (Muertes, Puntuación, Distancia, Logros)
	/// </summary>
	[SerializeField]
	private TextMesh 		LabelKills;
	[SerializeField]
	private TextMesh 		LabelScore;
	[SerializeField]
	private TextMesh 		LabelDistance;
	[SerializeField]
	private MultilanguageTextMesh 		LabelAchievement;
	[SerializeField]
	private Transform		healthBar;

	public float            _updateTime = 0.25f;

	[SerializeField]
	public  GameObject 		reloadingIndicator;
	[SerializeField]
	public 	GameObject		ammoBar;

	/// <summary>
	/// Modo de juego
	/// </summary>
	private eGameMode		_gameMode;
	/// <summary>
	/// Elapsed time
	/// </summary>
	private float			_elapsedTime;
    /// <summary>
    /// Controlador del nivel actual
    /// </summary>
   	private LevelModuleController		_currentLevel;
    private ArrayList       _pendantAchievements;
	private AnimationState 	ammoAnimation;

	private float _lastAmmo;
	private float _lastScore;
	private float _lastKills;
	private int _lastHealth;
	private Vector3 newHealthBarScale;

	void Awake() {
        _lastAmmo = 1;
		// Starting the timer at the interval makes the first LateUpdate refresh the labels at once
		// instead of after a delay.
		_elapsedTime    = _updateTime;

		LabelAchievement.animation["achievementAnim"].speed = 0.5f;

		// The ammo bar is a frozen animation: with speed 0 it stays at whatever time is set from
		// the ammo fraction, 0 to 1.
		ammoAnimation = ammoBar.animation["ammoAnim"];
		ammoAnimation.speed = 0;
	}
	
	// Use this for initialization
	void Start () {
		LabelAchievement.gameObject.SetActive(false);
	}
	
	public void Initialize()
	{
		_elapsedTime    = _updateTime;
		// The pending list is rebuilt only when the level controller changes, so achievements
		// already announced in the same level stay removed across repeated Initialize calls.
		if (_currentLevel == null || !_currentLevel.Equals(Game.instance.levelController)) {
			_currentLevel = Game.instance.levelController;
            _pendantAchievements = new ArrayList(_currentLevel.achievements);
		}
		
		// Zeroing the caches makes the next LateUpdate compare against fresh values; the health
		// scale starts full so the bar eases from there.
		_lastScore = 0;
		_lastKills = 0;
		_lastHealth = 0;
		newHealthBarScale = Vector3.one;
		
		LabelAchievement.gameObject.SetActive(false);
		LabelAchievement.SetFont();
		LabelAchievement.ResizeText();
		
		LabelKills.text = "0";
		LabelScore.text = "0";
		// Above level 0 the label counts down the remaining distance, clamped to 0..99999; a goal
		// of 5000 with 1200 covered shows 3,800.
		if (Game.instance.currentLevel > 0) {
			float distance = _currentLevel.goalDistance - Game.instance.distance;
			distance = Mathf.Clamp(distance, 0, 99999f);
			LabelDistance.text = distance.ToString("n0", Configuration.Instance.currentCulture);
		}
		else {
			LabelDistance.text = "0";
		}
		
        // Each Initialize adds one subscription, so each needs a matching Terminate.
        Configuration.OnLanguageChanged += OnLanguageChanged;
		
		if(Game.instance) {
			float newAmmo = 1;
			// The fraction stays 1, a full bar, when there is no weapon or its max ammo is 0,
			// which also avoids dividing by zero.
			if (Game.instance.playerCar.weapon && Game.instance.playerCar.weapon.MaxAmmo>0) {
				newAmmo = (float)Game.instance.playerCar.weapon.CurrentAmmo/(float)Game.instance.playerCar.weapon.MaxAmmo;
			}
			_lastAmmo = newAmmo;
			ammoAnimation.time = newAmmo;
			ammoBar.animation.Play();
		} else {
			ammoAnimation.time = 1.0f;
			ammoBar.animation.Play();
		}
	}
	
	public void Terminate () {
        Configuration.OnLanguageChanged -= OnLanguageChanged;

        // Stops the reloading indicator and hides its first child so it doesn't linger after the
        // level.
        reloadingIndicator.animation.Stop();
		reloadingIndicator.transform.GetChild(0).gameObject.SetActive(false);
	}

    private void OnDestroy()
    {
        if (_pendantAchievements != null)
        {
            _pendantAchievements.Clear();
            _pendantAchievements = null;
        }
    }

	private void OnLanguageChanged(int lang)
    {
        LabelAchievement.SetFont(lang);
        LabelAchievement.ResizeText(lang);
    }
	
	// Update is called once per frame
	private void LateUpdate () {
		
		// LateUpdate can run before Initialize; it then picks up the level controller itself and
		// skips frames while none exists.
		if (_currentLevel == null) {
			_currentLevel = Game.instance.levelController;
			if (_currentLevel == null) {
				return;
			}
			_pendantAchievements = new ArrayList(_currentLevel.achievements);
		}
		
		_elapsedTime += Time.deltaTime;
		
		// Seleccion de objetivo a mostrar en etiqueta
		if(_elapsedTime >= _updateTime) {
			_elapsedTime = 0.0f;
			
			// At most one achievement is announced per interval: the first met one is shown and
			// removed, and the break also keeps the foreach from continuing over a list it just
			// changed.
			foreach (Achievement a in _pendantAchievements)
			{
				// An achievement is met once the game's running quantity for its type reaches the
				// target.
				if (a.quantity <= Game.instance.achievements[(int)a.type].quantity) {
					// The text is looked up by the type's enum description, its '#' is replaced by
					// the target quantity, and it is wrapped at 20 characters.
					string ach = BxLib.BxAds.BxAds.GetInstance().GetLanguageValue(Common.GetEnumDescription(a.type));
					ach = ach.Replace("#", a.quantity.ToString("n0",Configuration.Instance.currentCulture));
					ach = Common.SplitStringLine(ach, 20);
					LabelAchievement.text.text = ach;

					LabelAchievement.gameObject.SetActive(true);
					LabelAchievement.animation.Play();
					
					_pendantAchievements.Remove(a);
					break;
				}
			}
			
			// Score and kills are rewritten only when they change, while distance is rewritten
			// every interval.
			if (_lastScore != Game.instance.TotalScore)
			{
				_lastScore = Game.instance.TotalScore;
				LabelScore.text = Game.instance.TotalScore.ToString("n0",Configuration.Instance.currentCulture);
			}
			
			if (Game.instance.currentLevel>0) {
				float distance = _currentLevel.goalDistance - Game.instance.distance;
				distance = Mathf.Clamp(distance, 0, 99999f);
				LabelDistance.text = distance.ToString("n0",Configuration.Instance.currentCulture);
			}
			else {
				LabelDistance.text = Game.instance.distance.ToString("n0",Configuration.Instance.currentCulture);
			}
			
			if (_lastKills != Game.instance.kills) {
				_lastKills = Game.instance.kills;
				LabelKills.text = Game.instance.kills.ToString("n0",Configuration.Instance.currentCulture);
			}

		}

		float newAmmo = 1;
		if (Game.instance.playerCar.weapon && Game.instance.playerCar.weapon.MaxAmmo>0) {
			newAmmo = (float)Game.instance.playerCar.weapon.CurrentAmmo/(float)Game.instance.playerCar.weapon.MaxAmmo;
		}

		// The animation is replayed only when the fraction changes.
		if (newAmmo != _lastAmmo) {
			
			_lastAmmo = newAmmo;
			ammoAnimation.time = newAmmo;
			ammoBar.animation.Play();
		}
		
		// The target scale is recomputed only when health changes; 30 of 120 health gives x =
		// 0.25.
		if (Game.instance.playerCar.health != _lastHealth) {
			_lastHealth = Game.instance.playerCar.health;
			
			newHealthBarScale = Vector3.one;
			if (Game.instance.playerCar.maxHealth>0) {
				newHealthBarScale.x = (float)Game.instance.playerCar.health/(float)Game.instance.playerCar.maxHealth;
			}
			else {
				newHealthBarScale.x = 1;
			}
		}
		
		// The bar eases toward the target by 5×deltaTime per frame; Unity's Vector3 comparison is
		// approximate, so easing stops once it is close enough.
		if (healthBar.localScale != newHealthBarScale) {
			healthBar.localScale = Vector3.Lerp(healthBar.localScale,newHealthBarScale,5*Time.deltaTime);
		}
	}
}
