/*
 * Number keys 7, 8 and 9 fire the dodgeB1, dodgeB2 and dodgeB3 Animator triggers.
 */
using UnityEngine;

public class AniTest_PIM_PoisonedState : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances share one Animator: whichever Start ran last.
    /// </summary>
    static Animator anim;
    void Start()
    {
        anim = GetComponent<Animator>();
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            anim.SetTrigger("dodgeB1");
        }

        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            anim.SetTrigger("dodgeB2");
        }


        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            anim.SetTrigger("dodgeB3");
        }
    }
}
