/*
 * Drives the UI references set up by the scene through the game's phases. While the game runs,
 * Update fills the bar with the level's best height over its height, never below alreadyFilled. On
 * game over, gameOverAnimation halves time, shows the percentage and runs its callback later;
 * setActivePanel and the open methods switch the continue and end-game panels. Delayed work runs
 * as coroutines on this object through afterDelay.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public class Panels
    {
        public GameObject pnl_touch, pnl_menu, pnl_continue, pnl_endGame;
    }

    public class Texts
    {
        public Text welcome, successRate, percentage;
    }

    public class Images
    {
        public Image img_bar;
    }

    public Panels panels = new Panels();
    public Texts txts = new Texts();
    public Images imgs = new Images();
    public GameObject handAnimation;
    public bool isSuccessRateInfoShown;
    public bool isEndGameShown;
    public float alreadyFilled;
    public float fillRate;

    void Update()
    {
        if (!GameManager.isRunning)
            return;
        // A best height of 6 out of 24 gives 0.25, but with alreadyFilled at 0.4 the bar shows
        // 0.4.
        fillRate = Mathf.Max(alreadyFilled, GameManager.instance.levelGenerator.bestHeight / GameManager.instance.levelGenerator.levelHeight);
        imgs.img_bar.fillAmount = fillRate;
    }

    public void setWelcomeTextHeight(float h)
    {
        Vector3 position = txts.welcome.transform.position;
        position.y = h;
        txts.welcome.transform.position = position;
    }

    public void speedUpTimer()
    {
        Time.timeScale = 1f;
    }

    public void startGameAnim()
    {
        panels.pnl_menu.SetActive(false);
        handAnimation.SetActive(false);
    }

    // Slows time to half until speedUpTimer; onComplete runs after half a second of game time,
    // about a second.
    public void gameOverAnimation(TweenCallback onComplete)
    {
        Time.timeScale = 0.5f;
        // The cast truncates: a fill of 0.876 shows 87%.
        txts.percentage.text = (int)(imgs.img_bar.fillAmount * 100) + "%";
        txts.percentage.gameObject.SetActive(true);
        txts.successRate.gameObject.SetActive(isSuccessRateInfoShown);
        StartCoroutine(afterDelay(0.5f, () => onComplete()));
    }

    public void closePercentageTexts()
    {
        txts.percentage.gameObject.SetActive(false);
    }

    public void setActivePanel(GameObject panel, bool active, float delay)
    {
        // Both panels hide at once and the requested one changes only after delay, so
        // setActivePanel(pnl_continue, true, 1) leaves neither panel shown for a second.
        panels.pnl_continue.SetActive(false);
        panels.pnl_endGame.SetActive(false);
        StartCoroutine(afterDelay(delay, () => panel.SetActive(active)));
    }

    IEnumerator afterDelay(float delay, System.Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    public void resetFillAmount()
    {
        fillRate = alreadyFilled;
        imgs.img_bar.fillAmount = alreadyFilled;
    }

    public void openContinuePanel()
    {
        panels.pnl_continue.SetActive(true);
    }

    public void openEndGamePanel()
    {
        panels.pnl_endGame.SetActive(true);
    }
}
