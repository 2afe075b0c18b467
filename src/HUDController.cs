/*
 * Turns in-game HUD input into player car controls. SetGuiActive and Reload read Configuration and
 * cache the player car. They show one fire input for auto-aim level 1 or 2 and one movement input
 * for touch buttons or accelerometer. The pointer handlers then write steering, aim, fire and
 * reload into the car's inputer and weapon. Four enabled flags gate movement, firing, reload and
 * pause. Clearing movement or fire also releases any input still held.
 */
using UnityEngine;

public class HUDController : GuiBehaviour {
	[SerializeField] GameObject FireInput1;
	[SerializeField] GameObject FireInput2;
	[SerializeField] GameObject MoveInput1;
	[SerializeField] GameObject MoveInput2;
	[SerializeField] Transform _aimTransform;
	[SerializeField] Transform _labels;
	[SerializeField] LabelsHud _labelController;
	
	#region private properties
	
	CarController _playerCar;
	bool _right;
	bool _left;
	bool _fire;
	bool _reload;
	float _aimAngle;
	bool _movementEnabled;
	bool _fireEnabled;
	bool _reloadEnabled;
	bool _pauseEnabled;
	
	#endregion
	
	#region public properties
	public Animation bloodDownLeft;
	public Animation bloodUpLeft;
	public Animation bloodDownRight;
	public Animation bloodUpRight;
	
	/// <summary>
	/// Turning movement off clears both held directions and centres steering, so a button held at
	/// that moment stops turning the car.
	/// </summary>
	public bool movementEnabled {
		get {
			return _movementEnabled;
		}
		set {
			Debug.Log("MovementEnabled "+value);
			_movementEnabled = value;
			if (!_movementEnabled) {
				_left = false;
				_right = false;
				if (_playerCar != null && _playerCar.getInputer() != null )_playerCar.getInputer().horizontal = 0;
			}
		}
	}
	
