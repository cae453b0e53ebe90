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

    /// <summary>
    /// The array seen as a list (IndexOf, Contains), without copying it.
    /// </summary>
    public static IList<T> AsIList<T>(this T[] array)
    {
        return array;
    }

    /// <summary>
    /// True for a vector too short to give a direction.
    /// </summary>
    public static bool IsZero(this Vector3 vector)
    {
        return vector.sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon;
    }

    /// <summary>
    /// The first component of type T on the parents of the component's object, going up; null
    /// when none has one.
    /// </summary>
    public static T FindFirstAncestorComponent<T>(this Component component) where T : Component
    {
        if (component == null)
        {
            return null;
        }
        for (Transform ancestor = component.transform.parent; ancestor != null; ancestor = ancestor.parent)
        {
            T found = ancestor.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
