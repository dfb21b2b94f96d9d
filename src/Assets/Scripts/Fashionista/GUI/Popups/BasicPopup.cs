/*
 * Base component for popups: it holds shared title, text and button references, adds a click sound
 * to both buttons, and plays enter, exit or named Animator states. SetupBasic clears the texts and
 * finds the button labels. StartAnimation maps the request to a state, plays it and stores a
 * completion callback. OnAnimationDone resets CurrentAnimation and fires that callback once.
 * Subclasses hook in through the virtual Awake, Update, StartAnimation, OnAnimationDone and
 * Shutdown.
 */
using Fashionista.Events;
using Foundation.Events;
using Foundation.GUI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Popups
{
    public class BasicPopup : MonoBehaviour
    {
                
        public PopupAnimation CurrentAnimation { get; private set; }
        
        public PopupType type;

        public Text Title;
        public Text MainText;
        public Button Button1;
        public Text Button1Text { get; private set; }
        public Button Button2;
        public Text Button2Text { get; private set; }

        public bool BlockHud;

        public Button BackgroundButton;
        public float LifeTime;

        public bool SkipAnimation { get; set; }
        public int CanvasId { get; set; }

        public string EnterAnimation;
        public string ExitAnimation;
        public Animator PopupAnimator { get; set; }

        public float FadeTime;
        private CanvasGroup _canvasGroup;

        private Action onAnimationDoneCallback;
        public Action OnAnimationDoneCallback { get { return onAnimationDoneCallback; } set { onAnimationDoneCallback = value; } }

        protected virtual void Awake() { }
        protected virtual void Update() { }

        /// <summary>
        /// Each call adds another ButtonSound listener, so calling it twice on the same popup
        /// raises the click event twice per press.
        /// </summary>
        public void SetupBasic()
        {
            if (Title != null)
            {
                Title.text = string.Empty;
            }
            if (MainText != null)
            {
                MainText.text = string.Empty;
            }

            if (Button1 != null)
            {
                Button1.onClick.AddListener(ButtonSound);
                // Passing true includes inactive children. The first Text found becomes the label,
                // and the label property stays null when there is none.
                Text[] textArray = Button1.GetComponentsInChildren<Text>(true);
                if (textArray != null && textArray.Length > 0)
                {
                    Button1Text = textArray[0];
                }
            }            
            if (Button2 != null)
            {
                Button2.onClick.AddListener(ButtonSound);
                Text[] textArray = Button2.GetComponentsInChildren<Text>(true);
                if (textArray != null && textArray.Length > 0)
                {
                    Button2Text = textArray[0];
                }
            }            
        }

        void ButtonSound()
        {
            EventManager.Instance.Trigger(new ButtonClicked(Game.ButtonType.Customization));
        }

        /// <summary>
        /// Returns true only when a state was started. "enter" and "exit" are replaced by the
        /// inspector names EnterAnimation and ExitAnimation, and any other ID is played as a state
        /// name as given. CurrentAnimation is set even when the method then returns false.
        /// </summary>
        public virtual bool StartAnimation(string animationID, Action finishedCallback)
        {
            switch (animationID)
            {
                case "enter":
                    animationID = EnterAnimation;
                    CurrentAnimation = PopupAnimation.Enter;
                    break;
                case "exit":
                    animationID = ExitAnimation;
                    CurrentAnimation = PopupAnimation.Exit;
                    break;
                default:
                    CurrentAnimation = PopupAnimation.Other;
                    break;
            }

            if (PopupAnimator == null)
            {
                PopupAnimator = GetComponent<Animator>();
            }
            if (PopupAnimator == null)
            {
                Debug.LogWarningFormat("[{0}] Popup doesn't have an animator component attached.", name);
                return false;
            }
            else
            {
                if (PopupAnimator.isInitialized == false)
                { return false; }

                if (string.IsNullOrEmpty(animationID) == false)
                {
                    // HasState needs the full path hash, so the name gets the base layer prefix;
                    // for example "Open" is checked as "Base Layer.Open" on layer 0.
                    int h = Animator.StringToHash("Base Layer." + animationID);
                    if (PopupAnimator.HasState(0, h) == false)
                    {
                        Debug.LogWarningFormat("{0} state is not present in the Animator controller on the [{1}] popup.", animationID, name);
                        return false;
                    }
                    PopupAnimator.Play(animationID);
                    // The callback is stored only after Play. On any false return the previously
                    // stored callback is kept.
                    onAnimationDoneCallback = finishedCallback;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Clears CurrentAnimation first, then runs the stored callback at most once by nulling it
        /// afterward.
        /// </summary>
        public virtual void OnAnimationDone()
        {
            CurrentAnimation = PopupAnimation.None;
            if (onAnimationDoneCallback != null)
            {
                onAnimationDoneCallback();
                onAnimationDoneCallback = null;
            }
        }

        public virtual void Shutdown() { }
    }
}
