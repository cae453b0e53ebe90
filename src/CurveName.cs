/*
 * Names easing curves: Step and Linear, then In, Out and InOut variants for the sine, quadratic,
 * cubic, Quatric, quintic, bounce and elastic families.
 */
using UnityEngine;

public enum CurveName
{
    Step,
    Linear,
    SineEaseIn,
    SineEaseOut,
    SineEaseInOut,
    QuadraticEaseIn,
    QuadraticEaseOut,
    QuadraticEaseInOut,
    CubicEaseIn,
    CubicEaseOut,
    CubicEaseInOut,
    QuatricEaseIn,
    QuatricEaseOut,
    QuatricEaseInOut,
    QuinticEaseIn,
    QuinticEaseOut,
    QuinticEaseInOut,
    BounceEaseIn,
    BounceEaseOut,
    BounceEaseInOut,
    ElasticEaseIn,
    ElasticEaseOut,
    ElasticEaseInOut
}
