/*
 * Wall trigger: the player entering it counts as a wall hit, and a collider tagged AlmostHit
 * leaving it counts as a near miss.
 */
using UnityEngine;

public class WallColliderTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            MainCylinderController.current.CollidedOnWall();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("AlmostHit"))
        {
            GameSceneController.current.AlmostHitObject();
            // The particle goes at the point on that collider's bounds nearest this wall's
            // position.
            AlmostHitVisualizationManager.current.PlaceAlmostHitParticle(other.gameObject.GetComponent<Collider>().ClosestPointOnBounds(transform.position), transform);
        }
    }
}
