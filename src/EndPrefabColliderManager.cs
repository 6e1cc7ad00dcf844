/*
 * Lights an end marker when the player passes. It starts with the off material, then swaps to the
 * on material with a heavy haptic and a click sound, and tells GameSceneController about the end
 * 0.1 s later.
 */
using UnityEngine;

public class EndPrefabColliderManager : MonoBehaviour
{
  [SerializeField] private Material ON_Material;
  [SerializeField] private Material OFF_Material;

  [SerializeField] private GameObject GameObjectToTurnON;

  private void Awake()
  {
    GameObjectToTurnON.GetComponent<Renderer>().material = OFF_Material;
  }

  private void TurnON(){
    GameObjectToTurnON.GetComponent<Renderer>().material = ON_Material;
    HapticSystemInternalManager.current.DoFeedback (HapticFeedbacksInGameType.ImpactHeavy);
    mSoundsManager.current.PlayAppSound ("ElectricClick");
  }

  private void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.CompareTag("Player"))
    {
      // Invoke finds the method by its name string, so renaming NotifyController stops the call.
      Invoke ("NotifyController", .1f);
      TurnON ();
    }
  }

  private void NotifyController(){
    GameSceneController.current.EnteredEndPrefab();
  }
}
