/*
 * Declares a component that has no fields, methods or behaviour.
 */
using UnityEngine;

public class FloorBloodController : MonoBehaviour
{
}
