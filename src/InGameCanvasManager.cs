/*
 * Runs the in-game HUD: a bolt counter that counts pending bolts up in steps, a level progress
 * slider, an energy bar and an optional timer. AddBolt only queues bolts; Update starts the
 * AddingBolts coroutine whenever some are queued and none is running, and that coroutine moves
 * them into TotalBolts with a punch, sound and haptic per step. The energy bar keeps EnergyCharge
 * between zero and MaxEnergySliderValue, switches colour at MinEnergyCharge and passes each change
 * to the avatar's charge controller. InitLevelCompletitionSlider sets the maximum that both
 * progress displays divide by.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class InGameCanvasManager : MonoBehaviour
{
    [SerializeField] private Canvas mCanvas;

    [SerializeField] private Slider LevelCompletitionSlider;
    [SerializeField] private TextMeshProUGUI CurrentLevelSlider_TMP;
    [SerializeField] private TextMeshProUGUI NextLevelSlider_TMP;
    [SerializeField] private GameObject CheckPointIcon;
    Tween SliderTween;
    
    [SerializeField] private Image LevelCompletitionSlider_IMAGE;
    [SerializeField] private Button PauseButton;
    Tween PauseButtonTween;
    
    [SerializeField] private TextMeshProUGUI SectorLabel_TMP;
    [SerializeField] private GameObject SliderContainerGO;
    [SerializeField] private AudioSource SliderCompletedSound;

    
    [SerializeField] private TextMeshProUGUI BoltScore_TMP;
    [SerializeField] private AudioSource BoltSound;
    [SerializeField] private GameObject BoltIcon;
    Tween BoltIconTween;
    [SerializeField] private Image EnergySliderImage;
    Tween EnergySliderTween;
    [SerializeField] private Color EnergySliderChargingColor;
    [SerializeField] private Color EnergySliderReadyColor;
    //Score system
    private int MaxEnergySliderValue = 50;
    /// <summary>
    /// MinEnergyCharge is the lowest charge ReleaseEnergy accepts and the point where the bar turns
    /// to the ready colour. The maximum above is 50.
    /// </summary>
    private int MinEnergyCharge = 7;
    private float EnergyCharge = 0;
    private int TotalBolts;
    private int flagsMissed;

    private GameMode CurrentGameMode;

    /// <summary>
    /// isAddingBolts is true while AddingBolts runs, so Update starts at most one counting
    /// coroutine. BoltsToAdd holds bolts queued but not yet shown.
    /// </summary>
    bool isAddingBolts;
    int BoltsToAdd;

    //time system
    public bool showTimer = false;
    [SerializeField] private TextMeshProUGUI TimerText_TMP;
    private string timerValueString = string.Empty;

    //level system
    private int CurrentLevel;

    /// <summary>
    /// Denominator for the progress image's fill, set per game mode in InitLevelCompletitionSlider.
    /// </summary>
    private float MaxSliderImageValue;
    private float ReleaseEnergyImpulseDuration;

    void Start()
    {
        // Timer visibility is set once here; changing showTimer later only changes whether Update
        // refreshes the text.
        ToggleTimer(showTimer);
    }

    private void Update()
    {
        if (BoltsToAdd > 0 && !isAddingBolts)
        {
            StartCoroutine(AddingBolts());
        }

        if (showTimer)
        {
            UpdateTimerText();
        }
    }

    public void ShowCanvas()
    {
        mCanvas.enabled = true;
    }
    
    public void CloseCanvas()
    {
        HideCanvas();
    }

    public void HideCanvas()
    {
        mCanvas.enabled = false;
    }

    public void ResetScore()
    {
        TotalBolts = 0;
        flagsMissed = 0;
        BoltScore_TMP.text = TotalBolts.ToString();
        // Bolts still queued from the last run are dropped with the count that adds them.
        BoltsToAdd = 0;
        // Stopping every coroutine also ends a running AddingBolts, so its flag is cleared by
        // hand. The energy bar then restarts empty.
        StopAllCoroutines();
        isAddingBolts = false;
        InitEnergySlider();
    }

    //Score system
    public int GetTotalBolts()
    {
        // Includes bolts still queued for the count-up, so the result is the final total even
        // mid-animation.
        if (BoltsToAdd > 0)
        {
            return TotalBolts + BoltsToAdd;
        }
        else
        {
            return TotalBolts;
        }
    }

    public int GetCurrentLevel()
    {
        return CurrentLevel;
    }

    public void DisablePauseButton()
    {
        PauseButton.interactable = false;
    }

    public void EnablePauseButton()
    {
        PauseButton.interactable = true;
    }

    public void AddBolt(int value, bool notify = true)
    {
        // Only queues the amount for Update to pick up. The floating "+value" label appears at the
        // avatar only when notify is true.
        BoltsToAdd += value;

        if (notify)
        {
            InGameContextualInfoManager.current.PlaceContextualItem(InGameContextualItemType.GemsValue, "+" + value.ToString(), MainAvatarController.current.GetAvatarAbsolutePosition());
        }
    }

    IEnumerator AddingBolts()
    {
        float timeToWait = 0.1f;
        isAddingBolts = true;
        int boltsToAddStep = 1;
        // Step size shrinks as the queue drains, and no branch's step exceeds what is left, so
        // BoltsToAdd reaches exactly zero. Example: 25 queued takes 10 (15 left), then steps of 2
        // down to 3, then three steps of 1.
        while (BoltsToAdd > 0)
        {
            if (BoltsToAdd >= 5 && BoltsToAdd <= 20)
            {
                boltsToAddStep = 2;
                timeToWait = 0.04f;
            }
            else if (BoltsToAdd < 5)
            {
                boltsToAddStep = 1;
                timeToWait = 0.05f;
            }
            else if (BoltsToAdd > 200)
            {
                boltsToAddStep = 100;
                timeToWait = 0.001f;
            }
            else
            {
                boltsToAddStep = 10;
                timeToWait = 0.035f;
            }

            // Killing the punch and resetting the scale first keeps repeated punches from building
            // on a scale left mid-punch.
            BoltIconTween.Kill();
            BoltIcon.transform.localScale = new Vector3(1, 1, 1);
            BoltIconTween = BoltIcon.transform.DOPunchScale(new Vector3(0.4f, 0.4f, 0.4f), 0.46f, 7).SetEase(Ease.OutBounce);

            TotalBolts += boltsToAddStep;
            BoltsToAdd -= boltsToAddStep;

            BoltScore_TMP.text = TotalBolts.ToString();

            HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.SelectionChange);
            BoltSound.pitch = Random.Range(1.0f, 1.25f);
            BoltSound.Play();

            MainAvatarController.current.ShowElectricityEffect();

            yield return new WaitForSeconds(timeToWait);
        }
        isAddingBolts = false;
        yield return null;
    }

    public void InitLevelCompletitionSlider(GameMode gameMode, int actualLevel, int nextLevel, int StepsNeeded, int StartValue = 0)
    {
        CurrentLevel = actualLevel;
        CurrentGameMode = gameMode;
        switch (gameMode)
        {
            case GameMode.Endless:
                // Endless fills to exactly StepsNeeded and labels the sector by actualLevel as
                // given. The completed sound plays for every sector after sector 0.
                LevelCompletitionSlider.maxValue = StepsNeeded;
                MaxSliderImageValue = StepsNeeded;
                SectorLabel_TMP.gameObject.SetActive(true);
                SectorLabel_TMP.text = "SECTOR: " + (actualLevel).ToString();
                CheckPointIcon.SetActive(true);
                NextLevelSlider_TMP.gameObject.SetActive(false);
                if (actualLevel != 0)
                {
                    SliderCompletedSound.pitch = Random.Range(0.5f, 0.8f);
                    SliderCompletedSound.Play();
                }
                break;
            case GameMode.Normal:
                // Normal mode adds one step of room and shows the level one-based. Example:
                // actualLevel 0 and StepsNeeded 9 give "LEVEL: 1" and a maximum of 10.
                LevelCompletitionSlider.maxValue = StepsNeeded + 1;
                MaxSliderImageValue = StepsNeeded + 1;
                SectorLabel_TMP.gameObject.SetActive(true);
                SectorLabel_TMP.text = "LEVEL: " + (actualLevel + 1).ToString();
                CheckPointIcon.SetActive(false);
                NextLevelSlider_TMP.gameObject.SetActive(true);
                break;
            default:
                break;
        }
        LevelCompletitionSlider.value = StartValue;
        // MaxSliderImageValue is a float, so the division is fractional. Example: StartValue 5 of
        // a maximum of 10 gives 0.5.
        LevelCompletitionSlider_IMAGE.fillAmount = StartValue / MaxSliderImageValue;
        CurrentLevelSlider_TMP.text = (actualLevel + 1).ToString();
        NextLevelSlider_TMP.text = (nextLevel + 1).ToString();

        SliderTween.Kill();
        SliderContainerGO.transform.localScale = new Vector3(1, 1, 1);
        SliderTween = SliderContainerGO.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.3f, 7);

        PauseButtonTween.Kill();
        PauseButton.gameObject.transform.localScale = new Vector3(1, 1, 1);
        PauseButtonTween = PauseButton.gameObject.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.3f, 7);
    }

    /// <summary>
    /// The Slider keeps its value within its maximum, and the image fill is recomputed from that
    /// value.
    /// </summary>
    public void UpdateLevelCompletitionSlider(int Steps)
    {
        LevelCompletitionSlider.value += Steps;
        LevelCompletitionSlider_IMAGE.fillAmount = LevelCompletitionSlider.value / MaxSliderImageValue;
    }

    private void InitEnergySlider()
    {
        EnergyCharge = 0;
        EnergySliderImage.fillAmount = 0;
        EnergySliderImage.color = EnergySliderChargingColor;
        AvatarEnergyChargeController.current.InitMe(MaxEnergySliderValue, MinEnergyCharge);
    }

    /// <summary>
    /// Kills a running drain tween so it cannot overwrite the new fill. Example: charge 5 plus 3 is
    /// 8, which is at least 7, so the ready colour shows and the fill is 8/50 = 0.16.
    /// </summary>
    public void UpdateEnergySlider(int Step)
    {
        EnergySliderTween.Kill();
        EnergyCharge += Step;
        if (EnergyCharge < 0)
        {
            EnergyCharge = 0;
        }
        if (EnergyCharge > MaxEnergySliderValue)
        {
            EnergyCharge = MaxEnergySliderValue;
        }
        if (EnergyCharge < MinEnergyCharge)
        {
            EnergySliderImage.color = EnergySliderChargingColor;
        }
        else
        {
            EnergySliderImage.color = EnergySliderReadyColor;
        }

        EnergySliderImage.fillAmount = EnergyCharge / MaxEnergySliderValue;

        AvatarEnergyChargeController.current.UpdateCharge((int)EnergyCharge);
    }

    public void NotifyFlagMissed()
    {
        // Only Endless counts a missed flag, and the flag still advances progress by one.
        if (CurrentGameMode == GameMode.Endless)
        {
            flagsMissed++;
            UpdateLevelCompletitionSlider(1);
        }
    }

    public void NotifyFlagTakenByEnergyDischarge()
    {
        UpdateLevelCompletitionSlider(1);
    }

    public void ReleaseEnergy()
    {
        // Below the minimum the call does nothing: no discharge is counted and the charge is kept.
        if (EnergyCharge < MinEnergyCharge)
        {
            return;
        }
        else
        {
            GameSceneController.current.UpdateEnergyDischarges();
            // The discharge strength is the charge divided by 5 with integer division, so 23 gives
            // 4. The returned duration sets how long the bar drains.
            ReleaseEnergyImpulseDuration = EnergyDischargeManager.current.Play((int)EnergyCharge / 5);
            EnergySliderTween = DOTween.To(() => EnergySliderImage.fillAmount,
                         x => EnergySliderImage.fillAmount = x,
                         0, ReleaseEnergyImpulseDuration);
            // Charge is zeroed at once while the image is still tweening down; a new
            // UpdateEnergySlider during the drain kills the tween and sets fillAmount.
            EnergyCharge = 0;
            AvatarEnergyChargeController.current.ReleaseCharge();
        }
    }

    /// <summary>
    /// A factor of 2 halves the charge (e.g. 30 to 15); below the minimum the colour goes back to
    /// charging.
    /// </summary>
    public void ReduceEnergySliderByFactor(float factor)
    {
        // No clamp is applied here. The int cast sent to the avatar drops the fraction: 15 divided
        // by 2 is 7.5, shown as a 0.15 fill but reported as 7.
        EnergyCharge = EnergyCharge / factor;
        EnergySliderImage.color = EnergyCharge < MinEnergyCharge ? EnergySliderChargingColor : EnergySliderReadyColor;
        EnergySliderImage.fillAmount = EnergyCharge / MaxEnergySliderValue;

        AvatarEnergyChargeController.current.UpdateCharge((int)EnergyCharge);
    }

    public void ResetEnergySlider()
    {
        InitEnergySlider();
    }


    private void ToggleTimer(bool show)
    {
        TimerText_TMP.gameObject.SetActive(show);
    }

    private void UpdateTimerText()
    {
        timerValueString = GameTimerManager.current.GetTime().ToString();
        // Only strings longer than eleven characters are used, showing the nine characters from
        // index 3. Shorter values leave the previous text in place.
        if (timerValueString.Length > 11)
        {
            TimerText_TMP.text = timerValueString.Substring(3, 9);
        }
    }
}
