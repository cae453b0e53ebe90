// Input: a tap, a swipe and a pad's button become Pimm's actions in the fight (the Pim states' LeanTouch and
// GamepadController handlers, the pad read by its driver on the boot object), and the battle ring's keyboard becomes its
// player's attacks, dodge and buffered combos.
using System;
using UnityEngine;
using Xunit;

public class InputTests
{
    static string PimmState { get { return PlayerCtrlPhase4.Instance.GetComponent<CharacterStateMachine>().GetCurrentState().GetType().Name; } }

    [Theory]
    [InlineData("tap", "PimRegularAttack")]
    [InlineData("button", "PimRegularAttack")]
    [InlineData("locked button", "Idle")]     // the controller lock (cutscenes) raises no event
    [InlineData("swipe", "PimDodgeProjectile")]   // a right swipe dodges the brick in flight
    [InlineData("swipe without brick", "Idle")]
    public void TapSwipeAndButtonBecomePimmsActions(string input, string state)
    {
        using (Stage.Fighter())
        {
            Assert.Equal("Idle", PimmState);
            if (input == "tap") GameHost.Finger(1, new Vector2(300, 300), new Vector2(300, 300));
            if (input.EndsWith("button"))
            {
                GamepadController.Get().ControllerInputLock = input.StartsWith("locked");
                Input.SetKeys(new[] { KeyCode.JoystickButton2 });   // the pad's X
                Engine.Step();
                Input.SetKeys(new KeyCode[0]);
                Engine.Step();
            }
            if (input.StartsWith("swipe"))
            {
                if (input == "swipe")
                {
                    PrototypePhase4Manager.Instance.DoProjectileAttack();
                    for (int i = 0; i < 300 && !PlayerCtrlPhase4.Instance.IsAbleToDodgeProjectile; i++) Engine.Step();
                }
                GameHost.Finger(1, new Vector2(100, 300), new Vector2(250, 300), new Vector2(400, 300));
            }
            Assert.Equal(state, PimmState);
        }
    }

    // The pad's Start (the pad plugged in before the stage starts) opens the stage's pause menu, which hands the pad's
    // selection to its buttons through the scene's event system.
    [Fact]
    public void ThePadsStartOpensThePauseMenu()
    {
        using (var game = new GameHost())
        {
            Input.SetKeys(new[] { KeyCode.JoystickButton2 });
            game.Load("CoreMechanicPhase4", 10);
            Input.SetKeys(new[] { KeyCode.JoystickButton7 });
            Engine.Step();
            Input.SetKeys(new KeyCode[0]);
            Engine.Step(5);
            Assert.True(UIPauseMenu.Instance.win_PauseMenu.activeSelf);
        }
    }

    // The battle ring, with the arrows pressed on the given frames (one frame each) and then stepped on.
    static void Ring(string presses, int framesAfter, Action<PlayerActionController> watch = null)
    {
        var frames = Array.ConvertAll(presses.Split(' '), p => p.Split('@'));
        var control = UnityEngine.Object.FindObjectOfType<PlayerActionController_br>();
        if (watch != null) watch(control);
        for (int f = 0, last = int.Parse(frames[frames.Length - 1][1]); f <= last + framesAfter; f++)
        {
            var pressed = Array.Find(frames, p => int.Parse(p[1]) == f);
            Input.SetKeys(pressed == null ? new KeyCode[0] : new[] { (KeyCode)Enum.Parse(typeof(KeyCode), pressed[0]) });
            Engine.Step();
        }
    }

    static Animator RingAnimator { get { return UnityEngine.Object.FindObjectOfType<PlayerManager>().Animator; } }

    [Theory]
    [InlineData("LeftArrow", true, false, false)]   // a tap: light attack
    [InlineData("RightArrow", true, true, false)]   // a swipe right: heavy attack
    [InlineData("UpArrow", false, false, true)]     // a swipe up: dodge
    public void RingArrowsBecomeTheirGestureActions(string key, bool attack, bool heavy, bool dodge)
    {
        using (var game = new GameHost())
        {
            game.Load("BattleRing", 30);
            int dodges = 0;
            Ring(key + "@0", 2, c => c.onDodgeKeyInput += () => dodges++);
            Assert.Equal(attack, RingAnimator.GetBool(HashIDs.AttackTrigger));
            Assert.Equal(heavy, RingAnimator.GetBool(HashIDs.AttackHeavy));
            Assert.Equal(dodge, RingAnimator.GetBool(HashIDs.IsDodging));
            Ring("None@0", 30);   // the dodge acts once its lockout is over
            Assert.Equal(dodge ? 1 : 0, dodges);
        }
    }

    [Theory]
    [InlineData("LeftArrow@0 LeftArrow@30", 2)]                 // 0.5 s apart: both attack
    [InlineData("LeftArrow@0 LeftArrow@10", 1)]                 // too soon after the first: refused
    [InlineData("LeftArrow@0 LeftArrow@10 LeftArrow@40", 1)]    // a refused press sets the mash penalty
    public void RingRefusesPressesMashedDuringAnAttack(string presses, int attacks)
    {
        using (var game = new GameHost())
        {
            game.Load("BattleRing", 30);
            int started = 0;
            Ring(presses, 5, c => c.onStartAttacking += () => started++);
            Assert.Equal(attacks, started);
        }
    }

    // The parser buffers the arrows: presses within 0.25 s of each other make a combo, all its hits chained at its end;
    // a press later than that but before the single attack ends is dropped with the buffer.
    [Theory]
    [InlineData("LeftArrow@0 RightArrow@10", 2)]
    [InlineData("LeftArrow@0 RightArrow@16", 1)]
    [InlineData("LeftArrow@0 RightArrow@30", 2)]
    public void ParserChainsCombosOfQuickPresses(string presses, int hits)
    {
        using (var game = new GameHost())
        {
            game.Load("BattleRing", 30);
            Ring(presses, 60);
            var chain = GameObject.Find("ActionInputParser").transform.Find("Chain Buffer").GetComponent<ActionInputBuffer>();
            Assert.Equal(hits, chain.Queue.Count);
        }
    }
}
