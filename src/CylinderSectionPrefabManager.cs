/*
 * Drives one helix section: an optional endless spin, pausing with the game, and removal when the
 * section reaches trigger colliders. When the section reaches the item-destroy collider, the item
 * container shrinks for 1.5 s; then the spin stops, the angle is zeroed and the contained items
 * are destroyed. When it reaches the section-destroy collider, the whole section shrinks for 0.2
 * s, asks MainCylinderController for a replacement and destroys itself. An energy discharge clears
 * a flag or other item at once. MainCylinderController sets hasOtherItem, isFlag and
 * mFlagPrefabManager when it fills the item container.
 */
using UnityEngine;
using DG.Tweening;

public class CylinderSectionPrefabManager : MonoBehaviour
{
    Tween SectionRotationTween;
		Tween SectionDestroyTween;
    Tween OtherItemDestroyTween;

    public bool hasOtherItem;
    public bool isFlag;
    public FlagPrefabManager mFlagPrefabManager;

    public Transform ItemContainerTransform;

    /// <summary>
    /// Each incremental loop adds speed degrees to the local y angle over duration seconds, so the
    /// section turns at speed/duration degrees per second without end; e.g. speed 90 and duration 2
    /// give 45 degrees per second. Any earlier spin is killed first.
    /// </summary>
    public void InitSectionRotation (float speed, float duration){
      SectionRotationTween.Kill ();
      SectionRotationTween = gameObject.transform.DOLocalRotate(new Vector3(0, gameObject.transform.localEulerAngles.y + speed, 0), duration, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Set on the first DestroyContainedItems call, so later calls from the discharge or the bottom
    /// collider destroy nothing more.
    /// </summary>
    bool isDestroingItems;

    /// <summary>
    /// GamePausedEvent is static, so the handler is removed in OnDisable to keep disabled or
    /// destroyed sections off it.
    /// </summary>
    void OnEnable() {
      GameSceneController.GamePausedEvent += PauseToggle;
    }

    void OnDisable() {
      GameSceneController.GamePausedEvent -= PauseToggle;
    }

    void PauseToggle(bool pause){
      if (pause) {
        SectionRotationTween.Pause ();
        SectionDestroyTween.Pause ();
        OtherItemDestroyTween.Pause ();
      }else{
        SectionRotationTween.Play ();
        SectionDestroyTween.Play ();
        OtherItemDestroyTween.Play ();
      }
    }

    void Start ()
    {

    }

    /// <summary>
    /// Asks for the replacement section before destroying this one, so the stack is refilled one
    /// for one.
    /// </summary>
    void DestroySection (){
      MainCylinderController.current.SectionExitedGameArea ();
      OtherItemDestroyTween.Kill ();
      SectionDestroyTween.Kill ();
      Destroy (gameObject);
    }

    /// <summary>
    /// Runs after the item container has shrunk: stops the spin and resets the local angle to zero
    /// before clearing the items.
    /// </summary>
    void DestroyOtherItems(){
      SectionRotationTween.Kill ();
      gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
      DestroyContainedItems();
    }

    void OnTriggerEnter(Collider other)
    {
      // The collider's tag picks the effect: section removal is quick (0.2 s), item removal slower
      // (1.5 s).
      if (other.gameObject.CompareTag ("BottomCollider_SectionDestroy")) {
        SectionDestroyTween = transform.DOScale(new Vector3(.1f, .1f, .1f), .2f).SetEase(Ease.InCirc).OnComplete(DestroySection);
      } else if (other.gameObject.CompareTag ("BottomCollider_ItemDestroy")) {
        OtherItemDestroyTween = ItemContainerTransform.DOScale(new Vector3(.1f, .1f, .1f), 1.5f).SetEase(Ease.InQuint).OnComplete(DestroyOtherItems);
      } else if (other.gameObject.CompareTag ("EnergyDischarge")) {
        // Only sections holding a flag or other item react to a discharge; the flag is notified
        // before its objects are destroyed.
        if (isFlag || hasOtherItem){
          EnergyDischargeManager.current.HitObject ();

          if (isFlag) {
            mFlagPrefabManager.FlagTakenByEnergyDischarge ();
          }

          DestroyContainedItems ();

        }
      }
    }

    void DestroyContainedItems (){
      if (!isDestroingItems) {
        isDestroingItems = true;
        foreach (Transform child in ItemContainerTransform){
          GameObject.Destroy (child.gameObject);
        }
      }
    }
}
