/*
 * A scene object for one onboarding step. It holds show, close and done condition lists with their
 * completion modes, plus an optional child dialog. Activate shows the node and every object in
 * OtherObjectsToDisable, then animates in its localized text. Deactivate hides those objects and
 * reports back through a callback, after the dialog's exit animation unless that is skipped.
 * SetDone records completion and raises a checkpoint event. DestroyNode re-enables the objects and
 * the node before destroying it.
 */
namespace Fashionista.Onboarding
{
    using Internal;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class OnboardingNode : MonoBehaviour
    {
        public string Id;
        public int RenderingLayer = 8;
        public bool IsDone { get; private set; }
        public bool IsActive { get { return gameObject.activeSelf; } }
        public bool IsResetable;

        public GameObject[] OtherObjectsToDisable = new GameObject[0];

        public List<NodeCondition> ShowConditions = new List<NodeCondition>();
        public List<NodeCondition> CloseConditions = new List<NodeCondition>();
        public List<NodeCondition> DoneConditions = new List<NodeCondition>();
        public NodeListCompletion ShowConditionsCompletion;
        public NodeListCompletion CloseConditionsCompletion;
        public NodeListCompletion DoneConditionsCompletion;

        public bool DoneBeforeShown;
        [SerializeField]
        [I2.Loc.TermsPopup]
        private string localizationKey = null;
        /// <summary>
        /// Found once in Awake among the children. When it is absent, the text and animation steps
        /// are skipped.
        /// </summary>
        private OnboardingDialog Dialog;

        private void Awake()
        {
            Dialog = GetComponentInChildren<OnboardingDialog>();
        }

        public void SetDone(bool done)
        {
            IsDone = done;
            if (done)
            {
                // Only a true value raises the checkpoint. The name drops the "(Clone)" suffix
                // Unity adds to instances, so "Intro(Clone)" reports as "Intro".
                Foundation.Events.EventManager.Instance.Trigger(new Events.CheckpointReached(Metrics.PlayerCheckpoint.TutorialNode, name.Replace("(Clone)", string.Empty)));
            }
        }

        public void Activate()
        {
            Game.ActiveGameObjectManager.Instance.SetActive(gameObject, true);
            for (int i = 0; i < OtherObjectsToDisable.Length; i++)
            {
                Game.ActiveGameObjectManager.Instance.SetActive(OtherObjectsToDisable[i], true);
            }

            // Text is shown only when a dialog exists and a localization key is set.
            if(Dialog && !string.IsNullOrEmpty(localizationKey))
            {
                Dialog.SetText(I2.Loc.ScriptLocalization.Get(localizationKey));
                Dialog.AnimateIn();
            }
        }

        public void Deactivate(Action<OnboardingNode> callback, bool skipAnimation)
        {
            for (int i = 0; i < OtherObjectsToDisable.Length; i++)
            {
                Game.ActiveGameObjectManager.Instance.SetActive(OtherObjectsToDisable[i], false);
            }

            // The callback runs either way: after the exit animation, or at once when there is no
            // dialog or skipAnimation is true.
            if (Dialog && !skipAnimation)
            {
                Dialog.AnimateExit(() => callback(this));
            }
            else
            {
                callback(this);
            }
        }

        public void DestroyNode()
        {
            for (int i = 0; i < OtherObjectsToDisable.Length; i++)
            {
                Game.ActiveGameObjectManager.Instance.SetActive(OtherObjectsToDisable[i], true);
            }
            Game.ActiveGameObjectManager.Instance.SetActive(gameObject, true);

            Destroy(gameObject);
        }
    }
}
