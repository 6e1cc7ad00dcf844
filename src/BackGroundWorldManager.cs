using UnityEngine;
using DG.Tweening;

/// <summary>
/// Turns the background world slowly and without end while a run plays; pauses with the game.
/// </summary>
public class BackGroundWorldManager : MonoBehaviour
{
    public static BackGroundWorldManager current;

    [SerializeField] private GameObject BackgroundObject;

    // degrees turned about Z in each RotationDuration seconds (under 180, so Fast keeps the way)
    [SerializeField] private float RotationStep = 90f;
    [SerializeField] private float RotationDuration = 30f;

    private Vector3 DefaultLocalEulerAngles;

    private Tween RotationTween;

    private void Awake()
    {
        current = this;
        DefaultLocalEulerAngles = BackgroundObject.transform.localEulerAngles;
    }

    public void ResetAnimations()
    {
        RotationTween.Kill();
        BackgroundObject.transform.localEulerAngles = DefaultLocalEulerAngles;
    }

    public void StartAnimations()
    {
        RotationTween.Kill();
        RotationTween = BackgroundObject.transform.DOLocalRotate(DefaultLocalEulerAngles + new Vector3(0, 0, RotationStep), RotationDuration, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }

    public void PauseAnimations()
    {
        RotationTween.Pause();
    }

    public void UnPauseAnimations()
    {
        RotationTween.Play();
    }
}
