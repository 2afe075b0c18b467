/*
 * Shows a stat as three horizontal bars for the current, next and maximum level. Each bar is
 * scaled along x to that value's place within _minLevel.._maxLevel, and the stat's name is set on
 * the label in Start.
 */
using UnityEngine;

public class LevelBar : MonoBehaviour {

	[SerializeField]
	private string		_nombre;
	[SerializeField]
	private float		_minLevel;
	[SerializeField]
	private float		_maxLevel;
	[SerializeField]
	private Transform	_imgLevel;
	[SerializeField]
	private Transform	_imgNextLevel;
	[SerializeField]
	private Transform	_imgMaxLevel;
	

	[SerializeField]
	private TextMesh	_labelNombre;
	
	// Use this for initialization
	void Start () {
		_labelNombre.text = _nombre;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setLevel(float pCarLevel, float pMaxCarLevel, float pNextLevel) {
		
 		// With min 0 and max 10, a level of 4 gives x scale 0.4; values are not clamped, so a
 		// level outside the range scales beyond 0..1.
 		Vector3 v = new Vector3 ( ( pCarLevel - _minLevel )  / ( _maxLevel - _minLevel),1,1); 		
		_imgLevel.transform.localScale = v;
		
		v.x = ( pNextLevel - _minLevel )  / ( _maxLevel - _minLevel);
		_imgNextLevel.transform.localScale = v;
		
		v.x = ( pMaxCarLevel - _minLevel )  / ( _maxLevel - _minLevel);
		_imgMaxLevel.transform.localScale = v;		
	}
}
