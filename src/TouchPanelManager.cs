/*
 * Turns a horizontal drag into rotation of the main cylinder and the avatar, and a release into an
 * energy release. Input arrives two ways: through the public pointer methods, and through Update
 * polling the first touch. Update calls the same down and up handlers plus its own move handler,
 * which has the same logic. A press records the cylinder rotation and starts turbo. Each move
 * converts horizontal distance to degrees, then either sets the rotation freely or, in snapped
 * mode, steps once per gesture by 22.5° from the base set in ResetControls. Release starts
 * consuming turbo and may release energy.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchPanelManager : MonoBehaviour
{
    [SerializeField] AudioSource RotationSound;
    public static TouchPanelManager current;
    int ScreenW;
    /// <summary>
    /// Degrees of rotation for a drag across the full screen width.
    /// </summary>
    float MaxAngleForScreenWidth = 380;
    float CurrentCylinderRotation;
    bool SnappedControls = false;
    float MainCylinderStartRotationY;
    float DeltaRotation;
    float previousDeltaRotation;
    float RotationDeltaOffset;
    /// <summary>
    /// 16 steps make 360°.
    /// </summary>
    float SnapAngle = 22.5f;
    /// <summary>
    /// 380 / 18 ≈ 21.1°, about 60 px of drag on a 1080-px-wide screen, is needed for a snap.
    /// </summary>
    float minSnapAngle;
    float midSnapAngle;
    float doubleSnapAngle;
    int CurrentSnapIndex;
    /// <summary>
    /// Limits snapped mode to one step per gesture; cleared on release and by ResetControls.
    /// </summary>
    bool hasSnapped = false;
    float VerticalDragForAction;
    float VerticalDrag;
    int directionMultiplier = 1;



    void Awake(){
        current = this;
    }

    void Start(){
        ScreenW = Screen.width;
        minSnapAngle = MaxAngleForScreenWidth / 18;
        midSnapAngle = MaxAngleForScreenWidth * 0.37f;
        doubleSnapAngle = MaxAngleForScreenWidth * 0.65f;
        // Snapped mode releases energy only after an upward drag of a tenth of the screen height,
        // e.g. 192 px on a 1920-px screen.
        VerticalDragForAction = Screen.height / 10f;
    }

    public void ResetControls(){
        MainCylinderStartRotationY = MainCylinderController.current.GetRotation();
        CurrentSnapIndex = 0;
        hasSnapped = false;
    }

    public void SetControlsDirection(bool inverted){
        if(inverted){
            directionMultiplier = -1;
        }else{
            directionMultiplier = 1;
        }
    }

    public void SetSnappedControls(bool useSnap){
        SnappedControls = useSnap;
    }

    #region PointerImplementation
    public void OnPointerDown()
    {
        CurrentCylinderRotation = MainCylinderController.current.GetRotation();
        MainCylinderController.current.StartProducingTurbo();

        // Zeroed so the first move's avatar rotation is measured from the press.
        previousDeltaRotation = 0;
        VerticalDrag = 0;
    }

    public void OnDragDelegate(PointerEventData data)
    {
        Debug.Log("OnDragDelegate DELTA X:"+(data.position.x-data.pressPosition.x).ToString());
        if(GameSceneController.current.NeedsSlideToStartGame){
            GameSceneController.current.SlideToStartActions();
        }
        // Pixels to degrees: 540 px on a 1080-px screen gives 190°.
        DeltaRotation = (data.position.x-data.pressPosition.x) * MaxAngleForScreenWidth   / ScreenW;
        VerticalDrag = data.position.y-data.pressPosition.y;
        if (!SnappedControls)
        {
            // Free mode: press-time rotation plus the drag, sign flipped by directionMultiplier
            // when inverted.
            MainCylinderController.current.SetRotation((CurrentCylinderRotation + directionMultiplier * DeltaRotation), false);
        }
        else
        { 
            if (hasSnapped)
            {
                return;
            }
            if (DeltaRotation >= minSnapAngle)
            {
                CurrentSnapIndex++;
                // Wraps 17 to -15: 17 × 22.5 = 382.5° and -15 × 22.5 = -337.5° are the same angle,
                // so the cylinder does not jump.
                if (CurrentSnapIndex > 16)
                {
                    CurrentSnapIndex = -15;
                }
                MainCylinderController.current.SetRotation((MainCylinderStartRotationY + (directionMultiplier * SnapAngle * CurrentSnapIndex)), true);
                hasSnapped = true;
                RotationSound.pitch = 0.8f;
                RotationSound.Play();
            }
            else if ((DeltaRotation * -1) >= minSnapAngle)
            {
                CurrentSnapIndex--;
                // Mirror wrap: -17 and 15 steps both land at 337.5°.
                if (CurrentSnapIndex < -16)
                {
                    CurrentSnapIndex = 15;
                }
                MainCylinderController.current.SetRotation((MainCylinderStartRotationY + (directionMultiplier * SnapAngle * CurrentSnapIndex)), true);
                hasSnapped = true;
                RotationSound.pitch = 1.1f;
                RotationSound.Play();
            }
        }
        // The avatar gets only the change since the last move, so its total turn follows the drag.
        if (previousDeltaRotation != DeltaRotation)
        {
            MainAvatarController.current.RotateAvatar(DeltaRotation - previousDeltaRotation, directionMultiplier);
        }
        previousDeltaRotation = DeltaRotation;
    }

    public void OnPointerUp()
    {
        MainCylinderController.current.StartConsumingTurbo();
		DeltaRotation = 0;
		if(!SnappedControls){
			GameSceneController.current.ReleaseEnergy();
		}else{
			hasSnapped = false;
			// VerticalDrag is measured from the press and is positive upward.
			if(VerticalDrag >= VerticalDragForAction){
				GameSceneController.current.ReleaseEnergy();
			}
		}
        
    }
   #endregion

    #region TouchImplementation
    void Update()
    {
        if (Input.touchCount > 0)
        {
            // Only the first touch is read; Stationary frames are ignored.
            Touch touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    startPos = touch.position;
                    message = "Begun ";
                    OnTouchDown();
                    break;
                case TouchPhase.Moved:
                    // Offset from where the touch began, like position minus pressPosition in the
                    // pointer path.
                    direction = touch.position - startPos;
                    message = "Moving ";
                    OnTouchMove(direction);
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    message = "Ending ";
                    OnTouchUP();
                    break;
            }
        }
    }

    public Vector2 startPos;
    public Vector2 direction;
    private string message;

    void OnTouchDown(){
        OnPointerDown();
    }
    void OnTouchUP(){
        OnPointerUp();
    }

    /// <summary>
    /// Same steps as OnDragDelegate, with the offset passed in instead of read from event data.
    /// </summary>
    void OnTouchMove(Vector3 currentDirection)
    {
        if(GameSceneController.current.NeedsSlideToStartGame){
            GameSceneController.current.SlideToStartActions();
        }
        DeltaRotation = currentDirection.x * MaxAngleForScreenWidth / ScreenW;
        VerticalDrag = currentDirection.y;
        if (!SnappedControls)
        {
            MainCylinderController.current.SetRotation((CurrentCylinderRotation + directionMultiplier * DeltaRotation), false);
        }
        else
        {
            if (hasSnapped)
            {
                return;
            }
            if (DeltaRotation >= minSnapAngle){
                CurrentSnapIndex++;
                if(CurrentSnapIndex>16){
                    CurrentSnapIndex = -15;
                }
                MainCylinderController.current.SetRotation((MainCylinderStartRotationY + (directionMultiplier * SnapAngle * CurrentSnapIndex)), true);
                hasSnapped = true;
                RotationSound.pitch = 0.8f;
                RotationSound.Play();

            }
            else if ((DeltaRotation *-1) >= minSnapAngle){
                CurrentSnapIndex--;
                if(CurrentSnapIndex < -16){
                    CurrentSnapIndex = 15;
                }
                MainCylinderController.current.SetRotation((MainCylinderStartRotationY + (directionMultiplier * SnapAngle * CurrentSnapIndex)), true);
                hasSnapped = true;
                RotationSound.pitch = 1.1f;
                RotationSound.Play();
            }
        }
        if (previousDeltaRotation != DeltaRotation){
            MainAvatarController.current.RotateAvatar(DeltaRotation - previousDeltaRotation, directionMultiplier);
        }
        previousDeltaRotation = DeltaRotation;
    }
    #endregion

}
