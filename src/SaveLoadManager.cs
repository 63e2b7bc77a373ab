using UnityEngine;

// The level cycle stays -1 until the first launch is processed.
public static class SaveLoadManager
{
    public static int getLevel()
    {
        return PlayerPrefs.GetInt("level", 1);
    }

    public static void increaseLevel()
    {
        PlayerPrefs.SetInt("level", getLevel() + 1);
    }

    public static int getLevelCycle()
    {
        return PlayerPrefs.GetInt("levelCycle", -1);
    }

    public static void setLevelCycle(int n)
    {
        PlayerPrefs.SetInt("levelCycle", n);
    }

    // Saved by the store, which isn't in these files.
    public static bool hasNoAds()
    {
        return PlayerPrefs.GetInt("noAds") == 1;
    }

    // Drawn once, at the first launch: whether this install reports its level results.
    public static void randomizeDataLevel()
    {
        PlayerPrefs.SetInt("dataSource", Random.Range(0, 2));
    }

    public static bool isDataSource()
    {
        return PlayerPrefs.GetInt("dataSource") == 1;
    }
}
