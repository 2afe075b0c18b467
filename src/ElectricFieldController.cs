/*
 * Draws jittering lightning lines from this object forward and damages zombies along them. Start
 * adds two to segments for the fixed endpoints of each child LineRenderer, Update re-randomises
 * the points every updateRate seconds, and ZapZombies runs once a second starting after one
 * second.
 */
using UnityEngine;

public class ElectricFieldController : MonoBehaviour {
    private LineRenderer[] lineRenderers;
    public int segments = 4;
	public float lenght = 4.55f;
	public float updateRate = 0.2f;
	private float updateTimer = 0;

	public float _damage=10;

	public LayerMask zombieLayer;

    public float yOffset = 0.5f;
    public float xOffset = 0.15f;
    public float zDistanceDifference = 0.15f;
    public int minInnerSegments = 4;
    public int maxInnerSegments = 6;

	public Material material;

	// Use this for initialization
	void Start () {
		updateTimer = 0;
		lineRenderers = GetComponentsInChildren<LineRenderer>();
		// From here on segments counts vertices: 4 becomes 6, with inner points 1 to 4.
		segments += 2;
		for(int i = 0; i<lineRenderers.Length;i++) {
            lineRenderers[i].material = material;

			lineRenderers[i].SetVertexCount(segments);
			lineRenderers[i].SetPosition(0, Vector3.zero);
			lineRenderers[i].SetPosition(segments -1, Vector3.zero + Vector3.forward*lenght);
		}

		InvokeRepeating ("ZapZombies", 1f, 1f);
	}

	void ZapZombies()
	{
		// Sweeps a 0.2-radius sphere 4.5 units forward on zombieLayer; the ZombieController is
		// looked up on each hit collider's parent.
		RaycastHit[] hits = Physics.SphereCastAll (transform.position, 0.2f, transform.forward, 4.5f, zombieLayer.value);
		foreach (RaycastHit hit in hits) {			
			ZombieController zombie = hit.collider.transform.parent.gameObject.GetComponent<ZombieController>();
			if(zombie)
			{
				zombie.DoDamage(_damage, false);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		updateTimer +=Time.deltaTime;
		if (updateTimer >= updateRate) {
			updateTimer = 0;
			UpdateLinePositions ();
		}
	}

	void UpdateLinePositions()
	{
		for(int i = 0; i<lineRenderers.Length; i++) {
			lineRenderers[i].SetPosition(0, Vector3.zero + Vector3.up*Random.Range(-yOffset, yOffset));
			lineRenderers[i].SetPosition(segments -1, Vector3.zero + Vector3.forward*lenght + Vector3.up *Random.Range(-yOffset, yOffset));

			for(int j=1;j<segments-1;j++)
			{
				// Inner points sit evenly along z with jitter, e.g. lenght 4.55 over 5 gaps puts
				// them 0.91 apart, each offset within ±xOffset, ±yOffset and ±zDistanceDifference.
				Vector3 finalPosition = new Vector3(Random.Range(-xOffset, xOffset), Random.Range(-yOffset, yOffset), j*(lenght/(segments-1)) + Random.Range(-zDistanceDifference, zDistanceDifference));
				lineRenderers[i].SetPosition(j, finalPosition);
			}
		}
	}
}
