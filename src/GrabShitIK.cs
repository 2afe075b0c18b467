/*
 * Sets animator inverse kinematics goals in Unity's OnAnimatorIK callback. While ikActive is set,
 * both hands and both feet are pulled toward the matching target transforms at the shared weight.
 * While it is clear, only the right hand is released.
 */
using UnityEngine;

public class GrabShitIK : MonoBehaviour {

	protected Animator animator;

	/// <summary>
	/// Turns inverse kinematics on for all four limbs at once; clearing it sets only the right
	/// hand's weights to zero.
	/// </summary>
	public bool ikActive = false;
	public Transform rightHandObj = null;
	public Transform leftHandObj = null;
	public Transform rightFootObj = null;
	public Transform leftFootObj = null;
	
	public Transform hand;
	public Transform root;
	public float weight = 1.0f;

	void Start ()
	{
		animator = GetComponent<Animator>();
	}

	void Update ()
	{
	}

	//a callback for calculating IK
	void OnAnimatorIK()
	{
		if(animator)
		{

			//if the IK is active, set the position and rotation directly to the goal. 
			if(ikActive) 
			{
				// The weights are set every IK pass even when no targets are assigned, and 0 to 1
				// is the range Animator works with.
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, weight);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand, weight);
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, weight);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, weight);
				animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, weight);
				animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, weight);
				animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, weight);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, weight);

				// Only rightHandObj is checked, so the other three targets must be assigned
				// whenever it is.
				if(rightHandObj != null)
				{

					animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandObj.position);
					animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandObj.rotation);
					animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandObj.position);
					animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandObj.rotation);
					animator.SetIKPosition(AvatarIKGoal.RightFoot, rightFootObj.position);
					animator.SetIKRotation(AvatarIKGoal.RightFoot, rightFootObj.rotation);
					animator.SetIKPosition(AvatarIKGoal.LeftFoot, leftFootObj.position);
					animator.SetIKRotation(AvatarIKGoal.LeftFoot, leftFootObj.rotation);
				}

			}

			//if the IK is not active, release the right hand
			else 
			{
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
			}
		}
	}

}
