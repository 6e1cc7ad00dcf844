// Stand-in for the ad service (banners, interstitials, rewarded videos). It is a stand-in: no ad
// is ever ready or shown, every request or show returns false and banner calls only print.
// NotifyRewardedVideoFinish is never raised here; only a caller's own call raises it.
using UnityEngine;

public class AdvertisingManager : MonoBehaviour
{
    public static AdvertisingManager current;

    public delegate void RewardedVideoFinishDelegate(bool canGive);
    public static RewardedVideoFinishDelegate NotifyRewardedVideoFinish;

    private void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    public void requestBanner()
    {
        Debug.Log("AdvertisingManager (stand-in): requestBanner, no banner");
    }

    public void HideADmobBanner()
    {
        Debug.Log("AdvertisingManager (stand-in): HideADmobBanner");
    }

    public bool requestInGameVideoADS()
    {
        return false;
    }

    public bool ShowInterstitialADS()
    {
        return false;
    }

    public bool isVideoAdsReady()
    {
        return false;
    }

    public bool ForceRewardedAdsRequest()
    {
        return false;
    }

    public bool RequestRewardedVideoAD()
    {
        return false;
    }
}
