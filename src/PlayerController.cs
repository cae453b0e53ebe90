using UnityEngine;

/// <summary>
/// The player's control in battle mode of the round-world prototype (BattleModeSwitcher enables it
/// in battle and the round-world walk outside): arrow keys and space become screen gestures for
/// PlayerCtrl, one gesture per frame.
/// </summary>
public class PlayerController : MonoBehaviour
{
    private void Update()
    {
        PlayerCtrl player = PlayerCtrl.Instance;
        if (player == null)
        {
            return;
        }

        ScreenGestures gesture = ScreenGestures.None;
        if (Input.GetKeyDown(KeyCode.Space))
        {
            gesture = ScreenGestures.Tap;
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            gesture = ScreenGestures.SwipeUp;
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            gesture = ScreenGestures.SwipeDown;
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            gesture = ScreenGestures.SwipeLeft;
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            gesture = ScreenGestures.SwipeRight;
        }

        if (gesture != ScreenGestures.None)
        {
            player.HandlePlayerInput(gesture);
        }
    }
}
