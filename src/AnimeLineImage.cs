/*
 * Holds three textures for one speed-line RawImage and switches which one it shows. Initial must
 * be called first; it caches the RawImage from the same GameObject, which the setters and Image
 * then use.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimeLineImage : MonoBehaviour
{
    [SerializeField] private Texture _textureLv0;
    [SerializeField] private Texture _textureLv1;
    [SerializeField] private Texture _textureScaredStatus;

    private RawImage _image;

    public void Initial()
    {
        // If the GameObject has no RawImage, this leaves _image null and every setter will throw.
        _image = GetComponent<RawImage>();
    }

    public void SetLv0()
    {
        _image.texture = _textureLv0;
    }

    public void SetLv1()
    {
        _image.texture = _textureLv1;
    }

    public void SetScared()
    {
        _image.texture = _textureScaredStatus;
    }

    public RawImage Image
    {
        get { return _image; }
    }
}
