using UnityEngine;

public class ObstaclePool : MonoBehaviour
{
	private float cleanUpTimer = 0.0f;
	/// <summary>
	/// The time validity of the enemies before they die automatically and get queued up to be used again.
	/// </summary>
	public float EnemyTimeToLive = 0.0f;
	/// <summary>
	/// The time validity of the obstacles before they die automatically and get queued up to be used again
	/// </summary>
	public float ObstacleTimeToLive = 0.0f;
	/// <summary>
	/// The clean up time for dead objects.
	/// </summary>
	public float CleanUpTime = 5.0f;

	// Use this for initialization
	void Awake ()
	{
		GameObject obstaclePool	= new GameObject("Obstacle Pool");
		GameObject enemyPool	= new GameObject("Enemy Pool");
		cleanUpTimer = CleanUpTime;
	}
	
	// Update is called once per frame
	void Update ()
	{
		cleanUpTimer -= Time.deltaTime;
		if(cleanUpTimer <= 0.0f)
		{
		}
	}
}
