using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The seed counter of the HUD. Seeds flying to the counter aim at GetWorldPosition, Plus adds
/// them, TryReduce takes them away (a hit, a crash); during a runner stage the gains and losses are
/// also written to the stage's result record. Activate/Deactivate show and hide the counter.
/// </summary>
public class UICollectedSeed : MonoBehaviour
{
    private static UICollectedSeed ms_Instance;

    [SerializeField]
    private GameObject _root;
    [SerializeField]
    private Text _countLabel;
    [SerializeField]
    private RectTransform _icon;

    /// <summary>
    /// How far in front of the camera a seed flying to the counter ends.
    /// </summary>
    [SerializeField]
    private float _iconDistanceFromCamera = 5f;

    private int _currentCollected;

    public static UICollectedSeed Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<UICollectedSeed>();
        }
        return ms_Instance;
    }

    public int CurrentCollected
    {
        get { return _currentCollected; }
    }

    private void Awake()
    {
        ms_Instance = this;
        UpdateLabel();
    }

    private void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    public void Activate()
    {
        (_root != null ? _root : gameObject).SetActive(true);
    }

    public void Deactivate()
    {
        (_root != null ? _root : gameObject).SetActive(false);
    }

    public void Plus(int amount)
    {
        if (amount <= 0)
        {
            return;
        }
        _currentCollected += amount;
        UpdateLabel();
        RecordInRunner(amount, 0);
    }

    /// <summary>
    /// Takes amount seeds away and says whether any were taken. Without enough seeds nothing is
    /// taken, unless allowPartial, which takes what there is.
    /// </summary>
    public bool TryReduce(int amount, bool allowPartial = false)
    {
        if (amount <= 0 || _currentCollected <= 0)
        {
            return false;
        }
        if (_currentCollected < amount && !allowPartial)
        {
            return false;
        }

        int taken = Mathf.Min(amount, _currentCollected);
        _currentCollected -= taken;
        UpdateLabel();
        RecordInRunner(0, taken);
        return true;
    }

    /// <summary>
    /// Where the counter's icon is in the world, in front of the main camera.
    /// </summary>
    public Vector3 GetWorldPosition()
    {
        Transform target = _icon != null ? _icon : transform;
        Camera camera = Camera.main;
        if (camera == null)
        {
            return target.position;
        }

        Vector3 screenPoint = target.position;
        screenPoint.z = _iconDistanceFromCamera;
        return camera.ScreenToWorldPoint(screenPoint);
    }

    private void UpdateLabel()
    {
        if (_countLabel != null)
        {
            _countLabel.text = _currentCollected.ToString();
        }
    }

    private static void RecordInRunner(int collected, int lost)
    {
        RunnerExtendManager runner = FindObjectOfType<RunnerExtendManager>();
        if (runner == null || !runner.IsActive)
        {
            return;
        }
        runner.RecordSeedsCollected(collected);
        runner.RecordSeedsLost(lost);
    }
}
