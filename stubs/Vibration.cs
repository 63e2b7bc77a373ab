// Stand-in for the haptics device: prints the haptic played.
public enum HapticTypes { Success, Warning, Failure }

public static class VibrationManager
{
    public static void Vibrate(HapticTypes type)
    {
        UnityEngine.Debug.Log("Haptic: " + type);
    }
}
