// Stand-in for EZ Camera Shake: ShakeOnce records a shake on the camera's shaker; nothing moves.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake;

public class CameraShakeInstance { public float magnitude; }

public class CameraShaker : MonoBehaviour
{
    public static CameraShaker Instance;
    public List<CameraShakeInstance> cameraShakeInstances = new List<CameraShakeInstance>();

    void Awake()
    {
        Instance = this;
    }

    public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
    {
        cameraShakeInstances.Add(new CameraShakeInstance { magnitude = magnitude });
    }
}
