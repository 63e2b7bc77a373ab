using System.Collections;
using UnityEngine;

// Fades fractureMat from color to transparent over about a second, then destroys the shell.
public class ShellFadeOut : MonoBehaviour
{
    public Color color;
    public Material fractureMat;

    void Start()
    {
        StartCoroutine(fadeOut());
    }

    IEnumerator fadeOut()
    {
        for (float t = 0; t < 1f; t += Time.deltaTime)
        {
            fractureMat.color = color.WithAlpha(1f - t);
            yield return null;
        }
        Destroy(gameObject);
    }
}
