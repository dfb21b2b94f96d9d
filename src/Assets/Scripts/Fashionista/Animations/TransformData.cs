/*
 * Holds a transform's local position, rotation and scale as one value.
 */
using UnityEngine;

namespace Fashionista.Animations
{
	public struct TransformData
	{
		public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale;
	}
}
