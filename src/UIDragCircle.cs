using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Counts full circles dragged around the screen centre. Only angle decreases, which is clockwise
/// motion, rotate the image or count.
/// </summary>
public class UIDragCircle : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IEventSystemHandler
{
    private void Start()
    {
    }

    public void Init()
    {
        this.StartAngle = 0f;
        this.CanCount = false;
        this.LastAngle = 0f;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The centre is taken again on every drag start, so a change of screen size takes effect
        // on the next drag.
        this.CirclePoint = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector3 mousePosition = Input.mousePosition;
        Vector2 from = new Vector2(mousePosition.x - this.CirclePoint.x, mousePosition.y - this.CirclePoint.y);
        // The angle is measured from +x and mapped to 0-360 counterclockwise using the sign of the
        // cross product.
        this.StartAngle = Vector2.Angle(new Vector2(1f, 0f), from);
        if (Vector3.Cross(new Vector2(1f, 0f), from).z < 0f)
        {
            this.StartAngle = 360f - this.StartAngle;
        }
        this.LastAngle = this.StartAngle;
        this.CanCount = false;
        // The threshold is clamped to at least 45°. A lap counts after wrapping past 0° and
        // then dropping below the threshold, so starting near 0° cannot count at once.
        this.StartAngle = ((this.StartAngle >= 45f) ? this.StartAngle : 45f);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 mousePosition = Input.mousePosition;
        Vector2 from = new Vector2(mousePosition.x - this.CirclePoint.x, mousePosition.y - this.CirclePoint.y);
        float angle = Vector2.Angle(new Vector2(1f, 0f), from);
        if (Vector3.Cross(new Vector2(1f, 0f), from).z < 0f)
        {
            angle = 360f - angle;
        }
        // A jump from near 0° to near 360° (a clockwise pass over 0°) arms the count without
        // rotating; a jump from near 360° to near 0° disarms it. Other increases change nothing.
        if (angle < this.LastAngle && this.LastAngle - angle < 180f)
        {
            this.pic_Circle.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
            if (angle < this.StartAngle)
            {
                if (this.CanCount)
                {
                    UIRhythmWhirl.Instance.UpdateCircleCount();
                    this.CanCount = false;
                }
            }
        }
        else if (Mathf.Abs(angle - this.LastAngle) > 180f)
        {
            this.CanCount = angle > this.LastAngle;
        }
        this.LastAngle = angle;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    private void Update()
    {
    }

    public RectTransform pic_Circle;

    private Vector2 CirclePoint;

    private float StartAngle;

    private bool CanCount;

    private float LastAngle;
}
