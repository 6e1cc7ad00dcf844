/*
 * Reports the player entering this trigger to the linked flag as a missed flag, with a log line.
 */
using UnityEngine;

public class FlagMissedColliderManager : MonoBehaviour
{
  [SerializeField] FlagPrefabManager FlagPrefabManager;

  private void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.CompareTag("Player"))
    {
      Debug.Log ("Avatar Collided FlagMissed Collider");
      FlagPrefabManager.FlagMissed();
    }
  }
}
