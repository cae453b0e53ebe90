/*
 * Assigns the main camera as the canvas's world camera on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasAutoSetMainCamera : MonoBehaviour {
    [SerializeField]
    private Canvas _canvas;


    private void Awake() {
        _canvas.worldCamera = Camera.main;
    }
}
