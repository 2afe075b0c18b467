/*
 * Lists a level's achievements as lines on this object's TextMesh, with an on or off icon beside
 * each line. Awake does this for Game.instance's level controller, and Initialize does it for a
 * given level and game. Both append to the existing text and create new icons, so each call adds
 * lines rather than replacing them.
 */
using System;
using UnityEngine;

public class MissionBriefController : MonoBehaviour
{
		private string[] AchievementDescriptions;
		[SerializeField]
		private GameObject onIcon;
		[SerializeField]
		private GameObject offIcon;
		
		
		// Use this for initialization
		void Awake ()
		{
				Game game = Game.instance;
				
				TextMesh text = GetComponent<TextMesh> ();

				int i = 0;
				foreach (Achievement a in Game.instance.levelController.achievements) 
				{
                    // The description comes from the type's string form with its '#' replaced by
                    // the target quantity.
                    string achievementDescription = a.type.ToString(Configuration.Instance.currentCulture);
					achievementDescription = achievementDescription.Replace("#", a.quantity.ToString("n0",Configuration.Instance.currentCulture));
					text.text += achievementDescription + "\n" ;
					
					// Icons stack downward from this object, 0.5 units per line, so the third icon
					// sits 1.0 below it.
					Vector3 position = transform.position + Vector3.down * (i*0.5f);
					// Only an exact match between the game's quantity and the target shows the on
					// icon; any other value, above or below, shows the off icon.
					if(a.quantity == game.achievements[(int)a.type].quantity) {
						Instantiate(onIcon, position, Quaternion.identity);
					}
					else {
						Instantiate(offIcon, position, Quaternion.identity);
					}
                    ++i;
				}
			
		}

		public void Initialize(LevelController currentLevel, Game game)
		{
							
				TextMesh text = GetComponent<TextMesh> ();
				
				int i = 0;
				foreach (Achievement a in currentLevel.achievements) 
				{
                    string achievementDescription = a.type.ToString(Configuration.Instance.currentCulture);
					achievementDescription = achievementDescription.Replace("#", a.quantity.ToString("n0",Configuration.Instance.currentCulture));
					text.text += achievementDescription + "\n" ;
					
					Vector3 position = transform.position + Vector3.down * (i*0.5f);
					if(a.quantity == game.achievements[(int)a.type].quantity) {
						Instantiate(onIcon, position, Quaternion.identity);
					}
					else {
						Instantiate(offIcon, position, Quaternion.identity);
					}
                    ++i;
				}
				
			
		}
		
	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
		
		
}
