/*
 * Drives the curved-world bend and bias values on one controller, either setting them at once or
 * tweening the X and Y pairs linearly toward targets over a given time. The four tween handles are
 * shared with PauseToggle, which pauses or resumes them when the game pause event fires. The
 * handler is attached only while this component is enabled. Awake publishes the instance through
 * the static current field.
 */
using UnityEngine;
using DG.Tweening;
using VacuumShaders.CurvedWorld;

public class CurvedWorldAnimationGeneralManager : MonoBehaviour
{
    public static CurvedWorldAnimationGeneralManager current;
    [SerializeField] private CurvedWorld_Controller mCurvedWorld_Controller;
    Tween Bend_x_Tween;
    Tween Bias_x_Tween;
    Tween Bend_y_Tween;
    Tween Bias_y_Tween;
    Tween Bend_z_Tween;
    Tween Bias_z_Tween;

    void Awake()
    {
        current = this;
    }

    /// <summary>
    /// Applies all six values immediately with no animation. The Z pair defaults to zero, so
    /// callers that omit it set the Z axis flat.
    /// </summary>
    public void SetCurvedWorldParams(float bend_x, float bias_x, float bend_y, float bias_y, float bend_z = 0, float bias_z = 0)
    {
        mCurvedWorld_Controller._V_CW_Bend_X = bend_x;
        mCurvedWorld_Controller._V_CW_Bias_X = bias_x;

        mCurvedWorld_Controller._V_CW_Bend_Y = bend_y;
        mCurvedWorld_Controller._V_CW_Bias_Y = bias_y;
        
        mCurvedWorld_Controller._V_CW_Bend_Z = bend_z;
        mCurvedWorld_Controller._V_CW_Bias_Z = bias_z;
    }
    public void UpdateCurvedWorldParams(float bend_x, float bias_x, float bend_y, float bias_y, float bend_z, float bias_z, float timeToBend)
    {
        // Each property's old tween is killed before a new one starts, so two tweens never write
        // the same value. The new one starts from the current, possibly mid-tween, value.
        Bend_x_Tween.Kill();
        Bend_x_Tween = DOTween.To(() => mCurvedWorld_Controller._V_CW_Bend_X,
                       x => mCurvedWorld_Controller._V_CW_Bend_X = x,
                       bend_x, timeToBend).SetEase(Ease.Linear);

        Bias_x_Tween.Kill();
        Bias_x_Tween = DOTween.To(() => mCurvedWorld_Controller._V_CW_Bias_X,
                     x => mCurvedWorld_Controller._V_CW_Bias_X = x,
                     bias_x, timeToBend).SetEase(Ease.Linear);

        Bend_y_Tween.Kill();
        Bend_y_Tween = DOTween.To(() => mCurvedWorld_Controller._V_CW_Bend_Y,
                     x => mCurvedWorld_Controller._V_CW_Bend_Y = x,
                     bend_y, timeToBend).SetEase(Ease.Linear);

        Bias_y_Tween.Kill();
        Bias_y_Tween = DOTween.To(() => mCurvedWorld_Controller._V_CW_Bias_Y,
                     x => mCurvedWorld_Controller._V_CW_Bias_Y = x,
                     bias_y, timeToBend).SetEase(Ease.Linear);
    }

    private void OnEnable()
    {
        GameSceneController.GamePausedEvent += PauseToggle;
    }
    private void OnDisable()
    {
        GameSceneController.GamePausedEvent -= PauseToggle;
    }
    /// <summary>
    /// Receives the pause flag from GamePausedEvent: true pauses and false resumes the four X and Y
    /// tweens.
    /// </summary>
    void PauseToggle(bool pause)
    {
        if (pause)
        {
            Bend_x_Tween.Pause();
            Bias_x_Tween.Pause();
            Bend_y_Tween.Pause();
            Bias_y_Tween.Pause();
        } else
        {
            Bend_x_Tween.Play();
            Bias_x_Tween.Play();
            Bend_y_Tween.Play();
            Bias_y_Tween.Play();
        }
    }
}
