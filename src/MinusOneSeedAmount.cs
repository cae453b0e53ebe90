/*
 * Caches this GameObject's ParticleSystem once, from Awake or an earlier explicit Initial call,
 * with a flag so the lookup is not repeated.
 */
using UnityEngine;

public class MinusOneSeedAmount : MonoBehaviour {

    private ParticleSystem _particleSystem;

    private bool _initialed = false;

    void Awake()
    {
        Initial();
    }

    public void Initial()
    {
        if (_initialed)
            return;

        _particleSystem = GetComponent<ParticleSystem>();
        _initialed = true;
    }

    public void  OnParticleCollision(GameObject go)
    {
    }
}
