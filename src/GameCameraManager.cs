using UnityEngine;
using DG.Tweening;

/// <summary>
/// Places the game camera from the game mode's settings and shakes it for discharges, near misses,
/// combos and the energy charge vibrato. Sits on the camera's object.
/// </summary>
public class GameCameraManager : MonoBehaviour
{
    public static GameCameraManager current;

    private Camera mCamera;

    private Vector3 CameraLocalPosition;

    private Tween ShakeTween;
    private Tween VibratoTween;

    private void Awake()
    {
        current = this;
        mCamera = gameObject.GetComponent<Camera>();
    }

    public void SetCamera(Vector3 localPosition, Vector3 localEulerAngles, float fov)
    {
        CameraLocalPosition = localPosition;
        transform.localPosition = localPosition;
        transform.localEulerAngles = localEulerAngles;
        mCamera.fieldOfView = fov;
    }

    public void EnergyDischargeShake(float duration)
    {
        Shake(duration, 0.06f, 20);
    }

    public void AlmostHitShake()
    {
        Shake(0.3f, 0.04f, 10);
    }

    public void ComboShake()
    {
        Shake(0.4f, 0.03f, 12);
    }

    // A new shake replaces the previous one and starts from the set position; a running vibrato
    // goes on.
    private void Shake(float duration, float strength, int vibrato)
    {
        ShakeTween.Kill();
        transform.localPosition = CameraLocalPosition;
        ShakeTween = mCamera.DOShakePosition(duration, strength, vibrato, 90, true);
    }

    // A small shake that loops until StopVibrato; strength 1 moves the camera by 0.02.
    public void StartVibrato(float strength)
    {
        VibratoTween.Kill();
        transform.localPosition = CameraLocalPosition;
        VibratoTween = mCamera.DOShakePosition(0.2f, strength * 0.02f, 10, 90, false).SetLoops(-1);
    }

    public void StopVibrato()
    {
        VibratoTween.Kill();
        transform.localPosition = CameraLocalPosition;
    }
}
