using System.Collections.Generic;

/// <summary>
/// Builds the name/value pairs of analytics event properties.
/// </summary>
public static class Pairing
{
    public static KeyValuePair<string, object> Of(string key, object value)
    {
        return new KeyValuePair<string, object>(key, value);
    }
}
