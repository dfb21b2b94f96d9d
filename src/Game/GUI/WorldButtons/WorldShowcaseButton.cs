/*
 * Switches a showcase world button between visual states by turning on one ShowcaseButtonState
 * root for each ShowcaseEventState. SetStatus first deactivates the objects of the current Status,
 * then enables those of the new one. Spawned and InPreparation choose Locked or NotActive from
 * IsLocked, so SetShowcaseLocked must be called before SetStatus to take effect. SetDateText
 * writes the same text to every state's date label.
 */
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Popups;
using Fashionista.Leveling;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;
using Fashionista.Assets;
using Webp;
using I2.Loc;

namespace Fashionista.GUI.Buttons
{
public class WorldShowcaseButton : WorldButtonBase
{
    public Text Name;
    public Text TimerText;
    public HyperText ActiveTimerText;
    public RectTransform LookSlotHolder;

    public ShowcaseButtonState Locked;
    public ShowcaseButtonState NotActive;
    public ShowcaseButtonState Timer;
    public ShowcaseButtonState Active;
    public ShowcaseButtonState Done;

    public ShowcaseEventState Status { get; private set; }
    public bool IsLocked { get; private set; }
    public UIAsset LookSlotsAsset { get; private set; }

    /// <summary>
    /// Starts with an empty name and status None, which turns on no state object.
    /// </summary>
    private void Awake()
    {
        SetText(Name, string.Empty);
        SetStatus(ShowcaseEventState.None);
    }

    public void SetStatus(ShowcaseEventState newStatus)
    {
        // Disable old object
        DisableState();

        string animation = string.Empty;
        switch (newStatus)
        {
            case ShowcaseEventState.Spawned:
            case ShowcaseEventState.InPreparation:
                if (IsLocked)
                {
                    ActiveGameObjectManager.Instance.SetActive(Locked.gameObject, true);
                    animation = Locked.Animation;
                }
                else
                {
                    ActiveGameObjectManager.Instance.SetActive(NotActive.gameObject, true);
                    animation = NotActive.Animation;
                }
                break;
            // Active shows the Timer state's object but takes its animation name from the Active
            // entry.
            case ShowcaseEventState.Active:
                ActiveGameObjectManager.Instance.SetActive(Timer.gameObject, true);
                animation = Active.Animation;
                break;
            // Done also overwrites every state's date label with the localized done text.
            case ShowcaseEventState.Done:
                ActiveGameObjectManager.Instance.SetActive(Done.gameObject, true);
                animation = Done.Animation;
                SetDateText(ScriptLocalization.GUI___Buttons.gui_b_done);
                break;
            default:
                break;
        }

        // New state just enabled
        Status = newStatus;
    }

    /// <summary>
    /// For Spawned or InPreparation both Locked and NotActive are turned off, so the result doesn't
    /// depend on the current IsLocked value.
    /// </summary>
    private void DisableState()
    {
        switch (Status)
        {
            case ShowcaseEventState.Spawned:
            case ShowcaseEventState.InPreparation:
                ActiveGameObjectManager.Instance.SetActive(Locked.gameObject, false);
                ActiveGameObjectManager.Instance.SetActive(NotActive.gameObject, false);
                break;
            case ShowcaseEventState.Active:
                ActiveGameObjectManager.Instance.SetActive(Timer.gameObject, false);
                break;
            case ShowcaseEventState.Done:
                ActiveGameObjectManager.Instance.SetActive(Done.gameObject, false);
                break;
            default:
                break;
        }
    }

    public void SetDateText(string date)
    {
        SetText(NotActive.DateText, date);
        SetText(Timer.DateText, date);
        SetText(Done.DateText, date);
        SetText(Locked.DateText, date);
    }

    /// <summary>
    /// Missing labels are ignored, so a state without a date text is skipped.
    /// </summary>
    private void SetText(Text textComp, string text)
    {
        if (!textComp)
            return;

        textComp.text = text;
    }

    /// <summary>
    /// Only stores the flag; the visible state changes on the next SetStatus.
    /// </summary>
    public void SetShowcaseLocked(bool locked)
    {
        IsLocked = locked;
    }
}
}
