// Stand-in for Vectrosity's curve-editing example script: a point of a curve, with its index and its control object.
using UnityEngine;

public class CurvePointControl : MonoBehaviour
{
    public int objectNumber;
    public GameObject controlObject;
}
