using UnityEngine;

public static class Extensions
{
    // Where the string isn't a number, logs the message as an error and gives 0.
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
