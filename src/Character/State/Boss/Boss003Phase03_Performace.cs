/*
 * A phase-three boss state with no behaviour of its own: entry and exit simply pass through to
 * BaseStateOfBoss003.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Ellerel.CustomCamera;
using Ellerel.Parameter.CustomStructure;

namespace Character.State.Boss
{
    public class Boss003Phase03_Performace : BaseStateOfBoss003
    {

        internal override void OnEnter(BaseStateMachine sm)
        {
            base.OnEnter(sm);
        }

        internal override void OnExit()
        {
            base.OnExit();
        }







    }
}
