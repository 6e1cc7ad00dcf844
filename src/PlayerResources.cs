using UnityEngine;

/// <summary>
/// The player's saved resources: bolts (resource 0) and stored revives.
/// </summary>
[System.Serializable]
public class PlayerResources
{
    [SerializeField] private int Resource_0 = 0;
    public int Revive = 0;

    // delta is negative when bolts are spent
    public void UpdateResource_0(int delta)
    {
        Resource_0 += delta;
    }

    public int GetResource_0()
    {
        return Resource_0;
    }
}
