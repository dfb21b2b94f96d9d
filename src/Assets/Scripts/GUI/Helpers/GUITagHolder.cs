/*
 * Holds an item's optional "new" and revenue tag objects and its particle system. Awake hides both
 * tags and caches the first ParticleSystem found. SetTagActive then toggles any tag except NewTag.
 */
using UnityEngine;
using UnityEngine.UI;
using Fashionista.Game;
using Fashionista.GUI.Extensions;

namespace Fashionista.GUI.Helpers
{
	//-----------------------------------------------------------------------------
	//-----------------------------------------------------------------------------
	public class GUITagHolder : MonoBehaviour
	{
		public ParticleSystem 	ParticleSystem {get; private set;}
		
		public GameObject 		NewTag;
		public GameObject 		RevenueTag;

		public AnimationCurve AnimationCurve;

		private Vector3			animateFrom;
		private Vector3			animateTo;
		private Transform 		animateTransform;
		private float 			animation = 1f;

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		private void Awake()
		{
			if(this.NewTag != null)
			{
				ActiveGameObjectManager.Instance.SetActive(this.NewTag, false);
			}
			if(this.RevenueTag != null)
			{
				ActiveGameObjectManager.Instance.SetActive(this.RevenueTag, false);
			}

			// GetComponentInChildren checks this object first, then its children, and only on
			// active objects. The property stays null if nothing is found.
			this.ParticleSystem = GetComponentInChildren<ParticleSystem>();
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetTagActive(GameObject tag, bool active)
		{
			// Passing NewTag is a no-op, so this method never re-shows NewTag after Awake hides
			// it. Null tags are ignored as well.
			if(this.NewTag == tag)
			{
				return;
			}

			if(tag != null)
			{
				ActiveGameObjectManager.Instance.SetActive(tag, active);
			}
		}
	}
}
