/*
 * Staggers how world-map buttons appear and animates the line sliders that connect activator
 * buttons. CheckWorldButton is the entry point: it shrinks a new button to zero scale and queues a
 * template in one of two groups, those with a Slider (activators) and those without. Each frame,
 * Update sorts any changed group and spreads appear delays across its Duration. Once
 * SetWorldStatus(true) has been called, due templates get their animators restarted and go into
 * buttonsToRemove, which the same Update drains into previousButtons and lineAnimator. Popups are
 * paused while the camera pans; Reset and OnDisable unpause them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Fashionista.Locations;
using Fashionista.GUI.Helpers;
using Fashionista.GUI;
using Fashionista.GUI.Buttons;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.GUI.Popups;
using Webp;

namespace Fashionista.Leveling
{

public class WorldButtonAnimator : MonoBehaviour
{
    /// <summary>
    /// Hash of worldButtonInAnimation, computed in Awake and used to replay the appear state on
    /// layer 0.
    /// </summary>
    private int InAnimationHash;

    [SerializeField]
    private string worldButtonInAnimation = "In";

    [SerializeField]
    private GameObject lineBackgroundObjects;

    [SerializeField]
    private LineRendererAnimator lineAnimator;

    [SerializeField]
    private WorldButtonTemplates activatorButtons;

    [SerializeField]
    private WorldButtonTemplates nonActivatorButtons;

    /// <summary>
    /// Templates whose appear animation was triggered. They are drained later in the same Update,
    /// so the group lists are not changed while UpdateWorldTemplates loops over them.
    /// </summary>
    private Queue<WorldButtonTemplate> buttonsToRemove = new Queue<WorldButtonTemplate>();
    /// <summary>
    /// Unlocked button objects that have already appeared; CheckWorldButton re-enables these
    /// directly instead of queuing another appear animation. Only Reset clears it.
    /// </summary>
    private List<GameObject> previousButtons = new List<GameObject>();

    /// <summary>
    /// Gates timed processing in Update; set through SetWorldStatus.
    /// </summary>
    private bool isWorldStateReady;
    public Transform centerOnLocation;

    /// <summary>
    /// One group of pending buttons sharing a timer. Each template's UnlockTimer is an offset into
    /// that timer, and IsActive is true while any template remains.
    /// </summary>
    [Serializable]
    internal class WorldButtonTemplates
    {
        public AnimationCurve AnimationCurve;
        [NonSerialized]
        public List<WorldButtonTemplate> Templates = new List<WorldButtonTemplate>(20);
        public float Duration = 2.0f;

        public float Timer { get; set; }
        public bool HasSorted { get; set; }
        public bool IsActive { get { return Templates.Count > 0; } }

        /// <summary>
        /// Sorts once per change and assigns evenly spaced delays. With Duration 2 and 4 templates
        /// they get 0, 0.5, 1 and 1.5 seconds, so the first is due at once and none waits the full
        /// Duration.
        /// </summary>
        public void SortAndSetTimers()
        {
            if (HasSorted)
                return;
            
            HasSorted = true;

            // Sort 'em
            Templates.Sort((x, y) =>
            {
                return x.CompareTo(y);
            });

            int count = Templates.Count;
            for (int i = 0; i < count; i++)
            {
                WorldButtonTemplate template = Templates[i];
                template.UnlockTimer = Duration * ((float)i / (float)count);
            }
        }

        public bool HasTemplate(GameObject go)
        {
            return Templates.Exists(x => x.Button == go);
        }

        public void AddTemplate(WorldButtonTemplate template)
        {
            Templates.Add(template);

            // Adding a template forces a re-sort and restarts the group timer, so templates
            // already waiting get their delays recomputed from zero.
            HasSorted = false;
            Timer = 0.0f;
        }

        public void Reset()
        {
            // Only clears the templates; Timer and HasSorted keep their values until the next
            // AddTemplate.
            Templates.Clear();
        }
    }

    /// <summary>
    /// Wraps a WorldButtonBase with its delay and new flag. The properties read through to the
    /// button, so Locked reflects whether the lock overlay is active right now.
    /// </summary>
    internal class WorldButtonTemplate : IComparable
    {
        private WorldButtonBase worldButton;
        public float UnlockTimer;
        public ParticleSystem Particles;
        public bool NewFlag;

        public WorldButtonTemplate(WorldButtonBase worldButton, ParticleSystem particles, bool newFlag)
        {
            this.worldButton = worldButton;
            Particles = particles;
            UnlockTimer = 0.0f;
            NewFlag = newFlag;
        }

        public bool Locked { get { return worldButton.LockedGo && worldButton.LockedGo.activeSelf; } }
        public GUISimpleSlider Slider { get { return worldButton.Slider; } }

        public int SortId { get { return worldButton.SortId; } }

        public GameObject Button { get { return worldButton.GameObject; } }
        public Animator Animator { get { return worldButton.Animator; } }

        public GUITagHolder TagHolder { get { return worldButton.TagHolder; } }

        public GameObject NotificationIcon { get { return worldButton.NotificationIcon; } }

        /// <summary>
        /// Returns 1 whenever the other template has no Slider, and -1 when only this one lacks
        /// one; otherwise it compares SortId. In the activator group every template has a Slider,
        /// so that group sorts by ascending SortId.
        /// </summary>
        public int CompareTo(WorldButtonTemplate otherButton)
        {
            if (!otherButton.Slider)
            {
                return 1;
            }
            else if (!Slider)
            {
                return -1;
            }

            return SortId.CompareTo(otherButton.SortId);
        }

        #region IComparable implementation

        public int CompareTo(object obj)
        {
            return CompareTo((WorldButtonTemplate)obj);
        }
        #endregion
    }

    /// <summary>
    /// Plays the connecting line sliders one at a time from a queue ordered by slider Index. Each
    /// takes Duration seconds, with the curve value written to the slider, which is set to 1 when
    /// it finishes.
    /// </summary>
    [Serializable]
    internal class LineRendererAnimator
    {
        public AnimationCurve Curve;
        public float TotalDuration;

        public float Duration { get; set; }
        public float  Timer { get; set; }
        public List<GUISimpleSlider> sliders = new List<GUISimpleSlider>();

        private GUISimpleSlider currentSlider;
        private List<GUISimpleSlider> currentSliders = new List<GUISimpleSlider>();
        public bool IsActive { get { return currentSlider || currentSliders.Count > 0; } }

        public void Initialize()
        {
            // Setup sorting id's anyway
            for (int i = 0; i < sliders.Count; i++)
                sliders[i].Index = i;

            // Each slider gets an equal share of the total: TotalDuration 3 over 6 sliders gives
            // 0.5 seconds each.
            Duration = TotalDuration / sliders.Count; // HACK WE do not take in account if an button is destoryed, if for example you unlock a store which is layed out over multiple districts.
        }

        /// <summary>
        /// When nothing is playing, it takes the lowest-Index queued slider, then evaluates Curve
        /// at Timer/Duration. Reaching 1 calls Clear, which fills the slider and resets Timer for
        /// the next one. Callers check IsActive first; with no current or queued slider,
        /// currentSlider would be null here.
        /// </summary>
        public void UpdatePosition()
        {
            if (currentSlider == null && currentSliders.Count > 0)
            {
                currentSlider = currentSliders[0];
                currentSliders.RemoveAt(0);
            }

            float normalizedTimer = Timer / Duration;

            currentSlider.SetValue(Curve.Evaluate(normalizedTimer));
            if (normalizedTimer >= 1.0f)
            {
                Clear();
            }
        }

        /// <summary>
        /// With skipPrevious, each queued slider with a lower Index than the new one is filled at
        /// once and dropped, and the playing slider is finished too. The queue is then re-sorted so
        /// lower-index lines play first.
        /// </summary>
        public void AddSlider(GUISimpleSlider slider, bool skipPrevious)
        {
            currentSliders.Add(slider);

            if (skipPrevious)
            {
                int skipCount = currentSliders.RemoveAll(x => {
                    bool beingSkipped = x.Index < slider.Index;

                    if (beingSkipped)
                        x.SetValue(1f);

                    return beingSkipped;
                });

                // Since we skip some sliders, assume that our current one is finished
                Clear();
            }

            currentSliders.Sort((x,y) => x.Index.CompareTo(y.Index));
        }

        /// <summary>
        /// Finishes the playing slider instead of leaving it partway and restarts the timer for the
        /// next one.
        /// </summary>
        public void Clear()
        {
            if (currentSlider)
                currentSlider.SetValue(1.0f);

            currentSlider = null;
            Timer = 0.0f;
        }
    }

    /// <summary>
    /// lineAnimator is initialized here because AddSlider orders sliders by the Index set in
    /// Initialize.
    /// </summary>
    private void Awake()
    {
        InAnimationHash = Animator.StringToHash(worldButtonInAnimation);

        lineAnimator.Initialize();

        // The line background stays hidden until SetWorldStatus(true).
        lineBackgroundObjects.SetActive(false);

        Reset();
    }

    /// <summary>
    /// Unpauses popups so that disabling during a pan doesn't leave them paused.
    /// </summary>
    private void OnDisable()
    {
        PopupManager.Instance.Pause(false);
    }

    /// <summary>
    /// The order matters. Groups are sorted first so new templates have delays; then due buttons
    /// are enabled and the queue of enabled buttons is drained; only then does the line advance. A
    /// slider added this frame therefore starts playing in the same frame.
    /// </summary>
    private void Update()
    {
        if (!nonActivatorButtons.HasSorted)
        {
            nonActivatorButtons.SortAndSetTimers();
        }

        if (!activatorButtons.HasSorted)
        {
            activatorButtons.SortAndSetTimers();
        }

        if (isWorldStateReady)
        {
            float deltaTime = Time.deltaTime;

            UpdateWorldTemplates(nonActivatorButtons, deltaTime, false);
            UpdateWorldTemplates(activatorButtons, deltaTime, true);

        }

        while (buttonsToRemove.Count > 0)
        {
            var buttonTemplate = buttonsToRemove.Dequeue();

            // Locked buttons are not remembered, so a later CheckWorldButton for them queues a
            // fresh template.
            if (!buttonTemplate.Locked)
                previousButtons.Add(buttonTemplate.Button);
            
            var slider = buttonTemplate.Slider;
            if (slider)
            {
                // Remove the object from the template
                int i = activatorButtons.Templates.FindIndex(x => x == buttonTemplate);
                activatorButtons.Templates.RemoveAt(i);

                // Just treat it as an unlocked shizzle
                if (!buttonTemplate.Locked)
                {
                    // Read before the centering check; when other activators are still waiting,
                    // AddSlider completes lower-index lines at once instead of playing them.
                    bool hasMoreSliders = activatorButtons.Templates.Count > 0;

                    // Center if we're the last active slider
                    if (activatorButtons.Templates.TrueForAll(x => x.Locked))
                    {
                        // TrueForAll is true on an empty list. So when no unlocked activator
                        // remains, this is the last one: popups are paused and the camera pans to
                        // it, and the pause is lifted when the line animation ends.
                        PopupManager.Instance.Pause(true);    // HACK To prevent also popups while panning!
                        GetComponent<WorldPanning>().CenterOnLocation(buttonTemplate.Button.transform, true);
                    }

                    // Handle activator animation
                    lineAnimator.AddSlider(slider, hasMoreSliders);
                }
            }
            else
            {
                // Simply been added
                nonActivatorButtons.Templates.Remove(buttonTemplate);
            }
        }

        // Popups are unpaused on the frame the line animator runs out of sliders.
        if (isWorldStateReady && lineAnimator.IsActive)
        {
            lineAnimator.Timer += Time.deltaTime;
            lineAnimator.UpdatePosition();

            if (!lineAnimator.IsActive)
                PopupManager.Instance.Pause(false);
        }
    }

    /// <summary>
    /// Advances the group timer and enables each template whose delay has passed. Non-activators
    /// flagged new skip their delay and appear at once.
    /// </summary>
    private void UpdateWorldTemplates(WorldButtonTemplates worldTemplates, float deltaTime, bool activator)
    {
        if (!worldTemplates.IsActive)
            return;

        // Increase duration of sorted world 
        worldTemplates.Timer += deltaTime;

        // Check which buttons are done with their animation
        WorldButtonTemplate buttonTemplate;
        // Count is cached; the list doesn't change during the loop because removals go through
        // buttonsToRemove.
        int templateCount = worldTemplates.Templates.Count;
        for (int i = 0; i < templateCount; i++)
        {
            buttonTemplate = worldTemplates.Templates[i];
            bool shouldBeAdded = false;
            if (activator)
            {
                shouldBeAdded = worldTemplates.Timer >= buttonTemplate.UnlockTimer;
            }
            else
            {
                shouldBeAdded = buttonTemplate.NewFlag || worldTemplates.Timer >= buttonTemplate.UnlockTimer;
            }

            if (shouldBeAdded)
            {
                EnableWorldButton(buttonTemplate);
            }
        }
    }

    /// <summary>
    /// Re-enables the animator that CheckWorldButton disabled and restarts the appear state from
    /// time 0 when layer 0 has it. The new tag goes to NotificationIcon when there is one,
    /// otherwise to the animator's New bool, and it shows only on an unlocked button flagged new.
    /// </summary>
    private void EnableWorldButton(WorldButtonTemplate buttonTemplate)
    {
        // Update button state
        if (buttonTemplate.Animator != null)
        {
            buttonTemplate.Animator.enabled = true;

            // Should always be the case :s, especially if you buy a first store!
            // The animator seems to stay in a disabled state, and doesnt play animations of states winch are not in a base layer!
            if (buttonTemplate.Animator.HasState(0, InAnimationHash))
                buttonTemplate.Animator.Play(InAnimationHash, 0, 0.0f);

            if (buttonTemplate.NotificationIcon)
            {
                ActiveGameObjectManager.Instance.SetActive(buttonTemplate.NotificationIcon, !buttonTemplate.Locked && buttonTemplate.NewFlag);
            }
            else
            {
                buttonTemplate.Animator.SetBool(Animator.StringToHash("New"), !buttonTemplate.Locked && buttonTemplate.NewFlag);
            }
        }

        // Continue in the next Update
        buttonsToRemove.Enqueue(buttonTemplate);
    }

    [Obsolete("No longer used, keeping for reminder of IOS fix.")]
    private static void EnableParticleSystem(WorldButtonTemplate buttonTemplate)
    {
        {
            // Enable particle system
            if (buttonTemplate.Particles != null)
            {
                buttonTemplate.Animator.SetBool(Animator.StringToHash("New"), true);

                var emission = buttonTemplate.Particles.emission;
                emission.enabled = true;
            }
        }
    }

    #region Static interface

    /// <summary>
    /// Until this is called with true, templates keep piling up but none are shown and the line
    /// doesn't move. Passing false stops processing and leaves the background visible.
    /// </summary>
    public void SetWorldStatus(bool ready) {
        isWorldStateReady = ready;

        if (ready) {
            lineBackgroundObjects.SetActive(true);
        }
    }

    /// <summary>
    /// Clears both groups, the remembered buttons and the line's current slider. Sliders queued in
    /// the line animator and entries in buttonsToRemove are kept.
    /// </summary>
    public void Reset()
    {
        PopupManager.Instance.Pause(false);

        activatorButtons.Reset();
        nonActivatorButtons.Reset();
        previousButtons.Clear();
        lineAnimator.Clear();
    }

    /// <summary>
    /// Takes one of three paths. A remembered button is re-enabled, and its animator and new tag
    /// are refreshed at once. A button already in its group is only activated. Any other button
    /// with a place name is shrunk to zero scale, its animator is disabled, and it is queued; its
    /// new flag means the place is unvisited and is the last unlocked store.
    /// </summary>
    public void CheckWorldButton(WorldButtonBase worldButton, bool flagAsNew = false, string placeName = "", int showcaseId = 0)
    {
        GameObject go = worldButton.GameObject;

        // Resume form a previously left state? Enable button.
        if (previousButtons.Count > 0 && previousButtons.Contains(go))
        {
            if (!go.activeSelf)
            {
                ActiveGameObjectManager.Instance.SetActive(go, true);
            }
            else if (worldButton.LockedGo && !worldButton.LockedGo.activeSelf)
            {
                // Fix? for when th enetire line get's destroyed before it's tiem to unlock it!
                var slider = worldButton.Slider;
                // A remembered unlocked button whose line is still empty gets that line queued
                // again, without skipping others.
                if (slider && slider.Value == 0.0f)
                    lineAnimator.AddSlider(slider, false);
            }

            // Animator maybe getting disabled!
            if (worldButton.Animator != null)
            {
                worldButton.Animator.enabled = true;

                // Should always be the case :s, especially if you buy a first store!
                // The animator seems to stay in a disabled state, and doesnt play animations of states winch are not in a base layer!
                if (worldButton.Animator.HasState(0, InAnimationHash))
                    worldButton.Animator.Play(InAnimationHash, 0, 0.0f);

                if (String.IsNullOrEmpty(placeName))
                    placeName = UnlockManager.Instance.GetPlaceName(worldButton.Type, showcaseId);
                
                // update new tags!
                bool HasBeenVisited = UnlockManager.Instance.IsPlaceVisited(placeName);
                // New tag rule: the place is not yet visited, it is the last unlocked store, and
                // the lock overlay is not showing.
                bool UnlockedState = !HasBeenVisited && UnlockManager.Instance.IsLastUnlockedStore(placeName) && !(worldButton.LockedGo && worldButton.LockedGo.activeSelf);
                if (worldButton.NotificationIcon)
                {
                    ActiveGameObjectManager.Instance.SetActive(worldButton.NotificationIcon, UnlockedState);
                }
                else
                {
                    worldButton.Animator.SetBool(Animator.StringToHash("New"), UnlockedState);
                }
            }

            return;
        }
        else if (worldButton.Slider && activatorButtons.HasTemplate(go) ||  !worldButton.Slider && nonActivatorButtons.HasTemplate(go))
        {
            // Already animating
            ActiveGameObjectManager.Instance.SetActive(go, true);
            return;
        }

        // Find our name based on the type
        if (String.IsNullOrEmpty(placeName))
            placeName = UnlockManager.Instance.GetPlaceName(worldButton.Type, showcaseId);
        
        // Without a place name the visited state can't be checked, so the button is left as it is
        // and not animated.
        if (String.IsNullOrEmpty(placeName))
        {
            Debug.LogWarning(string.Format("[UnlockManager:CheckWorldButton] Tried check for worldbutton newtag/animation without a place name"));
            return;
        }

        // Set the button to enabled, so we can set it's scale 0 and set it's tag to animate full <-> current
        ActiveGameObjectManager.Instance.SetActive(go, true);
        if (worldButton.Animator)
            worldButton.Animator.enabled = false;

        bool hasBeenVisited = UnlockManager.Instance.IsPlaceVisited(placeName);
        // Zero scale keeps the button invisible while its template waits, and its animator stays
        // disabled until EnableWorldButton.
        go.transform.localScale = Vector3.zero;

        WorldButtonTemplate template = new WorldButtonTemplate(worldButton, null, !hasBeenVisited && UnlockManager.Instance.IsLastUnlockedStore(placeName));
        if (worldButton.Slider)
            activatorButtons.AddTemplate(template);
        else
            nonActivatorButtons.AddTemplate(template);
    }
    #endregion

    #region Loading of world
    /// <summary>
    /// Returns false only when a renderer reports not ready with error code 0. A nonzero error
    /// counts as ready, and a null or empty array is ready.
    /// </summary>
    private bool AreRenderersReady(WebpRenderer[] renderers)
    {
        if (renderers == null || renderers.Length == 0)
            return true;

        // Assume all ready until proven otherwise!
        int error;
        for (int i = 0; i < renderers.Length; i++)
        {
            if(!renderers[i].ReadyToRender(out error))
            {
                if (error != 0)
                {
                    return true;
                }

                // This one is not yet ready, quit and wait for another update!
                return false;
            }
        }

        error = 0;
        return true;
    }
    #endregion
}
}
