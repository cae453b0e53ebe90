/*
 * Adds nothing to BaseAnimationEventHandler; all behaviour is inherited.
 */
using UnityEngine;

public class PimRunnerAniExtEventRecevier : BaseAnimationEventHandler
{

}
