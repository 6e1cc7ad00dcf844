using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent list of the avatars: keeps the selected one, lists them as icons and tells every
/// icon about a new selection.
/// </summary>
public class HyperAvatarManager : MonoBehaviour
{
    public static HyperAvatarManager current;

    public delegate void SelectAvatarDelegate(string id);
    public static SelectAvatarDelegate SelectAvatarEvent;

    [SerializeField] private List<HyperAvatarScriptableObject> AvatarsList;
    // Holds an AvatarIconPrefabManager
    [SerializeField] private GameObject AvatarIconPrefab;

    // The first avatar is selected at start
    private int SelectedAvatarIndex = 0;

    private void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// One icon per avatar under the container, the selected one marked.
    /// </summary>
    public void DrawAvatarIcons(Transform container)
    {
        for (int i = 0; i < AvatarsList.Count; i++)
        {
            HyperAvatarScriptableObject avatar = AvatarsList[i];
            GameObject avatarIcon = Instantiate(AvatarIconPrefab, container);
            // Named by the avatar's id, so each icon can be told apart
            avatarIcon.name = avatar.AvatarStringID;
            avatarIcon.GetComponent<AvatarIconPrefabManager>().InitME(avatar.AvatarStringID, avatar.AvatarIcon, i == SelectedAvatarIndex, avatar.isLocked, avatar.isSpecial);
        }
    }

    /// <summary>
    /// Keeps the avatar with this id as the selected one and tells the icons.
    /// </summary>
    public void FireSelectAvatarEvent(string id)
    {
        for (int i = 0; i < AvatarsList.Count; i++)
        {
            if (AvatarsList[i].AvatarStringID == id)
            {
                SelectedAvatarIndex = i;
            }
        }

        if (SelectAvatarEvent != null)
        {
            SelectAvatarEvent(id);
        }
    }

    public HyperAvatarScriptableObject GetSelectedAvatar_SO()
    {
        return AvatarsList[SelectedAvatarIndex];
    }
}
