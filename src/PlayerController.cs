/*
 * Reacts to the ball during play and restores or breaks it between rounds. Update and
 * OnTriggerEnter end the game through GameManager when the ball passes the borders or meets an
 * Enemy, setColorAndShape shows the colour with its matching child shape, setActive puts the ball
 * back for a new round, and fractureAnimation hides it and leaves a fading shell. Awake has to run
 * before setActive, since it records the material and position that setActive restores.
 */
using EZCameraShake;
using System.Collections;
using UnityEngine;

// The ball. Its children are its shapes, one per colour index.
public class PlayerController : MonoBehaviour
{
    public GameObject ballShellPref;
    public TouchController touchController;
    public Material glowMaterial;
    private Material ownMaterial;
    private Vector3 startPosition;

    void Awake()
    {
        ownMaterial = GetComponent<MeshRenderer>().material;
        startPosition = transform.position;
    }

    void Update()
    {
        // Past the right border's x on either side, the ball has left the platform.
        if (GameManager.isRunning && Mathf.Abs(transform.position.x) > GameManager.instance.rightBorder.transform.position.x)
            GameManager.instance.gameOver(false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (GameManager.isRunning && other.gameObject.CompareTag("Enemy"))
            GameManager.instance.gameOver();
    }

    public void setColorAndShape(Color color, int index)
    {
        GetComponent<MeshRenderer>().material.color = color;
        // Child i stays active only when i equals index, so an index at or past the child count
        // hides every shape.
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(i == index);
    }

    // Active, the ball is also back at its start, visible, in the player colour; frozen either way.
    public void setActive(bool active)
    {
        touchController.rb.velocity = Vector3.zero;
        touchController.rb.constraints = RigidbodyConstraints.FreezeAll;
        if (!active)
            return;
        transform.position = startPosition;
        GetComponent<MeshRenderer>().enabled = true;
        GetComponent<MeshRenderer>().material = ownMaterial;
        LevelGenerator levelGenerator = GameManager.instance.levelGenerator;
        setColorAndShape(levelGenerator.materials[levelGenerator.playerColorIndex].color, levelGenerator.playerColorIndex);
    }

    public void fractureAnimation()
    {
        GetComponent<MeshRenderer>().enabled = false;
        GameObject shell = Instantiate(ballShellPref, transform.position, transform.rotation, transform.parent);
        // The renderer was only disabled above, so its material still gives the ball's current
        // colour for the shell.
        shell.GetComponent<ShellFadeOut>().color = GetComponent<MeshRenderer>().material.color;
        CameraShaker.Instance.ShakeOnce(4f, 4f, 0.1f, 1f);
    }

    IEnumerator dropAnimation()
    {
        // t advances by scaled frame time, so the ball falls 15 units per second of game time,
        // about 15 in all; at timeScale 0.5 this takes twice the frames.
        for (float t = 0; t < 1f; t += Time.deltaTime)
        {
            transform.position += Vector3.down * 15f * Time.deltaTime;
            yield return null;
        }
        GetComponent<MeshRenderer>().enabled = false;
    }
}
