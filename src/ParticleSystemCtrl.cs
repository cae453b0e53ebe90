/*
 * Controls the ParticleSystem on the same GameObject. Emit fires one-off bursts, and Update
 * destroys the GameObject once no particles remain alive, if _autoDestory is set.
 */
using UnityEngine;

public class ParticleSystemCtrl : MonoBehaviour {

    private ParticleSystem _particleSystem;

    [SerializeField]
    private bool _autoDestory = true;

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

    public void Emit(int count)
    {
        // Zeroing the rate stops continuous emission, so only the requested burst appears.
        _particleSystem.emissionRate = 0;
        _particleSystem.Emit(count);
    }

    void Update()
    {
        if (_particleSystem.IsAlive())
            return;

        if (_autoDestory)
            Destroy(gameObject);
    }
}
