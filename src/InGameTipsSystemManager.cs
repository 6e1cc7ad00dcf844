/*
 * InitTipsSystem resets state and, when tips are allowed, starts a coroutine that polls the game
 * timer each second. Once the timer passes the current tip's SecondsToShow while the game is
 * neither paused nor over, ShowTip fills the panel, pauses the game and enables the close button
 * after half a second. CloseTip hides the panel and moves to the next tip, which restarts polling.
 * When the list runs out, the system resets.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using DG.Tweening;

[System.Serializable]
public class internalTipObject
{
    public int Index;
    public Sprite Icon;
    /// <summary>
    /// Compared with the game timer's total elapsed seconds, not with time since the previous tip.
    /// </summary>
    public float SecondsToShow = 2f;
    public string Text = string.Empty;
}

/// <summary>
/// Shows tips from ListOfTips in order, each when the game timer passes its SecondsToShow, only in
/// Normal mode on level 0.
/// </summary>
public class InGameTipsSystemManager : MonoBehaviour
{
    [SerializeField] Canvas TipsCanvas;
    [SerializeField] GameObject TipContainerWindow;
    [SerializeField] TextMeshProUGUI TipTitle_TMP;
    [SerializeField] TextMeshProUGUI TipDescription_TMP;
    [SerializeField] Image TipIcon;
    [SerializeField] Button CloseTipBTN;
    [SerializeField] AudioSource TipSound;
    [SerializeField] List<internalTipObject> ListOfTips;

    AppStatesManager mAppStatesManager;
    /// <summary>
    /// Starts at -1 so the first SetTipToShow moves it to 0.
    /// </summary>
    int TipIndexToShow = -1;
    internalTipObject TipToShow;
    System.TimeSpan ElapsedTime;
    bool RunCheckCycle;
    Coroutine CheckForTipCoroutine;

    void Awake()
    {
        mAppStatesManager = m_AppController.current.GetComponent<AppStatesManager>();
        HideCanvas();
    }
    void HideCanvas()
    {
        TipsCanvas.gameObject.SetActive(false);
    }
    void ShowCanvas()
    {
        TipsCanvas.gameObject.SetActive(true);
        TipContainerWindow.transform.DOShakeScale(0.35f, new Vector3(0, 0.2f, 0), 11, 90);
    }

    public void InitTipsSystem()
    {
        
        Debug.Log("InitTipsSystem");
        if (mAppStatesManager.gamePageState.CurrentGameMode == GameMode.Normal &&  mAppStatesManager.gamePageState.ActualLevelNumber == 0)
        {           
            ResetTipsSystem();
            RunCheckCycle = true;
            SetTipToShow();
        }else{
            ResetTipsSystem();
        }
    }

    void ResetTipsSystem()
    {
        TipIndexToShow = -1;
        ElapsedTime = new System.TimeSpan();
        RunCheckCycle = false;
        // Stops any polling coroutine, so a re-init cannot leave two running.
        if (CheckForTipCoroutine != null)
        {
            StopCoroutine(CheckForTipCoroutine);
        }
    }

    System.Collections.IEnumerator CheckForTipCycle()
    {
        yield return new WaitForSeconds(1f);
        while (RunCheckCycle)
        {
            ElapsedTime = GameTimerManager.current.GetTime();
            // Tips whose times have already passed show about a second after the previous tip
            // closes, because each new cycle first waits 1 s.
            if (ElapsedTime.TotalSeconds >= TipToShow.SecondsToShow){
                Debug.Log("CheckForTipCycle");
                    if(!GameSceneController.current.isGamePaused  && !GameSceneController.current.isGameOver)
                    {
                        ShowTip();
                        yield break;
                    }
            }
            yield return new WaitForSeconds(1f);
        }
        yield return null;
    }

    void SetTipToShow()
    {
        TipIndexToShow++;
        // Past the last tip the system resets and no new coroutine starts.
        if (TipIndexToShow >= ListOfTips.Count)
        {
            ResetTipsSystem();
        }else{
            TipToShow = ListOfTips[TipIndexToShow];
            CheckForTipCoroutine = StartCoroutine(CheckForTipCycle());
        }
    }

    void ShowTip()
    {
        Debug.Log("ShowTip");
        TipTitle_TMP.text = "TAP TO CLOSE";
        TipDescription_TMP.text = TipToShow.Text;
        TipIcon.sprite = TipToShow.Icon;

        GameSceneController.current.PauseGameForTip();

        CloseTipBTN.interactable = false;

        ShowCanvas();

        // Lets the sound play even while AudioListener.pause is set.
        TipSound.ignoreListenerPause = true;
        TipSound.Play();

        // Invoke uses scaled time, so this delay depends on Time.timeScale while the tip is shown.
        Invoke("ActivateCloseTipBTN", 0.5f);
    }
    void ActivateCloseTipBTN()
    {
        CloseTipBTN.interactable = true;
    }

    public void CloseTip()
    {
        Debug.Log("CloseTip");
        mSoundsManager.current.PlayAppSound("ElectricClick");
        HideCanvas();
        SetTipToShow();

        GameSceneController.current.PauseGameForTip();
    }

}
