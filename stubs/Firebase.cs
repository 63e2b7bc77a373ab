// Stand-in for Firebase Remote Config: the remote values are key=value lines of a local file, its path
// in REMOTE_CONFIG (default remote-config.txt in the working folder), read at each call. A missing key
// or file throws, as an unreachable service does.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Firebase.RemoteConfig;

public struct ConfigValue
{
    public string StringValue;
    public double DoubleValue => double.Parse(StringValue, CultureInfo.InvariantCulture);
}

public static class FirebaseRemoteConfig
{
    public static ConfigValue GetValue(string key)
    {
        foreach (string line in File.ReadAllLines(System.Environment.GetEnvironmentVariable("REMOTE_CONFIG") ?? "remote-config.txt"))
        {
            string[] pair = line.Split('=', 2);
            if (pair.Length == 2 && pair[0].Trim() == key)
                return new ConfigValue { StringValue = pair[1].Trim() };
        }
        throw new KeyNotFoundException(key);
    }
}
