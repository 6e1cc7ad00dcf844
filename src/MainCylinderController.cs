/*
 * Scrolls a stack of helix sections downward and controls its speed and turning. InitMainCylinder
 * clears the container, resets speeds, turbo and controls, and builds 30 sections. Each section
 * destroyed at the bottom calls SectionExitedGameArea, which adds one on top, so the count holds
 * while SectionsNumber keeps rising. While moving, Update advances the penalty decay and turbo,
 * and LateUpdate sums all speed parts and lowers the container by speed times frame time. Flags,
 * walls, turbo and revive calls change parts of that sum; other scripts reach it through the
 * static current set in Awake.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class MainCylinderController : MonoBehaviour
{
  public static MainCylinderController current;

  [SerializeField] GameObject SectionsContainer;
  [SerializeField] GameObject SectionsRotation;

  [SerializeField] private TextMeshProUGUI SpeedDebugText;

  [SerializeField] GameObject AvatarContainer;

  int SectionsNumber;
  /// <summary>
  /// Vertical spacing between stacked sections, and also the container's starting offset below
  /// zero.
  /// </summary>
  private float SectionHeight = 0.405f;
  bool moveCylinder;
  private Vector3 CylinderPosition  = new Vector3(0, 0, 0);
  private float normalSpeed = 1.6f;
  private float CurrentSpeed;
  private float penaltySpeed;
  public float EndlessLoopIncrementalSpeed;
  public float EnergyDischargeImpulseSpeed;
  private float FlagAddedSpeed;
  public float FlagSpeedToAdd;
  public float MaxFlagSpeedToAdd;
  public float skiControlsSpeedDecrement;

  /// <summary>
  /// Penalty drains at this many units per second; a penalty of 1.8 lasts 2 s.
  /// </summary>
  private float penaltySpeedReductionStep = .9f;

  private Tween NormalSpeedTween;
  private Tween FastSpeedTween;

  private bool SnappedControls;
  private bool isInizializingCylinder = true;

  private bool ActivateFlagForCurrentSection;
  private bool CurrentFlagLeft = true;
  private float CurrentFlagAngle;

  private HelixSectionData CurrentSectionData;

  private Tween SectionAppearingTween;

  int snapIndex;
  float snappedAngle;

	int defaultFlagMOD = 4;
  int currentFlagMOD = 4;

	int newFlagMOD;

	bool wasLatestFlagON;

  private Tween SnapTween;

  private float AngleToSnapTo;
  private float lastAngleToSnapTo;
  #region TURBO

	/// <summary>
	/// Turbo defaults: it fills at 0.3 per second and drains at 0.5 per second, and a full tank
	/// adds 0.7 to the speed. SetSessionSpeeds can replace MaxTurboSpeed.
	/// </summary>
	private float MaxTurboSpeed = 0.7f;
	private float TurboIncrementSpeed = 0.3f;
	private float TurboDecrementSpeed = 0.5f;
  private bool isProducingTurbo;
  private bool isConsumingTurbo;

	private float TurboFilled;
  private bool isFillingTurbo;
  private bool isTurboReady;
	private float TurboSpeedToAdd;

  #endregion TURBO

  #region unity_Events

  private void Awake()
    {
    current = this;

  }
    void Start()
    {
      InitMainCylinder ();
    }

  /// <summary>
  /// Penalty and turbo only change while the cylinder moves, so pausing freezes them too.
  /// </summary>
  void Update ()
  {
    if (moveCylinder) {
      if (penaltySpeed > 0) {
        ReducePenaltySpeed ();
      }
      UpdateTurbo ();
    }
  }

  void LateUpdate()
  {
    if (moveCylinder)
    {
      // Speed is the sum of all parts with the penalty taken off; e.g. 1.6 normal + 0.35 turbo −
      // 0.5 penalty, others zero, gives 1.45, lowering the container about 0.024 units in a 1/60 s
      // frame.
      CurrentSpeed = normalSpeed + TurboSpeedToAdd - penaltySpeed + EndlessLoopIncrementalSpeed + EnergyDischargeImpulseSpeed + FlagAddedSpeed + skiControlsSpeedDecrement;

      CylinderPosition.y -= CurrentSpeed * Time.deltaTime;
      SectionsContainer.transform.localPosition = CylinderPosition;
    }
  }

  public float GetCylinderSpeed(){
    return CurrentSpeed;
  }

  #endregion unity_Events

  /// <summary>
  /// isInizializingCylinder stays true while the 30 sections are built, so they appear at full size
  /// instead of growing in. SectionsNumber is reset before the loop, so they sit at heights 0 to 29
  /// × 0.405.
  /// </summary>
  public void InitMainCylinder(){
    isInizializingCylinder = true;
    foreach (Transform child in SectionsContainer.transform) {
      GameObject.Destroy (child.gameObject);
    }

    currentFlagMOD = defaultFlagMOD;

    CylinderPosition = new Vector3 (0f, -SectionHeight, 0);
    SectionsContainer.transform.localPosition = CylinderPosition;
    SectionsRotation.transform.localEulerAngles = new Vector3(SectionsRotation.transform.localEulerAngles.x, 14.78f, SectionsRotation.transform.localEulerAngles.z);

    TouchPanelManager.current.ResetControls ();
    SectionsNumber = 0;

    // Called before the loop, so the game mode session is set up before AddASection asks
    // GameModeManager for section data.
    GameModeManager.current.InitGameSession ();
    ResetTurbo ();

    penaltySpeed = 0;
    EndlessLoopIncrementalSpeed = 0;
    FlagAddedSpeed = 0;

    for (int i = 0; i < 30; i++) {
      AddASection ();
    }
    isInizializingCylinder = false;
  }


  public void SetSnappedControls(bool useSnap){
    SnappedControls = useSnap;
  }

  public void StartGame(){
    moveCylinder = true;
  }

  public void PauseGame(){
    moveCylinder = false;
  }

  public void UnPauseGame(){
    moveCylinder = true;
  }

  public void GameOver(){
    moveCylinder = false;
  }

  public void RestartGame(){
    InitMainCylinder ();
    StartGame ();
  }

  /// <summary>
  /// Called from a section's DestroySection: one section out, one section in.
  /// </summary>
  public void SectionExitedGameArea(){
    AddASection ();
  }

  /// <summary>
  /// Prefab choice: the section with index 5 always gets the start prefab, whatever its data says;
  /// otherwise the data picks the end prefab or section prefab 0. Index 5 comes once per session
  /// because only InitMainCylinder resets SectionsNumber.
  /// </summary>
  void AddASection(){
    CurrentSectionData = GameModeManager.current.GetNextSectionData ();
    GameObject NewSection;

    if (SectionsNumber == 5) {
      NewSection = Instantiate (GameModeManager.current.CurrentGameMode_SO.SectionSTARTPrefab, new Vector3 (0, 0, 0), SectionsContainer.transform.rotation, SectionsContainer.transform);
    } else {
      if (CurrentSectionData.isENDSection) {
        NewSection = Instantiate (GameModeManager.current.CurrentGameMode_SO.SectionENDPrefab, new Vector3 (0, 0, 0), SectionsContainer.transform.rotation, SectionsContainer.transform);
      } else {
        NewSection = Instantiate (GameModeManager.current.GetSectionPrefab(0), new Vector3 (0, 0, 0), SectionsContainer.transform.rotation, SectionsContainer.transform);
      }
    }

    // Placed in the container's local space, n × 0.405 above its origin; e.g. the section with
    // index 30 goes at 12.15.
    NewSection.transform.localPosition = new Vector3 (0f, SectionsNumber * SectionHeight, 0);

		CylinderSectionPrefabManager SectionPrefabManager = NewSection.GetComponent<CylinderSectionPrefabManager>();

    if (CurrentSectionData.hasItem) {
      if (CurrentSectionData.isFlag) {
        GameObject NewFlag = Instantiate (GameModeManager.current.GetFlagPrefab(CurrentSectionData.FlagGeometryIndex), new Vector3 (0, 0, 0), SectionsContainer.transform.rotation, SectionPrefabManager.ItemContainerTransform);
        NewFlag.transform.localPosition = new Vector3 (0f, 0, 0);
        FlagPrefabManager mFlagPrefabManager = NewFlag.GetComponent<FlagPrefabManager>();
        SectionPrefabManager.mFlagPrefabManager = mFlagPrefabManager;
        SectionPrefabManager.isFlag = true;
        mFlagPrefabManager.InitFlag (CurrentSectionData.ItemRotation, CurrentSectionData.FlagColorIndex, CurrentSectionData.ItemAperture);
        // With snapped controls the flag angle is floored to a multiple of 22.5 degrees plus 8.4:
        // rotation 50 gives index 2 and angle 53.4. The int cast truncates toward zero, and
        // InitFlag is called again with that angle.
        if (SnappedControls){
          snapIndex = (int)(CurrentSectionData.ItemRotation/22.5f);
          snappedAngle = ((snapIndex * 22.5f) + 8.4f);

          mFlagPrefabManager.InitFlag (snappedAngle, CurrentSectionData.FlagColorIndex, CurrentSectionData.ItemAperture);
        }
      }else{
        // OTHER ITEMS
        SectionPrefabManager.hasOtherItem = true;

        GameObject NewOtherItem = Instantiate (GameModeManager.current.GetOtherItemPrefab(CurrentSectionData.otherItemIndex), new Vector3 (0, 0, 0), SectionsContainer.transform.rotation, SectionPrefabManager.ItemContainerTransform);
        NewOtherItem.transform.localPosition = new Vector3 (0f, 0, 0);
        OtherItemPrefabManager ItemManager = NewOtherItem.GetComponent<OtherItemPrefabManager>();

        // Other items always snap, with no offset: rotation 50 gives 45.
        snapIndex = (int)(CurrentSectionData.ItemRotation/22.5f);
        snappedAngle = snapIndex * 22.5f;

        ItemManager.InitMe(snappedAngle);

        // Only sections carrying another item can spin.
        if (CurrentSectionData.doesSectionRotate){
          SectionPrefabManager.InitSectionRotation (CurrentSectionData.SectionRotationSpeed,CurrentSectionData.SectionRotationDuration);
        }
      }
  }

    SectionsNumber ++;

    // Sections added during play start at 0.3 scale and grow to full over 0.35 s.
    if (isInizializingCylinder) {
      NewSection.transform.localScale = new Vector3 (1f, 1f, 1f);
    } else {
      NewSection.transform.localScale = new Vector3 (.3f, .3f, .3f);
      NewSection.transform.DOScale (new Vector3 (1f, 1f, 1f), .35f).SetEase(Ease.OutCirc);
    }
  }

	/// <summary>
	/// Raises the stored position by 2 units, about five section heights, and eases the container
	/// there over animationTime.
	/// </summary>
	public void ReviveActions(float animationTime){
    CylinderPosition.y += 2;
    SectionsContainer.transform.DOLocalMove (CylinderPosition, animationTime, false).SetEase(Ease.OutQuart);
	}

  /// <summary>
  /// instantChange sets both values at once; otherwise both tween from their current values over
  /// duration. The old tweens are killed first, so two tweens never write the same field.
  /// </summary>
  public void SetSessionSpeeds(float AvatarDefaultSpeed, float AvatarMaxTurboSpeed, float duration, bool instantChange){
    NormalSpeedTween.Kill ();
    FastSpeedTween.Kill ();
    if (instantChange) {
      normalSpeed = AvatarDefaultSpeed;
      MaxTurboSpeed = AvatarMaxTurboSpeed;
    } else {
      NormalSpeedTween = DOTween.To (x => normalSpeed = x, normalSpeed, AvatarDefaultSpeed, duration);
      FastSpeedTween = DOTween.To (x => MaxTurboSpeed = x, MaxTurboSpeed, AvatarMaxTurboSpeed, duration);
    }
  }
  public float GetRotation(){
    return SectionsRotation.transform.localEulerAngles.y;
  }

  /// <summary>
  /// Snapped rotation tweens over 0.07 s; unsnapped rotation is set at once. Both keep the current x
  /// and z tilt.
  /// </summary>
  public void SetRotation(float newRotationY, bool Snapped = false){
    if (!Snapped) {
      SectionsRotation.transform.localEulerAngles = new Vector3 (SectionsRotation.transform.localEulerAngles.x, newRotationY, SectionsRotation.transform.localEulerAngles.z);
    } else {
      AngleToSnapTo = newRotationY;
      SnapTween = SectionsRotation.transform.DOLocalRotate(new Vector3 (SectionsRotation.transform.localEulerAngles.x, AngleToSnapTo, SectionsRotation.transform.localEulerAngles.z), 0.07f, RotateMode.Fast).SetEase(Ease.Linear);
      lastAngleToSnapTo = newRotationY;
    }
  }

  #region TURBO

  public void InitTurbo(){
    TurboFilled = 0;
    TurboSpeedToAdd = 0;
    isFillingTurbo = false;
    isTurboReady = false;
  }

  /// <summary>
  /// Producing and consuming exclude each other; consuming begins only when some turbo is stored.
  /// </summary>
  public void StartProducingTurbo(){
    isProducingTurbo = true;
    isConsumingTurbo = false;
  }

  public void StartConsumingTurbo(){
    if (TurboFilled > 0){
      isProducingTurbo = false;
      isConsumingTurbo = true;
    }
  }

  void TurboConsumed(){
    isProducingTurbo = false;
    isConsumingTurbo = false;
    TurboSpeedToAdd = 0;
  }

  void TurboReady(){
    isFillingTurbo = false;
    isTurboReady = true;
  }

  /// <summary>
  /// While consuming, the bonus follows the fill; otherwise NormalizeTurbo lets any leftover bonus
  /// decay.
  /// </summary>
  void UpdateTurbo(){
    if (isProducingTurbo) {
      ProduceTurbo ();
    }

    if (isConsumingTurbo) {
      ConsumeTurbo ();
    } else {
      NormalizeTurbo ();
    }
  }

  /// <summary>
  /// The check runs before adding, so the fill can pass 1 for one frame before it is clamped and
  /// TurboReady is called. From empty this takes a little over 3.3 s at 0.3 per second.
  /// </summary>
  void ProduceTurbo(){
    if (TurboFilled > 1) {
      TurboFilled = 1;
      TurboReady ();
    } else {
      TurboFilled += TurboIncrementSpeed * Time.deltaTime;
    }
  }

  /// <summary>
  /// The bonus is fill times MaxTurboSpeed, set before draining: a full tank adds 0.7 at the
  /// default and falls to 0 over about 2 s. Once the fill drops below zero, the next frame zeroes
  /// fill and bonus and stops consuming.
  /// </summary>
  void ConsumeTurbo(){
    if (TurboFilled < 0) {
      TurboFilled = 0;
      TurboConsumed ();
    } else {
      TurboSpeedToAdd = TurboFilled * MaxTurboSpeed;
      TurboFilled -= TurboDecrementSpeed * Time.deltaTime;
    }
  }

  /// <summary>
  /// A bonus left after consuming stops drains at the same 0.5 per second.
  /// </summary>
  void NormalizeTurbo(){
    if (TurboSpeedToAdd > 0){
      // Clamped at zero, so the bonus never ends below zero.
      TurboSpeedToAdd -= TurboDecrementSpeed * Time.deltaTime;
      if (TurboSpeedToAdd < 0) {
        TurboSpeedToAdd = 0;
      }
    }
  }

  public void ReleaseTurbo(){
  }

  public void ResetTurbo(){
    InitTurbo ();
  }

  #endregion TURBO

  /// <summary>
  /// Gives the penalty speed.
  /// It is the speed which slows down the cylinder.
  /// </summary>
  /// <param name="penalty">Penalty.</param>
  public void GivePenaltySpeed(float penalty){
    // Replaces rather than adds to the penalty; Update then drains it to zero.
    penaltySpeed = penalty;
  }

  void ReducePenaltySpeed (){
    // Clamped at zero, so the last step leaves no negative value that adds speed.
    penaltySpeed -= penaltySpeedReductionStep * Time.deltaTime;
    if (penaltySpeed < 0) {
      penaltySpeed = 0;
    }
  }

  public void ReleaseFlagsSpeed (){
    FlagAddedSpeed = 0;
  }

  /// <summary>
  /// Each taken flag adds FlagSpeedToAdd, capped at MaxFlagSpeedToAdd.
  /// </summary>
  public void FlagTaken (){
    FlagAddedSpeed += FlagSpeedToAdd;
    if (FlagAddedSpeed > MaxFlagSpeedToAdd) {
      FlagAddedSpeed = MaxFlagSpeedToAdd;
    }
  }

  /// <summary>
  /// A miss costs five flags' worth: with FlagSpeedToAdd 0.1 and 0.3 accrued, the bonus drops to
  /// −0.2 and is clamped to 0.
  /// </summary>
  public void FlagMissed(){
    GameSceneController.current.FlagMissed ();
    FlagAddedSpeed -= 5f*FlagSpeedToAdd;

    if (FlagAddedSpeed < 0) {
      FlagAddedSpeed = 0;
    }
  }

  /// <summary>
  /// A wall hit drops the whole flag bonus at once.
  /// </summary>
  public void CollidedOnWall(){
    GameSceneController.current.HitObstacle ();
    FlagAddedSpeed = 0;
  }
}
