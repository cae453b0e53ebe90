// The animation test scene (CoreMechanicPhase4_testAnimation): the fight scene's roots with the test-animation strategy
// (keys drive Pimm's and the enemies' animations), and the debug panel: the button that shows and hides the debug
// widgets, and each widget (toggles, sliders, buttons) with its controls as the panel's prefab holds them.
using UnityEngine;

public static partial class Scenes
{
    [Scene("CoreMechanicPhase4_testAnimation")]
    static void TestAnimation()
    {
        Fighter();
        FighterSet(Object.FindObjectOfType<GameplayStrategy>(), "_currentStrategyId", eStrategy.TEST_ANIMATION);
        // The enemy set the strategy creates: one enemy of each size at the stage's B places.
        var set = new EnemySet { enemiesLoc = new EnemyLoc[3] };
        var sizes = new[] { "Sml", "Med", "Lrg" };
        var types = new[] { eEnemyType.SMALL, eEnemyType.MEDIUM, eEnemyType.LARGE };
        for (int i = 0; i < sizes.Length; i++)
        {
            var name = "Enemy" + sizes[i] + "_ph4";   // the prefab names the test strategy finds
            var type = types[i];
            var path = "Fighter/" + name;
            Resources.RegisterPrefab(path, () => FighterEnemy(name, type));
            set.enemiesLoc[i] = new EnemyLoc
            {
                EnemyPrefab = Resources.Load<GameObject>(path),
                location = new GameObject("E_PostionB" + (i + 1)).transform,
            };
        }
        UnityEngine.Object.FindObjectOfType<PrototypePhase4Manager>().EnemyGroup = new[] { set };
        DebugPanel();
        // The audio test panel: plays the enemies' and Pimm's actions and animations from its buttons.
        var audioTest = Root<UIAudioTestManager>();
        audioTest.gameObject.AddComponent<RectTransform>();
        Add<UIAudioTestEnemyActions>(audioTest.gameObject);
        foreach (var f in typeof(UIAudioTestManager).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
            if (f.FieldType.Namespace == "Ellerel.UI.CustomStructure" && f.GetValue(audioTest) != null)
                DebugAudioTestControls(f.GetValue(audioTest), audioTest.transform);
        foreach (var button in audioTest.GetComponentsInChildren<UnityEngine.UI.Button>(true))
            if (button.image == null) button.targetGraphic = button.gameObject.AddComponent<UnityEngine.UI.Image>();
    }

    // The debug panel: its root, the show/hide button and the widgets (hidden until the button is pressed).
    static void DebugPanel()
    {
        Root<DebugActiveDebugPanel>();
        FighterRoot<ToggleDebugPanelButton>(b => FighterSet(b, "_button", b.gameObject.AddComponent<UnityEngine.UI.Button>()));
        Root<DebugInfiniteHPToggle>();
        Root<DebugWeakEnemyToggle>();
        Root<DebugMinimizeCostOfKOToggle>();
        Root<DebugShowFPSToggle>();
        Root<DebugFPSInfo>();
        Root<DebugTimeScaleSlider>();
        Root<DebugMusicVolumeSlider>();
        Root<DebugSFXVolumeSlider>();
        Root<DebugSceneObjectsToggle>();
        Root<DebugImageEffectsToggle>();
        Root<DebugMaterialEffectsToggle>();
        Root<DebugPlayingTime>();
        var reload = Root<DebugReloadCurrentScene>();
        ((UnityEngine.UI.Button)WidgetGet(reload, "_button")).onClick.AddPersistentListener((UnityEngine.Events.UnityAction)reload.ClickHandler);
        Root<DebugMemoryInfoPanel>();
        // The detailed-control pop-up: its button (with its image, dimmed while open) opens and closes the detailed
        // control panel's root.
        var detailed = Root<DebugDetailedControllPanel>();
        FighterRoot<DebugDetailedControllPopUIToggle>(popUp =>
        {
            var button = (UnityEngine.UI.Button)WidgetGet(popUp, "_button");
            button.targetGraphic = button.gameObject.AddComponent<UnityEngine.UI.Image>();
            button.onClick.AddPersistentListener((UnityEngine.Events.UnityAction)popUp.ClickHandler);
            var root = (GameObject)WidgetGet(detailed, "_root");
            FighterSet(popUp, "_targetRT", root.GetComponent<RectTransform>() ?? root.AddComponent<RectTransform>());
        });
    }

    // A control group of the audio test panel: its dropdowns (a Dropdown with its controller) and scroll views.
    static void DebugAudioTestControls(object group, Transform panel)
    {
        foreach (var f in group.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
        {
            if (f.GetValue(group) != null) continue;
            if (f.FieldType == typeof(UIDropdownCtrl) || f.FieldType == typeof(UIScrollViewCtrl))
            {
                var go = new GameObject(f.Name);
                go.transform.SetParent(panel, false);
                if (f.FieldType == typeof(UIDropdownCtrl)) go.AddComponent<UnityEngine.UI.Dropdown>();
                f.SetValue(group, Engine.AddSceneComponent(go, f.FieldType));
            }
        }
    }
}
