using UnityEngine;

public class MyTouch : MonoBehaviour
{
    private GameObject pan;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// OnMouseUpAsButton fires only when press and release happen on this object's collider.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        Debug.Log("123");
    }
}
