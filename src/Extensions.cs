using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// The string's number; where it isn't one, logs the message as an error and gives 0.
    /// </summary>
    public static int ToInt(this string s, string message)
    {
        int value;
        if (int.TryParse(s, out value))
            return value;
        Debug.LogError(message);
        return 0;
    }

    public static Color WithAlpha(this Color c, float alpha)
    {
        c.a = alpha;
        return c;
    }
}
