/*
 * A MonoBehaviour whose Start and Update hooks both do nothing.
 */
using UnityEngine;

public class AimHUD : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
