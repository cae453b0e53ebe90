/*
 * Singleton that plays FMOD Studio events named in an FMODAudioDescription, with volume routed
 * through the SFX and MUSIC VCAs. Looping sounds are stored in a dictionary keyed by event name,
 * so the same instance can later be stopped, cued or have parameters set. One-shots are created,
 * positioned, given condition-based parameters, started and returned to the caller. Each volume is
 * the description's base volume multiplied by a player setting saved through HamsterSave. Initial
 * creates the dictionary, so the loop methods need it to have run; both Awake and Get call it.
 */
using FMOD;
using FMOD.Studio;
using FMODUnity;
using System;
using System.Collections.Generic;
using UnityEngine;
using Ellerel.Parameter.CustomStructure;

/// <summary>
/// 目前版本支持以下功能：
/// 1. 以Inspector設定音檔事件名稱
/// 2. 單次播放與迴圈播放音檔
/// 3. 以Inspector設定擊中音與技能音，以及兩者的參數控制方式
/// </summary>
public class FMODAudioManager : MonoBehaviour
{
    private static FMODAudioManager ms_Instance;
    /// <summary>
    /// Loaded from Resources once, then reused whenever no live instance has its own description.
    /// </summary>
    private static FMODAudioDescription ms_DefaultDesc;

    [SerializeField]
    private FMODAudioDescription _usingDesc;
    private FMOD.Studio.VCA _sfxVCA;
    private FMOD.Studio.VCA _musicVCA;
    /// <summary>
    /// Keyed by event name, or by the description's DefaultLoopSound when a caller passes null.
    /// Created in Initial and emptied by ReleaseAllLoopSound.
    /// </summary>
    private IDictionary<string, EventInstance> _loopSoundEventMap;

    private bool _initialized = false;

    /// <summary>
    /// These hold event names that the main-music methods use as keys into the loop map. They stay
    /// empty until a setter runs.
    /// </summary>
    private string _mainBossMusic = string.Empty;
    private string _mainCoreFightMusic = string.Empty;

    #region Unity Methods
    private void Awake()
    {
        // The first instance to awake becomes the singleton. A later one destroys only this
        // component, not its GameObject.
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
        else if (ms_Instance != this)
        {
            Destroy(this);
            return;
        }
        Initial();
    }

    private void OnDestroy()
    {
        // Stopping comes before releasing, so loops end immediately before their instances are
        // freed.
        this.StopAllLoopSound();
        this.ReleaseAllLoopSound();
    }

    #endregion Unity Methods

    #region Common Method

    /// <summary>
    /// 單例初始設定
    /// </summary>
    public void Initial()
    {
        // The guard makes repeated calls harmless, since Awake and Get can both reach Initial.
        if (_initialized) { return; }
        _initialized = true;

        // A description assigned in the inspector takes priority; otherwise the shared default is
        // used.
        if (_usingDesc == null)
        {
            _usingDesc = GetDefaultDesc();
        }

        // Volumes read _usingDesc, so they are applied only after it is resolved.
        SetSfxVolume();
        SetMusicVolume();

        _loopSoundEventMap = new Dictionary<string, EventInstance>();
    }

    /// <summary>
    /// 播放Loop音效的方法
    /// </summary>
    public void PlayLoopSound(string evtName = null)
    {
        // Passing null plays the description's default loop event.
        string eventKey = evtName == null ? _usingDesc.DefaultLoopSound : evtName;
        EventInstance? queriedSound = GetLoopSound(eventKey);
        if (!queriedSound.HasValue)
        {
            queriedSound = RuntimeManager.CreateInstance(_usingDesc.GetEvent(eventKey));
            if (!queriedSound.HasValue) { return; }
            _loopSoundEventMap[eventKey] = queriedSound.Value;
        }
        PLAYBACK_STATE playBackState;
        queriedSound.Value.getPlaybackState(out playBackState);
        // A loop that is already playing is left alone, and its position is not refreshed.
        if (playBackState == PLAYBACK_STATE.PLAYING)
        {
            return;
        }
        // A stopped or stopping instance is released and replaced by a fresh one rather than
        // restarted, and the map is updated to the new handle.
        if (playBackState == PLAYBACK_STATE.STOPPED || playBackState == PLAYBACK_STATE.STOPPING)
        {
            queriedSound.Value.stop(STOP_MODE.IMMEDIATE);
            queriedSound.Value.release();
            queriedSound = RuntimeManager.CreateInstance(_usingDesc.GetEvent(eventKey));
            if (!queriedSound.HasValue) { return; }
            _loopSoundEventMap[eventKey] = queriedSound.Value;
        }
        // Takes this GameObject's position at start; nothing here moves it afterwards.
        queriedSound.Value.set3DAttributes(RuntimeUtils.To3DAttributes(this.gameObject));
        queriedSound.Value.start();
    }

