/*
 * Each frame turns this object's forward axis toward the main camera's position.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    void Update()
    {
        transform.LookAt( Camera.main.transform );
    }
}
