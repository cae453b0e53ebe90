/*
 * Scrolls this renderer's own material instance by copying a locator's local x and y position into
 * the _MainTex offset each frame. Nothing is written when the locator is unassigned.
 */
using UnityEngine;

public class SetTextureOffsetByLoc : MonoBehaviour
{
    [SerializeField]
    private Transform _loc;

    private Material _mainTexture;

    private bool _enable;


    private void Awake()
    {
        _mainTexture = GetComponent<Renderer>().material;
        _enable = _mainTexture != null && _loc != null;
    }

    private void Update()
    {
        if (!_enable)
        {
            return;
        }

        _mainTexture.SetTextureOffset("_MainTex", new Vector2(_loc.localPosition.x, _loc.localPosition.y));
    }
}