    /// <summary>
    /// 停止Loop音效的方法
    /// </summary>
    public void StopLoopSound(string evtName = null)
    {
        // Stops the loop but keeps it in the map, so the next PlayLoopSound finds it stopped and
        // replaces it.
        string eventKey = evtName == null ? _usingDesc.DefaultLoopSound : evtName;
        EventInstance? queriedSound = GetLoopSound(eventKey);
        if (!queriedSound.HasValue) { return; }
        if (queriedSound.Value.isValid())
        {
            queriedSound.Value.stop(STOP_MODE.IMMEDIATE);
        }
    }


    public void StopAllLoopSound()
    {
        if (_loopSoundEventMap == null)
        {
            return;
        }
        // Reading values by key does not change the dictionary, so walking its Keys here is fine.
        foreach (string evtName in _loopSoundEventMap.Keys)
        {
            if (_loopSoundEventMap[evtName].isValid())
            {
                _loopSoundEventMap[evtName].stop(STOP_MODE.IMMEDIATE);
            }
        }
    }

    public void ReleaseAllLoopSound()
    {
        if (_loopSoundEventMap == null)
        {
            return;
        }
        foreach (string evtName in _loopSoundEventMap.Keys)
        {
            if (_loopSoundEventMap[evtName].isValid())
            {
                _loopSoundEventMap[evtName].release();
            }
        }
        // Clearing after release means later plays create new instances instead of finding freed
        // handles.
        _loopSoundEventMap.Clear();
    }

    /// <summary>
    /// Acts only on a loop already in the map; triggerCue lets an FMOD event continue past its
    /// sustain point.
    /// </summary>
    public void CueLoopSound(string evtName)
    {
        string eventKey = evtName == null ? _usingDesc.DefaultLoopSound : evtName;
        EventInstance? queriedSound = GetLoopSound(eventKey);
        if (!queriedSound.HasValue) { return; }
        queriedSound.Value.triggerCue();
    }

    /// <summary>
    /// 播放OneShot的方法
    /// </summary>
    public EventInstance? PlayOneShot(string evtName)
    {
        EventInstance? evtInstance = null;
        // Unknown event names return null and create nothing.
        string result = _usingDesc.GetEvent(evtName);
        if (result == null) { return evtInstance; }
        evtInstance = RuntimeManager.CreateInstance(_usingDesc.GetEvent(evtName));
        if (evtInstance.HasValue)
        {
            evtInstance.Value.set3DAttributes(RuntimeUtils.To3DAttributes(this.gameObject));
            // This pass gets no enemy, so conditions are checked against the manager's current
            // target enemy.
            this.SetParameterByConditionProcess(evtInstance.Value, evtName);
            evtInstance.Value.start();
        }
        return evtInstance;
    }

    /// <summary>
    /// 播放OneShot的方法
    /// </summary>
    public EventInstance? PlayOneShot(string evtName, EnemyCtrlPhase4 enemy)
    {
        // The first overload has already started the event and applied conditions for the current
        // target. This pass repeats them with the given enemy and its weapon, overwriting any
        // parameters that match.
        EventInstance? evtInstance = PlayOneShot(evtName);
        if (evtInstance.HasValue)
        {
            SetParameterByConditionProcess(evtInstance.Value, evtName, enemy);
        }
        return evtInstance;
    }

