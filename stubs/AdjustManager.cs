// Stand-in for the analytics service: prints the event.
public static class AdjustManager
{
    public static void LogEvent(string token)
    {
        UnityEngine.Debug.Log("Analytics event: " + token);
    }
}
