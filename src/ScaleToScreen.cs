/*
 * Scales this object at start by the configuration's X and Y screen factors, keeping Z at 1.
 */
using UnityEngine;

public class ScaleToScreen : MonoBehaviour
{
		[SerializeField]
		private bool bannerOffset;
        // Use this for initialization
        void Start()
        {
			transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(),
						Configuration.Instance.getScaleYFactor(),1);
        }
		
	
}
