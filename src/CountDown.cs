/*
 * Shows one countdown graphic at a time. setCount first hides all four objects, then shows the one
 * for the step, so steps 0, 1, 2 and 3 show 3, 2, 1 and go.
 */
using UnityEngine;

public class CountDown : MonoBehaviour {

	[SerializeField] GameObject _count_1;
	[SerializeField] GameObject _count_2;
	[SerializeField] GameObject _count_3;
	[SerializeField] GameObject _count_go;
	// Use this for initialization
	void Start () {
		init ();
	}
	void init() {
		_count_1.SetActive (false);
		_count_2.SetActive (false);
		_count_3.SetActive (false);
		_count_go.SetActive (false);
	}
	// Update is called once per frame
	void Update () {
	
	}

	public void setCount(int pCount){
		init ();
		switch (pCount) {
		case 0:
			_count_3.SetActive (true);
			break;
		case 1:
			_count_2.SetActive (true);
			break;
		case 2:
			_count_1.SetActive (true);
			break;
		case 3:
			_count_go.SetActive (true);
			break;
		// Any other step leaves all four hidden.
		default:
			break;

		}

	}
}
