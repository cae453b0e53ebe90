/*
 * Draws a curved path between two UI points with a Vectrosity VectorLine. In Start, an unset
 * (zero) MiddlePoint defaults to the midpoint of the two endpoints. Start then centers the line in
 * this object's parent, behind its siblings, and builds the curve. The curve is cubic, with
 * MiddlePoint used as both control points. Update rebuilds and redraws the line only when
 * MiddlePoint changes, rereading the endpoint positions at that moment. GetAllPoints returns the
 * line's computed points.
 */
using UnityEngine;
using Vectrosity;
using System.Collections.Generic;

public class UIMapCurvePathCtrl : MonoBehaviour {

    public UnityEngine.Texture lineTexture;

    public GameObject anchorPoint; //Assign the anchor point prefab here.
    public GameObject controlPoint; //Assign the control point prefab here.

    VectorLine CurvePathLine; //The line showing the result of Quadratic Beziers
    VectorLine controlLine; //The line showing start and end of control lines

    public static Camera cam;

    public RectTransform StartPoint;
    public RectTransform EndPoint;

    /// <summary>
    /// Ten segments give eleven points, matching the list capacity passed to VectorLine.
    /// </summary>
    int segments = 10;   // The number of segments the Quadratic Beziers line will be drawn with

    int pointIndex; //makesPoint move over time
    GameObject anchorObject;    //reference to the anchor object for instantiating control objects

    public Vector2 MiddlePoint = new Vector2();
    Vector2 CurrentMiddlePoint = new Vector2();

    public Color lineColor = Color.white;

    void Start()
    {
        // Uses the 13th character of this GameObject's name, so names shorter than 13 characters
        // throw an IndexOutOfRangeException.
        string lineName = "Path_" + this.gameObject.name[12];
        CurvePathLine = new VectorLine(lineName, new List<Vector2>(segments + 1), lineTexture, 15.0f, LineType.Continuous, Joins.Weld);
        if (MiddlePoint == Vector2.zero)
        {
            // Start (0, 0) and End (200, 100) give a middle point of (100, 50).
            MiddlePoint = ((StartPoint.anchoredPosition) + (EndPoint.anchoredPosition)) / 2;   
        }
        CurrentMiddlePoint = MiddlePoint;

        // Curve points are anchored positions, so the line's own rect is centered in the shared
        // parent to use the same coordinate origin.
        CurvePathLine.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        CurvePathLine.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        CurvePathLine.rectTransform.pivot = new Vector2(0.5f, 0.5f);
        CurvePathLine.rectTransform.SetParent(this.transform.parent);
        CurvePathLine.rectTransform.localScale = Vector3.one;
        CurvePathLine.rectTransform.localRotation = Quaternion.identity;
        CurvePathLine.rectTransform.localPosition = Vector3.zero;
        CurvePathLine.rectTransform.SetAsFirstSibling();

        // Passing the middle point as both control handles bends the curve toward it between the
        // two endpoints.
        CurvePathLine.MakeCurve((Vector3)StartPoint.anchoredPosition, (Vector3)CurrentMiddlePoint, (Vector3)EndPoint.anchoredPosition, (Vector3)CurrentMiddlePoint, segments);
        CurvePathLine.Draw();
        
    }

    public List<Vector2> GetAllPoints()
    {
        return CurvePathLine.points2;
    }

    void AddControlObjects()
    {
        anchorObject = (GameObject)Instantiate(anchorPoint, cam.ScreenToViewportPoint(controlLine.points2[pointIndex]), Quaternion.identity);
        anchorObject.GetComponent<CurvePointControl>().objectNumber = pointIndex++;
        GameObject controlObject = (GameObject)Instantiate(controlPoint, cam.ScreenToViewportPoint(controlLine.points2[pointIndex]), Quaternion.identity);
        controlObject.GetComponent<CurvePointControl>().objectNumber = pointIndex++;
        anchorObject.GetComponent<CurvePointControl>().controlObject = controlObject;
    }

    void Update()
    {
        // Rebuilds only on a change, so editing MiddlePoint at runtime reshapes the curve. Moving
        // only the endpoints does not trigger a redraw.
        if(CurrentMiddlePoint != MiddlePoint)
        {
            CurrentMiddlePoint = MiddlePoint;
            CurvePathLine.MakeCurve((Vector3)StartPoint.anchoredPosition, (Vector3)CurrentMiddlePoint, (Vector3)EndPoint.anchoredPosition, 
                (Vector3)CurrentMiddlePoint, segments);
            CurvePathLine.Draw();
        }
    }
}