    public void SetSfxVolume(float? volume = null)
    {
        float defaultVolume = 1.0f;

        // While the flag reads 0, the default of 1.0 is saved and the flag is set; after that the
        // saved value is used.
        if (HamsterSave.GetInt("HasDefaultSfxVolum") == 0)
        {
            HamsterSave.SetFloat("SfxSettingValue", defaultVolume);
            HamsterSave.SetInt("HasDefaultSfxVolum", 1);
        }
        else
        {
            defaultVolume = HamsterSave.GetFloat("SfxSettingValue");
        }
        // An explicit value overrides the saved one and is saved in turn. For example, with
        // SfxVCAVolume 0.8 and a value of 0.5, the VCA is set to 0.4.
        float setVolume = volume.HasValue ? volume.Value : defaultVolume;

        _sfxVCA = RuntimeManager.GetVCA("vca:/SFX");
        _sfxVCA.setVolume(_usingDesc.SfxVCAVolume * setVolume);

        HamsterSave.SetFloat("SfxSettingValue", setVolume);
    }

    public void SetMusicVolume(float? volume = null)
    {
        float defaultVolume = 1.0f;

        // Follows the same pattern as the SFX volume, with its own keys and the MUSIC VCA.
        if (HamsterSave.GetInt("HasDefaultMusicVolum") == 0)
        {
            HamsterSave.SetFloat("MusicSettingValue", defaultVolume);
            HamsterSave.SetInt("HasDefaultMusicVolum", 1);
        }
        else
        {
            defaultVolume = HamsterSave.GetFloat("MusicSettingValue");
        }

        float setVolume = volume.HasValue ? volume.Value : defaultVolume;

        _musicVCA = RuntimeManager.GetVCA("vca:/MUSIC");
        _musicVCA.setVolume(_usingDesc.MusicVCAVolume * setVolume);

        HamsterSave.SetFloat("MusicSettingValue", setVolume);

    }

    /// <summary>
    /// 設定正在播放的音樂參數值
    /// </summary>
    public void SetParameter(string evtName, string paramName, float paramValue)
    {
        // Works only on events stored by PlayLoopSound; one-shots are never put in the map.
        EventInstance? evtInstance = GetLoopSound(evtName);
        if (!evtInstance.HasValue) { return; }
        evtInstance.Value.setParameterValue(paramName, paramValue);
    }

