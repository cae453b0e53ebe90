/*
 * Number keys 7 and 8 trigger the additive hit-reaction animation on this object's Animator,
 * hitting the body or the head; key 9 fires the dodgeB3 trigger.
 */
using UnityEngine;


public class AniTest_Additive_GetHit : MonoBehaviour
{
    Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            anim.SetTrigger(HashIDs.DoAdditiveAnim);
            anim.SetInteger(HashIDs.AdditiveGenericType, (int)MovesetAdditiveType.CommonHitReactionSet);
            // HurtOrgan is a float parameter, so the enum is cast to int and then widened to
            // float.
            anim.SetFloat(HashIDs.HurtOrgan, (int)HurtSource.Body);
        }

        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            anim.SetTrigger(HashIDs.DoAdditiveAnim);
            anim.SetInteger(HashIDs.AdditiveGenericType, (int)MovesetAdditiveType.CommonHitReactionSet);
            anim.SetFloat(HashIDs.HurtOrgan, (int)HurtSource.Head);
        }

        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            anim.SetTrigger("dodgeB3");
        }
    }
}
