/*
 * Shares one loading popup among all callers through a static reference count, and can animate a
 * percentage counter toward a target value. Create makes the popup when the count is zero and
 * otherwise returns the shared instance. Each Create must be paired with one RemoveReference. For
 * example, two Create calls give a count of 2, and one RemoveReference leaves 1 with the instance
 * kept. Update raises the shown value by one for each TIME_PER_NUMBER of unscaled time.
 */
using System;
using Backend.Requests;
using Fashionista.Events;
using Fashionista.Game;
using Foundation;
using Foundation.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Popups
{
	public class LoadingPopup : BasicPopup
	{
		private static LoadingPopup loadinPopupInstance;
		private static int loadingPopupRefCount;

		public const int PERCENTAGE_STEP = 25;
		private const float TIME_PER_NUMBER = 0.01f;

		private int targetValue;
		private int currentValue;
		private float timer;
		private bool usePercentage;
		private float timePerNumber = TIME_PER_NUMBER;

		public Text Percentage;

		public int TargetValue
		{
			get
			{
				return this.targetValue;
			}
		}

		private void OnEnable()
		{
			this.Percentage.gameObject.SetActive(this.usePercentage);
		}

		public static LoadingPopup Create(bool usePercentage = false)
		{
			// While references exist, the existing popup is reused instead of creating a second
			// one. A null instance with a positive count is logged but still returned.
			if (LoadingPopup.loadingPopupRefCount > 0)
			{
				if (LoadingPopup.loadinPopupInstance == null)
				{
					Debug.LogErrorFormat("[LoadingPopup]: LoadingPopup ref count mismatch! Current Ref Count: {0}", LoadingPopup.loadingPopupRefCount);
                }
				LoadingPopup.loadingPopupRefCount++;
				return LoadingPopup.loadinPopupInstance;
			}
			
			LoadingPopup.loadinPopupInstance = PopupManager.Instance.CreatePopup(PopupType.Loading, true) as LoadingPopup;
			LoadingPopup.loadinPopupInstance.Percentage.gameObject.SetActive(usePercentage);
            LoadingPopup.loadingPopupRefCount++;

			return LoadingPopup.loadinPopupInstance;
		}

		public static int RemoveReference()
		{
			// At zero only the static reference is cleared. The popup itself is removed through
			// PopupManager by the caller.
			if (--LoadingPopup.loadingPopupRefCount == 0)
			{
				LoadingPopup.loadinPopupInstance = null;
			}
			return LoadingPopup.loadingPopupRefCount;
		}

		public static int RefCount
		{
			get
			{
				return LoadingPopup.loadingPopupRefCount;
			}
		}

		public void IncrementTargetPercentage(int incrementValue)
		{
			// Adds to the current target, not to the shown value. For example, target 25 plus
			// PERCENTAGE_STEP gives 50.
			this.SetTargetPercentage(TargetValue + incrementValue);
		}

		public void SetTargetPercentage(int tagetPercentage)
		{
			// Ignored when the new target equals the shown value, or when the percentage text is
			// inactive. Targets are capped at 100.
			if (tagetPercentage == this.currentValue) return;

			if (this.Percentage != null && this.Percentage.isActiveAndEnabled)
			{
				this.targetValue = Math.Min(tagetPercentage, 100);
			}
		}

		public void SetPercentageImmediately(int percentage)
		{
			this.currentValue = percentage;
			this.UpdatePercentageText();
		}

		private void UpdatePercentageText()
		{
            this.Percentage.text = this.currentValue.ToString() + "%";
		}

		protected override void Update()
		{
			// Counts only upward. A target below the shown value leaves the text unchanged.
			if (this.targetValue > this.currentValue)
			{
				this.timer += Time.unscaledDeltaTime;
				float lastValue = this.currentValue;
				// Uses unscaled time, so the count runs while the game is paused. For example,
				// with target 50 and 0.035 s elapsed, three steps run, the value reaches 3 and
				// about 0.005 s carries over.
				while (this.timer >= this.timePerNumber && this.currentValue != this.targetValue)
                {
                    ++this.currentValue;
                    this.timer -= this.timePerNumber;
				}

				// The text is rebuilt only on frames where the value moved.
				if (this.currentValue > lastValue)
				{
					this.UpdatePercentageText();
				}
			}
		}
	}
}
