/*
 * Controls the player avatar: it builds the selected model, tilts it from input and eases it back
 * to neutral each frame. It also runs the explosion, rewind-revive, invulnerability blinking and
 * electricity effects. The game mode chooses one of two steering styles. With ski controls the
 * direction container rolls around z, and the roll becomes a speed decrement written to
 * MainCylinderController. Otherwise the geometry container yaws around y. RotateAvatar accumulates
 * and clamps the angle, and Update pulls it back in fixed steps. InitAvatar runs at Start and
 * again after a revive; it rebuilds the model and resets both rotations and the cylinder
 * decrement.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class MainAvatarController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other scripts reach the avatar through it.
    /// </summary>
    public static MainAvatarController current;

    #region Geometry
    [SerializeField] private GameObject DirectionRotationContainer;
    [SerializeField] private GameObject AvatarGeometryContainer;
    [SerializeField] private Transform AvatarPrefabContainerTransform;
    [SerializeField] private AvatarEngineController mAvatarEngineController;
    [SerializeField] private ParticleSystem ExplosionParticle;
    [SerializeField] private Material ExplosionParticleMaterial;
    [SerializeField] private AudioSource ExplosionSound;
    [SerializeField] private AudioSource ExplosionSoundElectric;
    [SerializeField] private AudioSource ExplosionSoundElectric_2;
    [SerializeField] private ParticleSystem ElectricityEffect;
    [SerializeField] private Collider AvatarCollider;
    [SerializeField] private AudioSource SkiingSound;


    #endregion Geometry

    #region CoreVariables

    /// <summary>
    /// Read from the current game mode in InitAvatar. It selects which container and axis
    /// RotateAvatar and BringAvatarToDefaultPosition act on.
    /// </summary>
    private bool useSkiControls = false;
    private float SkiControlsSpeedReductionFactor;
    private float SkiControlsMaxSpeedReduction;

    /// <summary>
    /// Kept so ShowElectricityEffect can kill a running punch before it starts another.
    /// </summary>
    private Tween AvatarAnimTween;

    private HyperAvatarScriptableObject AvatarSO;

    #endregion CoreVariables

    #region CoreCalculations

    private Vector3 AvatarDefaultRotation = new Vector3(0, 0, 0);
    private Vector3 AvatarCurrentRotation = new Vector3(0, 0, 0);
    private Vector3 AvatarDirectionRotation = new Vector3(0, 0, 0);
    private Vector3 AvatarDefaultGeometryScale = new Vector3(1, 1, 1);
    private float AvatarRotationOffsetFromDefault;
    private float AvatarDirectionOffsetFromDefault;

    /// <summary>
    /// Serves both as the tolerance within which the angle snaps to neutral and as the per-frame
    /// return step: 2 degrees on y, 2 / 1.1 ≈ 1.82 degrees on z.
    /// </summary>
    private float MinRotationOffset = 2f;
    private float MaxAvatarrRotationAngle = 20f;
    private float MaxAvatarDirectionAngle = 40f;
    private float SkiRotationMultiplier = 1.45f;
    /// <summary>
    /// Seconds counted down by InvulnerableCycleActions in steps of 0.45.
    /// </summary>
    private float InvulnerableDuration = 1f;
    private float skiControlsInstantSpeed;
    private float AbsoluteDirectionRotation;
    /// <summary>
    /// Keeps AvatarBlinkingCycle looping until StartInvulnerableCycle clears it.
    /// </summary>
    private bool shoudBlink;
    #endregion CoreCalculations

    private void Awake()
    {
        current = this;
    }

    #region MainInit

    private void Start()
    {
        InitAvatar();
    }

    public void InitAvatar()
    {
        Debug.Log("InitAvatar");
        AvatarCurrentRotation = AvatarDefaultRotation;
        AvatarGeometryContainer.transform.localEulerAngles = AvatarDefaultRotation;
        // The model is rebuilt before it is shown, so a revive gets a fresh instance with the
        // current game mode's texture.
        GetCurrentAvatar();

        AvatarGeometryContainer.SetActive(true);

        StopElectricityEffect();
        mAvatarEngineController.PlayEngine();

        #region SkiControls

        // Ski settings are read from the game mode on every call, so a mode change takes effect at
        // the next InitAvatar.
        useSkiControls = GameModeManager.current.CurrentGameMode_SO.useSkiControls;
        SkiControlsSpeedReductionFactor = GameModeManager.current.CurrentGameMode_SO.SkiControlsSpeedReductionFactor;
        SkiControlsMaxSpeedReduction = GameModeManager.current.CurrentGameMode_SO.SkiControlsMaxSpeedReduction;
        SkiingSound.clip = GameModeManager.current.CurrentGameMode_SO.SlideSound;

        ResetSkiControls();
        #endregion SkiControls
        AvatarDirectionRotation.z = 0f;
    }

    private void GetCurrentAvatar()
    {
        // Destroy is deferred to the end of the frame, so the old children still exist briefly
        // alongside the new instance.
        foreach (Transform child in AvatarPrefabContainerTransform)
        {
            Destroy(child.gameObject);
        }

        AvatarSO = HyperAvatarManager.current.GetSelectedAvatar_SO();
        GameObject mAvatarGameObject = GameObject.Instantiate(AvatarSO.AvatarPrefab, AvatarPrefabContainerTransform);

        Texture mTexture;

        // Material index 0 picks TextureA; any other index picks TextureB.
        if(GameModeManager.current.CurrentGameMode_SO.AvatarMaterialIndex==0)
        {
            mTexture = AvatarSO.TextureA;
        }
        else
        {
            mTexture = AvatarSO.TextureB;
        }
        
        mAvatarGameObject.transform.localScale = new Vector3(1,1,1);

        // The prefab must carry an AvatarPrefabManager. It writes the chosen texture onto
        // AvatarSO.AvatarMaterial, the same material object each time.
        mAvatarGameObject.GetComponent<AvatarPrefabManager>().InitME
        (
            AvatarSO.AvatarMaterial,
            mTexture
        );

    }

    public Vector3 GetAvatarAbsolutePosition()
    {
        return AvatarPrefabContainerTransform.position;
    }

    #endregion MainInit

    #region MainCore

    private void Update()
    {
        // No easing back happens while the game is over or paused, so the tilt stays where it was.
        if (!GameSceneController.current.isGameOver && !GameSceneController.current.isGamePaused)
        {
            BringAvatarToDefaultPosition();
        }
    }

    private void BringAvatarToDefaultPosition()
    {

        if (useSkiControls)
        {

            // An exact match means the roll is already neutral, so there is nothing to update.
            if (AvatarDirectionRotation == AvatarDefaultRotation)
            {
                return;
            }

            // The offset is default minus current. A roll of z = 10 gives -10, so the branch below
            // steps z down by about 1.82 per frame until it lies within ±2 and snaps to 0,
            // recomputing the cylinder decrement at each step.
            AvatarDirectionOffsetFromDefault = AvatarDefaultRotation.z - AvatarDirectionRotation.z;

            if (AvatarDirectionOffsetFromDefault >= -MinRotationOffset && AvatarDirectionOffsetFromDefault <= MinRotationOffset)
            {
                AvatarDirectionRotation = AvatarDefaultRotation;
                DirectionRotationContainer.transform.localEulerAngles = AvatarDirectionRotation;
                UpdateSkiControlsSpeed();
                // The skiing sound stops only once the roll is back at neutral.
                if (SkiingSound.isPlaying)
                {
                    SkiingSound.Stop();
                }
            }
            else if (AvatarDirectionOffsetFromDefault < -MinRotationOffset)
            {
                AvatarDirectionRotation.z -= MinRotationOffset / 1.1f;
                DirectionRotationContainer.transform.localEulerAngles = AvatarDirectionRotation;
                UpdateSkiControlsSpeed();
            }
            else if (AvatarDirectionOffsetFromDefault > MinRotationOffset)
            {
                AvatarDirectionRotation.z += MinRotationOffset / 1.1f;
                DirectionRotationContainer.transform.localEulerAngles = AvatarDirectionRotation;
                UpdateSkiControlsSpeed();
            }
        }
        else
        {

            // The same scheme runs on y with a full 2-degree step. For example, y = 15 gives an
            // offset of -15, so y drops by 2 each frame until it lies within ±2 and snaps to the
            // default.
            AvatarRotationOffsetFromDefault = AvatarDefaultRotation.y - AvatarCurrentRotation.y;

            if (AvatarRotationOffsetFromDefault >= -MinRotationOffset && AvatarRotationOffsetFromDefault <= MinRotationOffset)
            {
                AvatarCurrentRotation = AvatarDefaultRotation;
                AvatarGeometryContainer.transform.localEulerAngles = AvatarDefaultRotation;
            }
            else if (AvatarRotationOffsetFromDefault < MinRotationOffset)
            {
                // Reached only for offsets below -2, that is y above 2, because the range test
                // above catches everything from -2 to 2.
                AvatarCurrentRotation.y -= MinRotationOffset;
                AvatarGeometryContainer.transform.localEulerAngles = AvatarCurrentRotation;
            }
            else if (AvatarRotationOffsetFromDefault > MinRotationOffset)
            {
                AvatarCurrentRotation.y += MinRotationOffset;
                AvatarGeometryContainer.transform.localEulerAngles = AvatarCurrentRotation;
            }
        }


    }

    /// <summary>
    /// The decrement grows in size with the roll and is floored at SkiControlsMaxSpeedReduction.
    /// With a factor of 0.1 and a floor of -2, z = 15 gives -1.5, while z = 30 gives -3, which is
    /// clamped to -2.
    /// </summary>
    private void UpdateSkiControlsSpeed()
    {
        skiControlsInstantSpeed = -Mathf.Abs(AvatarDirectionRotation.z) * SkiControlsSpeedReductionFactor;

        if (skiControlsInstantSpeed < SkiControlsMaxSpeedReduction)
        {
            skiControlsInstantSpeed = SkiControlsMaxSpeedReduction;
        }

        MainCylinderController.current.skiControlsSpeedDecrement = skiControlsInstantSpeed;
    }

    /// <summary>
    /// Rotates avatar based on input delta.
    /// </summary>
    public void RotateAvatar(float rotationAmount, float direction)
    {

        if (useSkiControls)
        {
            // Input is scaled by 1.45 and clamped to ±40 degrees, and direction flips its sign.
            // For example, an amount of 10 with direction 1 lowers z by 14.5.
            AvatarDirectionRotation.z -= rotationAmount * SkiRotationMultiplier * direction;

            if (AvatarDirectionRotation.z > MaxAvatarDirectionAngle)
            {
                AvatarDirectionRotation.z = MaxAvatarDirectionAngle;
            }
            else if (AvatarDirectionRotation.z < -MaxAvatarDirectionAngle)
            {
                AvatarDirectionRotation.z = -MaxAvatarDirectionAngle;
            }
            AbsoluteDirectionRotation = Mathf.Abs(AvatarDirectionRotation.z);
            // Pitch falls as the roll grows: 1.2 at neutral, 1.0 at the 40-degree limit.
            SkiingSound.pitch = 1.2f - (AbsoluteDirectionRotation * 0.005f);

            // The sound starts only past 7 degrees of roll, so small corrections stay silent.
            if (!SkiingSound.isPlaying && AbsoluteDirectionRotation > 7f)
            {
                SkiingSound.Play();
            }
            DirectionRotationContainer.transform.localEulerAngles = AvatarDirectionRotation;
            // Speed is recomputed on every input, not only in Update.
            UpdateSkiControlsSpeed();
        }
        else
        {

            // Without ski controls the yaw moves by twice the input and is clamped to ±20 degrees.
            // An amount of 5 with direction 1 gives y = -10 from neutral.
            AvatarCurrentRotation.y -= rotationAmount * 2 * direction;

            if (AvatarCurrentRotation.y > MaxAvatarrRotationAngle)
            {
                AvatarCurrentRotation.y = MaxAvatarrRotationAngle;
                AvatarGeometryContainer.transform.localEulerAngles = AvatarCurrentRotation;
            }
            else if (AvatarCurrentRotation.y < -MaxAvatarrRotationAngle)
            {
                AvatarCurrentRotation.y = -MaxAvatarrRotationAngle;
                AvatarGeometryContainer.transform.localEulerAngles = AvatarCurrentRotation;
            }
            else
            {
                AvatarGeometryContainer.transform.localEulerAngles = AvatarCurrentRotation;
            }
        }
    }

    /// <summary>
    /// Zeroing the cylinder decrement here removes any slowdown left over from an earlier roll.
    /// </summary>
    private void ResetSkiControls()
    {
        AvatarDirectionRotation = AvatarDefaultRotation;
        skiControlsInstantSpeed = 0f;
        DirectionRotationContainer.transform.localEulerAngles = AvatarDirectionRotation;
        MainCylinderController.current.skiControlsSpeedDecrement = 0f;
    }

    #endregion MainCore

    #region Revive

    public void ReviveAvatar()
    {
        Debug.Log("REVIVE AVATAR HERE!!!");
        // Revive plays the explosion backwards. The model returns only when InitAvatar runs at the
        // end of RollBackExplosion.
        StartCoroutine(RollBackExplosion());
    }

    #endregion Revive

    #region Dead

    public void ExplodeAvatar()
    {
        // The model is hidden at once, and the particle explosion takes its place.
        AvatarGeometryContainer.SetActive(false);
        StartCoroutine(ExplosionActions());
    }

    private IEnumerator ExplosionActions()
    {
        #region Sounds
        // ignoreListenerPause keeps these sounds audible even while the AudioListener is paused.
        ExplosionSound.ignoreListenerPause = true;
        ExplosionSound.time = 0f;
        // Randomized pitches, together with the new random seed below, make each explosion sound
        // and look a little different.
        ExplosionSound.pitch = Random.Range(1f, 1.2f);
        ExplosionSound.Play();

        ExplosionSoundElectric.ignoreListenerPause = true;
        ExplosionSoundElectric.time = 0f;
        ExplosionSoundElectric.pitch = Random.Range(0.7f, 1.1f);
        ExplosionSoundElectric.Play();

        ExplosionSoundElectric_2.ignoreListenerPause = true;
        ExplosionSoundElectric_2.time = 0f;
        ExplosionSoundElectric_2.pitch = Random.Range(0.7f, 1.1f);
        ExplosionSoundElectric_2.Play();
        #endregion Sounds

        // The explosion takes its colors from the avatar's scriptable object, so GetCurrentAvatar
        // must already have set AvatarSO.
        ExplosionParticleMaterial.color = AvatarSO.ColorA;
        ExplosionParticleMaterial.SetColor("_EmissionColor", AvatarSO.ColorB);

        ExplosionParticle.Stop();
        ExplosionParticle.randomSeed = (uint)UnityEngine.Random.Range(1, 1000000);
        ExplosionParticle.Play();
        mAvatarEngineController.StopEngine();
        // Slow motion at 15% speed. The realtime wait keeps it 0.6 real seconds long instead of
        // stretching with the time scale, and then normal speed returns.
        Time.timeScale = 0.15f;
        yield return new WaitForSecondsRealtime(0.6f);
        Time.timeScale = 1f;
        yield return null;
    }

    private IEnumerator RollBackExplosion()
    {
        // One second of the explosion is replayed in reverse.
        float playBackTime = 1f;

        ExplosionParticle.Clear();
        // Simulate restarts by default and jumps the system to the given time, so calling it with
        // a shrinking time shows the burst collapsing back.
        ExplosionParticle.Simulate(playBackTime);
        ExplosionParticle.Play();

        #region Sounds

        ExplosionSound.ignoreListenerPause = true;
        ExplosionSound.time = playBackTime;
        // A pitch of -1 plays each clip backwards from the one-second mark, matching the
        // particles.
        ExplosionSound.pitch = -1f;
        ExplosionSound.Play();

        ExplosionSoundElectric.ignoreListenerPause = true;
        ExplosionSoundElectric.time = playBackTime;
        ExplosionSoundElectric.pitch = -1f;
        ExplosionSoundElectric.Play();

        ExplosionSoundElectric_2.ignoreListenerPause = true;
        ExplosionSoundElectric_2.time = playBackTime;
        ExplosionSoundElectric_2.pitch = -1f;
        ExplosionSoundElectric_2.Play();
        #endregion Sounds

        GameCameraManager.current.EnergyDischargeShake(playBackTime);

        while (playBackTime > 0f)
        {
            ExplosionParticle.Simulate(playBackTime);
            playBackTime -= Time.deltaTime;
            // Each pass subtracts the frame's deltaTime and then waits at least 0.01 scaled
            // seconds, so the rewind lasts roughly one second of game time.
            yield return new WaitForSeconds(0.01f);
        }

        ExplosionParticle.Simulate(0f);
        ExplosionParticle.Stop();

        // InitAvatar re-enables the geometry, restarts the engine and resets the ski state.
        InitAvatar();
        HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.ImpactMedium);
        yield return null;
    }

    #endregion Dead

    #region Invulnerable

    public void StartInvulnerableCycle()
    {
        Debug.Log("StartInvulnerableCycle");
        shoudBlink = false;
        StartCoroutine(InvulnerableCycleActions());
    }

    private IEnumerator InvulnerableCycleActions()
    {
        // The scene controller's collision flag stays set for the whole blink loop.
        GameSceneController.current.isInvulnerableToCollision = true;
        float currentTime = InvulnerableDuration;

        // Each pass hides the model for 0.25 s and shows it for 0.2 s, counting 0.45 s. With a
        // duration of 1 the loop runs three times (1, 0.55, 0.1), about 1.35 s in all.
        while (currentTime > 0)
        {
            AvatarGeometryContainer.SetActive(false);
            yield return new WaitForSeconds(0.25f);
            AvatarGeometryContainer.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            currentTime -= 0.45f;
        }

        GameSceneController.current.isInvulnerableToCollision = false;

        AvatarGeometryContainer.SetActive(true);
        HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.SelectionChange);
        // Engine particles restart once invulnerability ends.
        mAvatarEngineController.PlayEngine();
        yield return null;
    }

    public void AvatarBlinking()
    {
        Debug.Log("BLINKING");
        shoudBlink = true;
        // Loops until StartInvulnerableCycle clears shoudBlink. The flag is checked only after
        // both waits, so up to 0.7 s more blinking can follow.
        StartCoroutine(AvatarBlinkingCycle());
    }

    private IEnumerator AvatarBlinkingCycle()
    {
        while (shoudBlink)
        {
            AvatarGeometryContainer.SetActive(false);
            yield return new WaitForSeconds(0.35f);
            AvatarGeometryContainer.SetActive(true);
            yield return new WaitForSeconds(0.35f);
        }
        yield return null;

    }

    #endregion Invulnerable-Blink

    #region VisualEffects

    public void ShowElectricityEffect()
    {
        ElectricityEffect.Play();
        // Killing the running punch and resetting the scale first keeps repeated calls from
        // stacking the scale change.
        AvatarAnimTween.Kill();
        AvatarGeometryContainer.transform.localScale = AvatarDefaultGeometryScale;
        AvatarAnimTween = AvatarGeometryContainer.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.2f, 10, 1f);
    }

    private void StopElectricityEffect()
    {
        ElectricityEffect.Stop();
    }

    #endregion VisualEffects


}
