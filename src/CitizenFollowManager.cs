using System.Collections.Generic;
using DG.Tweening;
using Ellerel.Utility.CustomStructure;
using UnityEngine;

/// <summary>
/// The rescued citizens running behind the player in runner stages. While active, each frame of
/// the player (position, vertical speed, the animation changes reported through
/// PlayeyActiveRecord) is recorded, and citizen n replays the frame recorded
/// (n + 1) * _framesBetweenCitizens frames ago, so the citizens follow the player's path in a line.
/// </summary>
public class CitizenFollowManager : MonoBehaviour
{
    private static CitizenFollowManager ms_Instance;

    [SerializeField]
    private CitizenCtrl[] _citizens = new CitizenCtrl[0];

    [SerializeField]
    private int _framesBetweenCitizens = 10;

    /// <summary>
    /// Speed (units per second) of a citizen running home.
    /// </summary>
    [SerializeField]
    private float _backHomeSpeed = 8f;

    private readonly List<CustomFrameRecordStructure> _records = new List<CustomFrameRecordStructure>();
    private readonly List<ePlayerRecordAnimationType> _pendingAnimationTypes = new List<ePlayerRecordAnimationType>();
    private readonly List<Tween> _backHomeTweens = new List<Tween>();
    private bool _isActive;
    private bool _isGoingHome;

    /// <summary>
    /// The manager of the current scene, or null in a scene without one.
    /// </summary>
    public static CitizenFollowManager Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<CitizenFollowManager>();
        }
        return ms_Instance;
    }

    private void Awake()
    {
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
    }

    private void OnDestroy()
    {
        KillBackHomeTweens();
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    /// <summary>
    /// Starts a new run: the record is emptied and every citizen is shown and reset.
    /// </summary>
    public void Initial()
    {
        KillBackHomeTweens();
        _records.Clear();
        _pendingAnimationTypes.Clear();
        _isGoingHome = false;
        foreach (CitizenCtrl citizen in _citizens)
        {
            if (citizen == null)
            {
                continue;
            }
            citizen.gameObject.SetActive(true);
            citizen.Initial();
        }
    }

    public void Activate()
    {
        _isActive = true;
    }

    public void Deactivate()
    {
        _isActive = false;
    }

    public void DisableAllCitizens()
    {
        KillBackHomeTweens();
        foreach (CitizenCtrl citizen in _citizens)
        {
            if (citizen != null)
            {
                citizen.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// An animation change of the player in this frame, replayed by each citizen when it reaches
    /// this frame.
    /// </summary>
    public void PlayeyActiveRecord(ePlayerRecordAnimationType type)
    {
        if (!_isActive)
        {
            return;
        }
        _pendingAnimationTypes.Add(type);
    }

    /// <summary>
    /// The citizens stop following and run to goal, where they disappear.
    /// </summary>
    public void SendCitizenBackHome(Transform goal)
    {
        if (goal == null)
        {
            return;
        }
        _isGoingHome = true;
        KillBackHomeTweens();
        foreach (CitizenCtrl citizen in _citizens)
        {
            if (citizen == null || !citizen.gameObject.activeSelf)
            {
                continue;
            }
            CitizenCtrl runner = citizen;
            runner.FaceTarget(goal);
            float distance = Vector3.Distance(runner.transform.position, goal.position);
            float duration = _backHomeSpeed > 0f ? distance / _backHomeSpeed : 0f;
            Tween tween = runner.transform.DOMove(goal.position, duration).SetEase(Ease.Linear).OnComplete(() =>
            {
                runner.gameObject.SetActive(false);
            });
            _backHomeTweens.Add(tween);
        }
    }

    private void KillBackHomeTweens()
    {
        foreach (Tween tween in _backHomeTweens)
        {
            if (tween != null)
            {
                tween.Kill();
            }
        }
        _backHomeTweens.Clear();
    }

    private void LateUpdate()
    {
        if (!_isActive || _isGoingHome)
        {
            return;
        }
        PlayerCtrlPhase4 player = PlayerCtrlPhase4.Instance;
        if (player == null)
        {
            return;
        }

        CustomFrameRecordStructure frame = new CustomFrameRecordStructure();
        frame.Position = player.transform.position;
        frame.VerticalSpeed = player.AM != null ? player.AM.GetFloat(HashIDs.VerticalSpeed) : 0f;
        frame.RecordAnimationTypes.AddRange(_pendingAnimationTypes);
        _pendingAnimationTypes.Clear();
        _records.Add(frame);

        int delay = Mathf.Max(1, _framesBetweenCitizens);
        for (int i = 0; i < _citizens.Length; i++)
        {
            CitizenCtrl citizen = _citizens[i];
            if (citizen == null || !citizen.gameObject.activeSelf)
            {
                continue;
            }
            int index = _records.Count - 1 - (i + 1) * delay;
            if (index >= 0)
            {
                citizen.UpdateByRecordedData(_records[index]);
            }
        }

        // Only the frames the last citizen still has to replay are kept.
        int keep = (_citizens.Length + 1) * delay + 1;
        if (_records.Count > keep)
        {
            _records.RemoveRange(0, _records.Count - keep);
        }
    }
}
