/*
 * Holds the game's stage tables and the player's place in them as one lazily created shared
 * instance. District, stage, battle and runner records are kept in dictionaries keyed by ID
 * strings, while LstGameStage gives the play order that WorldProgression indexes into. Most
 * lookups resolve through NowStageID or CurrentPlayStage, so those must be set to a loaded stage
 * before stage-specific getters are called. CheckWorldProgression advances and persists progress
 * after a stage. The goal-text methods build localized challenge descriptions from StringDataMgr
 * keys and per-stage thresholds. Two small serializable holders at the end group UI references for
 * achievement and stats rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageDataMgr
{
    /// <summary>
    /// Keyed by district name; each entry's LstStageID gives the order of stage IDs inside that
    /// district, used for per-district indexes and world sizes.
    /// </summary>
    public Dictionary<string, DistrictData> dic_DistrictData;
    /// <summary>
    /// Keyed by stage ID such as NowStageID; the per-stage getters below index this directly and
    /// throw KeyNotFoundException for an unknown ID unless they check ContainsKey first.
    /// </summary>
    public Dictionary<string, StageData> dic_StageData;
    /// <summary>
    /// Keyed by the UsingID stored on a stage record, not by stage ID, so several stages can point
    /// at the same battle entry.
    /// </summary>
    public Dictionary<string, BattleData> dic_BattleData;
    public Dictionary<string, RunnerData> dic_RunnerData;
    /// <summary>
    /// Stages in overall play order; WorldProgression and the progression indexes are positions in
    /// this list.
    /// </summary>
    public List<GameStage> LstGameStage;
    /// <summary>
    /// Starts as "Stage000", which IsSpecialSpawning treats the same as an empty ID and answers
    /// false.
    /// </summary>
    public string NowStageID;
    public GameStage CurrentPlayStage;
    public string CurrentStageString;
    /// <summary>
    /// Index in LstGameStage of the furthest reached stage; stored under "WorldProgression" through
    /// HamsterSave and may reach LstGameStage.Count after the last stage is cleared.
    /// </summary>
    public int WorldProgression;
    public bool IsUnlockNextStage;
    public bool UnlockW2ByGetStarsLater;
    public bool UnlockW3ByGetStarsLater;
    public bool AlreadyTeachFranticButton;
    public bool AlreadyTeachSwipePattern;
    public bool AlreadyTeachLrgTIAPattern;
    public bool TeachLrgTIANow;
    public bool AlreadyTeachTrailPattern;

    public bool RunnerBossStage;
    public float ExtendTIATutorialDurationRatio;
    public bool NoMissHamsterInBoss3Phase1;
    public bool NoMissHamsterInBoss3Phase2;

    /// <summary>
    /// Only the collections, IDs and the listed flags get explicit defaults; all other bools start
    /// false and WorldProgression starts at 0.
    /// </summary>
    public StageDataMgr()
    {
        dic_DistrictData = new Dictionary<string, DistrictData>();
        dic_StageData = new Dictionary<string, StageData>();
        dic_BattleData = new Dictionary<string, BattleData>();
        dic_RunnerData = new Dictionary<string, RunnerData>();
        LstGameStage = new List<GameStage>();
        NowStageID = "Stage000";
        CurrentStageString = string.Empty;
        RunnerBossStage = true;
        ExtendTIATutorialDurationRatio = 1.0f;
        NoMissHamsterInBoss3Phase1 = true;
        NoMissHamsterInBoss3Phase2 = true;
    }

    /// <summary>
    /// Backing field for Instance; stays null until the first read of Instance.
    /// </summary>
    static StageDataMgr _Instance = null;
    /// <summary>
    /// Creates the manager on first read and then returns that same object to every caller.
    /// </summary>
    public static StageDataMgr Instance
    {
        get
        {
            if (_Instance == null)
            {
                 _Instance = new StageDataMgr();
                if (_Instance == null)
                {
                    return null;
                }
            }
            return _Instance;
        }
    }

    int _currentStarCount = 0;
    public int CurrentStarCount
    {
        get { return _currentStarCount;  }
        set { _currentStarCount = value; }
    }

    /// <summary>
    /// Public field, so assigning it directly skips the 9999 cap applied by
    /// CurrentCollectSeedsCount.
    /// </summary>
    public int _currentCollectSeedsCount = 0;
    public int CurrentCollectSeedsCount
    {
        get { return _currentCollectSeedsCount; }
        // Caps only from above: assigning 10050 stores 9999, while negative values are stored
        // unchanged.
        set
        {
            _currentCollectSeedsCount = value;
            if( _currentCollectSeedsCount >= 9999 )
            {
                _currentCollectSeedsCount = 9999;
            }
        }
    }

    /// <summary>
    /// Returns the stage's position inside its own district, not in LstGameStage; 0 when no stage
    /// is being played, -1 if the ID is absent from the district list, and throws if the district
    /// name is not a key.
    /// </summary>
    public int GetCurrentStageIdx()
    {
        if (CurrentPlayStage == null)
        {
            return 0;
        }

        return dic_DistrictData[CurrentPlayStage.DistrictName].LstStageID.IndexOf(CurrentPlayStage.Stage.StageID);
    }

    /// <summary>
    /// Strips "_Bonus" so a bonus stage maps to the index of its base stage, for example "X_Bonus"
    /// is searched as "X".
    /// </summary>
    public int GetStageNumberProgressionIdx(string stageNumber)
    {
        if(stageNumber.Contains("_Bonus") )
        {
            stageNumber = stageNumber.Replace("_Bonus", string.Empty );
        }

        for (int i = 0; i < LstGameStage.Count; i++)
        {
            if(LstGameStage[i].Stage.StageNumber == stageNumber )
            {
                return i; 
            }
        }

        // A miss also returns 0, which cannot be told apart from a match on the first stage.
        return 0;
    }

    /// <summary>
    /// Exact match on StageNumber with no "_Bonus" stripping; returns the first match or null when
    /// none.
    /// </summary>
    public GameStage GetGameStageByStageNum(string stageNumber)
    {
        for (int i = 0; i < LstGameStage.Count; i++)
        {
            if (LstGameStage[i].Stage.StageNumber == stageNumber)
            {
                return LstGameStage[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Turns the flat WorldProgression index into a "world-stage" label using district sizes; with
    /// 10 Canal and 12 Red Light stages, 0 gives "1-1", 9 gives "1-10", 10 gives "2-1", 21 gives
    /// "2-12" and 22 gives "3-1".
    /// </summary>
    public string GetWorldProgressionStageNumber()
    {
        string worldIdx = string.Empty;
        // All three district names must be keys in dic_DistrictData or this method throws before
        // any branch runs.
        int firstWorldMaxAmount = dic_DistrictData["Canal District"].LstStageID.Count;
        int secondWorldMaxAmount = dic_DistrictData["Red Light District"].LstStageID.Count;
        int thirdWorldMaxAmount = dic_DistrictData["Marlo District"].LstStageID.Count;

        if (WorldProgression <= (firstWorldMaxAmount - 1))
        {
            worldIdx = "1-" + ( WorldProgression + 1 ).ToString();
        }
        else if (WorldProgression > (firstWorldMaxAmount - 1) &&
            WorldProgression <= (firstWorldMaxAmount + secondWorldMaxAmount - 1))
        {
            worldIdx = "2-" + ( WorldProgression - firstWorldMaxAmount + 1 ).ToString();
        }
        else if (WorldProgression > (firstWorldMaxAmount + secondWorldMaxAmount - 1) &&
            WorldProgression <= LstGameStage.Count)
        {
            worldIdx = "3-" + ( WorldProgression - firstWorldMaxAmount - secondWorldMaxAmount + 1 ).ToString();
        }

        return worldIdx;
    }

    /// <summary>
    /// Called after a stage to unlock it and, when it was the furthest reached stage, move
    /// WorldProgression forward and save.
    /// </summary>
    public void CheckWorldProgression()
    {
        // For this one stage ID nothing happens, not even the clearing of CurrentStageUnlockItems
        // below.
        if (Instance.NowStageID == "StageT007") { return; }

        // Cleared on every call past the check above, whether or not progress changes, so earlier
        // unlock results are gone before new ones are collected.
        ItemDataMgr.Instance.CurrentStageUnlockItems.Clear();

        // All unlocking and progression below runs only while this flag is set.
        if (SceneMenuMgr.Instance.testMap)
        {
            CurrentPlayStage.Locked = false;
            int idx = LstGameStage.IndexOf(CurrentPlayStage);
            // Progress moves only when replaying the furthest stage: with WorldProgression 4,
            // finishing index 4 sets it to 5, while replaying index 2 changes nothing.
            if (idx == WorldProgression && idx + 1 < LstGameStage.Count)
            {
                // Runs before WorldProgression changes, so the unlock check sees the value from
                // before this stage was counted.
                ItemDataMgr.Instance.CheckCurrentUnlockItem(CurrentStageString);

                WorldProgression = idx + 1;

                // SetInt alone only stages the value; the following Save call is what commits it.
                HamsterSave.SetInt("WorldProgression", Instance.WorldProgression);

                HamsterSave.Save(false);

                // Set only in this branch, so clearing the last stage never raises
                // IsUnlockNextStage.
                IsUnlockNextStage = true;
            }
            else if (idx == WorldProgression && idx + 1 == LstGameStage.Count )
            {

                ItemDataMgr.Instance.CheckCurrentUnlockItem(CurrentStageString);

                WorldProgression = idx + 1;
                Debug.LogWarning("WorldProgression = " + Instance.WorldProgression );


                HamsterSave.SetInt("WorldProgression", Instance.WorldProgression);

                HamsterSave.Save(false);
            }
        }
    }

    /// <summary>
    /// Two-step lookup: the current stage's UsingID selects the battle record whose flag is
    /// returned; a stage or battle ID missing from the dictionaries throws.
    /// </summary>
    public bool IsSpecialSpawning()
    {
        if (NowStageID == string.Empty ||
            NowStageID == "Stage000")
        {
            return false;
        }

        return dic_BattleData[dic_StageData[NowStageID].UsingID].IsSpecialSpawningRule;
    }

    /// <summary>
    /// Maps the current stage's district name to a world ID; a null stage or any other district
    /// name falls back to "World001".
    /// </summary>
    public string GetWorldIDByStageID()
    {
        if (CurrentPlayStage == null)
        {
            return "World001";
        }

        switch (CurrentPlayStage.DistrictName)
        {
            case "Canal District":
                return "World001";
            case "Red Light District":
                return "World002";
            case "Marlo District":
                return "World003";
            default:
                return "World001";
        }
    }

    /// <summary>
    /// Uses only the first character of CurrentStageString; "2..." gives "World002", while an empty
    /// string or any other leading character gives "World001".
    /// </summary>
    public string GetWorldIDByStageString()
    {
        if (CurrentStageString == string.Empty)
        {
            return "World001";
        }

        switch (CurrentStageString[0])
        {
            case '1': return "World001";
            case '2': return "World002";
            case '3': return "World003";
            default: break;
        }

        return "World001";
    }


    /// <summary>
    /// While E3_DEMO is on, spawn indexes 6 and 9 read from fixed stage IDs instead of NowStageID;
    /// every other case uses the current stage.
    /// </summary>
    public Color GetFarEnemyColor_PosB()
    {
        if (SceneMenuMgr.Instance.E3_DEMO)
        {
            if (SceneMenuMgr.Instance.E3_DEMO_SpawnIdx == 6)
            {
                return dic_StageData["StageF011"].FarEnemyColor_PosB;
            }

            if (SceneMenuMgr.Instance.E3_DEMO_SpawnIdx == 9)
            {
                return dic_StageData["StageF021"].FarEnemyColor_PosB;
            }
        }

        return dic_StageData[NowStageID].FarEnemyColor_PosB;
    }
    /// <summary>
    /// Unlike the PosB getter, this has no E3_DEMO override and always reads NowStageID.
    /// </summary>
    public Color GetFarEnemyColor_PosC()
    {
        return dic_StageData[NowStageID].FarEnemyColor_PosC;
    }

    /// <summary>
    /// Same stage redirection as GetFarEnemyColor_PosB, so colour and strength for PosB come from
    /// the same record.
    /// </summary>
    public float GetEnemyB_Strength()
    {
        string nowStage = NowStageID;

        if (SceneMenuMgr.Instance.E3_DEMO)
        {
            if (SceneMenuMgr.Instance.E3_DEMO_SpawnIdx == 6)
            {
                nowStage = "StageF011";
            }

            if (SceneMenuMgr.Instance.E3_DEMO_SpawnIdx == 9)
            {
                nowStage = "StageF021";
            }
        }

        return dic_StageData[nowStage].FarEnemyStrength_PosB;
    }
    /// <summary>
    /// No E3_DEMO override here; reads the current stage directly.
    /// </summary>
    public float GetEnemyC_Strength()
    {
        return dic_StageData[NowStageID].FarEnemyStrength_PosC;
    }

    public bool GetEnableGoodieBag()
    {
        return dic_StageData[NowStageID].EnableGoodieBag;
    }

    public bool GetEnableChargeAttack()
    {
        return dic_StageData[NowStageID].EnableChargeAttack;
    }

    /// <summary>
    /// i is 1-based: i = 1 reads arrStageGoal[0] and StageGoalThreshold[0], so i = 0 throws; an
    /// unknown NowStageID yields an empty string instead.
    /// </summary>
    public string GetNowStageGoalString( int i )
    {
        if (!dic_StageData.ContainsKey(NowStageID))
        {
            return string.Empty;
        }

        CHALLENGE_TYPE type = dic_StageData[NowStageID].arrStageGoal[i - 1];
        string amount = dic_StageData[NowStageID].StageGoalThreshold[i - 1];
        return GetGoalDescriptionWithThreshold(type, amount);
    }

    /// <summary>
    /// Short goal name without a threshold; some cases read localized strings, others return fixed
    /// English text, and any type not listed gives an empty string.
    /// </summary>
    public string GetGoalDescription(CHALLENGE_TYPE type)
    {
        string goal = string.Empty;

        switch (type)
        {
            case CHALLENGE_TYPE.HEALTH_REMAIN:
                goal = StringDataMgr.Instance.GetString("Str_End_02");
                break;

            case CHALLENGE_TYPE.KO_KILLS:
                goal = "KO Kills";
                break;

            case CHALLENGE_TYPE.COMPLETE_TIME:
                goal = StringDataMgr.Instance.GetString("Str_End_03");
                break;

           case CHALLENGE_TYPE.NUMBER_OF_COMBO:
                goal = StringDataMgr.Instance.GetString("Str_End_04");
                break;

            case CHALLENGE_TYPE.NUMBER_OF_PUSH_COUNTER:
                goal = "Push and Counter";
                break;

            case CHALLENGE_TYPE.PERFECT_TIA:
                goal = "Perfect TIA";
                break;

            case CHALLENGE_TYPE.NEVER_GET_HIT:
                goal = "Never Get Hit";
                break;

            case CHALLENGE_TYPE.PERFECT_ATTACK:
                goal = "Perfect Attacks";
                break;

            case CHALLENGE_TYPE.CHARGE_ATK_KILLS:
                goal = "Charge Attack Kills";
                break;

            case CHALLENGE_TYPE.COLLECT_GOODIE_BAG:
                goal = "Goodie bags";
                break;

            case CHALLENGE_TYPE.NEVER_GET_STATUS_EFFECT:
                goal = "Never Get Status effect";
                break;

            case CHALLENGE_TYPE.WITH_HARD_MODE_SET:
                goal = "Hard Mode Set";
                break;
        }

        return goal;
    }

    /// <summary>
    /// Picks a localized template per challenge type and formats amount into it as {0}; amount may
    /// first be rewritten to an item or enemy name, and a type with no case leaves goal empty so
    /// the result is empty.
    /// </summary>
    public string GetGoalDescriptionWithThreshold( CHALLENGE_TYPE type, string amount)
    {
        string goal = string.Empty;

        switch (type)
        {
            case CHALLENGE_TYPE.HEALTH_REMAIN:
                goal = StringDataMgr.Instance.GetString("Str_BJ_001");
                break;

            case CHALLENGE_TYPE.COMPLETE_TIME:
                goal = StringDataMgr.Instance.GetString("Str_BJ_006");
                break;

            case CHALLENGE_TYPE.KO_KILLS:
                goal = StringDataMgr.Instance.GetString("Str_BJ_007");
                break;

            case CHALLENGE_TYPE.KO_COUNT:
                goal = StringDataMgr.Instance.GetString("Str_BJ_008");
                break;

            case CHALLENGE_TYPE.NUMBER_OF_COMBO:
                goal = StringDataMgr.Instance.GetString("Str_BJ_002");
                break;

            case CHALLENGE_TYPE.NEVER_GET_HIT:
                goal = StringDataMgr.Instance.GetString("Str_BJ_009");
                break;

            case CHALLENGE_TYPE.PERFECT_ATTACK:
                goal = StringDataMgr.Instance.GetString("Str_BJ_003");
                break;

            case CHALLENGE_TYPE.PERFECT_ATK_KILLS:
                goal = StringDataMgr.Instance.GetString("Str_BJ_010");
                break;

            // Here amount carries an item ID rather than a number; a known ID is replaced by its
            // localized name under "Str_It_" plus the ID, and an unknown one is logged and blanked
            // so the template still formats.
            case CHALLENGE_TYPE.EQUIP_ITEM:
                string itemID = amount;
                if (!ItemDataMgr.Instance.dic_ItemData.ContainsKey(itemID))
                {
                    Debug.LogError("Error : Wrong ItemID : " + itemID);
                    amount = string.Empty;
                }
                else
                {
                    amount = StringDataMgr.Instance.GetString("Str_It_" + itemID);
                }
                goal = StringDataMgr.Instance.GetString("Str_BJ_011");
                break;

            // Same item ID to name conversion as EQUIP_ITEM, with a different template.
            case CHALLENGE_TYPE.EQUIP_ITEM_NEVER_GET_HIT:
                string itemIDg = amount;
                if (!ItemDataMgr.Instance.dic_ItemData.ContainsKey(itemIDg))
                {
                    Debug.LogError("Error : Wrong ItemID : " + itemIDg);
                    amount = string.Empty;
                }
                else
                {
                    amount = StringDataMgr.Instance.GetString("Str_It_" + itemIDg);
                }
                goal = StringDataMgr.Instance.GetString("Str_BJ_012");
                break;

            // Same item ID to name conversion as EQUIP_ITEM, with a different template.
            case CHALLENGE_TYPE.EQUIP_ITEM_NEVER_STATUS_EFFECT:
                string itemIDz = amount;
                if (!ItemDataMgr.Instance.dic_ItemData.ContainsKey(itemIDz))
                {
                    Debug.LogError("Error : Wrong ItemID : " + itemIDz);
                    amount = string.Empty;
                }
                else
                {
                    amount = StringDataMgr.Instance.GetString("Str_It_" + itemIDz);
                }
                goal = StringDataMgr.Instance.GetString("Str_BJ_013");
                break;

            // Same item ID to name conversion as EQUIP_ITEM, with a different template.
            case CHALLENGE_TYPE.EQUIP_ITEM_NO_MISS_TIA:
                string itemID3 = amount;
                if (!ItemDataMgr.Instance.dic_ItemData.ContainsKey(itemID3))
                {
                    Debug.LogError("Error : Wrong ItemID : " + itemID3);
                    amount = string.Empty;
                }
                else
                {
                    amount = StringDataMgr.Instance.GetString("Str_It_" + itemID3);
                }
                goal = StringDataMgr.Instance.GetString("Str_BJ_014");
                break;

            // Same item ID to name conversion as EQUIP_ITEM, with a different template.
            case CHALLENGE_TYPE.EQUIP_ITEM_KILL_JAILER_LRG:
                string itemID4 = amount;
                if (!ItemDataMgr.Instance.dic_ItemData.ContainsKey(itemID4))
                {
                    Debug.LogError("Error : Wrong ItemID : " + itemID4);
                    amount = string.Empty;
                }
                else
                {
                    amount = StringDataMgr.Instance.GetString("Str_It_" + itemID4);
                }
                goal = StringDataMgr.Instance.GetString("Str_BJ_015");
                break;

            case CHALLENGE_TYPE.CHARGE_ATTACK:
                goal = StringDataMgr.Instance.GetString("Str_BJ_016");
                break;

            case CHALLENGE_TYPE.CHARGE_ATK_KILLS:
                goal = StringDataMgr.Instance.GetString("Str_BJ_004");
                break;

            case CHALLENGE_TYPE.COLLECT_GOODIE_BAG:
                goal = StringDataMgr.Instance.GetString("Str_BJ_005");
                break;

            case CHALLENGE_TYPE.NO_MISS_GOODIE_BAG:
                goal = StringDataMgr.Instance.GetString("Str_BJ_017");
                break;

            case CHALLENGE_TYPE.NO_MISS_TIA:
                // "x" marks a goal with no specific enemy, so an empty name is formatted in; any
                // other value is treated as an enemy key and resolved to its name.
                if( amount == "x")
                {
                    amount = string.Empty;
                }
                else
                {
                    amount = EnemyDataMgr.Instance.GetEnemyName( amount );
                }

                goal = StringDataMgr.Instance.GetString("Str_BJ_018");
                // With no enemy name in Japanese, the connecting particle is removed from the
                // template so no dangling particle is left before the rest of the sentence.
                if( StringDataMgr.Instance.CurrentLanguage == LANGUAGE.JAPANESE && amount == string.Empty )
                {
                    goal = goal.Replace(" の", string.Empty );
                }

                break;

            case CHALLENGE_TYPE.NEVER_GET_STATUS_EFFECT:
                goal = StringDataMgr.Instance.GetString("Str_BJ_019");
                break;

            case CHALLENGE_TYPE.REGULAR_BIG_HITS:
                goal = StringDataMgr.Instance.GetString("Str_BJ_020");
                // English-only plural: any amount other than exactly "1", including "01" or an
                // empty string, appends "s" to the template.
                if(amount != "1" && StringDataMgr.Instance.CurrentLanguage == LANGUAGE.ENGLISH )
                {
                    goal = goal + "s";
                }
                break;

            case CHALLENGE_TYPE.PERFECT_BIG_HITS:
                goal = StringDataMgr.Instance.GetString("Str_BJ_021");
                if (amount != "1" && StringDataMgr.Instance.CurrentLanguage == LANGUAGE.ENGLISH)
                {
                    goal = goal + "s";
                }
                break;

            case CHALLENGE_TYPE.CHARGES_BIG_HITS:
                goal = StringDataMgr.Instance.GetString("Str_BJ_022");
                if (amount != "1" && StringDataMgr.Instance.CurrentLanguage == LANGUAGE.ENGLISH)
                {
                    goal = goal + "s";
                }
                break;

            case CHALLENGE_TYPE.BREAK_BLOCKING:
                goal = StringDataMgr.Instance.GetString("Str_BJ_023");
                break;

            case CHALLENGE_TYPE.DISARM_ENEMY:
                goal = StringDataMgr.Instance.GetString("Str_BJ_024");
                break;

            case CHALLENGE_TYPE.KILL_JAILER:
                // amount is an enemy key here and is replaced by the name from EnemyDataMgr before
                // formatting.
                amount = EnemyDataMgr.Instance.GetEnemyName( amount );
                goal = StringDataMgr.Instance.GetString("Str_BJ_025");
                break;

            case CHALLENGE_TYPE.KO_KILL_JAILER:
                amount = EnemyDataMgr.Instance.GetEnemyName(amount);
                goal = StringDataMgr.Instance.GetString("Str_BJ_026");
                break;

            case CHALLENGE_TYPE.CHARGE_KILL_JAILER:
                amount = EnemyDataMgr.Instance.GetEnemyName(amount);
                goal = StringDataMgr.Instance.GetString("Str_BJ_027");
                break;

            case CHALLENGE_TYPE.KO_COUNTS_ON_JAILER_LRG:
                goal = StringDataMgr.Instance.GetString("Str_BJ_028");
                break;

            case CHALLENGE_TYPE.PERFECT_BIG_HITS_ON_JAILER_LRG:
                goal = StringDataMgr.Instance.GetString("Str_BJ_029");
                break;

            case CHALLENGE_TYPE.KO_END_FIGHT:
                goal = StringDataMgr.Instance.GetString("Str_BJ_030");
                break;

            case CHALLENGE_TYPE.BIG_HIT_END_FIGHT:
                goal = StringDataMgr.Instance.GetString("Str_BJ_031");
                break;

            case CHALLENGE_TYPE.KO_ON_SAME_ENEMY:
                goal = StringDataMgr.Instance.GetString("Str_BJ_032");
                break;

            case CHALLENGE_TYPE.REGULAR_BIG_HIT_SAME_ENEMY:
                goal = StringDataMgr.Instance.GetString("Str_BJ_033");
                break;

            case CHALLENGE_TYPE.PERFECT_BIG_HIT_SAME_ENEMY:
                goal = StringDataMgr.Instance.GetString("Str_BJ_034");
                break;

            case CHALLENGE_TYPE.CHARGES_BIG_HIT_SAME_ENEMY:
                goal = StringDataMgr.Instance.GetString("Str_BJ_035");
                break;

            case CHALLENGE_TYPE.NO_HAMSTER_DROP_DOWN:
                goal = StringDataMgr.Instance.GetString("Str_BJ_036");
                break;

            case CHALLENGE_TYPE.PERFECT_ATK_KILL_MARLO:
                goal = StringDataMgr.Instance.GetString("Str_BJ_037");
                break;

            case CHALLENGE_TYPE.COLLECT_SEEDS:
                goal = StringDataMgr.Instance.GetString("Str_BJ_038");
                break;
            case CHALLENGE_TYPE.NO_HAMSTER_LEFT_BEHIND:
                goal = StringDataMgr.Instance.GetString("Str_BJ_039");
                break;

            case CHALLENGE_TYPE.BREAK_ALL_WOOD_PLANKS:
                goal = StringDataMgr.Instance.GetString("Str_BJ_040");
                break;

            case CHALLENGE_TYPE.NO_HAMSTER_LEFT_BEHIND_ELEVATOR:
                goal = StringDataMgr.Instance.GetString("Str_BJ_041");
                break;

            case CHALLENGE_TYPE.NO_HAMSTER_LEFT_BEHIND_BALLROOM:
                goal = StringDataMgr.Instance.GetString("Str_BJ_042");
                break;
        }

        // string.Format throws a FormatException if a template holds a placeholder index above
        // {0}, since only one argument is passed.
        return string.Format(goal, amount);
    }

    /// <summary>
    /// Reports whether challenge slot idx (0 to 2) is marked done by a "1" in the stage's digit
    /// code; for a code such as "101", slots 0 and 2 are true and slot 1 false. idx of 3 or more,
    /// or no current stage, returns false.
    /// </summary>
    public bool GetChallengeCheckMarkState(int idx)
    {
        if ( idx >= 3)
        {
            return false;
        }

        if (CurrentPlayStage == null)
        {
            return false;
        }

        if (CurrentPlayStage.StageGoalDigitCode[idx].ToString() == "1")
        {
            return true;
        }

        return false;
    }
     
    /// <summary>
    /// Sums GetStar over every stage whose DistrictName equals worldName, so it expects a district
    /// name such as "Canal District" rather than a world ID; an unknown name returns 0.
    /// </summary>
    public int GetCollectedCitizensInWorld(string worldName)
    {
        int amount = 0;

        for (int i =0; i < LstGameStage.Count; i++)
        {
            if (LstGameStage[i].DistrictName == worldName)
            {
                amount += LstGameStage[i].GetStar;
            }
        }

        return amount;
    }

    /// <summary>
    /// Uses NowStageID and returns an empty string when that ID has no stage record.
    /// </summary>
    public string GetBeforeCutScene()
    {
        if (!dic_StageData.ContainsKey(NowStageID))
        {
            return string.Empty;
        }

        return GetBeforeCutScene(NowStageID);
    }

    /// <summary>
    /// Returns an empty string for an unknown stage ID, otherwise the cut scene name stored on that
    /// stage.
    /// </summary>
    public string GetBeforeCutScene(string stageID)
    {
        if (!dic_StageData.ContainsKey(stageID))
        {
            return string.Empty;
        }

        return dic_StageData[stageID].BeforeCutScene;
    }

    /// <summary>
    /// Same NowStageID guard as GetBeforeCutScene, returning the after-stage scene instead.
    /// </summary>
    public string GetAfterCutScene()
    {
        if (!dic_StageData.ContainsKey(NowStageID))
        {
            return string.Empty;
        }

        return GetAfterCutScene(NowStageID);

    }

    /// <summary>
    /// Returns an empty string for an unknown stage ID, otherwise the stored after-stage cut scene
    /// name.
    /// </summary>
    public string GetAfterCutScene(string stageID)
    {
        if (!dic_StageData.ContainsKey(stageID))
        {
            return string.Empty;
        }

        return dic_StageData[stageID].AfterCutScene;
    }
}

/// <summary>
/// Serializable so Unity can show and keep these references when the type is a field of a
/// component; it holds one achievement row's widgets.
/// </summary>
[System.Serializable]
public class UIAchievementContent
{
    public GameObject grp_Achievement;
    public UnityEngine.UI.Image Icon;
    public TMPro.TextMeshProUGUI lab_AchievementName;
    public TMPro.TextMeshProUGUI txt_AchievementDesc;
    public TMPro.TextMeshProUGUI lab_Count;
    public TMPro.TextMeshProUGUI lab_AchievementTier;

    /// <summary>
    /// Initialized inline so code iterating the list never sees null even when no icons are
    /// assigned.
    /// </summary>
    public List<GameObject> LstProgressIcon = new List<GameObject>();
}

/// <summary>
/// Serializable holder for one stats row, a name label and a count label under a shared group
/// object.
/// </summary>
[System.Serializable]
public class UIStatsContent
{
    public GameObject grp_Stats;
    public TMPro.TextMeshProUGUI lab_StatName;
    public TMPro.TextMeshProUGUI lab_Count;
}
