using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes its button usable or not, and tints it to match.
/// </summary>
public class GeometryButtonDisabler : MonoBehaviour
{
    [SerializeField] private Button mButton;
    [SerializeField] private Color EnabledColor;
    [SerializeField] private Color DisabledColor;

    public void EnableMe(bool isEnabled)
    {
        mButton.interactable = isEnabled;

        if (isEnabled)
        {
            mButton.image.color = EnabledColor;
        }
        else
        {
            mButton.image.color = DisabledColor;
        }
    }
}
