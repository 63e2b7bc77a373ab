/*
 * Tests the game's scene scripts by driving them through the engine and checking the results. The
 * instance constructor runs before every test: it clears saved prefs and the static run and build
 * flags, sends console output into this test's log, writes an empty remote config and loads the
 * Game scene. Each test then calls game methods and advances simulated time with Engine.Run. It
 * asserts on scene objects, on how often messages appear in the log, and on request lines caught
 * by a loopback listener that the static constructor starts once and sets as the HTTP proxy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using EZCameraShake;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One class: the scripts share static state, so the tests run one at a time.
public class GameTests
{
    /// <summary>
    /// Shared by the listener's background task and every instance, so it must be static;
    /// LevelReports clears it before use.
    /// </summary>
    static List<string> requests = new List<string>();
    StringWriter log = new StringWriter();
    /// <summary>
    /// One temp file for all tests; REMOTE_CONFIG names it, and load rewrites it before each scene
    /// load.
    /// </summary>
    static string config = Path.GetTempFileName();
    GameManager game => GameManager.instance;
    LevelGenerator level => game.levelGenerator;
    PlayerController ball => level.playerController;
    UIManager.Panels panels => game.uiManager.panels;
    float camY => game.cameraController.transform.position.y;
    /// <summary>
    /// Lines are numbered from 1: line(3) is the level generator's child at index 2.
    /// </summary>
    GameObject line(int n) => level.transform.GetChild(n - 1).gameObject;
    /// <summary>
    /// Fires gate's trigger handler as if other entered it; other defaults to the ball, so
    /// pass(ball.gameObject, line(2)) makes a line hit the ball instead.
    /// </summary>
    void pass(GameObject gate, GameObject other = null) => gate.SendMessage("OnTriggerEnter", (other ?? ball.gameObject).GetComponent<Collider>());
    /// <summary>
    /// Rounds to three decimals so float readings compare to literals, e.g. 6.6666 becomes 6.667.
    /// </summary>
    double r(float f) => Math.Round(f, 3);
    /// <summary>
    /// Splitting the whole log on text gives one more piece than there are matches: "aXbX" split on
    /// "X" gives 3 pieces, so the count is 2.
    /// </summary>
    int count(string text) => log.ToString().Split(text).Length - 1;

    // The stats server: a listener on 127.0.0.1 that HTTP_PROXY points at, keeping each request line.
    static GameTests()
    {
        // Port 0 lets the system choose a free port, which is read back from LocalEndpoint to
        // build the proxy address.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        Task.Run(() =>
        {
            // Only the first line of each request is kept, then an empty 200 reply is sent and the
            // connection closed so the client can finish.
            while (true)
                using (Stream s = listener.AcceptTcpClient().GetStream())
                {
                    requests.Add(new StreamReader(s).ReadLine());
                    s.Write("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"u8);
                }
        });
        Environment.SetEnvironmentVariable("REMOTE_CONFIG", config);
        // Runs once, after both environment variables are set.
        GameScene.register();
    }

    public GameTests()
    {
        // Prefs and these static flags outlive a test, so each test must start with them cleared.
        PlayerPrefs.DeleteAll();
        GameManager.isRunning = BuildManager.isBuildModeActive = false;
        // The count helper and the Contains checks read this per-test log.
        Console.SetOut(log);
        Console.SetError(log);
        load();
    }

    /// <summary>
    /// An empty remote restores the defaults; 0.04 s of simulated time lets the loaded scene start.
    /// </summary>
    void load(string remote = "")
    {
        File.WriteAllText(config, remote);
        SceneManager.LoadScene("Game");
        Engine.Run(0.04f);
    }

    [Fact]
    public void SceneStartAndFirstLaunch()
    {
        Assert.True(game.speedList.SequenceEqual(new[] { 100, 150, 160, 170, 180 }) && game.leftBorder.GetComponent<BoxCollider>().enabled);
        Assert.Equal(0, SaveLoadManager.getLevelCycle());
        // An empty speed value keeps the default first speed of 100.
        load("speed=");
        Assert.Equal(100, game.speedList[0]);
        SaveLoadManager.setLevelCycle(2);
        load("speed=50,200\ninitial_noad=5\nsuccess_rate_info_shown=On\nlaser_can_destroy=yes\nplayer_out_of_platform=on\nhole_active=TRUE\nbackground_stars_active=off\nlaser_type=2");
        Assert.Equal(new[] { 50, 200 }, game.speedList);
        // Values are read by text: "On", "on" and "TRUE" enable their flags, "yes" leaves
        // laserCanDestroy off, "off" hides the stars, and the saved level cycle of 2 survives the
        // reload.
        Assert.Equal((2, 5, 2, true, true, true, false, false, false), (SaveLoadManager.getLevelCycle(), AdManager.remoteInitialNoAd, game.laserType, game.uiManager.isSuccessRateInfoShown, game.playerOutOfPlatform, level.holeActive, game.laserCanDestroy, game.backgroundStars.activeSelf, game.leftBorder.GetComponent<BoxCollider>().enabled));
    }

    [Fact]
    public void CameraSetup()
    {
        CameraController cam = game.cameraController;
        cam.bottomLimit.localPosition = Vector3.zero;
        Engine.Run();
        Assert.Equal((-6.5, 6.667, 4.667, 6.667, -13.097), (camY, r(cam.mainCam.orthographicSize), r(game.uiManager.txts.welcome.transform.position.y), r(cam.mostTop), r(cam.bottomLimit.position.y)));
        GameManager.isRunning = true;
        cam.SetCameraAfterPurchase();
        Assert.Equal(-6.5, camY);
        PlayerPrefs.SetInt("noAds", 1);
        cam.SetCamera();
        // With noAds set, SetCamera moves the camera from -6.5 to -5.4, while
        // SetCameraAfterPurchase left it at -6.5.
        Assert.Equal(-5.4f, camY);
    }

    [Fact]
    public void StartGame()
    {
        // Sets level and cycle, starts the game and returns the camera's vertical speed divided by
        // 2.16: level 3 in cycle 7 gives 1.275, level 4 in cycle 1 gives 1.6, level 9 in cycle 7
        // gives 1.8.
        double speedFor(int levelNumber, int cycle)
        {
            PlayerPrefs.SetInt("level", levelNumber);
            SaveLoadManager.setLevelCycle(cycle);
            game.startGame();
            return r(game.cameraController.rigid.velocity.y / 2.16f);
        }
        Assert.Equal((1.275, 1.6, 1.8), (speedFor(3, 7), speedFor(4, 1), speedFor(9, 7)));
        Assert.True(GameManager.isRunning && !panels.pnl_touch.activeSelf && ball.touchController.rb.constraints == RigidbodyConstraints.None);
        BuildManager.isBuildModeActive = true;
        game.buildModeCamSpeed = 0.05f;
        // In build mode with buildModeCamSpeed 0.05 the ratio is 1, i.e. a velocity of 2.16.
        Assert.Equal(1, speedFor(9, 0));
    }

    [Fact]
    public void CameraScroll()
    {
        game.cameraController.setSpeed(1.5f);
        Engine.Run(1);
        // One second at speed 1.5 moves the camera from -6.5 up by 3.24 (1.5 × 2.16) to -3.26.
        Assert.Equal(-3.26, r(camY));
        game.cameraController.resetCamera();
        Engine.Run(1);
        Assert.Equal(-6.5, camY);
    }

    [Fact]
    public void BallPassesGate()
    {
        game.startGame();
        pass(line(3));
        Assert.Equal((1, 2, "Enemy", "Friend", "Enemy"), (count("Haptic: Warning"), level.playerColorIndex, line(2).tag, line(4).tag, line(5).tag));
        Assert.Equal((level.materials[2], level.materials[2].color, true), (line(3).transform.GetChild(1).GetComponent<MeshRenderer>().material, ball.GetComponent<MeshRenderer>().material.color, ball.transform.GetChild(2).gameObject.activeSelf));
        Assert.Equal(level.materials[0].color, ball.ballShellPref.GetComponent<ShellFadeOut>().fractureMat.color);
    }

    [Fact]
    public void GateRules()
    {
        GameObject gate = line(3), block = line(2), last = line(6);
        pass(gate);
        level.playerColorIndex = 1;
        pass(gate);
        pass(gate, block);
        // After two ball passes and a block pass the index stays 1; the block becomes Friend, is
        // named "3" and sits at sibling index 2.
        Assert.Equal((1, "Friend", "3", 2), (level.playerColorIndex, block.tag, block.name, block.transform.GetSiblingIndex()));
        game.laserCanDestroy = true;
        pass(gate, line(1));
        Assert.Equal(6, level.transform.childCount);
        last.name = "top";
        pass(last);
        // Renaming the last line "top" makes its pass log the swap message with "1/top".
        Assert.Contains("Current line parameter pass to swap function in csv: 1/top", log.ToString());
    }

    [Fact]
    public void GameOver()
    {
        game.startGame();
        pass(ball.gameObject, line(2));
        Assert.Equal((false, false, 1, 1), (GameManager.isRunning, ball.GetComponent<MeshRenderer>().enabled, count("Haptic: Failure"), CameraShaker.Instance.cameraShakeInstances.Count));
        Engine.Run(1.2f);
        Assert.True(panels.pnl_continue.activeSelf);
        game.resetGame();
        game.startGame();
        ball.transform.position = new Vector3(4, -11);
        Engine.Run(0.5f);
        // A ball placed at (4, -11) falls below -13 within 0.5 s, which stops the run without a
        // shake.
        Assert.Equal((false, true, 0), (GameManager.isRunning, ball.transform.position.y < -13, CameraShaker.Instance.cameraShakeInstances.Count));
    }

    [Fact]
    public void ContinueOrFreshStart()
    {
        game.startGame();
        ball.transform.position = new Vector3(0, 7);
        Engine.Run(0.04f);
        game.gameOver();
        game.resetGame(true);
        Engine.Run(1.1f);
        // resetGame(true) takes the continue path: one rewarded use, the bar half filled, the
        // camera at -6.5, the ball at -11 and the menu shown.
        Assert.Equal((1, 0.5f, 0.5f, -6.5, -11f, true), (GameManager.rewardedUsage, game.uiManager.alreadyFilled, game.uiManager.imgs.img_bar.fillAmount, camY, ball.transform.position.y, panels.pnl_menu.activeSelf));
        level.playerColorIndex = 2;
        AdManager.remoteInitialNoAd = 3;
        AdManager.interstitialCooldown = 0;
        PlayerPrefs.SetInt("level", 4);
        game.resetGame();
        game.resetGame();
        // Two plain resets at level 4 clear the rewarded use and bar fill, reset the colour index
        // and log one interstitial.
        Assert.Equal((0, 0f, 0, 1), (GameManager.rewardedUsage, game.uiManager.alreadyFilled, level.playerColorIndex, count("Interstitial shown")));
        PlayerPrefs.SetInt("level", 6);
        game.resetGame();
        game.resetGame();
        // Two more resets at level 6 log exactly one URL open.
        Assert.Equal(1, count("Open URL"));
    }

    [Fact]
    public void NextLevel()
    {
        game.startGame();
        ball.transform.position = new Vector3(0, 14);
        Engine.Run();
        // Placing the ball at y 14 ends the level: Success haptic, "lvl1" logged once, end
        // particle playing, ball alpha 0.33, bar full.
        Assert.Equal((1, 1, true, 0.33f, 1f), (count("Haptic: Success"), count("lvl1"), game.endLevelParticle.isPlaying, ball.GetComponent<MeshRenderer>().material.color.a, game.uiManager.imgs.img_bar.fillAmount));
        Engine.Run(1.6f);
        Assert.Equal((2, 2, true), (SaveLoadManager.getLevel(), level.levelNumber, panels.pnl_touch.activeSelf));
    }

    [Fact]
    public void EndOfCyclePanel()
    {
        PlayerPrefs.SetInt("level", 100);
        game.nextLevel();
        game.uiManager.isEndGameShown = false;
        Engine.Run(1.6f);
        // With isEndGameShown false, advancing from level 100 goes to 101 and leaves the cycle at
        // 0.
        Assert.Equal((0, 101), (SaveLoadManager.getLevelCycle(), SaveLoadManager.getLevel()));
        game.uiManager.isEndGameShown = true;
        game.startGame();
        game.nextLevel();
        Engine.Run(1.6f);
        // With the flag true, the next advance sets cycle 1 and shows the end-game panel in place
        // of the touch panel.
        Assert.Equal((1, true, false), (SaveLoadManager.getLevelCycle(), panels.pnl_endGame.activeSelf, panels.pnl_touch.activeSelf));
    }

    [Fact]
    public void LevelReports()
    {
        load("submit_level_data=on");
        PlayerPrefs.SetInt("dataSource", 1);
        requests.Clear();
        game.gameOver();
        game.SubmitAfterEndGame();
        game.nextLevel();
        BuildManager.isBuildModeActive = true;
        game.SubmitAfterEndGame();
        BuildManager.isBuildModeActive = false;
        SaveLoadManager.setLevelCycle(1);
        game.SubmitAfterEndGame();
        SaveLoadManager.setLevelCycle(0);
        PlayerPrefs.SetInt("dataSource", 0);
        game.SubmitAfterEndGame();
        load();
        PlayerPrefs.SetInt("dataSource", 1);
        game.SubmitAfterEndGame();
        // Of five submissions only three reach the listener. Splitting "GET …?level=1&status=fail
        // HTTP/1.1" on '=' and ' ' puts the status at index 3.
        Assert.Equal(new[] { "fail", "reached", "success" }, requests.Select(r => r.Split('=', ' ')[3]));
        Assert.Equal("GET http://stats.example/log3d.php?level=1&status=fail HTTP/1.1", requests[0]);
    }

    [Fact]
    public void RestartButton()
    {
        GameManager old = game;
        game.startGame();
        game.RestartButtonOnClick();
        Engine.Run();
        // Restart replaces the GameManager instance and stops the run; the fresh level has seven
        // children.
        Assert.False(GameManager.isRunning || old == game);
        Assert.Equal(7, level.transform.childCount);
    }
}
