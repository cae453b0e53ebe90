/*
 * A singleton MonoBehaviour that scrolls a speed-line overlay across one of three RawImage
 * children: horizontal, vertical, or fighter entry. ActivateEffect picks the image from the input
 * direction and a texture from the scared debuff or attack level, then hides scene objects.
 * ActiveFighterEntry picks the entry image and a texture from the district. DeactivateEffect hides
 * all three images and shows scene objects again. Awake must run before either activation, because
 * it calls Initial, which caches each RawImage. Update advances the UV rect only while
 * _playAnimLine is set and the frame has non-zero delta time.
 */
using UnityEngine;

public class AnimeLineEffect : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and returned by Get; if more than one instance wakes, the last one wins.
    /// </summary>
    private static AnimeLineEffect Instance;
    [SerializeField] private AnimeLineImage _horizontalImage;
    [SerializeField] private AnimeLineImage _verticalImage;

    /// <summary>
    /// The context menu items let each fighter-entry variant be triggered from the Inspector
    /// through the Debug_Test methods below.
    /// </summary>
    [SerializeField]
    [ContextMenuItem("Debug_TestCanalEntry", "Debug_TestCanalEntry")]
    [ContextMenuItem("Debug_TestRedLightEntry", "Debug_TestRedLightEntry")]
    [ContextMenuItem("Debug_TestMarloEntry", "Debug_TestMarloEntry")]
    private AnimeLineImage _fighterEntryImage;

    /// <summary>
    /// UV units added to the uvRect on each updated frame; the step is not multiplied by
    /// Time.deltaTime.
    /// </summary>
    [SerializeField] private float _uvSpeed;

    /// <summary>
    /// The image being scrolled. It is null until ActivateEffect or ActiveFighterEntry runs, and
    /// AnimeUpdate reads it only after one of them has set _playAnimLine.
    /// </summary>
    private AnimeLineImage _usingImage;
    private eInputDirection _direction;
    private bool _playAnimLine;

    // Use this for initialization
    private void Awake()
    {
        Instance = this;

        _playAnimLine = false;

        // Initial must run before any SetLv0, SetLv1 or SetScared call, since those write to the
        // RawImage cached here.
        _horizontalImage.Initial();
        _verticalImage.Initial();

        // The fighter entry image is optional. Awake and DeactivateEffect null-check it, but
        // ActiveFighterEntry does not.
        if (_fighterEntryImage != null)
        {
            _fighterEntryImage.Initial();
            _fighterEntryImage.gameObject.SetActive(false);
        }

        _horizontalImage.gameObject.SetActive(false);
        _verticalImage.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {

    }

    public void DeactivateEffect()
    {
        _playAnimLine = false;
        _horizontalImage.gameObject.SetActive(false);
        _verticalImage.gameObject.SetActive(false);

        if (_fighterEntryImage != null)
            _fighterEntryImage.gameObject.SetActive(false);

        // This pairs with HideSceneObject in ActivateEffect. It runs even when the effect came
        // from ActiveFighterEntry, which never hides scene objects.
        SceneObjectManager.Get().ShowSceneObject();
    }

    public void ActivateEffect(eInputDirection direction, int attackLevel = 0)
    {
        _direction = direction;
        // UP and DOWN use the vertical image; LEFT, RIGHT and any other value use the horizontal
        // one.
        _usingImage = (direction == eInputDirection.UP || direction == eInputDirection.DOWN) ? _verticalImage : _horizontalImage;

        // The scared debuff overrides attackLevel, and any level other than 1, such as 0 or 2,
        // gets the Lv0 texture.
        if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.SCARED))
            _usingImage.SetScared();
        else if (attackLevel == 1)
            _usingImage.SetLv1();
        else
            _usingImage.SetLv0();

        _usingImage.gameObject.SetActive(true);
        // This resets the material's texture offset, but scrolling moves uvRect. The uvRect
        // therefore keeps the position reached in any earlier run.
        _usingImage.Image.material.mainTextureOffset = Vector2.zero;

        _playAnimLine = true;

        SceneObjectManager.Get().HideSceneObject();
    }

    public void ActiveFighterEntry(eDistrict district)
    {
        // The entry effect always scrolls as RIGHT, so its uvRect.x decreases each frame.
        _direction = eInputDirection.RIGHT;
        _usingImage = _fighterEntryImage;

        // CANAL, RED_LIGHT and MARLO map to Lv0, Lv1 and Scared. Any other district leaves the
        // texture that was set last.
        switch (district)
        {
            case eDistrict.CANAL:
                _usingImage.SetLv0();
                break;

            case eDistrict.RED_LIGHT:
                _usingImage.SetLv1();
                break;

            case eDistrict.MARLO:
                _usingImage.SetScared();
                break;

            default:
                break;
        }

        _usingImage.gameObject.SetActive(true);
        _usingImage.Image.material.mainTextureOffset = Vector2.zero;

        _playAnimLine = true;
    }

    // Update is called once per frame
    private void Update()
    {
        if (_playAnimLine == false)
            return;

        // Time.deltaTime is 0 when Time.timeScale is 0, so the lines freeze while the game is
        // paused.
        if (Time.deltaTime == 0f)
            return;

        AnimeUpdate();
    }

    private void AnimeUpdate()
    {
        Rect uvRect = _usingImage.Image.uvRect;
        switch (_direction)
        {
            case eInputDirection.UP:
                uvRect.y -= _uvSpeed;
                // Wraps to the far edge instead of by remainder. With y = 0.05 and _uvSpeed = 0.1,
                // y becomes -0.05, which is ≤ 0, so it resets to 1.0.
                uvRect.y = (uvRect.y <= 0) ? 1.0f : uvRect.y;
                break;

            case eInputDirection.DOWN:
                uvRect.y += _uvSpeed;
                uvRect.y = (uvRect.y >= 1) ? 0.0f : uvRect.y;
                break;

            case eInputDirection.LEFT:
                // LEFT increases x and wraps to 0 at 1; RIGHT below decreases x and wraps to 1 at
                // 0.
                uvRect.x += _uvSpeed;
                uvRect.x = (uvRect.x >= 1) ? 0.0f : uvRect.x;
                break;

            case eInputDirection.RIGHT:
                uvRect.x -= _uvSpeed;
                uvRect.x = (uvRect.x <= 0) ? 1.0f : uvRect.x;
                break;

            default:
                break;
        }
        // Rect is a struct, so the edited copy has to be assigned back for the change to take
        // effect.
        _usingImage.Image.uvRect = uvRect;
    }

    private void Debug_TestCanalEntry()
    {
        ActiveFighterEntry(eDistrict.CANAL);
    }

    private void Debug_TestRedLightEntry()
    {
        ActiveFighterEntry(eDistrict.RED_LIGHT);
    }

    private void Debug_TestMarloEntry()
    {
        ActiveFighterEntry(eDistrict.MARLO);
    }

    /// <summary>
    /// Returns null until some AnimeLineEffect has run Awake.
    /// </summary>
    public static AnimeLineEffect Get()
    {
        return Instance;
    }
}
