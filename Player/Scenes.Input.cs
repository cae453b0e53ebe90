// The battle ring prototype (scene "BattleRing"): the keyboard stands in for the screen gestures. CHTestInput turns the
// arrows into gestures for the player's action controller (LeftArrow a tap = light attack, RightArrow a swipe = heavy
// attack, UpArrow a swipe up = dodge) and the input parser buffers the same arrows as light/heavy attacks and combos.
// The ring's level manager promotes an enemy to attack on each major beat of the metronome.
using UnityEngine;

public static partial class Scenes
{
    [Scene("BattleRing")]
    static void BattleRing()
    {
        Boot();
        Root<Metronome>();
        var player = InputBattleRingPlayer();
        var test = InputInactive<CHTestInput>("CHTestInput");
        FighterSet(test, "_player", player);
        test.gameObject.SetActive(true);

        // The parser with its two buffers as children, found by name.
        var parser = new GameObject("ActionInputParser");
        parser.SetActive(false);
        foreach (var name in new[] { "Combo Buffer", "Chain Buffer" })
        {
            var buffer = new GameObject(name);
            buffer.transform.SetParent(parser.transform, false);
            Add<ActionInputBuffer>(buffer);
        }
        Add<ActionInputParser>(parser);
        parser.SetActive(true);

        var enemies = new EnemyManager_br[3];
        for (int i = 0; i < enemies.Length; i++)
        {
            var enemy = new GameObject("Enemy_br" + i);
            enemy.transform.position = new Vector3(i * 2f - 2f, 0f, 5f);
            var model = new GameObject("EnemyGraphics");
            model.transform.SetParent(enemy.transform, false);
            var animator = Add<Animator>(model);
            enemies[i] = Add<EnemyManager_br>(enemy);
            FighterSet(enemies[i], "_animator", animator);
        }
        var ring = InputInactive<PrototypeBattleRingLevelManager>("PrototypeBattleRingLevelManager");
        FighterSet(ring, "_playerActionController", player.ActionControl);
        FighterSet(ring, "_enemies", enemies);
        ring.gameObject.SetActive(true);
    }

    // The ring's player: manager, action controller and action animator on the root, the animated model as a child.
    static PlayerManager InputBattleRingPlayer()
    {
        var go = new GameObject("Player");
        go.SetActive(false);
        var model = new GameObject("PlayerGraphics");
        model.transform.SetParent(go.transform, false);
        var animator = Add<Animator>(model);
        Add<Rigidbody>(model);
        var control = Add<PlayerActionController_br>(go);
        FighterSet(control, "_animator", animator);
        var actions = Add<PlayerActionAnimator>(go);
        FighterSet(actions, "_animator", animator);
        var manager = Add<PlayerManager>(go);
        FighterSet(manager, "_animator", animator);
        go.SetActive(true);
        return manager;
    }

    static T InputInactive<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return Add<T>(go);
    }
}
