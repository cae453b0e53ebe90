/*
 * Bomb-throw timing and pattern data, serialized for the Inspector.
 * SecondBossFightBombFlyingStructure holds two arrays of SecondBossFightBombFlyingData, an
 * animator speed and three delays. Each SecondBossFightBombFlyingData holds an array of
 * SecondMiniBossFightThrowingSetIndex values.
 */
using System;
using UnityEngine;

[Serializable]
public class SecondBossFightBombFlyingStructure
{
    [SerializeField]
    private SecondBossFightBombFlyingData[] _basicThrowing;
    
    [SerializeField]
    private SecondBossFightBombFlyingData[] _finalThrowing;
    
    [SerializeField]
    private float _commonAnimatorSpeed = 1.0f;
    
    [SerializeField]
    private float _delayFirstThrowing = 3.0f;
    
    [SerializeField]
    private float _delayBetweenEachBombThrowing = 1.5f ;
    
    [SerializeField]
    private float _delayAfterFinishThrowing = 1.5f ;

    public float CommonAnimatorSpeed => this._commonAnimatorSpeed;
    public float DelayFirstThrowing => this._delayFirstThrowing;
    public float DelayAfterFinishThrowing => this._delayAfterFinishThrowing;
    public float DelayBetweenEachBombThrowing => this._delayBetweenEachBombThrowing;

    /// <summary>
    /// The getters return the serialized arrays themselves, so if a caller writes to an element,
    /// the stored data changes.
    /// </summary>
    public SecondBossFightBombFlyingData[] BasicThrowing => this._basicThrowing;
    
    public SecondBossFightBombFlyingData[] FinalThrowing => this._finalThrowing;
}

[Serializable]
public class SecondBossFightBombFlyingData
{
    [SerializeField]
    private Ellerel.Parameter.CustomStructure.SecondMiniBossFightThrowingSetIndex[] _bombThrowingPatterns;

    public Ellerel.Parameter.CustomStructure.SecondMiniBossFightThrowingSetIndex[] BombThrowingPatterns => this._bombThrowingPatterns;
}
