/*
 * Stores typed values as strings in an IAppKeyValueStore and parses them back on read. SetValue
 * writes null instead of the value when it equals the supplied default, so a default-valued
 * setting holds no string. Readers come in three shapes: the TryGet methods report success through
 * a bool, the nullable Get methods return null for a missing or unparsable string, and the Get
 * overloads with a default fold that null into the default.
 */
using System.ComponentModel;
using System.Globalization;

namespace SolmeTix;

[EditorBrowsable(EditorBrowsableState.Never)]
public static class AppKeyValueStoreExtentionMethods
{
    /// <summary>
    /// Example: SetValue("volume", 0, 0) stores null, so a later GetInt("volume", 0) returns 0
    /// through the missing-key path. With defaultValue omitted, setting null or default(T) clears
    /// the key.
    /// </summary>
    public static void SetValue<T>(this IAppKeyValueStore self, string key, T? value, T? defaultValue = default)
    {
        if (object.Equals(value, defaultValue))
        {
            self[key] = null;
        }
        else
        {
            // Uses ToString with no format or culture, so doubles round-trip only if the reading
            // culture matches. Dates take the round-trip format, which keeps fractions and kind.
            self[key] = value is DateTime date ? date.ToString("o") : value?.ToString();
        }
    }

    /// <summary>
    /// A missing key and an unparsable string both return false with value 0, because TryParse also
    /// sets 0 on failure, so the caller cannot tell the two apart.
    /// </summary>
    public static bool TryGetLong(this IAppKeyValueStore self, string key, out long value)
    {
        string? valueStr = self[key];

        if (valueStr is null)
        {
            value = 0;
            return false;
        }

        return long.TryParse(valueStr, out value);
    }

    public static bool TryGetInt(this IAppKeyValueStore self, string key, out int value)
    {
        string? valueStr = self[key];

        if (valueStr is null)
        {
            value = 0;
            return false;
        }

        return int.TryParse(valueStr, out value);
    }

    public static bool TryGetDouble(this IAppKeyValueStore self, string key, out double value)
    {
        string? valueStr = self[key];

        if (valueStr is null)
        {
            value = 0;
            return false;
        }

        return double.TryParse(valueStr, out value);
    }

    public static bool TryGetGuid(this IAppKeyValueStore self, string key, out Guid value)
    {
        string? valueStr = self[key];

        if (valueStr is null)
        {
            value = Guid.Empty;
            return false;
        }

        return Guid.TryParse(valueStr, out value);
    }

    public static bool TryGetDateTime(this IAppKeyValueStore self, string key, out DateTime value)
    {
        string? valueStr = self[key];

        if (valueStr is null)
        {
            value = DateTime.MinValue;
            return false;
        }

        // RoundtripKind reads back the "o" text written by SetValue with its original Kind, e.g. a
        // Utc value stays Utc instead of being shifted to local time.
        return DateTime.TryParse(valueStr, null, DateTimeStyles.RoundtripKind, out value);
    }

    public static bool TryGetBoolean(this IAppKeyValueStore self, string key, out bool value)
    {
        string? valueStr = self[key];

        if (valueStr is null)
        {
            value = false;
            return false;
        }

        return bool.TryParse(valueStr, out value);
    }

    /// <summary>
    /// Returns null both when the key is absent and when the stored text is not an int, e.g. "2.5",
    /// or a number above int.MaxValue written through SetValue&lt;long&gt;.
    /// </summary>
    public static int? GetInt(this IAppKeyValueStore self, string key)
    {
        string? valueStr = self[key];

        if (valueStr is null)
        {
            return null;
        }

        if (int.TryParse(valueStr, out int value))
        {
            return value;
        }

        return null;
    }

    public static long? GetLong(this IAppKeyValueStore self, string key)
    {
        string? valueStr = self[key];

        if (valueStr is null)
        {
            return null;
        }

        if (long.TryParse(valueStr, out long value))
        {
            return value;
        }

        return null;
    }

    public static double? GetDouble(this IAppKeyValueStore self, string key)
    {
        string? valueStr = self[key];

        if (valueStr is null)
        {
            return null;
        }

        if (double.TryParse(valueStr, out double value))
        {
            return value;
        }

        return null;
    }

    public static Guid? GetGuid(this IAppKeyValueStore self, string key)
    {
        string? valueStr = self[key];

        if (valueStr is null)
        {
            return null;
        }

        if (Guid.TryParse(valueStr, out Guid value))
        {
            return value;
        }

        return null;
    }

    public static DateTime? GetDateTime(this IAppKeyValueStore self, string key)
    {
        string? valueStr = self[key];

        if (valueStr is null)
        {
            return null;
        }

        if (DateTime.TryParse(valueStr, null, DateTimeStyles.RoundtripKind, out DateTime value))
        {
            return value;
        }

        return null;
    }

    public static bool? GetBoolean(this IAppKeyValueStore self, string key)
    {
        string? valueStr = self[key];

        if (valueStr is null)
        {
            return null;
        }

        if (bool.TryParse(valueStr, out bool value))
        {
            return value;
        }

        return null;
    }

    /// <summary>
    /// self.GetInt(key) binds to the nullable overload, because C# prefers a candidate with no
    /// omitted optional parameters, so this does not recurse. A malformed stored value reads as the
    /// default.
    /// </summary>
    public static int GetInt(this IAppKeyValueStore self, string key, int @default = 0)
    {
        return self.GetInt(key) ?? @default;
    }

    public static double GetDouble(this IAppKeyValueStore self, string key, double @default = 0)
    {
        return self.GetDouble(key) ?? @default;
    }

    public static Guid GetGuid(this IAppKeyValueStore self, string key, Guid @default)
    {
        return self.GetGuid(key) ?? @default;
    }

    public static bool GetBoolean(this IAppKeyValueStore self, string key, bool @default = false)
    {
        return self.GetBoolean(key) ?? @default;
    }
}
