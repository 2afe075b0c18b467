// Stand-in for RootMotion.FinalIK's LimbIK component and its solver; not the real library.
// The solver keeps its chain, targets and weights and moves nothing.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class LimbIK : MonoBehaviour
    {
        public IKSolverLimb solver = new IKSolverLimb();
    }

    public class IKSolverLimb
    {
        public enum BendModifier { Animation }

        public BendModifier bendModifier;
        public float bendModifierWeight;

        private Transform bone1, bone2, bone3, root;
        private Vector3 ikPosition;
        private Quaternion ikRotation = Quaternion.identity;
        private float ikPositionWeight, ikRotationWeight;

        public void SetChain(Transform bone1, Transform bone2, Transform bone3, Transform root)
        {
            this.bone1 = bone1;
            this.bone2 = bone2;
            this.bone3 = bone3;
            this.root = root;
        }

        public void SetIKPositionWeight(float weight) { ikPositionWeight = weight; }
        public void SetIKRotationWeight(float weight) { ikRotationWeight = weight; }
        public void SetIKPosition(Vector3 position) { ikPosition = position; }
        public void SetIKRotation(Quaternion rotation) { ikRotation = rotation; }

        // Solves nothing: the bones stay where the animation put them.
        public void Update() { }
    }
}
