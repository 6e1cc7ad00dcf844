/*
 * Runs the revive offer with a countdown that declines on its own when it runs out, icons for the
 * remaining lives, and three ways to revive: by ad, by stored revive or by spending bolts.
 * OpenCanvas sets the lives, prepares the buttons and starts the countdown. Each revive path stops
 * the countdown, takes its cost, then blinks the current life icon before telling
 * GameSceneController to revive. The ad path listens to AdvertisingManager's finish event and
 * either revives or restarts the countdown. ShouldCountDown and CountDownCoroutine are shared by
 * the start, stop and auto-close steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class ReviveCanvasManager : MonoBehaviour
{
    [SerializeField] private Canvas mCanvas;

    [SerializeField] private GameObject ReviveWindow_GO;

    Tween CountDownTween;
    [SerializeField] private Image CountDownCircle;
    [SerializeField] private TextMeshProUGUI CountDownTime_TMP;
    [SerializeField] private GameObject CountDownPanel;
    [SerializeField] private AudioSource CountDownSound;

    [SerializeField] private Image Life1;
    [SerializeField] private Image Life2;
    [SerializeField] private Image Life3;
    [SerializeField] private Color LifeONColor;
    [SerializeField] private Color LifeOFFColor;

    [SerializeField] private Button Close_Button;
    [SerializeField] private Button ReviveWithAds_Button;
    [SerializeField] private Button ReviveWithLife_Button;
    [SerializeField] private Button ReviveWithBolt_Button;
    [SerializeField] private GeometryButtonDisabler ReviveWithAds_Button_Disabler;
    [SerializeField] private GeometryButtonDisabler ReviveWithLife_Button_Disabler;
    [SerializeField] private GeometryButtonDisabler ReviveWithBolt_Button_Disabler;
    [SerializeField] private TextMeshProUGUI ReviveWithBoltValueText_TMP;

    /// <summary>
    /// Bolt price of a revive, also written to the bolt button's label.
    /// </summary>
    private int BoltsToRevive = 300;

    private int ReviveLives;
    private bool ShouldCountDown;
    private Coroutine CountDownCoroutine;

    [SerializeField] private int SecondsToCount;
    private int SecondsRemaining;

    /// <summary>
    /// Keeps BlinkLife looping. It is set when the window is prepared and cleared on close or
    /// decline.
    /// </summary>
    private bool CanBlinkLife = true;

    void Awake()
    {
        // The canvas object is activated and only its Canvas component is turned off, so later
        // opens just enable the component.
        mCanvas.gameObject.SetActive(true);
        CloseCanvas();
    }

    private void OpenWindow()
    {
        StartCountDown();
    }

    public void OpenCanvas(int lives)
    {
        ReviveLives = lives;

        mCanvas.enabled = true;

        InitWindow();

        OpenWindow();

        // The shake runs on every open, after the countdown has already started.
        ReviveWindow_GO.transform.DOShakePosition(0.25f, new Vector3(5.0f, 35.0f, 0), 11, 90, false, true);
    }

    private void InitWindow()
    {
        // Lights the first N icons for N lives; zero or any value above three leaves all three
        // off.
        switch (ReviveLives)
        {
            case 1:
                Life1.color = LifeONColor;
                Life2.color = LifeOFFColor;
                Life3.color = LifeOFFColor;
                break;
            case 2:
                Life1.color = LifeONColor;
                Life2.color = LifeONColor;
                Life3.color = LifeOFFColor;
                break;
            case 3:
                Life1.color = LifeONColor;
                Life2.color = LifeONColor;
                Life3.color = LifeONColor;
                break;
            default:
                Life1.color = LifeOFFColor;
                Life2.color = LifeOFFColor;
                Life3.color = LifeOFFColor;
                break;
        }

        CanBlinkLife = true;

        Close_Button.interactable = true;

        ReviveWithAds_Button.gameObject.SetActive(true);
        // When no ad is ready a request is forced, and the disabler state of the ad button is left
        // as it was.
        if (AdvertisingManager.current.isVideoAdsReady())
        {
            ReviveWithAds_Button_Disabler.EnableMe(true);
        }
        else
        {
            AdvertisingManager.current.ForceRewardedAdsRequest();
        }

        // A stored revive takes priority. Otherwise the bolt button appears only with at least 300
        // bolts, and with neither the life button is shown disabled.
        if (MyDataManager.playerResources.Revive > 0)
        {
            ReviveWithLife_Button.gameObject.SetActive(true);
            ReviveWithBolt_Button.gameObject.SetActive(false);
            ReviveWithLife_Button_Disabler.EnableMe(true);
            ReviveWithBolt_Button_Disabler.EnableMe(false);
        }
        else
        {
            if (MyDataManager.playerResources.GetResource_0() >= BoltsToRevive)
            {
                ReviveWithLife_Button.gameObject.SetActive(false);
                ReviveWithBolt_Button.gameObject.SetActive(true);
                ReviveWithLife_Button_Disabler.EnableMe(false);
                ReviveWithBolt_Button_Disabler.EnableMe(true);
            }
            else
            {
                ReviveWithLife_Button.gameObject.SetActive(true);
                ReviveWithBolt_Button.gameObject.SetActive(false);
                ReviveWithLife_Button_Disabler.EnableMe(false);
                ReviveWithBolt_Button_Disabler.EnableMe(false);
            }
        }

        ReviveWithBoltValueText_TMP.text = BoltsToRevive.ToString();
    }

    public void CloseCanvas()
    {
        CanBlinkLife = false;
        hideCanvas();
    }

    private void hideCanvas()
    {
        // The countdown stops before hiding, so a running cycle cannot decline by itself after the
        // close.
        StopCountDown();
        mCanvas.enabled = false;
    }

    public void Close_BTN()
    {
        StopCountDown();
        CanBlinkLife = false;
        GameSceneController.current.Revive_BTN_NO();
    }

    public void ReviveWithBolt_BNT()
    {
        StopCountDown();
        // The cost is deducted and saved at once, before the half-second blink that leads to the
        // revive call.
        MyDataManager.playerResources.UpdateResource_0(-BoltsToRevive);
        MyDataManager.current.SavePlayerResources();
        CanReviveNow();
    }

    public void ReviveWithLife_BTN()
    {
        StopCountDown();
        MyDataManager.playerResources.Revive--;
        MyDataManager.current.SavePlayerResources();
        CanReviveNow();
    }

    public void ReviveWithRewardedAds_BTN()
    {
        PlayRewardedAds();
    }

    private void PlayRewardedAds()
    {
        // Subscribed per click and removed in ReviveWithADNow; removed first here too, so a later
        // click after an ad that never finished does not subscribe it a second time.
        AdvertisingManager.NotifyRewardedVideoFinish -= ReviveWithADNow;
        AdvertisingManager.NotifyRewardedVideoFinish += ReviveWithADNow;
        // The ad button stays disabled until ActivateButton re-enables it after a failed request
        // or an unrewarded ad, or until InitWindow enables it when an ad is ready.
        ReviveWithAds_Button_Disabler.EnableMe(false);
        StartCoroutine(ReviveWithRewardedAds_BTN_Actions());

        InternalAnalyticsManager.current.AskForRewardedADSGiftChest();
    }

    IEnumerator ReviveWithRewardedAds_BTN_Actions()
    {
        //ask for video
        if (AdvertisingManager.current.RequestRewardedVideoAD() == true)
        {
            Debug.Log("RewardedAdsChest_BTN_Actions: Video REWARDED ADS Available!! Playing");
            // The countdown stops while the ad plays, so it cannot decline meanwhile.
            StopCountDown();
        }
        else
        {
            Invoke("ActivateButton", 5f);
            Debug.Log("RewardedAdsChest_BTN_Actions: ADVERTISING NOT INITIALIZED or ready.....tell user to try again later..!!!");
        }
        yield return null;
    }

    private void ActivateButton()
    {
        ReviveWithAds_Button_Disabler.EnableMe(true);
    }

    private void ReviveWithADNow(bool canGive)
    {
        if (canGive == true)
        {
            Debug.Log("ReviveWithADNow: OK REVIVE THE USER!!!");
            CanReviveNow();
        }
        else
        {
            // The ad button returns after 15 s. The restarted countdown begins again from the full
            // SecondsToCount, not from where it stopped.
            Invoke("ActivateButton", 15f);
            // No reward: the countdown stopped for the ad starts again.
            StartCountDown();
            Debug.Log("RewardedAdsChest_BTN_Actions: Video probably skipped or Generig ERROR NO REWARD!!!");
        }

        AdvertisingManager.NotifyRewardedVideoFinish -= ReviveWithADNow;
    }

    /// <summary>
    /// Locks every button, Close included, so no second choice can start while the revive sequence
    /// plays.
    /// </summary>
    private void CanReviveNow()
    {
        ReviveWithAds_Button_Disabler.EnableMe(false);
        ReviveWithLife_Button_Disabler.EnableMe(false);
        ReviveWithBolt_Button_Disabler.EnableMe(false);
        Close_Button.interactable = false;
        StartCoroutine(CanReviveActions());
    }

    IEnumerator CanReviveActions()
    {
        Image lifeToBlink;
        // Picks the icon of the last remaining life: icon N for N lives, icon 1 otherwise. It
        // flashes off, on, off over 0.5 s, ending off as that life is used, and then the revive is
        // confirmed.
        switch (ReviveLives)
        {
            case 1:
                lifeToBlink = Life1;
                break;
            case 2:
                lifeToBlink = Life2;
                break;
            case 3:
                lifeToBlink = Life3;
                break;
            default:
                lifeToBlink = Life1;
                break;
        }
        lifeToBlink.color = LifeOFFColor;
        yield return new WaitForSeconds(0.2f);
        lifeToBlink.color = LifeONColor;
        yield return new WaitForSeconds(0.2f);
        lifeToBlink.color = LifeOFFColor;
        yield return new WaitForSeconds(0.1f);
        GameSceneController.current.Revive_BTN_YES();
        yield return null;
    }

    private void StartCountDown()
    {
        ShouldCountDown = true;
        // Keeps the handle so StopCountDown can end this cycle.
        CountDownCoroutine = StartCoroutine(CountDownCycle());
    }
    IEnumerator CountDownCycle()
    {
        ShouldCountDown = true;
        SecondsRemaining = SecondsToCount;
        // Each second is split into 0.025 s ticks, about 40, filling the circle from 0 toward 1
        // while the number shows the seconds left. The punch and tick sound fire once per second;
        // the sound ignores listener pause.
        while (ShouldCountDown && SecondsRemaining > 0)
        {
            float currentSecond = 1.0f;
            CountDownTime_TMP.text = SecondsRemaining.ToString();
            CountDownSound.ignoreListenerPause = true;
            CountDownSound.pitch = Random.Range(0.8f, 1.1f);
            CountDownSound.Play();

            CountDownTween.Kill();
            CountDownPanel.transform.localScale = new Vector3(1, 1, 1);

            CountDownTween = CountDownPanel.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.35f, 3);
            
            while (currentSecond > 0.0f)
            {
                CountDownCircle.fillAmount = 1.0f - currentSecond;
                currentSecond -= 0.025f;
                yield return new WaitForSeconds(0.025f);
            }
            SecondsRemaining--;
        }
        // When time runs out the number shows 0 and the circle empties. The buttons lock 0.5 s
        // later and the decline follows 0.35 s after that.
        CountDownTime_TMP.text = "0";
        CountDownCircle.fillAmount = 0.0f;
        
        yield return new WaitForSeconds(0.5f);

        ReviveWithAds_Button_Disabler.EnableMe(false);
        ReviveWithLife_Button_Disabler.EnableMe(false);
        ReviveWithBolt_Button_Disabler.EnableMe(false);

        yield return new WaitForSeconds(0.35f);
        TryToClose();
        yield return null;
    }

    private void TryToClose()
    {
        // Declines only while ShouldCountDown is still set, that is, if nothing has stopped the
        // countdown.
        if (ShouldCountDown)
        {
            Close_BTN();
        }
    }

    /// <summary>
    /// Repeated calls add nothing, since the handle is cleared after the coroutine is stopped.
    /// </summary>
    private void StopCountDown()
    {
        ShouldCountDown = false;
        if (CountDownCoroutine != null)
        {
            StopCoroutine(CountDownCoroutine);
            CountDownCoroutine = null;
        }
    }

    /// <summary>
    /// Turns the last life's icon off and on every 0.2 s while CanBlinkLife holds. The flag is
    /// checked only between cycles, so the icon always ends on.
    /// </summary>
    IEnumerator BlinkLife()
    {
        Image lifeToBlink;
        switch (ReviveLives)
        {
            case 1:
                lifeToBlink = Life1;
                break;
            case 2:
                lifeToBlink = Life2;
                break;
            case 3:
                lifeToBlink = Life3;
                break;
            default:
                lifeToBlink = Life1;
                break;
        }
        while (CanBlinkLife)
        {
            lifeToBlink.color = LifeOFFColor;
            yield return new WaitForSeconds(0.2f);
            lifeToBlink.color = LifeONColor;
            yield return new WaitForSeconds(0.2f);
        }
    }
}
