/*
 * Fills the end-of-level summary labels from the shared Game instance. For checkpoints, distance
 * and kills it shows the raw count next to a derived value, then the total score and the money
 * that score converts to. UpdateLabels reads every counter at call time, so it should run only
 * once the run's counters are final.
 */
using UnityEngine;

public class LabelsGuiEndGame : MonoBehaviour {

	/// <summary>
	/// Labels
	/// </summary>
	[SerializeField]
	private TextMesh 		LabelMoney;
	[SerializeField]
	private TextMesh 		LabelScore;
	[SerializeField]
	private TextMesh 		LabelCheckPoint;
	[SerializeField]
	private TextMesh 		InfoLabelDistance;
	
	[SerializeField]
	private TextMesh 		InfoLabelKills;
	[SerializeField]
	private TextMesh 		InfoLabelCheckpoints;
	[SerializeField]
	private TextMesh 		MoneyLabelDistance;
	
	[SerializeField]
	private TextMesh 		MoneyLabelKills;
	[SerializeField]
	private TextMesh 		MoneyLabelCheckpoints;
	
	/// <summary>
	/// Modo de juego
	/// </summary>
	private eGameMode		_gameMode;
	
	/// <summary>
	/// Actualiza las etiquetas del fin de fase
	/// </summary>
	public void UpdateLabels() {
		
		int 	checkPoints = Game.instance.checkpointCount;
		
		InfoLabelCheckpoints.text = checkPoints.ToString("n0",Configuration.Instance.currentCulture);
		// Checkpoint money is count × points per checkpoint × money per point; for example 3
		// checkpoints, 100 points each and 2 money per point show 600.
		MoneyLabelCheckpoints.text = (checkPoints*Game.instance.pointsPerCheckpoint*Game.instance.moneyPerPoint).ToString("n0",Configuration.Instance.currentCulture);
		
		float distance = Game.instance.distance;
		// Distance is divided by 1000 and shown with one decimal, so 12345 becomes 12.3; this call
		// passes no culture, so it formats with the thread's current culture.
		InfoLabelDistance.text = (distance/1000.0f).ToString("n1");
		// Distance times points per distance, rounded to a whole number.
		MoneyLabelDistance.text = (distance*Game.instance.pointsPerDistance).ToString("n0",Configuration.Instance.currentCulture);
		
		InfoLabelKills.text = Game.instance.kills.ToString("n0",Configuration.Instance.currentCulture);
		MoneyLabelKills.text = (Game.instance.killScore).ToString("n0",Configuration.Instance.currentCulture);

		float score = Game.instance.TotalScore;
		LabelScore.text = score.ToString("n0",Configuration.Instance.currentCulture);
		// Total money is total score × money per point, so 1500 points at 2 per point show 3,000.
		LabelMoney.text = (score*Game.instance.moneyPerPoint).ToString("n0",Configuration.Instance.currentCulture);
		
	}
}
