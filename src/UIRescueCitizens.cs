/*
 * Shows a citizen count in a main text and an outline text, with the last instance to run Awake
 * reachable through the static Get.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRescueCitizens : MonoBehaviour
{
    private static UIRescueCitizens Instance;
    [SerializeField]
    private Text _tfMain = null;
    [SerializeField]
    private Text _tfOutline = null;

    private void Awake()
    {
        Instance = this;
        // Turning off raycasts keeps the labels from blocking clicks on UI beneath them.
        _tfMain.raycastTarget = false;
        _tfOutline.raycastTarget = false;
    }
    public void UpdateText()
    {
        var _CountOfFoundSpaceman = 0;
        var contents = "CITIZEN: " + _CountOfFoundSpaceman;
        // The same string goes to both texts so the outline matches the main text.
        _tfMain.text = contents;
        _tfOutline.text = contents;
    }
    public static UIRescueCitizens Get()
    {
        return Instance;
    }
}
