/*
 * Holds an FMOD one-shot event name on an actor, written and recorded by the cutscene one-shot
 * event.
 */
using UnityEngine;

public class FMODStoryBoardOneShot : MonoBehaviour
{
    #region Private Variables

    [SerializeField] string _fmodOneShot;
    
    #endregion

    #region Public Properties

    public string FMODOneShot
    {
        get { return _fmodOneShot; }
        set { _fmodOneShot = value; }
    }
    
    #endregion

    private void Update()
    {
    }
}
