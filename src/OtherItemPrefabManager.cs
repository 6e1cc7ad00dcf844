using UnityEngine;

/// <summary>
/// One obstacle: turns to its angle around the tube. The wall trigger on it does the rest.
/// </summary>
public class OtherItemPrefabManager : MonoBehaviour
{
    public void InitMe(float angle)
    {
        transform.localEulerAngles = new Vector3(0, angle, 0);
    }
}
