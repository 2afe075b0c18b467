/*
 * Ends a level when the player's car enters this trigger. It crashes the car, awards zero to three
 * stars from the share of level achievements met, and on the first clear unlocks the next mission,
 * reports progress achievements and adds the goal score. The win state is set one second later.
 */
using UnityEngine;
using BxLib.BxAds;

public class GoalController : MonoBehaviour 
{
	Game _game;

	/// <summary>
	/// Score added only when the next mission was still locked, as judged below.
	/// </summary>
	[SerializeField] private float _goalScore;

	public float goalScore
	{
		get{ return _goalScore; }
		set{ _goalScore = value; }
	}

	void Start() 
	{
		_game = Game.instance;
	}
	
	void SetGameWin()
	{	
		_game.SetGameState( eGameState.Win );
	}

	void OnTriggerEnter( Collider other )
	{
		// Only colliders tagged "PlayerCar" end the level.
		if( other.gameObject.tag != "PlayerCar" )
			return;

		// The controller sits on the root of the car's hierarchy, not necessarily on the
		// collider's own object.
		var car = other.transform.root.GetComponent<CarController>();

		// A car that has already crashed is ignored, so it cannot finish the level.
		if( car.isCrashed )
			return;

		car.Crash( true );

        // A level with no achievements always gives 3 stars.
        int reward = 3;
        if(Game.instance.levelController.achievements.Length > 0)
        {
            int achievedCount = 0;
            for (int i = 0; i < Game.instance.levelController.achievements.Length; ++i)
            {
                Achievement nMission = Game.instance.levelController.achievements[i];

                // The achievement type enum is cast to an index into the game's running
                // achievement totals.
                if (_game.achievements[(int)nMission.type].quantity >= nMission.quantity)
                    achievedCount++;
            }

            // Integer division rounds down: 2 of 3 met gives 6/3 = 2 stars, 2 of 4 gives 6/4 = 1,
            // 1 of 3 gives 1.
            reward = (achievedCount * 3) / Game.instance.levelController.achievements.Length;

            reward = Mathf.Clamp(reward, 0, 3);
        }

        // A negative star count for the next mission is read as locked; only then does unlocking,
        // achievement reporting and the score bonus happen.
        if(Configuration.Instance.GetMissionData( _game.currentLevel + 1 ).stars < 0)
        {
            Configuration.Instance.SetMissionUnlocked(_game.currentLevel + 1);

            BxAds.GetInstance().GPUnlockIncrementalAchievement("ACHIEVEMENT_ID_LEVELS_COMPLETED", 1);

            if(_game.currentLevel == 1)
            {
                BxAds.GetInstance().GPUnlockAchievement("ACHIEVEMENT_ID_LEVEL_1");
            }
            else if(_game.currentLevel == 5)
            {
                BxAds.GetInstance().GPUnlockAchievement("ACHIEVEMENT_ID_LEVEL_5");
            }
            else if (_game.currentLevel == 10)
            {
                BxAds.GetInstance().GPUnlockAchievement("ACHIEVEMENT_ID_LEVEL_10");
            }
            else if (_game.currentLevel == 15)
            {
                BxAds.GetInstance().GPUnlockAchievement("ACHIEVEMENT_ID_LEVEL_15");
            }

            _game.score += _goalScore;
        }

        int stars = Configuration.Instance.GetMissionData( _game.currentLevel ).stars;

        // Stars are saved only when they beat the stored count, so replays never lower a result.
        if(stars < reward)
        {
            Configuration.Instance.SetMissionData(_game.currentLevel, reward);
        }

		// The string must match the method name exactly, or the delayed call never runs.
		Invoke( "SetGameWin", 1f );
	}
}
