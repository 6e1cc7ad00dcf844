using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Plays the discharge: slows time, scales the collider along Z, pitches sounds by strength and
/// adds a decaying speed boost to the main cylinder.
/// </summary>
public class EnergyDischargeManager : MonoBehaviour { 
    
    // << SINGLETON PATTERN >>
    public static EnergyDischargeManager current;

    [SerializeField]
    private GameObject Container;
    [SerializeField]
    private GameObject ColliderObject;

    private Vector3 ColliderObjectStartScale;

    private int ImpulseStrenght;
    float impulseDuration;
    private Tween ColliderObjectTween;
    private Tween ImpulseSpeedTween;

    [SerializeField]
    private ParticleSystem HitParticle;

    [SerializeField]
    private AudioSource DischargeSound;

    [SerializeField]
    private AudioSource ElectricitySound;

    [SerializeField]
    private AudioSource HitSound;

    [SerializeField]
    private AudioSource HitSound2;

    private float newPitch;

    private float DischargeSize;

    private float ImpulseSpeedBoost;

    private float durationStep = 1f;


    // Use this for initialization
    void Awake () {
        current = this;

        InitMe();
    }

    // Init Settings variables and instances
    private void InitMe()
    {
        // Z is forced to 0.1 so every discharge grows from the same flat depth that TurnOffEnergy
        // shrinks back to.
        ColliderObjectStartScale = new Vector3(ColliderObject.transform.localScale.x, ColliderObject.transform.localScale.y, 0.1f);
        MainCylinderController.current.EnergyDischargeImpulseSpeed = 0;

        HideAll();

        StopHitParticle();
    }

    // used to play the energy discharge 
    // from the touch pannel Flag Click Action
    // returns the segment of time in which
    // the energy discharge is playing
    public float Play(int strenght)
    {
        // to avoid small discharges when getting 
        // at index 3 and 4 settings
        if(strenght >= 3 && strenght < 10)
        {
            // Strength 3..9 gains 1 and 10+ gains 3, so 3 plays as 4 and 10 plays as 13.
            strenght++;
        }
        else if(strenght >9)
        {
            strenght += 3;
        }

        ImpulseStrenght = strenght;

        Debug.Log("ImpulseStrenght:" + ImpulseStrenght.ToString());

        // Strength 4 gives 0.1 + 4 * 0.07 = 0.38 s; this is also the value returned to the caller.
        impulseDuration = 0.1f + ImpulseStrenght * 0.07f;

        DischargeSize = 2f + ImpulseStrenght * 0.75f;
        // The test uses strength * 3 but the result uses strength * 2.5, so strength 4 (12 < 14)
        // gives 10, while strength 5 (15) is capped at 14.
        ImpulseSpeedBoost = (ImpulseStrenght * 3) < 14f ? (ImpulseStrenght * 2.5f) : 14f;

        Debug.Log("ImpulseSpeedBoost:" + ImpulseSpeedBoost.ToString());

        StartCoroutine(PlayActions());

        return impulseDuration;
    }

    // launches the loop that plays all
    // the necessary Energy Discharge actions
    private IEnumerator PlayActions()
    {
        // Slow motion stays on until TurnOffEnergy resets it to 1, so it depends on the scale
        // tween completing.
        Time.timeScale = 0.65f;

        GameCameraManager.current.EnergyDischargeShake(impulseDuration);

        HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.Success);

        Container.SetActive(true);

        // animate the main cube to enlarge
        // because of the energy discharge
        ColliderObjectTween.Kill(false);
        ColliderObject.transform.localScale = ColliderObjectStartScale;
        // Killing the old tween first stops its OnComplete from firing mid-way; the scale is reset
        // so repeated discharges always grow from the start size.
        ColliderObjectTween = ColliderObject.transform.DOScaleZ(DischargeSize, impulseDuration).SetEase(Ease.OutCubic).OnComplete(TurnOffEnergy);

        // play the energy discharge sound
        newPitch = 1.4f - ((float)ImpulseStrenght / 10);
        // Pitch drops 0.1 per strength point from 1.4 and stops at 0.5, which strength 9 and above
        // reach.
        if(newPitch < 0.5f)
        {
            newPitch = 0.5f;
        }
        DischargeSound.pitch = newPitch;
        DischargeSound.Play();
        ElectricitySound.pitch = newPitch;
        ElectricitySound.Play();

        // boost the speed
        ImpulseSpeedTween.Kill(false);
        MainCylinderController.current.EnergyDischargeImpulseSpeed = ImpulseSpeedBoost;
        // The boost fades to zero over about three discharge durations, outlasting the scale
        // tween.
        ImpulseSpeedTween = DOTween.To(() => MainCylinderController.current.EnergyDischargeImpulseSpeed, x => MainCylinderController.current.EnergyDischargeImpulseSpeed = x, 0, impulseDuration * 3.05f).SetEase(Ease.OutQuad);
        MainCylinderController.current.ReleaseFlagsSpeed();

        yield return null;
    }

    private void TurnOffEnergy()
    {
        // animate the main cylinder to reduce back to
        // the starting size
        ColliderObjectTween = ColliderObject.transform.DOScaleZ(0.1f, 0.65f).SetEase(Ease.InCubic).OnComplete(HideAll);

        // Time scale comes back at the start of the shrink, not after it.
        Time.timeScale = 1f;
    }

    // hide all components in the energy discharge object
    private void HideAll()
    {
        Container.SetActive(false);
    }

    // called when the energy hits a cube
    private void PlayHitParticle()
    {
        HitSound.pitch = Random.Range(0.7f, 1.1f);
        HitSound.Play();

        HitSound2.pitch = Random.Range(0.8f, 1f);
        HitSound2.Play();

        StopHitParticle();
        // The hit particle height follows the discharge size, e.g. size 5 puts it at 1.2 + 2 =
        // 3.2.
        HitParticle.gameObject.transform.localPosition = new Vector3(HitParticle.gameObject.transform.localPosition.x, 1.2f + (DischargeSize * 0.4f), HitParticle.gameObject.transform.localPosition.z);
        HitParticle.Play();

        PostProcessingManager.current.FastFlash();
    }

    // stops the hit particle
    private void StopHitParticle()
    {
        HitParticle.Stop();
    }

    // this funtion is called each time the energy discharge hits
    // a cube enemy
    public void HitObject()
    {
        GameCameraManager.current.AlmostHitShake();

        HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.ImpactHeavy);

        PlayHitParticle();
    }
}
