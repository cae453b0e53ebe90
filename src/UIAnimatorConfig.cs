/*
 * Stores a UI animation target as a path relative to a parent GameObject, plus a cached resolved
 * object. GetTarget resolves the path lazily with Transform.Find and returns either the GameObject
 * or a component of the configured type. SetTarget works the other way, turning an object under
 * the parent into a slash-separated path and caching it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAnimatorConfig
{
    /// <summary>
    /// An empty string means the parent itself; null means there is no target.
    /// </summary>
    public string relativePath;
    private Type targetType;
    private UnityEngine.Object cachedTarget;

    public UIAnimatorConfig(Type targetType)
    {
        this.targetType = targetType;
    }

    public UnityEngine.Object GetTarget(GameObject parent)
    {
        // Resolves only when nothing is cached; a failed lookup leaves the cache null, so the next
        // call tries again.
        if (cachedTarget == null && relativePath != null)
        {
            Transform transform;
            if (relativePath == string.Empty)
            {
                transform = parent.transform;
            }
            else
            {
                transform = parent.transform.Find(relativePath);
            }
            if (transform != null)
            {
                if (targetType.Equals(typeof(GameObject)))
                {
                    cachedTarget = transform.gameObject;
                }
                else
                {
                    cachedTarget = transform.GetComponent(targetType);
                }
            }
        }
        return cachedTarget;
    }

    public void SetTarget(UnityEngine.Object value, GameObject parent)
    {
        GameObject targetGameObject = null;
        if (value != null)
        {
            if (value is GameObject)
            {
                targetGameObject = value as GameObject;
            }
            else if (value is Component)
            {
                targetGameObject = (value as Component).gameObject;
            }
        }
        if (targetGameObject != null && parent != null)
        {
            bool isUnderParent = false;
            List<string> names = new List<string>();
            // Walks up from the target to the parent, inserting each name at the front; for
            // parent/Panel/Button it collects Panel then Button, and the parent itself collects
            // none.
            for (var go = targetGameObject; go != null; go = go.transform.parent != null ? go.transform.parent.gameObject : null)
            {
                if (go == parent)
                {
                    isUnderParent = true;
                    break;
                }
                names.Insert(0, go.name);
            }
            // Targets outside the parent leave the previous path and cache unchanged.
            if (isUnderParent)
            {
                cachedTarget = value;
                relativePath = MuseExtensions.StringJoin(names, "/");
            }
        }
    }
}
