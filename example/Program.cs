using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part and a user's: setting the ball's position stands for the finger's drag
/// and the bottom limit's push.
/// </summary>
public static class Program
{
    static void step(string what, float seconds)
    {
        Debug.Log("> " + what);
        Engine.Run(seconds);
    }

    public static void Main()
    {
        GameScene.register();
        SceneManager.LoadScene("Game");
        Engine.Run();
        GameManager game = GameManager.instance;
        PlayerController ball = game.levelGenerator.playerController;
        Transform level = game.levelGenerator.transform;
        Debug.Log("Level " + SaveLoadManager.getLevel() + ", camera at y " + game.cameraController.transform.position.y);

        game.startGame();
        step("Tap", 1);
        Debug.Log("Camera at y " + game.cameraController.transform.position.y);

        GameObject gate = level.GetChild(2).gameObject;
        ball.transform.position = gate.transform.position;
        gate.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
        step("The ball passes gate " + gate.name + ": colour " + game.levelGenerator.playerColorIndex, 0.1f);

        GameObject enemy = level.GetChild(4).gameObject;
        ball.gameObject.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
        step("The ball touches " + enemy.tag + " " + enemy.name, 1.2f);
        Debug.Log("Continue panel: " + game.uiManager.panels.pnl_continue.activeSelf);

        game.resetGame(true);
        step("Continue button", 1.1f);
        Debug.Log("Menu: " + game.uiManager.panels.pnl_menu.activeSelf + ", bar " + game.uiManager.imgs.img_bar.fillAmount);

        game.startGame();
        ball.transform.position = new Vector3(0, game.levelGenerator.levelHeight);
        step("Tap, and the ball climbs to the top", 1.6f);
        Debug.Log("Level " + SaveLoadManager.getLevel());

        game.RestartButtonOnClick();
        step("Restart button", 0.1f);
        Debug.Log("Game scene loaded anew: " + (GameManager.instance != game));
    }
}
