using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// General helpers, callable as extension methods or as plain static calls.
/// </summary>
public static class MuseExtensions
{
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        if (source == null)
        {
            return;
        }
        foreach (T item in source)
        {
            action(item);
        }
    }

    /// <summary>
    /// Index of the first element equal to value, or -1.
    /// </summary>
    public static int IndexOf<T>(this T[] array, T value)
    {
        return Array.IndexOf(array, value);
    }

    public static string StringJoin(this IEnumerable<string> parts, string separator)
    {
        return string.Join(separator, parts);
    }

    /// <summary>
    /// The path of the transform from its scene root, e.g. "Root/Child/Leaf".
    /// </summary>
    public static string GetFullPath(this Transform transform)
    {
        if (transform == null)
        {
            return "";
        }
        StringBuilder path = new StringBuilder(transform.name);
        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
        {
            path.Insert(0, parent.name + "/");
        }
        return path.ToString();
    }
}
