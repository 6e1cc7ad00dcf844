// Stand-in for the content-update server. It is a stand-in: there are no new contents unless a
// caller sets ContentsAvailable; StateToGo (the page to go on to) is kept.
using UnityEngine;

public class NewContentsAvailableGeneralManager : MonoBehaviour
{
    public static NewContentsAvailableGeneralManager current;

    public bool ContentsAvailable = false;
    public AppState StateToGo;

    private void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool AreContentsAvailable()
    {
        return ContentsAvailable;
    }
}
