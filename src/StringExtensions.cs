/*
 * Turns attribute strings back into values. Enums go through Enum.Parse. Vectors are parsed by
 * stripping the outer parentheses, splitting on commas and reading each piece with the invariant
 * culture.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Parses the attribute texts written by LevelToXML: enum names and vectors as
/// Vector3/Vector4.ToString() writes them, e.g. "(1.00, -2.50, 0.00)".
/// </summary>
public static class StringExtensions
{
    public static T AttributeTextToEnum<T>(string text)
    {
        return (T)Enum.Parse(typeof(T), text);
    }

    public static Vector3 AttributeTextToVec3(string text)
    {
        float[] values = ParseFloats(text, 3);
        return new Vector3(values[0], values[1], values[2]);
    }

    public static Vector4 AttributeTextToVec4(string text)
    {
        float[] values = ParseFloats(text, 4);
        return new Vector4(values[0], values[1], values[2], values[3]);
    }

    private static float[] ParseFloats(string text, int count)
    {
        // Only the first count pieces are read, so "(1, 2, 3, 4)" gives a Vector3 of 1, 2, 3.
        // Fewer pieces than count throw IndexOutOfRangeException.
        string[] parts = text.Trim().TrimStart('(').TrimEnd(')').Split(',');

        float[] values = new float[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = float.Parse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        return values;
    }
}
