/*
 * Keeps the doll's current pose and writes it to the Animator's integer parameter "Pose". The
 * parameter's hash is computed once.
 */
using UnityEngine;

namespace Fashionista.Animations
{
	public class AnimatorDollPoses : MonoBehaviour
	{
		private const string POSE_PARAMETER = "Pose";
		private DollPose currentDollPose;

		private Animator animator;
		private int animatorVariableId = Animator.StringToHash(POSE_PARAMETER);

		public int GetCurrentPoseAsInt { get { return (int)currentDollPose; }}
		public DollPose GetCurrentPoseAsEnum { get { return currentDollPose; }}

		public void SetPose(DollPose pose)
		{
			currentDollPose = pose;
			// The pose is always stored, but the Animator only receives it once it exists and is
			// initialized.
			if(animator != null && animator.isInitialized)
			{
				animator.SetInteger(animatorVariableId, (int)currentDollPose);
			}
		}

		private void Awake()
		{
			animator = GetComponent<Animator>();
			SetPose(DollPose.Pose01);
		}
	}
}
