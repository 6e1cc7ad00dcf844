/*
 * Flashes a vignette through the SleekRender mobile post-process settings using DOTween. Each
 * flash enables the vignette, sets the alpha of its color and tweens it to transparent with a
 * bounce. The vignette is turned off when the tween completes, and only one flash tween runs at a
 * time.
 */
using UnityEngine;
using DG.Tweening;
using SleekRender;

public class PostProcessingManager : MonoBehaviour
{
    public static PostProcessingManager current;

    [SerializeField] private SleekRenderPostProcess mMobilePostProcess;
    [SerializeField] private SleekRenderSettings SleekSettings;

    private Tween FlashCanvasTween;

    private void Awake()
    {
        current = this;
        // Starts with the vignette off, so nothing shows until a flash.
        DisableVignette();
    }

    #region VignetteMobilePostProcess

    public void VignetteFlash()
    {
        SleekSettings.vignetteEnabled = true;

        // Killing the previous tween stops an earlier flash from completing later and disabling
        // this one.
        FlashCanvasTween.Kill();
        SleekSettings.vignetteColor = new Color(0f, 0f, 0f, 1f);

        FlashCanvasTween = DOTween.To(() => SleekSettings.vignetteColor, x =>
        SleekSettings.vignetteColor = x, new Color(0f, 0f, 0f, 0f), 0.25f).SetEase(Ease.OutBounce).OnComplete((DisableVignette));
    }

    public void FastFlash()
    {
        SleekSettings.vignetteEnabled = true;

        FlashCanvasTween.Kill();
        // The half-opaque start and 0.15 s fade give a lighter, shorter flash than VignetteFlash's
        // full black over 0.25 s.
        SleekSettings.vignetteColor = new Color(0f, 0f, 0f, 0.5f);

        FlashCanvasTween = DOTween.To(() => SleekSettings.vignetteColor, x =>
        SleekSettings.vignetteColor = x, new Color(0f, 0f, 0f, 0f), 0.15f).SetEase(Ease.OutBounce).OnComplete((DisableVignette));
    }

    private void DisableVignette()
    {
        SleekSettings.vignetteEnabled = false;
    }

    /// <summary>
    /// Changes mobile postprocess settings to be used...
    /// </summary>
    public void InitMobilePostprocessingSetting(SleekRenderSettings mSleekSettings)
    {
        // The tweens read and write through this field, so flashes after the swap act on the new
        // settings.
        SleekSettings = mSleekSettings;
        mMobilePostProcess.settings = SleekSettings;
    }

    #endregion VignetteMobilePostProcess



}
