/*
 * Sets up a world-map button's click handling and locked look, then hands the button to a
 * WorldButtonAnimator for its appear animation and new tag. Initialize must run before either
 * setup method, because both call the stored animator. SetupByType asks UnlockManager whether the
 * button's Type is locked and at which level. Setup takes the locked flag from the caller and
 * passes level 0. Both go through InternalSetup, which replaces the click listeners and swaps the
 * lock overlay against ObjectsToDisableWhenLocked.
 */
using UnityEngine;
using UnityEngine.UI;
using Fashionista.Leveling;
using Fashionista.GUI.Helpers;
using Fashionista.Game;
using Fashionista.Stores;
using UnityEngine.Events;
using I2.Loc;
using Fashionista.GUI.Popups;

namespace Fashionista.GUI
{
public class WorldButtonBase : MonoBehaviour
{
    public GameObject GameObject;
    public Button Button;
    public Animator Animator;
    public GUITagHolder TagHolder;

    public ButtonType Type;
    /// <summary>
    /// When set, the animator treats this button as an activator: it waits on the activator group's
    /// timer, and once shown its line slider is played.
    /// </summary>
    public GUISimpleSlider Slider;
    public GameObject[] ObjectsToDisableWhenLocked;
    public GameObject LockedGo;
    public Text LockedText;
    /// <summary>
    /// Order key among buttons that have a Slider; lower values get earlier appear delays in the
    /// animator.
    /// </summary>
    public int SortId;

    public GameObject NotificationIcon;

    protected WorldButtonAnimator worldAnimator;

    public void Initialize(WorldButtonAnimator worldAnimator)
    {
        this.worldAnimator = worldAnimator;
    }

    public void SetupByType(UnityAction callback, bool flagAsNew = false, string placeName = "", int showcaseId = 0, UnityAction lockedCallback = null)
    {
        // Initialize button and get locked status
        int unlockLevel;
        // The second argument is 0 here; unlockLevel receives the level shown on the lock label.
        bool locked = UnlockManager.Instance.IsButtonLocked(Type, 0, out unlockLevel);

        // Setup interactive elements!
        InternalSetup(callback, locked, unlockLevel, lockedCallback);

        // Check for tag animation!
        worldAnimator.CheckWorldButton(this, flagAsNew, placeName, showcaseId);
    }

    public void Setup(UnityAction callback, bool locked, bool flagAsNew = false, string placeName = "", int showcaseId = 0)
    {
        // Setup interactive elements!
        InternalSetup(callback, locked, 0);

        // Check for tag animation!
        worldAnimator.CheckWorldButton(this, flagAsNew, placeName, showcaseId);
    }

    protected void InternalSetup(UnityAction callback, bool locked, int unlockLevel, UnityAction lockedCallback = null)
    {
        // Setup button callback, depending on locked state
        Button.onClick.RemoveAllListeners();
        // Listeners were cleared just above so that repeated setups don't stack callbacks. A
        // locked button gets only lockedCallback, or no listener at all when that is null.
        if (!locked)
        {
            Button.onClick.AddListener(callback);
        }
        else
        {
            SetLockedLevel(unlockLevel);
            if (lockedCallback != null)
                Button.onClick.AddListener(lockedCallback);
        }
        SetLocked(locked);
    }

    private void SetLockedLevel(int level)
    {
        if (!LockedText)
            return;

        // Level 1 or lower shows the generic locked label; level 5, for example, shows "LV. 5".
        // Setup always passes 0, so its locked buttons get the generic label.
        LockedText.text = level <= 1 ? ScriptLocalization.GUIGenericText.gui_t_locked : string.Format("LV. {0}", level);
    }

    private void SetLocked(bool locked)
    {
        // Without a lock overlay the method returns here, so ObjectsToDisableWhenLocked is also
        // left as it is.
        if (!LockedGo)
            return;

        ActiveGameObjectManager.Instance.SetActive(LockedGo, locked);
        if (ObjectsToDisableWhenLocked != null && ObjectsToDisableWhenLocked.Length > 0)
        {
            for (int i = 0; i < ObjectsToDisableWhenLocked.Length; i++)
            {
                ActiveGameObjectManager.Instance.SetActive(ObjectsToDisableWhenLocked[i], !locked);
            }
        }
    }
    

}
}
