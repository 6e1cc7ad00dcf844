/*
 * Reports the player entering this trigger to the linked flag as a taken flag.
 */
using UnityEngine;

public class FlagOKColliderManager : MonoBehaviour
{
  [SerializeField] FlagPrefabManager FlagPrefabManager;
  private void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.CompareTag("Player"))
    {
      FlagPrefabManager.FlagTaken();
    }
  }
}
