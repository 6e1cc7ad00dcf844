/*
 * Drives one level button in the level-select list. InitME stores the level index, difficulty
 * group, status and star count, then sets the button colour, label, lock icon and star sprite.
 * HitLevel_BTN later uses the stored status to decide whether a press starts that level through
 * the level-select canvas, with a click sound and haptic feedback.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class LevelItemPrefabManager : MonoBehaviour
{

    [SerializeField] Color LevelCompletedColor;
    [SerializeField] Color LevelNotCompletedColor;
    [SerializeField] Color LevelUnlockableColor;
    [SerializeField] Color LevelLockedColor;

    [SerializeField] TextMeshProUGUI LevelNumberLabel_TMP;
    [SerializeField] Image ButtonImage;

    [SerializeField] Sprite Stars_1;
    [SerializeField] Sprite Stars_2;
    [SerializeField] Sprite Stars_3;
    [SerializeField] Image StarsContainerImage;

    [SerializeField] GameObject LockerIcon;

    private int LevelNumber;
    private int StarsGained;
    private LevelItemStatus ItemStatus;
    private LevelsDifficultyGroup LevelsGroup;


    /// <summary>
    /// HitLevel_BTN relies on the level number, group and status stored here, so this must run
    /// before the button can be pressed.
    /// </summary>
    public void InitME(int levelNumber, LevelsDifficultyGroup levelsGroup, LevelItemStatus status, int stars)
    {
        LevelNumber = levelNumber;
        StarsGained = stars;
        ItemStatus = status;
        LevelsGroup = levelsGroup;

        // The label is one-based: level index 0 shows "1".
        LevelNumberLabel_TMP.text = (LevelNumber + 1).ToString();

        // Color
        switch (ItemStatus)
        {
            case LevelItemStatus.Completed:

                ButtonImage.color = LevelCompletedColor;
                LockerIcon.SetActive(false);
                break;

            case LevelItemStatus.NotCompleted:

                ButtonImage.color = LevelNotCompletedColor;
                LockerIcon.SetActive(false);
                break;

            case LevelItemStatus.Unlockable:

                ButtonImage.color = LevelUnlockableColor;
                LockerIcon.SetActive(false);
                break;

            case LevelItemStatus.Locked:

                ButtonImage.color = LevelLockedColor;
                // Locked is the only case that touches the label, and no case turns it back on, so
                // an item set up again after being Locked keeps its number hidden.
                LevelNumberLabel_TMP.gameObject.SetActive(false);
                LockerIcon.SetActive(true);
                break;
        }

        DrawStars();
    }


    public void HitLevel_BTN()
    {
        // Only Completed and NotCompleted levels start play; presses on Unlockable or Locked items
        // do nothing, with no sound or feedback.
        switch (ItemStatus)
        {
            case LevelItemStatus.Completed:

                GameModeLevelSelectCanvasManager.current.PlayLevel(LevelNumber, LevelsGroup);
                mSoundsManager.current.PlayAppSound("ElectricClick");
                HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.SelectionChange);
                break;

            case LevelItemStatus.NotCompleted:

                GameModeLevelSelectCanvasManager.current.PlayLevel(LevelNumber, LevelsGroup);
                mSoundsManager.current.PlayAppSound("ElectricClick");
                HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.SelectionChange);
                break;

            case LevelItemStatus.Unlockable:
                break;

            case LevelItemStatus.Locked:
                break;
        }
    }


    // VISUALS

    private void DrawStars()
    {

        // Counts 1 to 3 pick the matching sprite; 0 and any other value, such as a negative number
        // or 4, hide the star image.
        switch (StarsGained)
        {
            case 0:

                StarsContainerImage.gameObject.SetActive(false);
                break;

            case 1:

                StarsContainerImage.sprite = Stars_1;
                StarsContainerImage.gameObject.SetActive(true);
                break;

            case 2:

                StarsContainerImage.sprite = Stars_2;
                StarsContainerImage.gameObject.SetActive(true);
                break;

            case 3:

                StarsContainerImage.sprite = Stars_3;
                StarsContainerImage.gameObject.SetActive(true);
                break;

            default:

                StarsContainerImage.gameObject.SetActive(false);
                break;
        }
    }
}
