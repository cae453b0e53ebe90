/*
 * Holds a static DummyCtrl Instance that is created with new when the class loads.
 */
using DG.Tweening;
using UnityEngine;

public class DummyCtrl : MonoBehaviour
{
    public static DummyCtrl Instance = new DummyCtrl();
}
