/*
 * Draws a Vectrosity spline through a set of 2D anchor points every frame, as a widget built on
 * BaseIAWidget. Initial creates the VectorLine with _seqments + 1 points and parents its rect
 * transform under this widget at the center. Update then calls DrawLine, which (while _clear is
 * true) resizes the line and refreshes the anchors through RebuildVector2Points before MakeSpline
 * and Draw. Subclasses can supply their own anchors by overriding RebuildVector2Points; the
 * default reads anchoredPosition from _curveRefPoints. OnDestroy empties the line's points and
 * draws once more before dropping the reference.
 */
using UnityEngine;
using Vectrosity;
using System.Linq;

public class BaseVectorLine : BaseIAWidget
{
    #region drawing settings
    [Tooltip("This is optional, can be null")]
    [SerializeField]
    protected Texture _customTexture = null;
    #endregion

    #region serialized
    [SerializeField]
    protected int _seqments = 50;
    [SerializeField]
    protected float _width = 5f;

    #endregion

    #region protected variables
    /// <summary>
    /// Anchor positions passed to MakeSpline; null until RebuildVector2Points has run once.
    /// </summary>
    protected Vector2[] _usedAnchorArray = null;
    protected VectorLine _line = null;
    protected bool _clear = true;
    #endregion

    #region private variables
    [SerializeField]
    private RectTransform[] _curveRefPoints;
    #endregion

    #region Unity Methods + ...
    public override void Initial()
    {
        base.Initial();
        // A spline of n segments needs n + 1 points, e.g. 50 segments give 51 points.
        var tempArray = new Vector2[_seqments + 1];
        _line = new VectorLine(base.name + "_line", tempArray.ToList(), _customTexture, _width, LineType.Continuous, Joins.Weld);

        // Min and max anchors both at the center, so zeroing localPosition below puts the line's
        // rect in the middle of this widget.
        _line.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        _line.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        // Parented before scale, rotation and position are reset, so those local values are
        // relative to this widget.
        _line.rectTransform.SetParent(base.transform);
        _line.rectTransform.localScale = Vector3.one;
        _line.rectTransform.localRotation = Quaternion.identity;
        _line.rectTransform.localPosition = Vector3.zero;

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ClearLine();
        _line = null;
    }
    public override void Update()
    {
        base.Update();
        DrawLine();
    }
    #endregion

    private void DrawLine()
    {
        // Before Initial or after OnDestroy there is no line, so nothing is drawn.
        if (_line == null) return;
        if (_clear)
        {
            // ClearLine empties the point list, so the line is resized back to _seqments + 1
            // points before the spline refills it.
            _line.Resize(_seqments + 1);
            RebuildVector2Points();
        }


        // MakeSpline fills the line's points with a curve through the anchors using _seqments
        // segments; it relies on _usedAnchorArray from a rebuild.
        _line.MakeSpline(_usedAnchorArray, _seqments);
        _line.Draw();
    }
    private void ClearLine()
    {
        _clear = true;
        if (_line != null)
        {
            // Emptying the points and drawing once erases what the line was showing.
            _line.points2.Clear();
            _line.Draw();
        }

    }
    protected virtual void RebuildVector2Points()
    {
        var result = new System.Collections.Generic.List<Vector2>();
        // The reference points come from the scene; subclasses with their own anchors override
        // this method.
        var count = _curveRefPoints.Length;
        for (int i = 0; i < count; i++)
        {
            result.Add(_curveRefPoints[i].anchoredPosition);
        }
        _usedAnchorArray = result.ToArray();
    }


}
