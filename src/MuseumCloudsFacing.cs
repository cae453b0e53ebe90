/*
 * Turns the object around its local Z axis toward the main camera, while keeping its starting X
 * and Y angles.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;


public class MuseumCloudsFacing : MonoBehaviour
{
    private Vector3 OriEulerAngles;
    void Start()
    {
        OriEulerAngles = transform.localRotation.eulerAngles;
    }
    void Update()
    {
        // Builds the rotation from the camera's world position, used as a direction, with world
        // forward as the up vector. The negated Z angle becomes the roll.
        var lookAt = Quaternion.LookRotation(Camera.main.gameObject.transform.position, Vector3.forward);
        Vector3 eulerLookAt = lookAt.eulerAngles;
        gameObject.transform.localRotation = Quaternion.Euler(new Vector3(OriEulerAngles.x,OriEulerAngles.y,eulerLookAt.z *-1 ));
    }
}
