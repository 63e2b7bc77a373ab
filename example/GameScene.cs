using EZCameraShake;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Game scene as the editor would hold it, built in code and registered as "Game".
/// </summary>
public static class GameScene
{
    public static void register()
    {
        SceneManager.builders["Game"] = build;
    }

    static GameObject make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true, bool prefab = false)
    {
        GameObject o = new GameObject(name, prefab);
        o.transform.SetParent(parent);
        o.transform.localPosition = new Vector3(x, y);
        o.SetActive(active);
        return o;
    }

    static GameObject box(string name, float x, float width)
    {
        GameObject o = make(name, null, x, 50);
        o.AddComponent<BoxCollider>().size = new Vector3(width, 200, 1);
        return o;
    }

    static void build()
    {
        Material[] materials = { new Material { color = new Color(1, 0, 0) }, new Material { color = new Color(1, 1, 0) }, new Material { color = new Color(0, 0, 1) } };
        GameManager game = make("GameManager").AddComponent<GameManager>();
        game.gameObject.AddComponent<AdManager>();
        game.rateManager = game.gameObject.AddComponent<RateManager>();
        game.leftBorder = box("LeftBorder", -3.75f, 0.2f);
        game.rightBorder = box("RightBorder", 3.75f, 0.2f);
        box("Platform", 0, 7.5f);
        game.backgroundStars = make("BackgroundStars");
        game.endLevelParticle = make("EndLevelParticle").AddComponent<ParticleSystem>();

        UIManager ui = game.uiManager = make("Canvas").AddComponent<UIManager>();
        ui.isEndGameShown = true;
        ui.panels.pnl_touch = make("pnl_touch", ui.transform);
        ui.panels.pnl_menu = make("pnl_menu", ui.transform);
        ui.panels.pnl_continue = make("pnl_continue", ui.transform, 0, 0, false);
        ui.panels.pnl_endGame = make("pnl_endGame", ui.transform, 0, 0, false);
        ui.handAnimation = make("handAnimation", ui.panels.pnl_menu.transform);
        ui.txts.welcome = make("welcome", ui.panels.pnl_menu.transform).AddComponent<Text>();
        ui.txts.successRate = make("successRate", ui.transform, 0, 0, false).AddComponent<Text>();
        ui.txts.percentage = make("percentage", ui.transform, 0, 0, false).AddComponent<Text>();
        ui.imgs.img_bar = make("img_bar", ui.transform).AddComponent<Image>();

        CameraController cam = game.cameraController = make("CameraRig").AddComponent<CameraController>();
        cam.rigid = cam.gameObject.AddComponent<Rigidbody>();
        cam.mainCam = make("Main Camera", cam.transform).AddComponent<Camera>();
        cam.mainCam.gameObject.AddComponent<CameraShaker>();
        cam.bottomLimit = make("BottomLimit", cam.transform).transform;

        GameObject ball = make("Ball", null, 0, -11);
        ball.tag = "Player";
        ball.AddComponent<MeshRenderer>().material = new Material { color = materials[0].color };
        ball.AddComponent<Collider>();
        TouchController touch = ball.AddComponent<TouchController>();
        touch.rb = ball.AddComponent<Rigidbody>();
        touch.rb.constraints = RigidbodyConstraints.FreezeAll;
        PlayerController player = ball.AddComponent<PlayerController>();
        player.touchController = touch;
        player.glowMaterial = new Material();
        player.ballShellPref = make("BallShell", null, 0, 0, true, true);
        player.ballShellPref.AddComponent<ShellFadeOut>().fractureMat = new Material();
        for (int i = 0; i < 3; i++)
            make("Shape" + i, ball.transform, 0, 0, i == 0);

        LevelGenerator level = game.levelGenerator = make("Level").AddComponent<LevelGenerator>();
        level.materials = materials;
        level.playerController = player;
        level.gatePrefab = make("Gate", null, 0, 0, true, true);
        level.gatePrefab.AddComponent<ColorSwap>();
        for (int i = 0; i < 7; i++)
        {
            GameObject part = make("Part" + i, level.gatePrefab.transform);
            if (i < 3)
                part.AddComponent<MeshRenderer>();
            else if (i < 5)
                part.AddComponent<ParticleSystem>();
        }
        level.blockPrefab = make("Block", null, 0, 0, true, true);
        level.blockPrefab.AddComponent<MeshRenderer>();
        level.blockPrefab.AddComponent<Collider>();
    }
}
