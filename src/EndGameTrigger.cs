/*
 * Fires the game-end event on PrototypePhase4Manager for any entering collider.
 */
using UnityEngine;

public class EndGameTrigger : MonoBehaviour
{
    public void OnEnterEndGameTrigger(Collider other)
    {
      PrototypePhase4Manager.GameEndEvent();
    }
}
