/*
 * Callback type that takes a Unity object and the name of one of its properties.
 */
using UnityEngine;

public delegate void InstancePropertyDelegate(UnityEngine.Object subject, string propertyName);