    /// <summary>
    /// 依條件進行soound參數值的辨別
    /// </summary>
    private void SetParameterByConditionProcess(EventInstance instance, string evtName, EnemyCtrlPhase4 enemy = null)
    {
        // GetDefaultDesc returns this instance's description when one is set, so this is normally
        // the same table as _usingDesc.
        FMODConditionDefine[] defineDataArray = GetDefaultDesc().FmodConditionDefine;
        foreach (FMODConditionDefine def in defineDataArray)
        {
            // Only the first define whose FmodEvent matches the event name is processed; the break
            // at the end of the body leaves the loop.
            if (def.FmodEvent.CompareTo(evtName) != 0) { continue; }
            CostumeCtrl costumeCtrl = null;
            eEnemyEquipmentType weapon = eEnemyEquipmentType.NONE;
            // With no enemy passed, weapon stays NONE, so in the fallback pass only the armor
            // cases can set a value.
            if (enemy != null)
            {
                weapon = enemy.GetEquipments().HandWeapons.CurrentEquipmentType;
            }
            else
            {
                enemy = PrototypePhase4Manager.Instance.CurrentTargetEnemy;
            }

            // With no enemy even after the fallback, nothing is set and the search ends.
            if (enemy == null)
            {
                return;
            }

            FMODConditionStructure[] param = def.Defines;
            // Each condition is tested on its own. Several can fire, and a later one with the same
            // ParamName overwrites an earlier value.
            foreach (FMODConditionStructure condition in param)
            {
                switch (condition.ConditionType)
                {
                    case eFMODParamCondition.SML_ARMED_WTH_BEER_BOTTLE:
                        if (enemy != null && enemy.EnemyType == eEnemyType.SMALL)
                        {
                            if (weapon == eEnemyEquipmentType.SMALL_BROKEN_BEER_BOTTLE ||
                                weapon == eEnemyEquipmentType.SMALL_COMPLETE_BEER_BOTTLE)
                            {
                                instance.setParameterValue(condition.ParamName, condition.ParamValue);
                            }
                        }
                        break;
                    case eFMODParamCondition.SML_ARMED_WTH_SHAMPANE_BOTTLE:
                        if (enemy != null && enemy.EnemyType == eEnemyType.SMALL)
                        {
                            if (weapon == eEnemyEquipmentType.SMALL_BROKEN_CHAMPANE_BOTTLE ||
                                weapon == eEnemyEquipmentType.SMALL_COMPLETE_CHAMPANE_BOTTLE)
                            {
                                instance.setParameterValue(condition.ParamName, condition.ParamValue);
                            }
                        }
                        break;
                    case eFMODParamCondition.MED_ARMED_WITH_BAT:
                        if (enemy != null && enemy.EnemyType == eEnemyType.MEDIUM && weapon == eEnemyEquipmentType.MEDIUM_BAT)
                        {
                            instance.setParameterValue(condition.ParamName, condition.ParamValue);
                        }
                        break;
                    case eFMODParamCondition.MED_ARMED_WITH_BOARD_WITH_NAIL:
                        if (enemy != null && enemy.EnemyType == eEnemyType.MEDIUM)
                        {
                            if (weapon == eEnemyEquipmentType.MEDIUM_BOARD ||
                                weapon == eEnemyEquipmentType.MEDIUM_BROKEN_BOARD)
                            {
                                instance.setParameterValue(condition.ParamName, condition.ParamValue);
                            }
                        }
                        break;
                    case eFMODParamCondition.MED_ARMED_WITH_FRYING_PAN:
                        if (enemy != null && enemy.EnemyType == eEnemyType.MEDIUM)
                        {
                            if (weapon == eEnemyEquipmentType.MEDIUM_PAN ||
                                weapon == eEnemyEquipmentType.MEDIUM_BROKEN_PAN ||
                                weapon == eEnemyEquipmentType.MEDIUM_DESTROYED_PAN)
                            {
                                instance.setParameterValue(condition.ParamName, condition.ParamValue);
                            }
                        }
                        break;
                    case eFMODParamCondition.LRG_WEAR_GARBAGE_CAN_ARMOR:
                        if (enemy == null)
                        {
                            break;
                        }
                        costumeCtrl = enemy.GetCostumeCtrl();
                        // Armor counts only while its stage is above zero and the costume type
                        // matches.
                        if (costumeCtrl.CurrentArmorStage > 0 &&
                            costumeCtrl.CurrentType == eCostumeType.RED_LIGHT)
                        {
                            instance.setParameterValue(condition.ParamName, condition.ParamValue);
                        }
                        break;
                    case eFMODParamCondition.LRG_WEAR_RIOT_ARMOR:
                        if (enemy == null)
                        {
                            break;
                        }
                        costumeCtrl = enemy.GetCostumeCtrl();
                        if (costumeCtrl.CurrentArmorStage > 0 &&
                            costumeCtrl.CurrentType == eCostumeType.MARLO)
                        {
                            instance.setParameterValue(condition.ParamName, condition.ParamValue);
                        }
                        break;
                    case eFMODParamCondition.LRG_BLOCKING_WITH_GARBAGE_CAN_LID:
                        if (enemy != null && enemy.EnemyType == eEnemyType.LARGE && weapon == eEnemyEquipmentType.LARGE_GARBAGE_CAN_LID)
                        {
                            // The blocking cases require ToBlockingState to be set and
                            // IsInBlockingEnter to be clear on the enemy's animator.
                            if (enemy.AM.GetBool(HashIDs.ToBlockingState) && !enemy.AM.GetBool(HashIDs.IsInBlockingEnter))
                            {
                                instance.setParameterValue(condition.ParamName, condition.ParamValue);
                            }
                        }
                        break;
                    case eFMODParamCondition.LRG_BLOCKING_WITH_SEWER_COVER:
                        if (enemy != null && enemy.EnemyType == eEnemyType.LARGE)
                        {
                            if (weapon == eEnemyEquipmentType.LARGE_BROKEN_SEWER_COVER ||
                                weapon == eEnemyEquipmentType.LARGE_SEWER_COVER)
                            {
                                if (enemy.AM.GetBool(HashIDs.ToBlockingState) && !enemy.AM.GetBool(HashIDs.IsInBlockingEnter))
                                {
                                    instance.setParameterValue(condition.ParamName, condition.ParamValue);
                                }
                            }
                        }
                        break;
                    case eFMODParamCondition.LRG_BLOCKING_WITH_RIOT_SHIELD:
                        if (enemy != null && enemy.EnemyType == eEnemyType.LARGE)
                        {
                            if (weapon == eEnemyEquipmentType.LARGE_HEAVY_BROKEN_RIOT_SHIELD ||
                                weapon == eEnemyEquipmentType.LARGE_BROKEN_RIOT_SHIELD ||
                                weapon == eEnemyEquipmentType.LARGE_RIOT_SHIELD)
                            {
                                if (enemy.AM.GetBool(HashIDs.ToBlockingState) && !enemy.AM.GetBool(HashIDs.IsInBlockingEnter))
                                {
                                    instance.setParameterValue(condition.ParamName, condition.ParamValue);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            break;
        }
    }

    /// <summary>
    /// The name must match the key used when this music was started with PlayLoopSound, or the
    /// parameter methods find nothing.
    /// </summary>
    public void SetMainlyBossMusic(string musicEvent)
    {
        _mainBossMusic = musicEvent;
    }

    public void SetMainCoreFightMusic(string musicEvent)
    {
        _mainCoreFightMusic = musicEvent;
    }

    public void SetParameterOnMainBossMusic(string paramName, float paramValue)
    {
        EventInstance? evtInstance = GetLoopSound(_mainBossMusic);
        if (!evtInstance.HasValue) { return; }
        evtInstance.Value.setParameterValue(paramName, paramValue);
    }

    public void SetParameterOnMainCoreFightMusic(string paramName, float paramValue)
    {
        EventInstance? evtInstance = GetLoopSound(_mainCoreFightMusic);
        if (!evtInstance.HasValue) { return; }
        evtInstance.Value.setParameterValue(paramName, paramValue);
    }

    public float GetParameterOnMainCoreFightMusic(string paramName)
    {
        EventInstance? evtInstance = GetLoopSound(_mainCoreFightMusic);
        // Returns 0 when the music loop is not in the map. Otherwise it returns the first out
        // value from getParameterValue and ignores the second.
        if (!evtInstance.HasValue) { return 0f; }

        float current = 0f, receiver = 0f;
        evtInstance.Value.getParameterValue(paramName, out current, out receiver);

        return current;
    }

    #endregion Private Method

    #region CharacterDefintion

    private EventInstance? GetLoopSound(string evtName)
    {
        EventInstance? evtInstance = null;
        // Needs Initial to have created the map, which is why the loop methods depend on it.
        if (_loopSoundEventMap.ContainsKey(evtName))
        {
            evtInstance = _loopSoundEventMap[evtName];
        }
        return evtInstance;
    }

    #endregion CharacterDefintion

    #region Property

    /// <summary>
    /// 取得預設模式
    /// </summary>
    public static FMODAudioDescription GetDefaultDesc()
    {
        // Prefers the live instance's description, so everyone shares it once the manager exists.
        if (ms_Instance != null && ms_Instance._usingDesc != null)
        {
            return ms_Instance._usingDesc;
        }

        if (ms_DefaultDesc == null)
        {
            ms_DefaultDesc = Resources.Load<FMODAudioDescription>(HamsterdamDefine.DEAFULT_FMOD_DESC_PATH);
        }
        return ms_DefaultDesc;
    }

    public static FMODAudioManager Get()
    {
        // Looks up an existing component first. Failing that, it adds one to a GameObject named
        // "Manager", creating that object if needed, and keeps it across scene loads. AddComponent
        // runs Awake immediately while ms_Instance is still null, so Awake claims the singleton
        // and initializes it; the explicit Initial call after that does nothing.
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<FMODAudioManager>();
            if (ms_Instance == null)
            {
                GameObject orphanage = GameObject.Find("Manager");
                if (orphanage == null)
                {
                    orphanage = new GameObject("Manager");
                }
                ms_Instance = orphanage.AddComponent<FMODAudioManager>();
                ms_Instance.Initial();
                DontDestroyOnLoad(ms_Instance);
            }
        }
        return ms_Instance;
    }

    #endregion Property

}
