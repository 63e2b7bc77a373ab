using UnityEngine;

// Asks for a rating every levelsBetweenPrompts levels; the next prompt's level is saved.
public class RateManager : MonoBehaviour
{
    public const int levelsBetweenPrompts = 5;
    public string storeUrl = "market://details?id=com.company.game";

    public void Rate()
    {
        Application.OpenURL(storeUrl);
        PlayerPrefs.SetInt("nextRateLevel", SaveLoadManager.getLevel() + levelsBetweenPrompts);
    }

    public static bool isCooledDown()
    {
        return SaveLoadManager.getLevel() >= PlayerPrefs.GetInt("nextRateLevel", 1 + levelsBetweenPrompts);
    }
}
