using UnityEngine;

public class RoadLightController : MonoBehaviour {
	[SerializeField]private float _desplazamiento;
	private Game _game;
	
	// Use this for initialization
	void Start () {
		_game = GameObject.Find("Game").GetComponent<Game>();
	}
	
	// Update is called once per frame
	void Update () {
		if (this.transform.position.z < _game.playerCar.transform.position.z) {
			this.transform.position = new Vector3(0.0f, 0.0f, this.transform.position.z + _desplazamiento);
		}
	}
}
