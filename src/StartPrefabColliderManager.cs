/*
 * Lights a start marker when the player passes, with a light haptic and a click sound. The off
 * material is set in Awake, and GameSceneController is told at once, before the material swap.
 */
using UnityEngine;

public class StartPrefabColliderManager : MonoBehaviour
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
    HapticSystemInternalManager.current.DoFeedback (HapticFeedbacksInGameType.ImpactLight);
    mSoundsManager.current.PlayAppSound ("ElectricClick");
  }

  private void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.CompareTag("Player"))
    {
      GameSceneController.current.EnteredStartPrefab();
      TurnON ();
    }
  }
}
