/*
 * Makes one skeleton follow another. OnAttached, called from a controller's RegisterSlave,
 * collects the transforms under this root bone and marks the maps dirty. The first
 * UpdateTransforms then matches each bone to the controller bone with the same chain of names, and
 * every later frame copies local position, rotation and scale through that map. Configured manual
 * overrides are then added on top. OnDetached restores the recorded rest pose and drops the maps.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Fashionista.Animations
{
	/// <summary>
	/// Copies transforms from an other animator.
	/// </summary>
	public class AnimatorSlave : MonoBehaviour
	{
		public GameObject RootBone;

		public ManualTransform[] ManualTransform;

		private Transform[] transforms;
		private TransformData[] transformData;
		/// <summary>
		/// Maps the index of a bone in transforms to the index of its matching bone in the
		/// controller's array.
		/// </summary>
		private Dictionary<int, int> transformMap;
		/// <summary>
		/// Maps the index of a bone in transforms to the manual override whose Bone matched the
		/// same controller bone.
		/// </summary>
		private Dictionary<int, ManualTransform> manualTransformMap;
		/// <summary>
		/// Set by SetupTransforms so the maps are built lazily on the next update, when the
		/// controller's transforms are available.
		/// </summary>
		private bool dirtyMaps;

		private AnimatorController animatorController;

		private void Awake()
		{
			Transform roothBone;
			if(RootBone == null && AnimatorUtility.FindRootBone(gameObject, out roothBone))
				RootBone = roothBone.gameObject;
		}

		public AnimatorController Controller { get { return animatorController; }}

		private void SetupTransforms()
		{
			if(RootBone == null)
				return;
			transforms = AnimatorUtility.TransformsIn(RootBone);
			transformData = AnimatorUtility.TransformDataIn(transforms);
			transformMap = new Dictionary<int, int>();
            manualTransformMap = new Dictionary<int, ManualTransform>();
			dirtyMaps = true;
		}

		/// <summary>
		/// The maps are set to null, so UpdateTransforms needs a new OnAttached, which calls
		/// SetupTransforms, before it can run again.
		/// </summary>
		private void ResetTransforms()
		{
			AnimatorUtility.ResetTransformsTo(transforms, transformData);
			if(transformMap != null)
			{
				transformMap.Clear();
				transformMap = null;
			}
			if(manualTransformMap != null)
			{
				manualTransformMap.Clear();
				manualTransformMap = null;
			}
		}

		public void OnAttached(AnimatorController animatorController)
		{
			this.animatorController = animatorController;
			SetupTransforms();
		}

		public void OnDetached()
		{
			ResetTransforms();
			animatorController = null;
		}

		/// <summary>
		/// Called every LateUpdate by the controller. It does nothing until SetupTransforms has
		/// found bones.
		/// </summary>
		public void UpdateTransforms(Transform[] externalTransforms)
		{
			if(transforms == null || transforms.Length == 0)
			{
				return;
			}

			/// Build any dirty maps before sampling transforms.
			if(dirtyMaps)
			{
				BuildMaps(externalTransforms);
				dirtyMaps = false;
			}

			Transform transform;
			Transform externalTransform;
			int index;
			for(int i = 0; i < transforms.Length; i++)
			{
				// Bones with no match in the controller are left untouched.
				if(transformMap.TryGetValue(i, out index) && index < externalTransforms.Length)
				{
					transform = transforms[i];
					externalTransform = externalTransforms[index];

                    transform.localPosition = externalTransform.localPosition;
                    transform.localRotation = externalTransform.localRotation;
                    transform.localScale = externalTransform.localScale;

                    /// If we find the bone in our manual overrides, apply changes on top one by one.
                    ManualTransform mt;
                    // Offset is added to the copied position, and Scale replaces the copied scale
                    // outright; rotation keeps the copied value.
                    if (manualTransformMap.TryGetValue(i, out mt))
                    {
                        transform.localPosition += mt.Offset;
                        transform.localScale = mt.Scale;
                    }

                }
			}
		}

		/// <summary>
		/// Compares every controller bone with every slave bone, so the work grows with the product
		/// of the two counts; it runs only when the maps are dirty.
		/// </summary>
		private void BuildMaps(Transform[] externalTransforms)
		{
			Transform transform;
			Transform externalTransform;
			for(int j = 0; j < externalTransforms.Length; j++)
			{
				externalTransform = externalTransforms[j];
				for(int i = 0; i < transforms.Length; i++)
				{
					transform = transforms[i];
					if(ValidateTransform(transform, externalTransform))
					{
						transformMap[i] = j;

						// For each manual override, its Bone is matched against the same
						// controller bone, so the override is keyed by this slave bone's index.
						for(int k = 0; k < ManualTransform.Length; k++)
						{
                            if (ManualTransform[k].Bone == null)
                                continue;

                            if (ValidateTransform(ManualTransform[k].Bone.transform, externalTransform))
							{
								manualTransformMap.Add(i, ManualTransform[k]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks up both hierarchies comparing names until the slave side reaches its own root. For
		/// example, Spine/Arm matches only a controller bone named Arm whose parent is named Spine,
		/// with the root's name compared last.
		/// </summary>
		private bool ValidateTransform(Transform transform, Transform externalTransform)
		{
			bool isRoot = transform == transforms[0];
			if(transform.name == externalTransform.name)
			{
				if(isRoot == false)
					return ValidateTransform(transform.parent, externalTransform.parent);
				else
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Per-bone override set in the inspector: Offset is added to the copied local position, and
	/// Scale replaces the copied local scale.
	/// </summary>
	[System.Serializable]
	public class ManualTransform
	{
        public GameObject Bone;
		public Vector3 Scale;
		public Vector3 Offset;
	}
}
