/*
 * Fades a set of UI graphics from transparent to opaque once, when Show is first called. Show
 * zeroes the alpha and starts the fade; Update then raises the alpha each frame until the fade
 * time has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class OnbordingNextButton : MonoBehaviour
{
    private float OnbordingButtonDelayTimer = 0f;
    private bool ShouldShowOnbordingButton = false;
    private float FadeInTimer = 0f;
    private bool FadingIn = false;
    private bool Done = false;
    public Graphic[] GrapicalElements;
    private float FadeinTime = 0.4f;
    #region public methods

    public void Show()
    {
        // Later calls do nothing, so the fade runs at most once per component.
        if (Done)
        {
            return;
        }
        // Reset clears Done, which is why Done is set again right after.
        Reset();
        Done = true;
        FadingIn = true;
    }
    #endregion

    #region private methods

    private void Reset()
    {
        Done = false;
        SetFadeAlpha(0);
        FadingIn = false;
        FadeInTimer = 0;
        ShouldShowOnbordingButton = false;
    }

    private void SetFadeAlpha(float alpha)
    {
        for (int i = 0; i < GrapicalElements.Length; i++)
        {
            GrapicalElements[i].color = new Color(GrapicalElements[i].color.r, GrapicalElements[i].color.g, GrapicalElements[i].color.b, alpha);
        }
    }
    #endregion

    #region Unity Methods

    private void Update()
    {
        if (FadingIn)
        {
            FadeInTimer += Time.deltaTime;
            // With the 0.4 s fade, alpha is 0.5 after 0.2 s; the frame that reaches 0.4 s sets
            // alpha to 1 and stops the fade.
            FadingIn = FadeInTimer >= FadeinTime ? false : true;
            float clampedAlpha = Mathf.Clamp(FadeInTimer / FadeinTime, 0, 1);

            SetFadeAlpha(clampedAlpha);
        }
    }
    #endregion
}
