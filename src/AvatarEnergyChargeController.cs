/*
 * Shows a charge level as rising visuals and sound: three particle layers, a looping charge sound
 * whose pitch climbs with the charge, and camera vibration. InitMe sets the thresholds and resets
 * all state. UpdateCharge then places the charge in one of four bands and switches layers on to
 * match. Two flags make the commentary and max-charge callbacks fire once per climb rather than on
 * every update. ReleaseCharge and TurnOFF shut everything down, and the pause event freezes and
 * hides the effects.
 */
using UnityEngine;


public class AvatarEnergyChargeController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other scripts reach through this
    /// field.
    /// </summary>
    public static AvatarEnergyChargeController current;
    [SerializeField] private GameObject FXContainer;
    [SerializeField] private ParticleSystem EnergyCharge_A;
    [SerializeField] private ParticleSystem EnergyCharge_B;
    [SerializeField] private ParticleSystem EnergyCharge_C;
    [SerializeField] private AudioSource ChargeSoundLoop;

    private int MaxCharge;
    private int MinCharge;
    private int CurrentCharge;
    /// <summary>
    /// Guards the max-charge callbacks. It is cleared whenever the charge is below MaxCharge or
    /// released, so reaching max again notifies again.
    /// </summary>
    private bool MaxChargeHasBeenNotified = false;
    /// <summary>
    /// Guards the shockwave-ready commentary. It is cleared only when the charge falls below
    /// MinCharge, so moving between the two lower bands does not repeat it.
    /// </summary>
    private bool isChargeReadyHasBeenNotified = false;

    private void Awake()
    {
        current = this;
    }

    private void Start()
    {
        DisableAll();
    }

    #region MainInit
    public void InitMe(int maxCharge, int minCharge)
    {
        this.MaxCharge = maxCharge;
        this.MinCharge = minCharge;
        CurrentCharge = 0;
        MaxChargeHasBeenNotified = false;
        isChargeReadyHasBeenNotified = false;
        // The container is reactivated before the layers are reset and started, so effects hidden
        // by Hide or TurnOFF show again.
        FXContainer.SetActive(true);
        DisableAll();
        EnergyCharge_A.Play();
        EnergyCharge_B.Play();
        EnergyCharge_C.Play();
    }
    #endregion MainInit

    #region MainCore
    /// <summary>
    /// Bands, with MaxCharge 90 and MinCharge 10: below 10 everything is off. From 10 to 29
    /// (MaxCharge / 3 is integer division, giving 30) only layer A shows, at pitch 0.6 + 20/90*0.1
    /// ≈ 0.622 for a charge of 20. From 30 to 89 layer B is added, at 0.8 plus the same term, ≈
    /// 0.856 for 50. At 90 or more all three show at a fixed pitch of 1.35. If MinCharge is at
    /// least MaxCharge / 3, the first band is never reached.
    /// </summary>
    public void UpdateCharge(int charge)
    {
        CurrentCharge = charge;

        if (CurrentCharge < MinCharge)
        {
            MaxChargeHasBeenNotified = false;
            isChargeReadyHasBeenNotified = false;
            GameCameraManager.current.StopVibrato();
            DisableAll();
        }
        else if (CurrentCharge >= MinCharge && CurrentCharge < MaxCharge / 3)
        {
            MaxChargeHasBeenNotified = false;
            EnergyCharge_A.gameObject.SetActive(true);
            EnergyCharge_B.gameObject.SetActive(false);
            EnergyCharge_C.gameObject.SetActive(false);
            ChargeSoundLoop.pitch = 0.6f + ((float)CurrentCharge / MaxCharge * 0.1f);
            ChargeSoundLoop.Play();
            if (!isChargeReadyHasBeenNotified)
            {
                InGameCommentaryActionSystem.current.ShowShockwaveReady();
                isChargeReadyHasBeenNotified = true;
                // Vibration strength grows with the band: 0.25 here, 0.45 in the middle band and
                // 0.75 at max.
                GameCameraManager.current.StartVibrato(0.25f);
            }
        }
        else if (CurrentCharge >= MinCharge && CurrentCharge < MaxCharge)
        {
            MaxChargeHasBeenNotified = false;
            EnergyCharge_A.gameObject.SetActive(true);
            EnergyCharge_B.gameObject.SetActive(true);
            EnergyCharge_C.gameObject.SetActive(false);
            ChargeSoundLoop.pitch = 0.8f + ((float)CurrentCharge / MaxCharge * 0.1f);
            ChargeSoundLoop.Play();
            if (!isChargeReadyHasBeenNotified)
            {
                InGameCommentaryActionSystem.current.ShowShockwaveReady();
                isChargeReadyHasBeenNotified = true;
                GameCameraManager.current.StartVibrato(0.45f);
            }
        }
        else
        {
            // Only the first update at or above MaxCharge notifies the scene controller and the
            // commentary. Later updates just keep the layers and sound on.
            if (!MaxChargeHasBeenNotified)
            {
                GameSceneController.current.UpdateMaxChargesReached();
                MaxChargeHasBeenNotified = true;
                InGameCommentaryActionSystem.current.ShowShockwaveMaxCharge();
                GameCameraManager.current.StartVibrato(0.75f);
            }
            EnergyCharge_A.gameObject.SetActive(true);
            EnergyCharge_B.gameObject.SetActive(true);
            EnergyCharge_C.gameObject.SetActive(true);
            ChargeSoundLoop.pitch = 1.35f;
            ChargeSoundLoop.Play();
        }
    }

    /// <summary>
    /// Leaves isChargeReadyHasBeenNotified unchanged, so the ready commentary repeats only after an
    /// update below MinCharge.
    /// </summary>
    public void ReleaseCharge()
    {
        MaxChargeHasBeenNotified = false;
        DisableAll();
    }
    #endregion MainCore

    #region Disable_Enable
    /// <summary>
    /// Deactivates the layer objects instead of stopping the particle systems, and also stops the
    /// camera vibration that the bands start.
    /// </summary>
    private void DisableAll()
    {
        EnergyCharge_A.gameObject.SetActive(false);
        EnergyCharge_B.gameObject.SetActive(false);
        EnergyCharge_C.gameObject.SetActive(false);
        ChargeSoundLoop.Stop();
        GameCameraManager.current.StopVibrato();
    }

    public void Hide()
    {
        FXContainer.SetActive(false);
    }
    public void Show()
    {
        FXContainer.SetActive(true);
    }

    /// <summary>
    /// Unlike Hide, this also stops the sound and vibration. InitMe reactivates the container.
    /// </summary>
    public void TurnOFF()
    {
        Hide();
        DisableAll();
    }
    #endregion Disable_Enable

    #region PauseRendering

    private void OnEnable()
    {
        GameSceneController.GamePausedEvent += PauseToggle;
    }

    private void OnDisable()
    {
        GameSceneController.GamePausedEvent -= PauseToggle;
    }

    /// <summary>
    /// Pausing freezes the particles and sound and hides the container. Resuming restarts the
    /// particles and shows the container, whatever its state before the pause.
    /// </summary>
    private void PauseToggle(bool pause)
    {
        if (pause)
        {
            EnergyCharge_A.Pause();
            EnergyCharge_B.Pause();
            EnergyCharge_C.Pause();
            ChargeSoundLoop.Pause();
            Hide();
        }
        else
        {
            EnergyCharge_A.Play();
            EnergyCharge_B.Play();
            EnergyCharge_C.Play();
            Show();
        }
    }

    #endregion PuasedRendering
}
