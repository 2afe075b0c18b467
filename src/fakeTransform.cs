using UnityEngine;

struct fakeTransform
{
	public Vector3 	localPosition;
	public Vector3 	up;
	public Vector3 	right;
	public Vector3 	forward;
	public Quaternion 	localRotation;
	
	public void RotateAround(Vector3 center, Vector3 axis, float angle)
	{
	    Vector3 pos = localPosition;
	    Quaternion rot = Quaternion.AngleAxis(angle, axis); // get the desired rotation
	    Vector3 dir = pos - center; // find current direction relative to center
	    dir = rot * dir; // rotate the direction
	    localPosition = center + dir; // define new position
	    // rotate object to keep looking at the center:
	    Quaternion myRot = localRotation;
	    localRotation *= Quaternion.Inverse(myRot) * rot * myRot;
	}
	
	
}
