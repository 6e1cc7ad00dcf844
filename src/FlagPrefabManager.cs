using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One flag (gate): turns to its angle, sizes its opening and takes its colour; passing through
/// the opening takes it, passing beside it misses it. A flag counts only once.
/// </summary>
public class FlagPrefabManager : MonoBehaviour
{
    // Scaled on X to the opening width; holds the OK collider, a 1-unit-wide box at local (0,0,-1).
    [SerializeField] private Transform OpeningTransform;

    // Hidden once the flag is taken.
    [SerializeField] private GameObject FlagGeometry;

    [SerializeField] private List<Renderer> FlagRenderers = new List<Renderer>();
    [SerializeField] private List<Color> FlagColors = new List<Color>();

    private bool isFlagCounted;

    public void InitFlag(float rotation, int colorIndex, float aperture)
    {
        transform.localEulerAngles = new Vector3(0, rotation, 0);

        // The opening's width is the chord of the aperture on the tube of radius 1.
        OpeningTransform.localScale = new Vector3(2f * Mathf.Sin(aperture / 2f * Mathf.Deg2Rad), OpeningTransform.localScale.y, OpeningTransform.localScale.z);

        for (int i = 0; i < FlagRenderers.Count; i++)
        {
            FlagRenderers[i].material.color = FlagColors[colorIndex];
        }
    }

    // called by FlagOKColliderManager
    public void FlagTaken()
    {
        if (isFlagCounted)
        {
            return;
        }
        isFlagCounted = true;

        FlagGeometry.SetActive(false);

        GameSceneController.current.FlagTaken();
        MainCylinderController.current.FlagTaken();
    }

    // called by FlagMissedColliderManager
    public void FlagMissed()
    {
        if (isFlagCounted)
        {
            return;
        }
        isFlagCounted = true;

        // MainCylinderController hands the miss on to GameSceneController.
        MainCylinderController.current.FlagMissed();
    }

    // called by CylinderSectionPrefabManager when the energy discharge reaches the section
    public void FlagTakenByEnergyDischarge()
    {
        if (isFlagCounted)
        {
            return;
        }
        isFlagCounted = true;

        GameSceneController.current.FlagTakenByEnergyDischarge();
    }
}
