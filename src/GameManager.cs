/*
 * Runs the level loop. On Awake it publishes itself as the shared instance and reads the speed
 * list and feature switches from Firebase Remote Config; startGame, gameOver, nextLevel and
 * resetGame then move the game between menu, play, failure and the next level. The static
 * isRunning flag is also read by CameraController to decide whether to move the camera. Levels are
 * grouped into cycles of speedList[0] levels. The cycle picks the camera speed and, while it is
 * zero, decides whether submitStatus reports level results over HTTP.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.RemoteConfig;

public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;
    /// <summary>
    /// Entry 0 is the number of levels in a cycle, used as a divisor in nextLevelInit; later
    /// entries are camera speeds that startGame divides by 100.
    /// </summary>
    public List<int> speedList = new List<int>();
    public LevelGenerator levelGenerator;
    public UIManager uiManager;
    public CameraController cameraController;
    public RateManager rateManager;
    public ParticleSystem endLevelParticle;
    public GameObject backgroundStars;
    public GameObject leftBorder, rightBorder;
    public static bool isRunning;
    public static bool isContinueUsed;
    public float buildModeCamSpeed = 1;
    public int laserType = 0;
    public bool laserCanDestroy = false;
    public bool playerOutOfPlatform = false;
    /// <summary>
    /// Counts continues in a row; a fresh resetGame sets it back to 0.
    /// </summary>
    public static int rewardedUsage;

    private float timer;
    private bool submitData;

    void Awake()
    {
        // Set first so objects whose Start reads GameManager.instance, such as CameraController,
        // find it, as Unity runs Awake before Start for objects in the loaded scene.
        instance = this;
        uiManager.speedUpTimer();
        GC.Collect();
        ParseSpeeds();
        ApplySomeFirebaseValues();
    }

    void Start()
    {
        FirstLaunchProcess();
    }

    void ApplySomeFirebaseValues()
    {
        // Each key has its own try, so a missing or unreadable value leaves that field unchanged
        // and the later keys are still applied.
        try
        {
            AdManager.defaultAdInterval = (float)FirebaseRemoteConfig.GetValue("interstitial_cooldown").DoubleValue;
        }
        catch
        {

        }

        try
        {
            AdManager.remoteInitialNoAd = (int)FirebaseRemoteConfig.GetValue("initial_noad").DoubleValue;
        }
        catch
        {

        }

        try
        {
            AdManager.adIntervalChange = (float)FirebaseRemoteConfig.GetValue("ad_interval_change").DoubleValue;
        }
        catch
        {

        }

        try
        {
            // A switch key counts as on only for "true" or "on" in any letter case; any other
            // string turns it off.
            uiManager.isSuccessRateInfoShown = FirebaseRemoteConfig.GetValue("success_rate_info_shown").StringValue.ToLower() == "true" || FirebaseRemoteConfig.GetValue("success_rate_info_shown").StringValue.ToLower() == "on";
        }
        catch
        {

        }

        try
        {
            submitData = FirebaseRemoteConfig.GetValue("submit_level_data").StringValue.ToLower() == "true" || FirebaseRemoteConfig.GetValue("submit_level_data").StringValue.ToLower() == "on";
        }
        catch
        {

        }

        try
        {
            laserCanDestroy = FirebaseRemoteConfig.GetValue("laser_can_destroy").StringValue.ToLower() == "true" || FirebaseRemoteConfig.GetValue("laser_can_destroy").StringValue.ToLower() == "on";
        }
        catch
        {

        }

        try
        {
            playerOutOfPlatform = FirebaseRemoteConfig.GetValue("player_out_of_platform").StringValue.ToLower() == "true" || FirebaseRemoteConfig.GetValue("player_out_of_platform").StringValue.ToLower() == "on";
            // When the switch is on, both border box colliders are disabled.
            rightBorder.GetComponent<BoxCollider>().enabled = !playerOutOfPlatform;
            leftBorder.GetComponent<BoxCollider>().enabled = !playerOutOfPlatform;
        }
        catch
        {

        }
        try
        {
            levelGenerator.laserActive = FirebaseRemoteConfig.GetValue("laser_active").StringValue.ToLower() == "true" || FirebaseRemoteConfig.GetValue("laser_active").StringValue.ToLower() == "on";
        }
        catch
        {

        }
        try
        {
            levelGenerator.wallActive = FirebaseRemoteConfig.GetValue("wall_active").StringValue.ToLower() == "true" || FirebaseRemoteConfig.GetValue("wall_active").StringValue.ToLower() == "on";
        }
        catch
        {

        }
        try
        {
            levelGenerator.holeActive = FirebaseRemoteConfig.GetValue("hole_active").StringValue.ToLower() == "true" || FirebaseRemoteConfig.GetValue("hole_active").StringValue.ToLower() == "on";
        }
        catch
        {

        }
        try
        {
            backgroundStars.SetActive(FirebaseRemoteConfig.GetValue("background_stars_active").StringValue.ToLower() == "true" || FirebaseRemoteConfig.GetValue("background_stars_active").StringValue.ToLower() == "on");
        }
        catch
        {

        }
        try
        {
            laserType = (int)FirebaseRemoteConfig.GetValue("laser_type").DoubleValue;
        }
        catch
        {

        }
    }

    public void FirstLaunchProcess()
    {
        // A cycle of -1 marks a first launch: the data level is randomized, the cycle starts at 0
        // and a "reached" status is sent.
        if (SaveLoadManager.getLevelCycle() == -1)
        {
            SaveLoadManager.randomizeDataLevel();
            SaveLoadManager.setLevelCycle(0);
            StartCoroutine(submitStatus('r'));
        }
    }

    public void startGame()
    {
        uiManager.panels.pnl_touch.SetActive(false);
        // Clearing all constraints lets the player's rigidbody move once play starts.
        levelGenerator.playerController.touchController.rb.constraints = RigidbodyConstraints.None;
        if (BuildManager.isBuildModeActive)
        {
            // Build mode uses its own speed, falling back to 1 when that is 0.1 or below.
            cameraController.setSpeed(buildModeCamSpeed > 0.1f ? buildModeCamSpeed : 1);
        }
        else
        {
            // Levels below 4 use speedList[1] × 0.0085, so 150 gives 1.275, a little slower than
            // the 1.5 used from level 4 in cycle 0.
            if (SaveLoadManager.getLevel() < 4)
                cameraController.setSpeed(speedList[1] * 0.0085f);
            else
            {
                // From level 4 the entry at cycle + 1 is used, capped at the last entry: with the
                // default list, cycle 2 gives 170 / 100 = 1.7 and cycle 3 or higher gives 1.8.
                if (SaveLoadManager.getLevelCycle() < speedList.Count - 1)
                    cameraController.setSpeed(speedList[SaveLoadManager.getLevelCycle() + 1] / 100f);
                else
                    cameraController.setSpeed(speedList[speedList.Count - 1] / 100f);
            }
        }
        uiManager.startGameAnim();
        isRunning = true;
    }

    private void ParseSpeeds()
    {
        string speedString;

        try
        {
            speedString = FirebaseRemoteConfig.GetValue("speed").StringValue;
            if (speedString.Trim() == "")
                throw new FormatException();
        }
        catch
        {
            // Used when reading the key throws or its value is empty, as before a fetch.
            speedString = "100,150,160,170,180";
        }

        // Each item must parse as an int, and the list needs at least two entries because
        // startGame and nextLevelInit read entries 0 and 1.
        var items = speedString.Trim().Split(',');
        foreach (var item in items)
        {
            speedList.Add(int.Parse(item));
        }
    }

    public void gameOver(bool collision = true)
    {
        VibrationManager.Vibrate(HapticTypes.Failure);
        isRunning = false;
        // Reports "fail" at once; onGameOverAnimCompleted opens the continue panel when the
        // animation ends.
        StartCoroutine(submitStatus('f'));
        uiManager.gameOverAnimation(onGameOverAnimCompleted);
        levelGenerator.playerController.setActive(false);
        if (collision)
        {
            levelGenerator.playerController.fractureAnimation();
        }
        else
        {
            // Started by name so resetGame can stop it with StopCoroutine by the same name.
            levelGenerator.playerController.StartCoroutine("dropAnimation");
        }

    }

    public void RestartButtonOnClick()
    {
        isRunning = false;
        levelGenerator.playerController.setActive(false);
        cameraController.resetCamera();
        // Loading the scene rebuilds its objects, but static fields such as isRunning,
        // isContinueUsed and rewardedUsage keep their values, so isRunning is cleared first.
        SceneManager.LoadScene("Game");
    }

    public void resetGame(bool isContinue = false)
    {
        // Shows the rating prompt once its cooldown has passed and an interstitial otherwise; a
        // reset tries only one of the two.
        if (RateManager.isCooledDown())
            rateManager.Rate();
        else
            AdManager.instance.showInterstitial();

        AdManager.rewardedCompleted = false;
        AdManager.rewardedOpened = false;

        // A continue keeps the progress already reached through alreadyFilled and counts the use;
        // a fresh start clears progress, the count and the player colour index.
        if (isContinue)
        {
            rewardedUsage++;
            uiManager.alreadyFilled = uiManager.fillRate;
        }
        else
        {
            rewardedUsage = 0;
            uiManager.alreadyFilled = 0f;
            levelGenerator.playerColorIndex = 0;
        }
        isContinueUsed = isContinue;
        levelGenerator.playerController.StopCoroutine("dropAnimation");
        uiManager.txts.successRate.gameObject.SetActive(false);
        uiManager.panels.pnl_touch.SetActive(true);
        uiManager.speedUpTimer();
        uiManager.closePercentageTexts();
        // Pending shakes are dropped so none carry into the next attempt.
        EZCameraShake.CameraShaker.Instance.cameraShakeInstances.Clear();
        cameraController.resetCamera();
        levelGenerator.destroyLevel();
        levelGenerator.playerController.setActive(true);
        uiManager.handAnimation.SetActive(true);
        uiManager.setActivePanel(uiManager.panels.pnl_menu, true, 1);
        uiManager.resetFillAmount();
    }

    private void onGameOverAnimCompleted()
    {
        if (AdManager.instance.isRewardedReady())
        {
            uiManager.openContinuePanel();
        }
        else
        {
            uiManager.openContinuePanel();
        }
    }

    public void nextLevel()
    {
        VibrationManager.Vibrate(HapticTypes.Success);
        StartCoroutine(submitStatus('s'));
        endLevelParticle.Play();

        // The player's current colour at alpha 0.33 tints the glow material, which then replaces
        // the player's material.
        levelGenerator.playerController.glowMaterial.color = levelGenerator.playerController.GetComponent<MeshRenderer>().material.color.WithAlpha(0.33f);
        levelGenerator.playerController.GetComponent<MeshRenderer>().material = levelGenerator.playerController.glowMaterial;

        // Each win restarts the interstitial cooldown from the default interval.
        AdManager.interstitialCooldown = AdManager.defaultAdInterval;
        // Uses the level before increaseLevel, which runs 1.5 s later in nextLevelInit.
        AdjustManager.LogEvent("lvl" + SaveLoadManager.getLevel());

        levelGenerator.bestHeight = 0;
        uiManager.imgs.img_bar.fillAmount = 1f;
        StartCoroutine("nextLevelInit");
    }

    IEnumerator nextLevelInit()
    {
        isRunning = false;
        levelGenerator.playerController.setActive(false);

        // The wait lets the end particles play before they are cleared and the level goes up.
        yield return new WaitForSeconds(1.5f);
        endLevelParticle.Stop();
        endLevelParticle.Clear();
        SaveLoadManager.increaseLevel();

        // Integer division maps the new level to a cycle: with speedList[0] = 100, reaching level
        // 101 gives 100 / 100 = 1, above cycle 0, so if isEndGameShown is set the cycle becomes 1
        // and the end-game panel opens instead of a reset.
        if ((SaveLoadManager.getLevel() - 1) / speedList[0] > SaveLoadManager.getLevelCycle() && uiManager.isEndGameShown)
        {
            SaveLoadManager.setLevelCycle((SaveLoadManager.getLevel() - 1) / speedList[0]);
            uiManager.openEndGamePanel();
        }
        else
        {
            resetGame();
            StartCoroutine(submitStatus('r'));
        }
    }

    public void SubmitAfterEndGame()
    {
        StartCoroutine(submitStatus('r'));
    }

    IEnumerator submitStatus(char c)
    {
        // Sends nothing unless this device is a data source, the submit_level_data switch is on,
        // the cycle is 0 or below and build mode is off.
        if (!SaveLoadManager.isDataSource() || !submitData || SaveLoadManager.getLevelCycle() > 0)
            yield break;

        if (BuildManager.isBuildModeActive)
            yield break;

        string link = "http://stats.example/log3d.php?level=" + levelGenerator.levelNumber + "&status=";

        // "p" and "s" send success, "f" sends fail and "r" sends reached; any other character
        // sends nothing. Yielding the request waits for it to finish before the using block
        // disposes it.
        if (c == 'p' || c == 's')
        {
            using WWW www = new WWW(link + "success");
            yield return www;
        }
        else if (c == 'f')
        {
            using WWW www = new WWW(link + "fail");
            yield return www;
        }
        else if (c == 'r')
        {
            using WWW www = new WWW(link + "reached");
            yield return www;
        }

    }
}
