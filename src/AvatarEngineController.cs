/*
 * Emits engine particles whose start speed follows the main cylinder's speed, refreshed every
 * frame while the engine is on. The three public methods switch both the particle system and that
 * per-frame refresh.
 */
using UnityEngine;

public class AvatarEngineController : MonoBehaviour
{
    [SerializeField] private ParticleSystem EngineParticle;
    private float Speed = 0.1f;
    private bool isEngineON;

    void Start()
    {

    }
    void Update()
    {
        if (isEngineON)
        {
            UpdateEngineSpeed();
        }
    }

    private void UpdateEngineSpeed()
    {
        // For example, a cylinder speed of 30 gives a start speed of 2.
        EngineParticle.startSpeed = MainCylinderController.current.GetCylinderSpeed() / 15f;
    }

    public void PlayEngine()
    {
        isEngineON = true;
        EngineParticle.Play();
    }

    public void PauseEngine()
    {
        isEngineON = false;
        EngineParticle.Pause();
    }

    public void StopEngine()
    {
        isEngineON = false;
        EngineParticle.Stop();
    }

}
