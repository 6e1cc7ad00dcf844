/*
 * Shows one reused particle effect at a hit point. The first call instantiates it under
 * ParticleContainer, and each call restarts it at the new position attached to the given parent. A
 * delayed reset 0.7 s later stops it and moves it back to the container.
 */
using UnityEngine;

public class AlmostHitVisualizationManager : MonoBehaviour
{
    public static AlmostHitVisualizationManager current;

    [SerializeField] private ParticleSystem HitParticlePrefab;
    private ParticleSystem HitParticle;
    [SerializeField] private GameObject TestCube;
    [SerializeField] private Transform ParticleContainer;

    void Awake()
    {
        current = this;
        TestCube.SetActive(false);
    }

    public void PlaceAlmostHitParticle(Vector3 Position, Transform Parent)
    {
        if (HitParticle == null)
        {
            HitParticle = Instantiate(HitParticlePrefab, ParticleContainer);
        }

        // Drops a reset still pending from an earlier hit, so it cannot stop this new play early.
        CancelInvoke("ResetParticle");

        HitParticle.Stop();
        HitParticle.gameObject.transform.position = Position;
        // Rotation and scale are set while the particle is under the container. Assigning a parent
        // keeps the world pose, so the unit scale is measured against the container, not Parent.
        HitParticle.gameObject.transform.parent = ParticleContainer;
        HitParticle.gameObject.transform.eulerAngles = new Vector3(90, 0, 0);
        HitParticle.gameObject.transform.localScale = new Vector3(1, 1, 1);
        HitParticle.gameObject.transform.parent = Parent;

        HitParticle.Play();
        Invoke("ResetParticle", 0.7f);
    }

    void ResetParticle()
    {
        if (HitParticle != null)
        {
            HitParticle.gameObject.transform.parent = ParticleContainer;
            HitParticle.Stop();
        }
    }
}
