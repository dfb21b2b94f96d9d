/*
 * Drives skeletons that copy this one. Awake finds the root bone and records the rest pose of
 * every transform under it. Slaves are registered once each and told about attachment. Each
 * LateUpdate passes this skeleton's transforms to every slave, which copies their local values
 * onto matching bones.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Fashionista.Animations
{
	public class AnimatorController : MonoBehaviour
	{
		public GameObject RootBone;

		private Transform[] transforms;
		private TransformData[] transformData;
		private List<AnimatorSlave> animatorSlaves = new List<AnimatorSlave>();

		void Awake()
		{
			Transform roothBone;
			// An explicitly assigned RootBone is kept; only when it is empty is a child named
			// "RootBone" looked up.
			if(RootBone == null && AnimatorUtility.FindRootBone(gameObject, out roothBone))
				RootBone = roothBone.gameObject;
			if(RootBone)
			{
				transforms = AnimatorUtility.TransformsIn(RootBone);
				transformData = AnimatorUtility.TransformDataIn(transforms);
			}
		}

		public void Reset()
		{
			ResetTransforms();
			// Slaves are dropped from the list without OnDetached, so unlike UnregisterSlave they
			// are not notified.
			animatorSlaves.Clear();
		}

		public void ResetTransforms()
		{
			AnimatorUtility.ResetTransformsTo(transforms, transformData);
		}

		/// <summary>
		/// Duplicate registration is ignored, so OnAttached, which rebuilds the slave's transforms
		/// and marks its maps for rebuilding, runs only once per registration.
		/// </summary>
		public void RegisterSlave(AnimatorSlave slave)
		{
			if(animatorSlaves.Contains(slave) == false)
			{
				animatorSlaves.Add(slave);
				slave.OnAttached(this);
			}
		}

		public void UnregisterSlave(AnimatorSlave slave)
		{
			if(animatorSlaves.Remove(slave))
			{
				slave.OnDetached();
			}
		}

		/// <summary>
		/// LateUpdate runs after Unity's animation update, so slaves copy the pose animated for
		/// this frame.
		/// </summary>
		public void LateUpdate()
		{
			if(transforms == null || transforms.Length == 0)
				return;

			AnimatorSlave slave;
			for(int i = 0; i < animatorSlaves.Count; i++)
			{
				slave = animatorSlaves[i];
				slave.UpdateTransforms(transforms);
			}
		}
	}
}
