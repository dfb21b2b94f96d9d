using UnityEngine;

namespace Fashionista.Animations
{
	public class AnimatorUtility
	{
		/// <summary>
		/// Finds 'RootBone' on GameObject if it exists.
		/// </summary>
		/// <returns><c>true</c>, if root bone was found, <c>false</c> otherwise.</returns>
		/// <param name="gameObject">GameObject.</param>
		/// <param name="transform">Transform.</param>
		public static bool FindRootBone(GameObject gameObject, out Transform transform)
		{
			if(gameObject == null)
			{
				transform = null;
				return false;
			}

			// Searches direct children only, by exact name.
			transform = gameObject.transform.Find("RootBone");
			return transform != null;
		}

		/// <summary>
		/// Returns all transforms in GameObject and its children.
		/// </summary>
		/// <param name="gameObject">Game object.</param>
		public static Transform[] TransformsIn(GameObject gameObject)
		{
			// The list includes the object itself at index 0 and any inactive children are left
			// out.
			return gameObject.GetComponentsInChildren<Transform>();
		}

		/// <summary>
		/// Collects local data from transform, position, rotation, scale.
		/// </summary>
		/// <returns>The data in.</returns>
		/// <param name="gameObject">Game object.</param>
		public static TransformData[] TransformDataIn(GameObject gameObject)
		{
			return TransformDataIn(TransformsIn(gameObject));
		}

		/// <summary>
		/// Collects local data from transform's, position, rotation, scale.
		/// </summary>
		/// <returns>The data in.</returns>
		/// <param name="transforms">Transforms.</param>
		public static TransformData[] TransformDataIn(Transform[] transforms)
		{
			Transform transform;
			// Entries line up by index with the transforms array; ResetTransformsTo relies on
			// that.
			TransformData[] transformData = new TransformData[transforms.Length];
			for(int i = 0; i < transforms.Length; i++)
			{
				transform = transforms[i];
				transformData[i].localPosition = transform.localPosition;
				transformData[i].localRotation = transform.localRotation;
				transformData[i].localScale = transform.localScale;
			}
			return transformData;
		}

		/// <summary>
		/// Sets local transform of position, rotation and scale.
		/// </summary>
		/// <param name="transforms">Transforms.</param>
		/// <param name="transformData">Transform data.</param>
		public static void ResetTransformsTo(Transform[] transforms, TransformData[] transformData)
		{
			// If the arrays are missing or differ in length, nothing is restored at all, not even
			// in part.
			if(transforms == null || transformData == null || transforms.Length != transformData.Length)
			{
				return;
			}

			Transform transform;
			TransformData tD;
			for(int i = 0; i < transforms.Length; i++)
			{
				transform = transforms[i];
				tD = transformData[i];

				transform.localPosition = tD.localPosition;
				transform.localRotation = tD.localRotation;
				transform.localScale = tD.localScale;
			}
		}
	}
}
