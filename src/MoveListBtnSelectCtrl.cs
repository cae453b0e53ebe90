/*
 * When a move-list button is selected while an Xbox controller is connected, the parent content
 * panel is scrolled to that button's preset Y value.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveListBtnSelectCtrl : MonoBehaviour, ISelectHandler
{
    public float CheckScrollY;
    private RectTransform rt_Content;
    // Start is called before the first frame update
    void Start()
    {
        rt_Content = transform.parent.gameObject.GetComponent<RectTransform>();
    }
    
    public void OnSelect(BaseEventData eventData)
    {
        if (rt_Content == null)
        {
            // Reads the parent again if OnSelect runs before Start has cached it.
            rt_Content = transform.parent.gameObject.GetComponent<RectTransform>();
        }
        if (GlobalManager.Instance.IsConnectXBoxController())
        {
            rt_Content.anchoredPosition = new Vector2(rt_Content.anchoredPosition.x, CheckScrollY);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
