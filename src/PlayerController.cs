using UnityEngine;

/// <summary>
/// Moves the player of the core mechanic prototype between encounters: while AutoMove is on, the
/// player runs forward at _runSpeed. Entering a battle area stops the run and attaches the player
/// to the area (the battle happens there); leaving it after the battle ends the battle state.
/// BattleModeSwitcher enables it in battle mode and the round-world walk outside.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public bool AutoMove;

    [SerializeField]
    private float _runSpeed = 5f;

    private Transform _battleArea;

    public bool IsInBattleArea
    {
        get { return _battleArea != null; }
    }

    private void Update()
    {
        if (!AutoMove)
        {
            return;
        }
        transform.position += transform.forward * (_runSpeed * Time.deltaTime);
    }

    public void EnterBattleAreaProcess(Collider battleArea)
    {
        AutoMove = false;
        _battleArea = battleArea != null ? battleArea.transform : null;
        if (_battleArea != null)
        {
            transform.SetParent(_battleArea, true);
        }
    }

    public void ExitBattleAreaProcess()
    {
        _battleArea = null;
    }
}
