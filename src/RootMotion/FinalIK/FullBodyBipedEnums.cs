/*
 * Names the four limb chains and nine effector points of a full-body biped rig used by Final IK.
 */
namespace RootMotion.FinalIK {
    [System.Serializable]
    public enum FullBodyBipedChain {
        LeftArm,
        RightArm,
        LeftLeg,
        RightLeg
    }

    [System.Serializable]
    public enum FullBodyBipedEffector {
        Body,
        LeftShoulder,
        RightShoulder,
        LeftThigh,
        RightThigh,
        LeftHand,
        RightHand,
        LeftFoot,
        RightFoot
    }
}
