/*
 * Drives one scripted session: it loads the Game scene, then alternates calls on the game's
 * objects with step, which runs the engine for a span and logs the saved level, the player colour
 * index and whether the continue panel shows. The level's children exist only after the first step
 * has run LevelGenerator.Start, and later steps pick them by index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// Plays the engine's part and a user's: setting the ball's position stands for the finger's drag
// and the bottom limit's push.
public static class Program
{
    static void step(string what, float seconds)
    {
        Engine.Run(seconds);
        GameManager game = GameManager.instance;
        Debug.Log("> " + what + ": level " + SaveLoadManager.getLevel() + ", colour " + game.levelGenerator.playerColorIndex + ", continue panel " + game.uiManager.panels.pnl_continue.activeSelf);
    }

    public static void Main()
    {
        GameScene.register();
        SceneManager.LoadScene("Game");
        step("Game scene loaded", 0);
        GameManager game = GameManager.instance;
        PlayerController ball = game.levelGenerator.playerController;
        Transform level = game.levelGenerator.transform;
        game.startGame();
        step("Tap", 1);
        // Child 2 is the object built from the csv's third line, named "3".
        ball.transform.position = level.GetChild(2).position;
        level.GetChild(2).gameObject.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
        step("The ball passes the gate", 0.1f);
        ball.gameObject.SendMessage("OnTriggerEnter", level.GetChild(4).GetComponent<Collider>());
        step("The ball touches an " + level.GetChild(4).gameObject.tag, 1.2f);
        game.resetGame(true);
        step("Continue button", 1.1f);
        game.startGame();
        // At levelHeight, LevelGenerator.Update sees bestHeight reach the top while the game runs
        // and calls nextLevel.
        ball.transform.position = new Vector3(0, game.levelGenerator.levelHeight);
        step("Tap, and the ball climbs to the top", 1.6f);
        game.RestartButtonOnClick();
        step("Restart button: a new GameManager " + (GameManager.instance != game), 0.1f);
    }
}
