using UnityEngine;

/// <summary>
/// One avatar: its icon in the selection menu and the model, textures and colours used in game.
/// </summary>
public class HyperAvatarScriptableObject : ScriptableObject
{
    [Header("ICON:")]
    public string AvatarStringID;
    public Sprite AvatarIcon;
    public bool isLocked = false;
    // A locked special avatar shows a question mark instead of its icon
    public bool isSpecial = false;

    [Header("GAME:")]
    // Holds an AvatarPrefabManager
    public GameObject AvatarPrefab;
    // TextureA for game modes with AvatarMaterialIndex 0, TextureB for the others
    public Texture TextureA;
    public Texture TextureB;
    public Material AvatarMaterial;
    public Color ColorA;
    public Color ColorB;
}
