/*
 * An empty component; it adds no behaviour beyond being attachable.
 */
using UnityEngine;

public class BannerCameraScaler : MonoBehaviour {

}
