/*
 * A trigger gate that recolors whatever passes through it. On Start it switches to its particle
 * look, showing children 3 to 6 and tinting two particle systems with the colors of materials 2
 * and 0. When the player enters, it vibrates, converts its own object name to an integer for the
 * level generator's SwapFriendEnemy, and gives the player its color. It then spawns a fading shell
 * in the opposite color. Friend or Enemy objects that enter are either destroyed, when
 * laserCanDestroy is set, or turned into Friends matching this gate.
 */
using UnityEngine;
using System.Collections;

public class ColorSwap : MonoBehaviour
{
    /// <summary>
    /// Index into levelGenerator.materials, also stored as the player's color index; values 0 to 2
    /// keep both color and 2 - color inside the indices this script reads.
    /// </summary>
    public int color;
    /// <summary>
    /// Set after the first player pass so any later player contact returns early; nothing here
    /// resets it.
    /// </summary>
    private bool isUsedByPlayer = false;

    void Start()
    {
        swapColors2();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == null)
        {
            return;
        }
        if (other.gameObject.CompareTag("Player"))
        {
            if (isUsedByPlayer == true)
            {
                return;
            }
            VibrationManager.Vibrate(HapticTypes.Warning);
            // The integer parsed from this gate's name is the argument to SwapFriendEnemy, so gate
            // objects need numeric names; the string built from level number and name is passed to
            // ToInt along with it.
            int parameter = gameObject.name.ToInt("Current line parameter pass to swap function in csv: " + GameManager.instance.levelGenerator.levelNumber + "/" + gameObject.name);
            GameManager.instance.levelGenerator.SwapFriendEnemy(parameter);
            // Children 1 and 2 settle on the applied color instead of whatever a flashing loop
            // last set.
            transform.GetChild(1).GetComponent<MeshRenderer>().material = GameManager.instance.levelGenerator.materials[color];
            transform.GetChild(2).GetComponent<MeshRenderer>().material = GameManager.instance.levelGenerator.materials[color];
            // Halts any running flashing coroutine, whose next step would otherwise overwrite the
            // materials just set.
            StopAllCoroutines();
            GameManager.instance.levelGenerator.playerColorIndex = color;
            other.gameObject.GetComponent<PlayerController>().setColorAndShape(GameManager.instance.levelGenerator.materials[color].color, color);
            // The shell takes the mirrored color: color 0 gives shell 2, color 2 gives shell 0,
            // and color 1 stays 1.
            int colorShell = 2 - color;
            GameObject ballShell = Instantiate(GameManager.instance.levelGenerator.playerController.ballShellPref, GameManager.instance.levelGenerator.playerController.transform.position,
                GameManager.instance.levelGenerator.playerController.transform.rotation, GameManager.instance.levelGenerator.playerController.transform.parent);
            ballShell.GetComponent<ShellFadeOut>().color = GameManager.instance.levelGenerator.materials[colorShell].color;
            ballShell.GetComponent<ShellFadeOut>().fractureMat.SetColor("_Color", GameManager.instance.levelGenerator.materials[colorShell].color);
            isUsedByPlayer = true;
        }
        else if (other.gameObject.CompareTag("Friend") || other.gameObject.CompareTag("Enemy"))
        {
            // When lasers can destroy, the object is removed before any retagging happens.
            if (GameManager.instance.laserCanDestroy == true)
            {
                Destroy(other.gameObject);
                return;
            }
            // Enemies become Friends, and both take this gate's name, sibling position and
            // material, so they match the gate.
            other.gameObject.tag = "Friend";
            other.gameObject.name = gameObject.name;
            other.transform.SetSiblingIndex(transform.GetSiblingIndex());
            other.gameObject.GetComponent<MeshRenderer>().material = GameManager.instance.levelGenerator.materials[color];
        }
    }

    /// <summary>
    /// Shows children 0 to 2 and hides 3 to 6, then flips children 1 and 2 between materials 2 and
    /// 0 every 0.3 seconds until stopped.
    /// </summary>
    IEnumerator swapColors1()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);
        transform.GetChild(2).gameObject.SetActive(true);
        transform.GetChild(3).gameObject.SetActive(false);
        transform.GetChild(4).gameObject.SetActive(false);
        transform.GetChild(5).gameObject.SetActive(false);
        transform.GetChild(6).gameObject.SetActive(false);

        // One wait object is reused for every yield in the loop.
        var time = new WaitForSeconds(0.3f);
        while (true)
        {
            transform.GetChild(2).GetComponent<MeshRenderer>().material = GameManager.instance.levelGenerator.materials[2];
            transform.GetChild(1).GetComponent<MeshRenderer>().material = GameManager.instance.levelGenerator.materials[2];
            yield return time;
            transform.GetChild(2).GetComponent<MeshRenderer>().material = GameManager.instance.levelGenerator.materials[0];
            transform.GetChild(1).GetComponent<MeshRenderer>().material = GameManager.instance.levelGenerator.materials[0];
            yield return time;
        }
    }

    /// <summary>
    /// Particle variant: hides children 0 to 2, shows 3 to 6, and starts children 3 and 4 in the
    /// colors of materials 2 and 0.
    /// </summary>
    void swapColors2()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
        transform.GetChild(3).gameObject.SetActive(true);
        transform.GetChild(4).gameObject.SetActive(true);
        transform.GetChild(5).gameObject.SetActive(true);
        transform.GetChild(6).gameObject.SetActive(true);
        var ma = transform.GetChild(3).GetComponent<ParticleSystem>().main;
        ma.startColor = GameManager.instance.levelGenerator.materials[2].color;
        var mb = transform.GetChild(4).GetComponent<ParticleSystem>().main;
        mb.startColor = GameManager.instance.levelGenerator.materials[0].color;
    }

    /// <summary>
    /// Mixed variant: hides child 0 and children 5 and 6, shows 1 to 4 with the same particle
    /// tints, then runs the same endless 0.3-second flip on children 1 and 2.
    /// </summary>
    IEnumerator swapColors3()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);
        transform.GetChild(2).gameObject.SetActive(true);
        transform.GetChild(3).gameObject.SetActive(true);
        transform.GetChild(4).gameObject.SetActive(true);
        transform.GetChild(5).gameObject.SetActive(false);
        transform.GetChild(6).gameObject.SetActive(false);
        var ma = transform.GetChild(3).GetComponent<ParticleSystem>().main;
        ma.startColor = GameManager.instance.levelGenerator.materials[2].color;
        var mb = transform.GetChild(4).GetComponent<ParticleSystem>().main;
        mb.startColor = GameManager.instance.levelGenerator.materials[0].color;

        var time = new WaitForSeconds(0.3f);
        while (true)
        {
            transform.GetChild(2).GetComponent<MeshRenderer>().material = GameManager.instance.levelGenerator.materials[2];
            transform.GetChild(1).GetComponent<MeshRenderer>().material = GameManager.instance.levelGenerator.materials[2];
            yield return time;
            transform.GetChild(2).GetComponent<MeshRenderer>().material = GameManager.instance.levelGenerator.materials[0];
            transform.GetChild(1).GetComponent<MeshRenderer>().material = GameManager.instance.levelGenerator.materials[0];
            yield return time;
        }
    }
}
