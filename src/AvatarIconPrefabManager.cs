/*
 * Displays one avatar choice as a colored icon button and keeps its highlight in step with the
 * shared avatar selection. InitME sets the sprite and colors from the locked, selected and special
 * flags. A click on an unlocked icon raises the selection event through HyperAvatarManager. Every
 * enabled icon receives that event and then highlights or clears itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AvatarIconPrefabManager : MonoBehaviour
{
    [SerializeField] private Color AvatarSelected_Color;
    [SerializeField] private Color AvatarAvailable_Color;
    [SerializeField] private Color AvatarLocked_Color;

    private string AvatarStringID;

    private bool isAvatarSelected = false;
    private bool isAvatarLocked = false;


    [SerializeField] private UnityEngine.UI.Image AvatarIcon;
    [SerializeField] private Button AvatarButton;
    [SerializeField] private Sprite QuestionMarkIcon;



    public void InitME(string StringID, Sprite Icon, bool isSelected, bool isLocked, bool isSpecial)
    {
        AvatarStringID = StringID;
        AvatarIcon.sprite = Icon;
        isAvatarSelected = isSelected;
        isAvatarLocked = isLocked;

        // A locked special avatar hides its sprite behind the question mark, drawn in the
        // available color, while its button keeps the locked color.
        if (isLocked)
        {
            AvatarIcon.color = AvatarLocked_Color;
            AvatarButton.image.color = AvatarLocked_Color;
            if (isSpecial)
            {
                AvatarIcon.sprite = QuestionMarkIcon;
                AvatarIcon.color = AvatarAvailable_Color;
            }
        }
        else
        {
            if (isSelected)
            {
                AvatarIcon.color = AvatarAvailable_Color;
                AvatarButton.image.color = AvatarSelected_Color;
            }
            else
            {
                AvatarIcon.color = AvatarAvailable_Color;
                AvatarButton.image.color = AvatarAvailable_Color;
            }
        }
    }

    #region ButtonAction

    /// <summary>
    /// Locked icons ignore clicks. The icon's own highlight changes only when the event comes back
    /// through OnAvatarSelectedEvent.
    /// </summary>
    public void ClickOnAvatar_BTN()
    {
        if (isAvatarLocked)
        {
            return;
        }
        HyperAvatarManager.current.FireSelectAvatarEvent(AvatarStringID);
    }

    #endregion ButtonAction


    #region EventHandlers
    private void OnAvatarSelectedEvent(string SelectedAvatarStringID)
    {
        if (SelectedAvatarStringID == AvatarStringID)
        {
            AvatarIcon.color = AvatarAvailable_Color;
            AvatarButton.image.color = AvatarSelected_Color;
            isAvatarSelected = true;
        }
        else
        {
            // Only the previously selected icon resets its colors; the rest are left untouched by
            // each selection.
            if (isAvatarSelected)
            {
                AvatarIcon.color = AvatarAvailable_Color;
                AvatarButton.image.color = AvatarAvailable_Color;
                isAvatarSelected = false;
            }
        }
    }

    #endregion EventHandlers

    #region Init-Disable_Enable
    #region Disable_Enable
    /// <summary>
    /// Subscription lasts only while the object is enabled, so a disabled icon does not follow
    /// selection changes made in that time.
    /// </summary>
    private void OnEnable()
    {
        HyperAvatarManager.SelectAvatarEvent += OnAvatarSelectedEvent;
    }

    private void OnDisable()
    {
        HyperAvatarManager.SelectAvatarEvent -= OnAvatarSelectedEvent;
    }
    #endregion Disable_Enable
    #endregion Init-Disable_Enable

}
