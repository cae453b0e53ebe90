using UnityEngine;

/// <summary>
/// Moves a character by the amount asked, for characters without Unity's CharacterController.
/// It has no collision volume of its own, so a move is never blocked and reports no collision.
/// </summary>
public class MuseCharacterController : MonoBehaviour
{
    public CollisionFlags Move(Vector3 amount)
    {
        transform.position += amount;
        return CollisionFlags.None;
    }
}
