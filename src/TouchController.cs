using UnityEngine;

// Holds the ball's rigidbody; the finger's drag is the host's part.
public class TouchController : MonoBehaviour
{
    public Rigidbody rb;
}
