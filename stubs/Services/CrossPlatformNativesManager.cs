// Stand-in for the platform services (sign-in and leaderboards). It is a stand-in: the player is
// never signed in and no leaderboard is shown.
using UnityEngine;

public class CrossPlatformNativesManager : MonoBehaviour
{
    public static CrossPlatformNativesManager current;

    private bool isSignedIn = false;

    private void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowLeaderboardsUI()
    {
        if (!isSignedIn)
        {
            Debug.Log("CrossPlatformNatives (stand-in): not signed in, no leaderboards");
        }
    }
}
