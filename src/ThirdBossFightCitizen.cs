/*
 * Gives a third boss fight citizen a random animation variant by feeding a random blend value to
 * its animator.
 */
using UnityEngine;

public class ThirdBossFightCitizen : MonoBehaviour
{
    [SerializeField]
    Animator _animator;
    float _blendParameter;

    [SerializeField]
    int _rndBlendStartIndex = 1;
    [SerializeField]
    int _rndBlendEndIndex = 7;
    
	void Awake()
    {
        // The integer Random.Range excludes its maximum, hence the +1: the defaults give 1 to 7
        // inclusive.
        _blendParameter = UnityEngine.Random.Range(_rndBlendStartIndex, _rndBlendEndIndex + 1);
    }

    private void Start()
    {
        SetBlendTreeType();
    }
    private void SetBlendTreeType()
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        if (_animator.isInitialized)
        {
            _animator.SetFloat(HashIDs.GenericFloatType, _blendParameter); // This will affect blend tree parameter
        }
        else
        {
            // Retries through a 0.01 s delayed call until the animator is initialised; an inactive
            // object gives up instead.
            this.SetDelayCall(0.01f, () =>
            {
                SetBlendTreeType();
            });
        }
    }
}
