using System;
using System.Collections.Generic;
using System.Globalization;
using CalviNor;
using UnityEngine;

public static class SystemExtensions
{
    /// <summary>
    /// Unit of each power of 1000: K, M, B, T, then aa, ab ... az, ba ...
    /// </summary>
    private static readonly string[] units = { "", "K", "M", "B", "T" };

    public static Dictionary<int, T> ConvertKey<T>(this Dictionary<string, T> dictionary)
    {
        var converted = new Dictionary<int, T>();
        foreach (var pair in dictionary)
        {
            converted[int.Parse(pair.Key, CultureInfo.InvariantCulture)] = pair.Value;
        }
        return converted;
    }

    /// <summary>
    /// True when the birthday is at least age years ago, so the player is old enough.
    /// </summary>
    public static bool ValidateDateByStandardCOPPA(this DateTime birthday, int age)
    {
        return birthday.Date.AddYears(age) <= DateTime.Today;
    }

    /// <summary>
    /// Big numbers in thousands steps with a unit, at most the given decimals: 1234567 gives 1.23M.
    /// </summary>
    public static string ToDecimalDisplay(this double value, int decimals = 2)
    {
        int unit = 0;
        while (!double.IsInfinity(value) && Math.Abs(Math.Round(value, decimals, MidpointRounding.AwayFromZero)) >= 1000)
        {
            value /= 1000;
            unit++;
        }
        string format = decimals > 0 ? "0." + new string('#', decimals) : "0";
        return Math.Round(value, decimals, MidpointRounding.AwayFromZero).ToString(format, CultureInfo.InvariantCulture) + GetUnit(unit);
    }

    public static string ToDecimalDisplay(this long value)
    {
        return ((double)value).ToDecimalDisplay();
    }

    public static string ToDecimalDisplay(this int value)
    {
        return ((double)value).ToDecimalDisplay();
    }

    private static string GetUnit(int unit)
    {
        if (unit < units.Length)
        {
            return units[unit];
        }
        int index = unit - units.Length;
        return new string(new[] { (char)('a' + index / 26), (char)('a' + index % 26) });
    }

    public static float Round(this float value, int decimals)
    {
        return (float)Math.Round(value, decimals);
    }

    /// <summary>
    /// A ratio as a percentage: 0.1234 gives 12.34%.
    /// </summary>
    public static string ToPercentage(this float value)
    {
        return Math.Round(value * 100d, 2).ToString("0.##", CultureInfo.InvariantCulture) + "%";
    }

    /// <summary>
    /// A countdown: mm:ss, or hh:mm:ss from one hour on.
    /// </summary>
    public static string ToTimeFormat(this int seconds)
    {
        seconds = Math.Max(0, seconds);
        int hours = seconds / 3600;
        if (hours > 0)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", hours, seconds % 3600 / 60, seconds % 60);
        }
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    public static string ToTimeFormat(this float seconds)
    {
        return Mathf.RoundToInt(seconds).ToTimeFormat();
    }

    /// <summary>
    /// A played time as hh:mm:ss, the hours counting on past a day.
    /// </summary>
    public static string ToPlayTimeFormat(this int seconds)
    {
        seconds = Math.Max(0, seconds);
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }

    /// <summary>
    /// The first descendant of parent, active or not, with that name; null when there is none.
    /// </summary>
    public static Transform FindRecursively(Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindRecursively(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static void SetActive(GameObject[] objects, bool value)
    {
        foreach (GameObject obj in objects)
        {
            obj.SetActive(value);
        }
    }

    public static void SafeInvoke(MethodVoid method)
    {
        if (method != null) method();
    }

    public static void SafeInvoke(MethodInt method, int value)
    {
        if (method != null) method(value);
    }

    public static void SafeInvoke(MethodIntInt method, int value1, int value2)
    {
        if (method != null) method(value1, value2);
    }

    public static void SafeInvoke(MethodLong method, long value)
    {
        if (method != null) method(value);
    }

    public static void SafeInvoke(MethodDouble method, double value)
    {
        if (method != null) method(value);
    }

    public static void SafeInvoke(MethodAttackType method, AttackType type)
    {
        if (method != null) method(type);
    }

    public static void SafeInvoke(MethodType method, EnemyType type)
    {
        if (method != null) method(type);
    }

    public static void SafeInvoke(MethodEnemy method, Enemy enemy)
    {
        if (method != null) method(enemy);
    }

    public static void SafeInvoke(MethodUnlockCustomization method, CustomizationContentData data)
    {
        if (method != null) method(data);
    }
}
