/*
 * Controls the lifecycle of a pooled instance. Setting IsActive to true records the time, cancels
 * any pending removal and sends Init. Setting it to false sends Reset and schedules removal after
 * timeToLive.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolObject : MonoBehaviour {
	
	// Variables
	public List<PoolObject> _poolList;
	public float timeToLive = 15f;
	
	// Delegate
	public delegate void PoolDelegate();
	
	// Fields
	private float _lastActivationTime;
	public bool _isActive = true;
	public bool IsActive{
		get{ return _isActive; }
		set{
			_isActive = value;
			if(value){
				_lastActivationTime = Time.time;
				CancelInvoke("Destroy");
				SendMessage("Init", SendMessageOptions.DontRequireReceiver);
			}else{
				SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				Invoke("Destroy",timeToLive);
			}
		}
	}
	public float LastActivationTime{
		get{ return _lastActivationTime; }
	}
	
	
	public void SetInactiveInTime(float timeSeconds) {
		Invoke("SetInactive", timeSeconds);
	}
	
	// Methods
	void Awake() {
		// A fresh instance is also scheduled for removal, which happens only if it is inactive by
		// then.
		Invoke("Destroy", timeToLive);
	}
	
	void Start () {
	
	}
	
	void Destroy() {
		// Active objects are kept here.
		if(!_isActive) {
			Destroy(this.gameObject);
		}
	}
	
	void SetInactive() {
		IsActive = false;
	}
	
	void OnDestroy() {
		// Remove This
		_poolList.Remove(this);
	}
}