	/// <summary>
	/// Turning fire off releases the trigger, so a held fire button stops shooting.
	/// </summary>
	public bool fireEnabled {
		get {
			return _fireEnabled;
		}
		set {
			_fireEnabled = value;
			if (!_fireEnabled && _playerCar != null && _playerCar.weapon != null ) _playerCar.weapon.SetFirePressed(false);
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
	
	/// <summary>
	/// Zeroes every car input when the HUD goes away, since no pointer-up will arrive after that.
	/// </summary>
	void OnDestroy(){
		if (_playerCar != null && _playerCar.getInputer() != null ) {
			_playerCar.getInputer().horizontal = 0;
			_playerCar.getInputer().SetAimAxis(0);
			_playerCar.getInputer().SetReload(false);
			_playerCar.getInputer().SetFire(false);
		}
	}
	
	#region public methods
	public override void SetGuiActive (bool active)
	{
		// The base call runs first. On activation the car is cached, and only the inputs matching
		// the current settings are shown.
		base.SetGuiActive (active);
		if (active == true) {
			_playerCar = Game.instance.playerCar;
			FireInput1.SetActive (Configuration.Instance.GetAutoAim () == 1);
			FireInput2.SetActive (Configuration.Instance.GetAutoAim () == 2);
			MoveInput1.SetActive (Configuration.Instance.GetTurnMode () == eInputMode.turnTouchButton);
			MoveInput2.SetActive (Configuration.Instance.GetTurnMode () == eInputMode.turnAccelerometer);
			bloodDownLeft.gameObject.SetActive(false);
			bloodDownRight.gameObject.SetActive(false);
			bloodUpLeft.gameObject.SetActive(false);
			bloodUpRight.gameObject.SetActive(false);
			_labelController.Initialize();
		} else {
			// On deactivation the labels are torn down and the ad library is told the game has
			// ended.
			_labelController.Terminate();

			BxLib.BxAds.BxAds.GetInstance().SetBannerPosition (1);
			BxLib.BxAds.BxAds.GetInstance().ExitGame();
		}
	}

	/// <summary>
	/// Sets all four flags through their fields, so the setters' side effects don't run. An
	/// auto-aim level other than 1 or 2, or an unknown turn mode, leaves that input hidden.
	/// </summary>
	public void Reload(){
		_playerCar = Game.instance.playerCar;
		FireInput1.SetActive(false);
		FireInput2.SetActive(false);
		MoveInput1.SetActive(false);
		MoveInput2.SetActive(false);
		_pauseEnabled = true;
		_movementEnabled = true;
		_fireEnabled = true;
		_reloadEnabled = true;
		
		int autoAim = Configuration.Instance.GetAutoAim();
		eInputMode turnMode = Configuration.Instance.GetTurnMode();
		
		switch(autoAim){
		case 1:
			FireInput1.SetActive(true);
			break;
		case 2:
			FireInput2.SetActive(true);
			break;
		}
		switch(turnMode){
		case eInputMode.turnTouchButton:
			MoveInput1.SetActive(true);
			break;
		case eInputMode.turnAccelerometer:
			MoveInput2.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// When the app is sent to the background while the HUD accepts input, this pauses as the pause
	/// button would. pauseEnabled still applies.
	/// </summary>
	void OnApplicationPause(bool pauseStatus){
		if (pauseStatus){
			if(inputActive) btn_pauseOnClick();
		}
	}

	void Update() {
		if (inputActive) {
			if (pauseEnabled && Input.GetKeyDown (KeyCode.Escape)) {
				btn_pauseOnClick();		
			}
			if (Configuration.Instance.GetTurnMode () == eInputMode.turnAccelerometer) {
				UpdateAccelerometer();		
			}
			
		}
	}
	
	void UpdateAccelerometer(){
		Vector3 p = Vector3.zero;
		if (_movementEnabled) {
			// Tilt up to 0.1 is a dead zone. Beyond it, x is multiplied by 3 and clamped to ±1:
			// 0.2 gives 0.6, and 0.5 gives 1.5, clamped to 1.
			if (Mathf.Abs (Input.acceleration.x) > 0.1f) {
				p.x = Input.acceleration.x * 3f;
			} else {
				p.x = 0;
			}
			if (Mathf.Abs (p.x) > 1.0f) {
				p.x = p.x / Mathf.Abs (p.x);
			}
		} else {
			p.x = 0;
		}
		
		_playerCar.getInputer ().horizontal = p.x;
	}
	
	
	
	void btn_killAllOnClick(){
		if(_playerCar) _playerCar.KillAttachedEnemies();
	}
	
	void btn_leftOnPointerHold() {

		if(_movementEnabled) {
			_left = true;
			// Steering is written only in touch-button mode. In accelerometer mode, Update
			// overwrites horizontal every frame.
			if(_playerCar != null && _playerCar.getInputer () != null && Configuration.Instance.GetTurnMode () == eInputMode.turnTouchButton)
				_playerCar.getInputer ().horizontal = -1;
		}
	}
	
	void btn_leftOnPointerUp() {
		if(_movementEnabled) {
			_left = false;
			// Releasing one side falls back to the other if it is still held: letting go of left
			// while right is down gives 1, not 0.
			if(_playerCar != null && _playerCar.getInputer () != null && Configuration.Instance.GetTurnMode () == eInputMode.turnTouchButton) 
				_playerCar.getInputer ().horizontal = _right? 1: 0;
			
		}
	}

	void btn_rightOnPointerHold() {
		if(_movementEnabled){
			_right = true;
			if(_playerCar != null && _playerCar.getInputer () != null && Configuration.Instance.GetTurnMode () == eInputMode.turnTouchButton)
				_playerCar.getInputer ().horizontal = 1;
		}
	}
	
	void btn_rightOnPointerUp() {
		if(_movementEnabled){
			_right = false;
			if(_playerCar != null && _playerCar.getInputer () != null && Configuration.Instance.GetTurnMode () == eInputMode.turnTouchButton) 
				_playerCar.getInputer ().horizontal = _left? -1: 0;
		}
	}
	
	void btn_fireOnPointerDown() {
		
		if(_fireEnabled) {
			_playerCar.weapon.SetFirePressed(true);
		}
	}
	
	void btn_fireOnPointerUp() {
		if(_fireEnabled) {
			_playerCar.weapon.SetFirePressed(false);
		}
	}
	
	void btn_reloadOnPointerDown(){
		if(_reloadEnabled) {
			_playerCar.weapon.OnReloadPressed();
		}
	}
	
	void aim_hudOnPointerDown(PointerEventArgs args) {
		if(_fireEnabled) {
			//Ignoring y axis for now
			_aimAngle = (args.position.x - args.gameObject.collider.bounds.center.x) / (args.gameObject.collider.bounds.size.x * 0.5f);
			_aimTransform.localRotation = Quaternion.Euler(0,0,-_aimAngle*55);
			_playerCar.weapon.SetAim(_aimAngle);
			// A touch on the pad both aims and starts firing. Holding only re-aims, and lifting
			// stops firing.
			_playerCar.weapon.SetFirePressed(true);
		}
	}
	
	void aim_hudOnPointerHold(DragEventArgs args) {
		if(_fireEnabled) {
			//Ignoring y axis for now
			_aimAngle = (args.position.x - args.gameObject.collider.bounds.center.x) / (args.gameObject.collider.bounds.size.x *0.5f);
			_aimTransform.localRotation = Quaternion.Euler(0,0,-_aimAngle*55);
			_playerCar.weapon.SetAim(_aimAngle);
		}
	}
	
	void aim_hudOnPointerUp() {
		if(_fireEnabled) {
			_playerCar.weapon.SetFirePressed(false);
		}
	}
	
	void btn_pauseOnClick() {
		if(_pauseEnabled) {
			AudioController.instance.PlayButtonSound ();
			if(_pauseEnabled) {
				Game.instance.SetGameState(eGameState.Pause);
			}
		}
	}
	#endregion
}
