/*
 * Plays a showcase result as a sequence of stages that a tap can advance. First the earned stars
 * light up, then the rewarded stars fly into a collector and raise a star slider, then a gift box
 * opens, and then the cash, fame and gem rewards appear in turn before the popup closes.
 * animationStep tracks the stage; StepAnimation advances it on a background tap or when a stage
 * completes, and LateUpdate runs the current stage each frame once the enter animation is done.
 * Each advance snaps earlier stages to their end through FinishPreviousAnimations, so skipping
 * ahead never leaves one half played.
 */
using Fashionista.GUI;
using Fashionista.GUI.Helpers;
using Fashionista.Helpers;
using Fashionista.Users;
using Fashionista.Game.Showcase;
using UnityEngine;
using UnityEngine.UI;
using Webp;
using I2.Loc;

namespace Fashionista.GUI.Popups
{
    public class ShowcaseRewardPopup : BasicPopup
    {
        /// <summary>
        /// Total seconds over which the star reveal thresholds are spread.
        /// </summary>
        [SerializeField] private float starsDuration = 5;
        public AnimationCurve StarCollectCurve;
        public WebpSpriteRenderer BannerRenderer;
        [SerializeField] private Image[] stars;
        [SerializeField] private Image[] starBackgrounds;
        [SerializeField] private Animator[] starAnimators;
        [SerializeField] private string starAnimation;
        /// <summary>
        /// Per-star progress from 0 to 1 for the fly-to-collector stage.
        /// </summary>
        private float[] starCollectAmounts;
        [SerializeField] private AnimationCurve starAnimationCurve;
        private float timer;
        /// <summary>
        /// Rewarded stars still to be added to the slider; each one lowers it by one as it lands.
        /// </summary>
        private int starsAnimated;
        private int starsRewarded;
        /// <summary>
        /// Number of stars lit in the reveal stage; only the first starVerdict stars get reveal
        /// thresholds.
        /// </summary>
        private int starVerdict;
        private bool startAnimation;
        /// <summary>
        /// Reveal thresholds as fractions of starsDuration.
        /// </summary>
        private float[] eachStarDuration;
        private int starIndex;
        [SerializeField] private GUIStars GUIStars;
        [SerializeField] private Transform StarCollect;
        [SerializeField] private SimpleResourceReward[] resourceRewards;
        /// <summary>
        /// Stage index: 0 before start, then 1 stars, 2 collect, 3 gift box, 4 resources, 5 waiting
        /// for a tap, and 6 or more closes.
        /// </summary>
        private int animationStep;
        /// <summary>
        /// Stage run every LateUpdate with false; it is null for stages driven by the animator or
        /// waiting on a tap.
        /// </summary>
        private System.Action<bool> currentAnimation;
        private Player player;
        public static ShowcaseRewardPopup CreatePopup(ShowcaseEvent showcase, int starsRewarded, int starVerdict, int likes, int cash, int fame, int gems, int fans, int tickets, string startSound)
        {
            ShowcaseRewardPopup popup = PopupManager.Instance.CreatePopup(PopupType.ShowcaseReward, true, false, startSound) as ShowcaseRewardPopup;
            // The background button is repurposed so a tap skips to the next stage instead of
            // closing.
            popup.BackgroundButton.onClick.RemoveAllListeners();
            popup.BackgroundButton.onClick.AddListener(popup.StepAnimation);
            popup.BannerRenderer.ExternalSetImage(showcase.UIBanner);
            string location = ShowcaseHelper.GetLocalizedLocation(showcase.LocalizedLocation);
            popup.Title.text = ScriptLocalization.Get("Events/" + showcase.UIName); //Showcase title
            popup.MainText.text = string.IsNullOrEmpty(location) ? string.Empty : location; //Subtitle
            // The reward slots are fixed by index: 0 cash, 1 fame and 2 gems.
            popup.resourceRewards[0].SetReward(cash, ResourceType.Cash);
            popup.resourceRewards[1].SetReward(fame, ResourceType.Fame);
            popup.resourceRewards[2].SetReward(gems, ResourceType.Gems);
            popup.starsRewarded = popup.starsAnimated = starsRewarded;
            popup.starVerdict = starVerdict;
            popup.player = UserManager.LocalPlayer;
            // The slider starts at the player's stars minus those still to animate. For example,
            // 12 stars with 3 rewarded starts it at 9, and it reaches 12 as the stars land.
            popup.GUIStars.SetupSlider(popup.player, popup.player.Stars - popup.starsAnimated);
            popup.SetupStars();
            popup.animationStep = 0;
            return popup;
        }
        private void DespawnItems()
        {
            // Setting the step to 6 makes FinishPreviousAnimations snap every stage to its end
            // before removal.
            animationStep = 6;
            FinishPreviousAnimations();
            PopupManager.Instance.RemovePopup(this, false);
        }
        private void SetupStars()
        {
            if (stars == null || stars.Length == 0)
            {
                return;
            }
            // For each star in the verdict, the threshold is the curve evaluated at its share of
            // the verdict. A verdict of 4 samples the curve at 0.25, 0.5, 0.75 and 1.
            eachStarDuration = new float[stars.Length];
            starCollectAmounts = new float[stars.Length];
            for (int i = 0; i < stars.Length; i++)
            {
                starAnimators[i].enabled = false;
                stars[i].color = new Color(1, 1, 1, 0);
                if (i < starVerdict)
                {
                    eachStarDuration[i] = starAnimationCurve.Evaluate((i + 1) / (float)starVerdict);
                }
            }
        }
        public void StepAnimation() //Continue to next animation
        {
            // A tap before the first stage jumps the popup animator's current state to its end,
            // skipping the enter animation.
            if (animationStep == 0)
            {
                PopupAnimator.Play(PopupAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 1f);
            }
            // Increments first, so FinishPreviousAnimations sees the new step and completes every
            // stage before it.
            animationStep++;
            switch (animationStep)
            {
                case 1:
                    currentAnimation = AnimateStars;
                    break;
                case 2:
                    FinishPreviousAnimations();
                    currentAnimation = AnimateStarCollect;
                    break;
                case 3:
                    FinishPreviousAnimations();
                    currentAnimation = null;
                    // The gift box plays on the animator; OnGiftboxDone advances from this step.
                    AnimateGiftbox(false);
                    break;
                case 4:
                    FinishPreviousAnimations();
                    currentAnimation = AnimateResources;
                    break;
                case 5:
                    FinishPreviousAnimations();
                    currentAnimation = null;
                    break;
                // A step of 5 leaves the popup idle until the next tap closes it.
                default:
                    if (animationStep >= 6)
                    {
                        DespawnItems();
                    }
                    break;
            }
        }
        private void AnimateStars(bool finishAnimation)
        {
            // Finishing enables every verdict star's animator and jumps it to the end of its
            // state, so all revealed stars appear at once.
            if (finishAnimation && starIndex < starVerdict)
            {
                for (int i = 0; i < starAnimators.Length && i < starVerdict; i++)
                {
                    Animator animator = starAnimators[i];
                    starAnimators[i].enabled = true;
                    animator.Play(animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 1f);
                }
                starIndex = starVerdict;
            }
            else if (!finishAnimation)
            {
                timer += Time.deltaTime;
                // A star is revealed once elapsed time passes its threshold. With starsDuration 5,
                // a threshold of 0.5 fires after 2.5 s.
                float ratio = timer / starsDuration;
                if (ratio > eachStarDuration[starIndex] && starIndex < starAnimators.Length && starIndex < starVerdict)
                {
                    starAnimators[starIndex].enabled = true;
                    starIndex++;
                }
                if (starIndex >= starVerdict)
                {
                    starIndex = starVerdict;
                    StepAnimation();
                }
            }
        }
        /// <summary>
        /// Only rewarded stars fly. Each moves at 2 units of progress per second (0.5 s per star)
        /// and starts only after the previous star passes 0.5, so they overlap in a cascade.
        /// </summary>
        private void AnimateStarCollect(bool finishAnimation)
        {
            bool animationFinished = true;
            for (int i = 0; i < starsRewarded; i++)
            {
                if (starCollectAmounts[i] < 1)
                {
                    if (finishAnimation)
                    {
                        starAnimators[i].enabled = false;
                        Color starBackgroundColor = starBackgrounds[i].color;
                        starBackgroundColor.a = 1f;
                        starBackgrounds[i].color = starBackgroundColor;
                        stars[i].transform.position = StarCollect.position;
                        stars[i].transform.localScale = Vector3.zero;
                        if (starsRewarded > 0)
                        {
                            // After snapping the stars into the collector, the slider is set with
                            // -1 and the pending count is zeroed so no later increments occur.
                            GUIStars.SetupSlider(player, -1);
                            starsAnimated = 0;
                        }
                    }
                    else
                    {
                        if (i != 0 && starCollectAmounts[i - 1] <= 0.5f)
                        {
                            continue;
                        }
                        starAnimators[i].enabled = false;
                        if (starCollectAmounts[i] == 0 && i < starsRewarded)
                        {
                            Color starBackgroundColor = starBackgrounds[i].color;
                            starBackgroundColor.a = 1f;
                            starBackgrounds[i].color = starBackgroundColor;
                        }
                        // True only on the frame a star's progress crosses 0.55, so the slider
                        // rises exactly once per landed star.
                        if (starsAnimated > 0 && starCollectAmounts[i] < 0.55f && starCollectAmounts[i] + Time.deltaTime * 2 >= 0.55f)
                        {
                            starsAnimated--;
                            GUIStars.SetupSlider(player, player.Stars - starsAnimated);
                        }
                        starCollectAmounts[i] = Mathf.MoveTowards(starCollectAmounts[i], 1f, Time.deltaTime * 2f);
                        float t = StarCollectCurve.Evaluate(starCollectAmounts[i]);
                        // Lerping from the current position by a growing t makes the star ease
                        // toward the collector while its scale shrinks to zero.
                        stars[i].transform.position = Vector3.Lerp(stars[i].transform.position, StarCollect.position, t);
                        stars[i].transform.localScale = Vector3.one * (1f - t);
                        if (t < 1)
                        {
                            animationFinished = false;
                        }
                    }
                }
            }
            if (!finishAnimation && animationFinished)
            {
                StepAnimation();
            }
        }
        private void FinishPreviousAnimations()
        {
            // Each check completes the stages already passed. At step 4, for example, stars,
            // collect and gift box are snapped, but the resources are not.
            if (animationStep > 1)
            {
                AnimateStars(true);
            }
            if (animationStep > 2)
            {
                AnimateStarCollect(true);
            }
            if (animationStep > 3)
            {
                AnimateGiftbox(true);
            }
            if (animationStep > 4)
            {
                AnimateResources(true);
            }
        }
        private void AnimateGiftbox(bool finishAnimation)
        {
            // The gift box runs on animator layer 1; finishing jumps to normalized time 1, its
            // last frame.
            int hash = Animator.StringToHash("OpenGiftbox");
            if (finishAnimation)
            {
                PopupAnimator.Play(hash, 1, 1f);
            }
            else
            {
                PopupAnimator.Play(hash, 1);
            }
        }
        private void OnGiftboxDone()
        {
            // Advances only if still at the gift-box stage, so a tap that already skipped ahead is
            // not doubled.
            if (animationStep == 3)
            {
                StepAnimation();
            }
        }
        private void AnimateResources(bool finishAnimation)
        {
            bool animationFinished = true;
            for (int i = 0; i < resourceRewards.Length; i++)
            {
                SimpleResourceReward reward = resourceRewards[i];
                // Inactive reward slots are ignored, both when staggering and when checking for
                // completion.
                if (!reward.gameObject.activeSelf)
                {
                    continue;
                }
                if (finishAnimation)
                {
                    reward.TriggerHudAnimation(false);
                    continue;
                }
                // Same chained reveal as the reward icons elsewhere: each slot displays only once
                // the previous slot is Ready.
                if (i == 0)
                {
                    reward.Display();
                }
                else
                {
                    if (resourceRewards[i - 1].Ready())
                    {
                        resourceRewards[i].Display();
                    }
                }
                if (!reward.Ready())
                {
                    animationFinished = false;
                }
            }
            if (!finishAnimation && animationFinished)
            {
                StepAnimation();
            }
        }
        private void AnimationDone()
        {
            OnAnimationDone();
        }
        public override void OnAnimationDone()
        {
            if (CurrentAnimation == PopupAnimation.Enter)
            {
                // Enables LateUpdate driving. Step 1 is started here only if no tap has already
                // advanced it.
                startAnimation = true;
                starIndex = 0;
                if (animationStep == 0)
                {
                    StepAnimation();
                }
            }
            base.OnAnimationDone();
        }
        private void LateUpdate()
        {
            if (!startAnimation)
            {
                return;
            }
            if (currentAnimation != null)
            {
                currentAnimation(false);
            }
        }
    }
}
