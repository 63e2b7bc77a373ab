using UnityEngine;

// Paces the ads. The ad network isn't here: showing an interstitial prints a line, and no rewarded
// ad is ever loaded.
public class AdManager : MonoBehaviour
{
    public static AdManager instance;
    public static float defaultAdInterval = 30f;
    public static float interstitialCooldown;
    public static float adIntervalChange = 0f;
    public static int remoteInitialNoAd = 3;
    public static bool rewardedCompleted;
    public static bool rewardedOpened;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        interstitialCooldown -= Time.deltaTime;
    }

    public void showInterstitial()
    {
        if (SaveLoadManager.hasNoAds() || interstitialCooldown > 0 || SaveLoadManager.getLevel() <= remoteInitialNoAd)
            return;
        Debug.Log("Interstitial shown");
        interstitialCooldown = defaultAdInterval;
        defaultAdInterval += adIntervalChange;
    }

    public bool isRewardedReady()
    {
        return false;
    }
}
