/*
 * Creates brick objects from a serialized prefab and parents each new instance under this
 * component's transform, while Awake publishes the component through the static Instance.
 */
using UnityEngine;

public class ObjPoolPhase4 : MonoBehaviour
{
    public static ObjPoolPhase4 Instance;
    
    [SerializeField] 
    private GameObject _simpleBrick;

    private void Awake()
    {
        // If several of these components wake, the last one to run Awake is the one Instance
        // keeps.
        Instance = this;
    }

    GameObject CreateGo(GameObject prefab)
    {
        var go = Instantiate(prefab);
        go.transform.parent = transform;
        return go;
    }


    public GameObject CreateSimpleBrick()
    {
        return CreateGo(_simpleBrick);
    }
}
