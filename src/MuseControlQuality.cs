/*
 * Five quality levels ordered from Lowest (0) to Highest (4).
 */
using UnityEngine;

public enum MuseControlQuality {
    Lowest,
    Low,
    Medium,
    High,
    Highest
}
