using System;

/// <summary>
/// Marks the const int field as an animation layer, providing tags for grouping animations.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class AnimationLayerAttribute: Attribute
{
    /// <summary>
    /// Field-only usage; the editor display name falls back to the field name unless DisplayName is
    /// given.
    /// </summary>
    public AnimationLayerAttribute()
    {

    }

    /// <summary>
    /// If assigned, this string will be displayed instead of the const field name in the editor.
    /// </summary>
    /// <value>The display name.</value>
    public string DisplayName { get { return displayName; } set { displayName = value; } }
    private string displayName = string.Empty;
}
