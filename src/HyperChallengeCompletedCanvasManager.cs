using UnityEngine;
using TMPro;

/// <summary>
/// Game page window for a completed challenge; continue leads on to the game over results.
/// </summary>
public class HyperChallengeCompletedCanvasManager : MonoBehaviour
{
    [SerializeField] private GameObject CanvasContainer;
    [SerializeField] private TextMeshProUGUI ChallengeDescription_TMP;
    [SerializeField] private EndlessGameOverCanvasManager mEndlessGameOverCanvasManager;

    public void OpenCanvas()
    {
        ChallengeDescription_TMP.text = HyperChallengeSystemGeneralManager.current.GetChallengeStatusInfo().ChallengeDescription;
        CanvasContainer.SetActive(true);
    }

    public void CloseCanvas()
    {
        CanvasContainer.SetActive(false);
    }

    public void Continue_BTN()
    {
        CloseCanvas();
        mEndlessGameOverCanvasManager.ShowGameOverWindow();
    }
}
