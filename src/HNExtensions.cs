using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Shared helpers: the compounding formulas behind every cost and damage curve, number display,
/// version comparison and a few small extensions.
/// </summary>
public static class HNExtensions
{
    private static readonly string[] suffixes = { "", "K", "M", "B", "T" };

    /// <summary>
    /// baseValue * coefficient^level, e.g. 10 at 1.5 for level 2 gives 22.5.
    /// </summary>
    public static double GetCompoundedValue(double baseValue, double coefficient, int level)
    {
        return baseValue * Math.Pow(coefficient, level);
    }

    /// <summary>
    /// Sum of GetCompoundedValue over levels 0 to level: baseValue * (c^(level+1) - 1) / (c - 1).
    /// Level 0 gives baseValue, a negative level gives 0. Coefficients come from float data (1.2
    /// arrives as 1.2000000476837158), so a sum within float precision of a whole number is that
    /// number: 5 + 6 gives 11, not 11.0000002.
    /// </summary>
    public static double GetCompoundedValueSummated(double baseValue, double coefficient, int level)
    {
        if (level < 0) return 0;
        if (coefficient == 1) return baseValue * (level + 1);
        double sum = baseValue * (Math.Pow(coefficient, level + 1) - 1) / (coefficient - 1);
        return Math.Abs(sum - Math.Round(sum)) <= Math.Abs(sum) * 1e-6 ? Math.Round(sum) : sum;
    }

    /// <summary>
    /// Whole numbers below 1000; above, up to two decimals and a K/M/B/T suffix (1234 gives
    /// "1.23K"); past trillions, scientific notation.
    /// </summary>
    public static string DoubleToFormattedString(this double value)
    {
        if (Math.Abs(value) < 1000)
            return value.ToString("0", CultureInfo.InvariantCulture);

        int tier = (int)(Math.Log10(Math.Abs(value)) / 3);
        if (tier >= suffixes.Length)
            return value.ToString("0.##e0", CultureInfo.InvariantCulture);

        return (value / Math.Pow(1000, tier)).ToString("0.##", CultureInfo.InvariantCulture) + suffixes[tier];
    }

    public static string DoubleToFormattedString(this int value)
    {
        return DoubleToFormattedString((double)value);
    }

    public static string DoubleToFormattedString(this ObscuredDouble value)
    {
        return DoubleToFormattedString((double)value);
    }

    /// <summary>
    /// Unparsable text gives 0.
    /// </summary>
    public static double StringToDouble(string text)
    {
        double value;
        double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    /// <summary>
    /// Positive when the second version is newer, negative when the first is, 0 when equal,
    /// comparing dot-separated numbers ("1.10" is newer than "1.9"). Missing parts count as 0.
    /// </summary>
    public static int CompareVersion(string first, string second)
    {
        string[] a = (first ?? string.Empty).Split('.');
        string[] b = (second ?? string.Empty).Split('.');
        for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
        {
            int x, y;
            int.TryParse(i < a.Length ? a[i] : "0", out x);
            int.TryParse(i < b.Length ? b[i] : "0", out y);
            if (x != y) return y > x ? 1 : -1;
        }
        return 0;
    }

    /// <summary>
    /// 16 random letters and digits.
    /// </summary>
    public static string GenerateRandomPassword()
    {
        const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        char[] password = new char[16];
        for (int i = 0; i < password.Length; i++)
        {
            password[i] = chars[UnityEngine.Random.Range(0, chars.Length)];
        }
        return new string(password);
    }

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates) and returns it.
    /// </summary>
    public static List<T> Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
        return list;
    }

    /// <summary>
    /// "#RRGGBB", for rich-text color tags.
    /// </summary>
    public static string ToRGBHex(this Color color)
    {
        return "#" + ToHexByte(color.r) + ToHexByte(color.g) + ToHexByte(color.b);
    }

    private static string ToHexByte(float channel)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255).ToString("X2");
    }

    /// <summary>
    /// Text as it is; the descriptions already carry their rich-text colours.
    /// </summary>
    public static string ToNewColoredString(this string text)
    {
        return text;
    }

    /// <summary>
    /// Bottom-left corner of the camera's view in world space.
    /// </summary>
    public static Vector3 BoundsMin(this Camera camera)
    {
        return camera.ViewportToWorldPoint(Vector3.zero);
    }

    /// <summary>
    /// Top-right corner of the camera's view in world space.
    /// </summary>
    public static Vector3 BoundsMax(this Camera camera)
    {
        return camera.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
    }
}
