/*
 * Builds the Game scene in code: register stores build under the name "Game", and loading that
 * name runs build and then Awake on the scripts, so register has to come first. build creates
 * every object through make and box, then wires the scripts together by assigning the fields they
 * read later, such as the GameManager's links to the level, UI and camera, and the level's
 * materials and prefabs.
 */
using EZCameraShake;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The Game scene as the editor would hold it, built in code and registered as "Game".
public static class GameScene
{
    public static void register()
    {
        SceneManager.builders["Game"] = build;
    }

    /// <summary>
    /// Puts the new object under parent's transform, or at the root when parent is null, at (x, y,
    /// 0) relative to that parent; prefab marks a template for Instantiate.
    /// </summary>
    static GameObject make(string name, Component parent = null, float x = 0, float y = 0, bool active = true, bool prefab = false)
    {
        GameObject o = new GameObject(name, prefab);
        // Parenting comes first so the position below is relative to the new parent; SetParent
        // keeps the world position, so setting it earlier would shift the object by the parent's
        // position.
        o.transform.SetParent(parent?.transform);
        o.transform.localPosition = new Vector3(x, y);
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// A root object at y 50 with a box 200 tall, spanning y -50 to 150; at x 3.75 with width 0.2
    /// it spans x 3.65 to 3.85.
    /// </summary>
    static GameObject box(string name, float x, float width)
    {
        GameObject o = make(name, null, x, 50);
        o.AddComponent<BoxCollider>().size = new Vector3(width, 200, 1);
        return o;
    }

    static void build()
    {
        // Colour indices 0, 1 and 2 are red, yellow and blue; the csv's colour column,
        // playerColorIndex and the ball's shape children all index this order.
        Material[] materials = { new Material { color = new Color(1, 0, 0) }, new Material { color = new Color(1, 1, 0) }, new Material { color = new Color(0, 0, 1) } };
        GameManager game = make("GameManager").AddComponent<GameManager>();
        game.gameObject.AddComponent<AdManager>();
        game.rateManager = game.gameObject.AddComponent<RateManager>();
        // PlayerController ends the round once the ball's absolute x exceeds the right border's x,
        // 3.75, on either side.
        game.leftBorder = box("LeftBorder", -3.75f, 0.2f);
        game.rightBorder = box("RightBorder", 3.75f, 0.2f);
        box("Platform", 0, 7.5f);
        game.backgroundStars = make("BackgroundStars");
        game.endLevelParticle = make("EndLevelParticle").AddComponent<ParticleSystem>();

        UIManager ui = game.uiManager = make("Canvas").AddComponent<UIManager>();
        UIManager.Panels panels = ui.panels;
        ui.isEndGameShown = true;
        panels.pnl_touch = make("pnl_touch", ui);
        panels.pnl_menu = make("pnl_menu", ui);
        panels.pnl_continue = make("pnl_continue", ui, 0, 0, false);
        panels.pnl_endGame = make("pnl_endGame", ui, 0, 0, false);
        ui.handAnimation = make("handAnimation", panels.pnl_menu.transform);
        ui.txts.welcome = make("welcome", panels.pnl_menu.transform).AddComponent<Text>();
        ui.txts.successRate = make("successRate", ui, 0, 0, false).AddComponent<Text>();
        ui.txts.percentage = make("percentage", ui, 0, 0, false).AddComponent<Text>();
        ui.imgs.img_bar = make("img_bar", ui).AddComponent<Image>();

        CameraController cam = game.cameraController = make("CameraRig").AddComponent<CameraController>();
        cam.rigid = cam.gameObject.AddComponent<Rigidbody>();
        cam.mainCam = make("Main Camera", cam).AddComponent<Camera>();
        cam.mainCam.gameObject.AddComponent<CameraShaker>();
        cam.bottomLimit = make("BottomLimit", cam).transform;

        GameObject ball = make("Ball", null, 0, -11);
        ball.tag = "Player";
        // A fresh Material with only the colour copied, because setColorAndShape repaints the
        // ball's own material; sharing materials[0] would recolour the blocks of colour 0 too.
        ball.AddComponent<MeshRenderer>().material = new Material { color = materials[0].color };
        ball.AddComponent<Collider>();
        PlayerController player = ball.AddComponent<PlayerController>();
        player.touchController = ball.AddComponent<TouchController>();
        player.touchController.rb = ball.AddComponent<Rigidbody>();
        player.touchController.rb.constraints = RigidbodyConstraints.FreezeAll;
        player.glowMaterial = new Material();
        player.ballShellPref = make("BallShell", null, 0, 0, true, true);
        player.ballShellPref.AddComponent<ShellFadeOut>().fractureMat = new Material();
        // One shape per colour index, with only Shape0 active to match colour index 0.
        for (int i = 0; i < 3; i++)
            make("Shape" + i, player, 0, 0, i == 0);

        LevelGenerator level = game.levelGenerator = make("Level").AddComponent<LevelGenerator>();
        level.materials = materials;
        level.playerController = player;
        level.gatePrefab = make("Gate", null, 0, 0, true, true);
        level.gatePrefab.AddComponent<ColorSwap>();
        for (int i = 0; i < 7; i++)
            make("Part" + i, level.gatePrefab.transform).AddComponent<MeshRenderer>().gameObject.AddComponent<ParticleSystem>();
        level.blockPrefab = make("Block", null, 0, 0, true, true);
        level.blockPrefab.AddComponent<MeshRenderer>();
        level.blockPrefab.AddComponent<Collider>();
    }
}
