/*
 * Frame-driven tweens for HUD values. HudAnimation and VectorAnimation move a float or Vector3
 * from FromValue to ToValue over Duration seconds, with an AnimationCurve shaping the progress.
 * Neither advances by itself, so the owner calls the update method once per frame while IsActive
 * is true. UpdateHudAnimation also writes the value into a UI Text. AnimationHandler runs several
 * AnimationObjects on one shared timer, forward or reversed, gives each object its own slice of
 * the timeline and pushes each new value through the object's OnUpdate callback.
 */
namespace Fashionista.GUI
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    [Serializable]
    public class HudAnimation
    {
        public HudAnimation(float duration)
        {
            Duration = duration;
        }

        public bool IsActive { get; set; }

        public float Timer { get; set; }

        public float FromValue { get; set; }

        public float ToValue { get; set; }

        public float CurrentValue { get; set; }

        public float Duration;

        public AnimationCurve Curve;

        public Action UpdateAnimation{ get; set; }

        /// <summary>
        /// Without override, a call made while running starts from CurrentValue and ignores
        /// fromValue: a counter at 40 retargeted to 150 continues from 40 with no jump. With
        /// override true the value jumps to fromValue but Timer is kept, so the new run finishes in
        /// the time that remains.
        /// </summary>
        public void StartAnimation(float fromValue, float toValue, bool overrideBasehaviour = false)
        {
            if (this.IsActive && !overrideBasehaviour)
            {
                this.FromValue = this.CurrentValue;
            }
            else
            {
                this.CurrentValue = this.FromValue = fromValue;
            }

            this.ToValue = toValue;

            this.IsActive = true;

            if (!overrideBasehaviour)
            {
                this.Timer = 0.0f;
            }
        }

        public void UpdateCurrentValue()
        {
            // The end test comes before the timer advances, so the value snaps to ToValue one call
            // after Timer passes Duration.
            if (this.Timer / this.Duration >= 1)
            {
                this.EndAndReset();
                return;
            }

            this.Timer += Time.deltaTime;

            // The curve maps normalized time to a blend factor, and Mathf.Lerp clamps it to 0..1.
            // With From 0, To 100 and a curve value of 0.25 at half time, CurrentValue is 25.
            var time = this.Curve.Evaluate(this.Timer / this.Duration);

            this.CurrentValue = Mathf.Lerp(this.FromValue, this.ToValue, time);
        }

        public void EndAndReset()
        {
            this.IsActive = false;
            this.Timer = 0.0f;
            this.CurrentValue = this.ToValue;
        }

        /// <summary>
        /// Static variant for counters that writes the value to textComponent on every call. At the
        /// end it copies ToValue into FromValue but leaves Timer alone, so a later StartAnimation
        /// without override is what rewinds it.
        /// </summary>
        public static void UpdateHudAnimation(HudAnimation animation, Text textComponent, bool formatNumber = true, string formattedString = null)
        {
            if(animation.Timer / animation.Duration >= 1.0f)
            {
                animation.IsActive = false;
                animation.CurrentValue = animation.FromValue = animation.ToValue;
                ApplyText(animation, textComponent, formatNumber, formattedString);
                return;
            }

            animation.Timer += Time.deltaTime;

            var time = animation.Curve.Evaluate(animation.Timer / animation.Duration);

            // The value is truncated to a whole number for display: 0 to 100 at a blend of 0.379
            // shows 37.
            animation.CurrentValue = (int)Mathf.Lerp(animation.FromValue, animation.ToValue, time);
            ApplyText(animation, textComponent,formatNumber, formattedString);
        }

        private static void ApplyText(HudAnimation animation, Text textComponent, bool formatNumber, string formattedString)
        {
			// formattedString is a composite format whose {0} receives the number. With
			// formatNumber false, "{0}/50" and a value of 12 give "12/50".
			string result =(formatNumber) ? Foundation.GUI.GUIManager.Instance.FormatNumber(animation.CurrentValue) : animation.CurrentValue.ToString();
            if(formattedString != null)
            {
                result = string.Format(formattedString, result);
			}
		
            textComponent.text = result;
        }
	}

    [Serializable]
    public class VectorAnimation
    {
        public VectorAnimation(float duration)
        {
            this.Duration = duration;
        }

        public bool IsActive { get; set; }
        public float Timer { get; set; }
        public Vector3 FromValue { get; set; }
        public Vector3 ToValue { get; set; }
        public Vector3 CurrentValue { get; set; }

        public float Duration;
        public AnimationCurve Curve;

        /// <summary>
        /// Always restarts from fromValue with a fresh timer. CurrentValue keeps its old value
        /// until the first UpdateCurrentValue.
        /// </summary>
        public void StartAnimation(Vector3 fromValue, Vector3 toValue)
        {
            this.FromValue = fromValue;
            this.ToValue = toValue;
            this.IsActive = true;
            this.Timer = 0.0f;
        }

        public void UpdateCurrentValue()
        {
            if (this.Timer / this.Duration >= 1)
            {
                this.EndAndReset();
                return;
            }

            this.Timer += Time.deltaTime;

            var time = this.Curve.Evaluate(this.Timer / this.Duration);

            this.CurrentValue = Vector3.Lerp(this.FromValue, this.ToValue, time);
        }

        public void EndAndReset()
        {
            this.IsActive = false;
            this.CurrentValue = this.ToValue;
        }
    }

    /// <summary>
    /// Start and End are fractions of the owning handler's Duration. OnUpdate is called without a
    /// null check, so every object given to Setup needs one.
    /// </summary>
    [Serializable]
    public class AnimationObject
    {
        public string Name;
        public AnimationCurve Curve;
        [Range(0.0f, 1.0f)]
        public float Start;
        [Range(0.0f, 1.0f)]
        public float End;

        public float FromValue { get; set; }
        public float ToValue { get; set; }
        public float CurrentValue { get; set; }
        public bool IsActive { get; set; }
        public Action<float> OnUpdate { get; set; }
    }

    [Serializable]
    public class AnimationHandler
    {
        public float Duration;

        List<AnimationObject> animations;
        /// <summary>
        /// Objects that were inside their window when StartAnimation was last called.
        /// </summary>
        List<AnimationObject> wasActive;

        public AnimationHandler()
        {
            animations = new List<AnimationObject>();
            wasActive = new List<AnimationObject>();
        }

        public AnimationHandler(float duration) : this()
        {
            this.Duration = duration;
        }

        public bool IsActive { get; set; }
        public bool IsReversed { get; set; }
        public bool IsSetup { get; set; }

        public float Timer { get; set; }

        public void Setup(AnimationObject[] objects)
        {
            animations.Clear();
            animations.AddRange(objects);
            IsSetup = true;
        }

        /// <summary>
        /// A reversed start from rest sets Timer to Duration so it can count down. If a forward run
        /// was interrupted part way, Timer is kept and the reverse run starts from that point.
        /// </summary>
        public void StartAnimation(bool reverse)
        {
            IsActive = true;
            IsReversed = reverse;
            if(IsReversed && Timer == 0.0f)
            {
                Timer = Duration;
            }
            wasActive.Clear();
            for(int i = 0; i < animations.Count; i++)
            {
                AnimationObject animation = animations[i];
                if(animation.IsActive)
                {
                    wasActive.Add(animation);
                }
            }
        }

        public void Update()
        {
            // While idle, each object eases toward FromValue (reversed) or ToValue by
            // Time.deltaTime / Duration per call, a step in value units. With Duration 2 and a
            // 0.016 s frame it moves 0.008, and it keeps drifting for as long as Update is called.
            if(!IsActive)
            {
                for (int i = 0; i < animations.Count; i++)
                {
                    AnimationObject animation = animations[i];
                    if (IsReversed)
                    {
                        animation.CurrentValue = Mathf.MoveTowards(animation.CurrentValue, animation.FromValue, Time.deltaTime / Duration);
                    }
                    else
                    {
                        animation.CurrentValue = Mathf.MoveTowards(animation.CurrentValue, animation.ToValue, Time.deltaTime / Duration);
                    }

                    animation.OnUpdate(animation.CurrentValue);
                }
                return;
            }
            // Each direction checks its end before stepping, so the frame that crosses the
            // boundary is drawn with a clamped time of 0 or 1.
            if (IsReversed)
            {
                if(Timer <= 0.0f)
                {
                    EndAndReset();
                    return;
                }
                Timer -= Time.deltaTime;
            }
            else
            {
                if (Timer / Duration >= 1.0f)
                {
                    EndAndReset();
                    return;
                }
                Timer += Time.deltaTime;
            }

            var time = Mathf.Clamp01(Timer / Duration);

            for(int i = 0; i < animations.Count; i++)
            {
                AnimationObject animation = animations[i];
                bool wasActive = animation.IsActive;
                animation.IsActive = time >= animation.Start && time <= animation.End;
                if (animation.IsActive || wasActive)
                {
                    float time2 = 0;
                    // On the frame an object leaves its window, it is pinned to its curve end (1
                    // forward, 0 reversed). A large frame step therefore cannot leave it short of
                    // its final value.
                    if(wasActive && !animation.IsActive)
                    {
                        time2 = (IsReversed) ? 0 : 1;
                    }
                    else
                    {
                        // Remaps the shared time into the window: Start 0.2, End 0.6 and time 0.4
                        // give 0.5.
                        time2 = Mathf.Clamp01((time - animation.Start) / (animation.End - animation.Start));
                    }
                    animation.CurrentValue = Mathf.Lerp(animation.FromValue, animation.ToValue, animation.Curve.Evaluate(time2));
                    animation.OnUpdate(animation.CurrentValue);
                }
            }

            for (int i = 0; i < this.wasActive.Count; i++)
            {
                AnimationObject animation = this.wasActive[i];
                if(!IsActive)
                {
                    if (IsReversed)
                    {
                        animation.CurrentValue = Mathf.MoveTowards(animation.CurrentValue, animation.FromValue, Time.deltaTime / Duration);
                    }
                    else
                    {
                        animation.CurrentValue = Mathf.MoveTowards(animation.CurrentValue, animation.ToValue, Time.deltaTime / Duration);
                    }

                    animation.OnUpdate(animation.CurrentValue);
                }
            }
        }

        /// <summary>
        /// Each CurrentValue is left as it is. Setting Timer to 0 also makes the next reversed
        /// start begin from Duration.
        /// </summary>
        public void EndAndReset()
        {
            IsActive = false;
            Timer = 0.0f;
            for(int i = 0; i < animations.Count; i++)
            {
                AnimationObject animation = animations[i];
                animation.IsActive = false;
            }
            this.wasActive.Clear();
        }
    }
}
