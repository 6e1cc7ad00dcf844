/*
 * Assigns a texture as the main texture of the given material, which changes it for everything
 * that uses that material.
 */
using UnityEngine;

public class AvatarPrefabManager : MonoBehaviour
{
    public void InitME(Material material, Texture tex)
    {
        material.mainTexture = tex;
    }


}
