// The fighter result screen as a fight scene holds it: its buttons carry their Button, its star, key, check and label
// slots are filled (the stars and marks hidden), its tips are the shipped Descriptions/GameTipsDescription. The fight
// scenes' builders call it.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static UIFighterResult ResultScreen()
    {
        var go = new GameObject("UIFighterResult");
        go.SetActive(false);
        go.AddComponent<RectTransform>();
        var result = Add<UIFighterResult>(go);
        foreach (var f in typeof(UIFighterResult).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        {
            var value = f.GetValue(result);
            if (f.FieldType == typeof(GameObject) && f.Name.StartsWith("btn_"))
                ((GameObject)value).AddComponent<Button>();
            else if (value is GameObject[] objects)
                for (int i = 0; i < objects.Length; i++)
                {
                    // The stars, keys, marks and check marks are hidden until the screen shows them.
                    objects[i] = ResultSlot(go, f.Name + i, null).gameObject;
                    objects[i].SetActive(false);
                }
            else if (value is Component[] slots)
                for (int i = 0; i < slots.Length; i++) slots[i] = ResultSlot(go, f.Name + i, f.FieldType.GetElementType());
        }
        // Each button and page belongs to its group of the result window, so it can't be clicked while hidden.
        foreach (var f in typeof(UIFighterResult).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (f.FieldType != typeof(GameObject) || !(f.Name.StartsWith("btn_") || f.Name.StartsWith("grp_"))) continue;
            string group = f.Name == "grp_Success" || f.Name == "grp_Failure" || f.Name == "grp_DemoEnd" ? "win_Result"
                : System.Array.IndexOf(ResultFailureParts, f.Name) >= 0 ? "grp_Failure"
                : System.Array.IndexOf(ResultDemoEndParts, f.Name) >= 0 ? "grp_DemoEnd" : "grp_Success";
            ((GameObject)f.GetValue(result)).transform.SetParent(((GameObject)ResultField(group).GetValue(result)).transform, false);
        }
        // The challenge and new-item pages are hidden until the screen turns to them.
        foreach (var page in new[] { "grp_challengePage", "grp_NewItemPage" }) ((GameObject)ResultField(page).GetValue(result)).SetActive(false);
        ResultTipsField.SetValue(result, Resources.Load<GameTipsDescription>("Descriptions/GameTipsDescription"));
        result.win_ResultUIObj.SetActive(false);   // the window shows when a stage ends
        go.SetActive(true);
        return result;
    }

    static readonly string[] ResultFailureParts = { "btn_PreTip", "btn_NextTip", "btn_FailBackToMap", "btn_Retry" };
    static readonly string[] ResultDemoEndParts = { "btn_LetsKick", "btn_Twitter", "btn_FB", "btn_IG", "btn_WEB" };

    static FieldInfo ResultField(string name) { return typeof(UIFighterResult).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic); }

    static readonly FieldInfo ResultTipsField = typeof(UIFighterResult).GetField("_tipsData", BindingFlags.Instance | BindingFlags.NonPublic);

    static Component ResultSlot(GameObject screen, string name, System.Type component)
    {
        var slot = new GameObject(name);
        slot.transform.SetParent(screen.transform, false);
        return component == null ? slot.transform : slot.AddComponent(component);
    }
}
