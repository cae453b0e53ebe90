/*
 * Arrow keys start one of four tweened attacks on the hand or leg transforms, and each press is
 * scored by how close it lands to the moment the previous attack was expected to end. Every attack
 * method sets lastTime to that moment, and AttackCalc compares it with Time.time on the next press
 * to grow the chain and perfect counts or reset them. A delayed coroutine plays the matching
 * particle system at the strike moment. With debug on, attacks only log and set lastTime, so
 * timing can be exercised without any animation.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class AttackTest : MonoBehaviour
{
    [SerializeField]
    bool debug;

    public float lightTime;
    public float heavyTime;
    public float chainThreshold;
    public float perfectThreshold;
    public Transform leftHand;
    public Transform leftHandAttack;
    public Transform leftHandOrigin;
    public Transform leftHandWindup;
    public Transform rightHand;
    public Transform rightHandAttack;
    public Transform rightHandOrigin;
    public Transform rightHandWindup;
    public Transform leftLeg;
    public Transform leftLegAttack;
    public Transform leftLegOrigin;
    public Transform leftLegWindup;
    public Transform rightLeg;
    public Transform rightLegAttack;
    public Transform rightLegOrigin;
    public Transform rightLegWindup;
    public ParticleSystem lightParticle;
    public ParticleSystem heavyParticle;

    private float singleLight;
    private float singleHeavy;
    private float lastTime;
    private int chain;
    private int perfect;

    private void Start()
    {
        HOTween.Init (true, true, true);
        singleLight = lightTime / 3;
        singleHeavy = heavyTime / 2;
    }

    private void Update()
    {
        // The else-if chain starts at most one attack per frame: left is light, down is heavy, up
        // is light windup and right is heavy windup.
        if (Input.GetKeyDown (KeyCode.LeftArrow))
            AttackCalc (true, false);
        else if (Input.GetKeyDown (KeyCode.DownArrow))
            AttackCalc (false, false);
        else if (Input.GetKeyDown (KeyCode.UpArrow))
            AttackCalc (true, true);
        else if(Input.GetKeyDown(KeyCode.RightArrow))
            AttackCalc (false, true);
    }

    private void AttackCalc(bool isLight, bool isWindup)
    {
        // Zero only holds before the first attack, because the reset branch below calls DoAttack,
        // which sets lastTime again straight away.
        if (lastTime == 0)
            DoAttack(isLight, isWindup);
        else if (Time.time <= lastTime + chainThreshold && Time.time >= lastTime - chainThreshold)
        {
            // This test sits inside the chain window, so a perfect hit is always also counted as a
            // chain.
            if (Time.time <= lastTime + perfectThreshold && Time.time >= lastTime - perfectThreshold)
            {
                perfect++;
                if(debug) Debug.Log("PEFFFECT! x" + perfect);
            }

            // DoAttack moves lastTime to the new attack's end, so the next press is judged against
            // this attack.
            DoAttack(isLight, isWindup);
            chain++;
            if(debug) Debug.Log("CHAIN! x" + chain);
        }
        else
        {
            // A press outside the window, whether too early or too late, clears both counters
            // before the attack still plays.
            if(debug) Debug.Log("BUTTON MASHER! " + Time.time);
            lastTime = 0;
            perfect = 0;
            chain = 0;
            DoAttack(isLight, isWindup);
        }
    }

    private void DoAttack(bool isLight, bool isWindup)
    {
        if (isLight)
        {
            if (isWindup) LightAttackWindup();
            else LightAttack();
        }
        else
        {
            if (isWindup) HeavyAttackWindup();
            else HeavyAttack();
        }
    }

    private void LightAttack()
    {
        if(debug) Debug.Log("light");
        singleLight = lightTime / 2;
        // Four tweens of singleLight each are staggered by singleLight, and lastTime marks the
        // start of the fourth. For example, lightTime 1 gives singleLight 0.5, so lastTime is now
        // + 1.5 while the right hand returns from 1.5 to 2.0.
        lastTime = Time.time + (singleLight * 3);
        if (!debug)
        {
            StartCoroutine(PlayParticle(singleLight * 3, lightParticle) );
            // All four tweens start in the same call; the final argument on the later ones delays
            // them so they play in sequence.
            HOTween.To(leftHand.transform, singleLight, "position", leftHandAttack.position);
            HOTween.To(leftHand.transform, singleLight, "position", leftHandOrigin.position, false, 0, singleLight);
            HOTween.To(rightHand.transform, singleLight, "position", rightHandAttack.position, false, 0, singleLight * 2);
            HOTween.To(rightHand.transform, singleLight, "position", rightHandOrigin.position, false, 0, singleLight * 3);
        }
    }

    private void HeavyAttack()
    {
        if(debug) Debug.Log("heavy");
        singleHeavy = heavyTime / 2;
        lastTime = Time.time + (singleHeavy * 3);
        if (!debug)
        {
            StartCoroutine(PlayParticle(singleHeavy * 3, heavyParticle));
            // This mirrors LightAttack, but it tweens leg rotations instead of hand positions.
            HOTween.To(leftLeg.transform, singleHeavy, "rotation", leftLegAttack.rotation);
            HOTween.To(leftLeg.transform, singleHeavy, "rotation", leftLegOrigin.rotation, false, 0, singleHeavy);
            HOTween.To(rightLeg.transform, singleHeavy, "rotation", rightLegAttack.rotation, false, 0, singleHeavy * 2);
            HOTween.To(rightLeg.transform, singleHeavy, "rotation", rightLegOrigin.rotation, false, 0, singleHeavy * 3);
        }
    }

    private void LightAttackWindup()
    {
        if(debug) Debug.Log("light windup");
        // The windup takes two thirds of lightTime and the strike the last third, so the strike
        // lands at lightTime, which is also lastTime. For example, lightTime 0.9 gives windup 0 to
        // 0.6, strike 0.6 to 0.9 and return 0.9 to 1.2.
        float in3 = lightTime * .6666667f;
        float backIn3 = lightTime * .33333334f;
        lastTime = Time.time + lightTime;
        if (!debug)
        {
            StartCoroutine(PlayParticle(lightTime, lightParticle));
            HOTween.To(leftHand.transform, in3, "position", leftHandWindup.position);
            HOTween.To(leftHand.transform, backIn3, "position", leftHandAttack.position, false, 0, in3);
            HOTween.To(leftHand.transform, backIn3, "position", leftHandOrigin.position, false, 0, lightTime);
        }
    }

    private void HeavyAttackWindup()
    {
        if(debug) Debug.Log("heavy windup");
        float in3 = heavyTime * .6666667f;
        float backIn3 = heavyTime * .33333334f;
        lastTime = Time.time + heavyTime;
        if (!debug)
        {
            StartCoroutine(PlayParticle(heavyTime, heavyParticle));
            HOTween.To(leftLeg.transform, in3, "rotation", leftLegWindup.rotation);
            HOTween.To(leftLeg.transform, backIn3, "rotation", leftLegAttack.rotation, false, 0, in3);
            HOTween.To(leftLeg.transform, backIn3, "rotation", leftLegOrigin.rotation, false, 0, heavyTime);
        }
    }

    /// <summary>
    /// Nothing stops a running coroutine, so each attack started during another one plays its own
    /// particle.
    /// </summary>
    private IEnumerator PlayParticle(float time, ParticleSystem p)
    {
        yield return new WaitForSeconds(time);
        p.Play ();
    }

    private void OnGUI()
    {
        GUILayout.Label ("Chain: x " + chain);
        GUILayout.Label ("Perfect: x " + perfect);
    }
}
