using UnityEngine;

/// <summary>
/// Holds the ball's rigidbody; the finger's drag is the host's part.
/// </summary>
public class TouchController : MonoBehaviour
{
    public Rigidbody rb;
}
