/*
 * Character controller that adds nothing to its base class; Initial is empty.
 */
using UnityEngine;

public class CageCtrl : BaseCharacterCtrl 
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy() { base.OnDestroy(); }

    public void Initial() {
        
    }
}
