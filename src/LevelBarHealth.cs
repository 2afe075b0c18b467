using UnityEngine;

public class LevelBarHealth : MonoBehaviour {

	[SerializeField]
	private Transform	_healthLevel;
	private float		_health;
	public float health
	{
		get
		{
			return _health;		
		}
		   
		set
		{
			_health = value;
			value = Mathf.Clamp01(value);
			if (_healthLevel!=null)
			{
				
				_healthLevel.localScale = new Vector3(value, 1.0f, 1.0f);
			}
		}
	}
	 
	// Use this for initialization
	void Start () {
		
	}
	 
	// Update is called once per frame
	void Update () {
		
	}
	 }
