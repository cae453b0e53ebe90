/*
 * Each frame, while curved-world bending is available, places this object at its parent's position
 * mapped through the shared controller's runner bend.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class CurvedTransformPosition : MonoBehaviour
{
    void Awake()
    {

    }

    void Update()
    {
        if (!CurvedWorld_Assistant.IsCurvedWorldEnabled())
            return;

        var position = CurvedWorld_Controller.get.TransformPoint(transform.parent.position, BEND_TYPE.ClassicRunner_X_Positive);
        transform.position = position;
    }
}
