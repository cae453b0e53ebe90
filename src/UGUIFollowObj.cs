/*
 * Keeps a screen-space UI element over a world object. SetFollowObj places it at once, and each
 * Update projects the target through Camera.main and then adds offset_X and offset_Y in local
 * space. Following stops by itself once the target is null.
 */
using UnityEngine;

public class UGUIFollowObj : MonoBehaviour
{
    public GameObject FollowObj;
    public float offset_X;
    public float offset_Y;

    public bool IsFollowing = false;

    void Start()
    {

    }

    public void SetFollowObj(GameObject _FollowObj)
    {
        this.FollowObj = _FollowObj;
        IsFollowing = true;
        // The first placement happens here rather than waiting for the next Update. The z is
        // zeroed so the UI sits on the canvas plane.
        Vector3 NewLocation = Camera.main.WorldToScreenPoint(FollowObj.transform.position);
        NewLocation.z = 0;
        transform.position = NewLocation;
    }

    // Update is called once per frame
    public void Update()
    {
        if (IsFollowing)
        {
            // A destroyed GameObject compares equal to null in Unity, so following ends when the
            // target is destroyed.
            if (FollowObj == null)
            {
                Debug.Log("FollowObj is null");
                IsFollowing = false;
                return;
            }

            Vector3 NewLocation = Camera.main.WorldToScreenPoint(FollowObj.transform.position);
            NewLocation.z = 0;
            transform.position = NewLocation;
            // The offset is added after the screen position is set, so it shifts the element
            // relative to the projected point.
            transform.localPosition += new Vector3(offset_X, offset_Y);
        }
    }
}
