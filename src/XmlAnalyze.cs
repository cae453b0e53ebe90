/*
 * Turns parsed sheet rows into data records and stores them in the shared manager dictionaries,
 * with one method per sheet and a single shared instance. Each row arrives as a TypeConvert array
 * indexed by column. Most methods skip a row whose key is already stored, but the item, enemy and
 * string methods call Dictionary.Add directly, so a repeated key throws. Districts look up stages
 * by ID, so the stage sheet must be analyzed first. Battle rows marked "x" extend the battle
 * created before them through NowAnalyzeBattleID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class XmlAnalyze
{
    public XmlAnalyze() { }
    private static XmlAnalyze instance = new XmlAnalyze();

    public static XmlAnalyze Instance
    {
        get { return instance; }
    }


    /// <summary>
    /// Each new battle row sets this and the "x" continuation rows read it, so an "x" row needs a
    /// created battle row before it.
    /// </summary>
    string NowAnalyzeBattleID = null;
    public void XML_ItemData_Analyze(TypeConvert[] aoDatas)
    {
        ItemData Data = new ItemData();

        Data.ItemID = aoDatas[2].ToString();
        string[] TypeStr = { "SLOT1", "SLOT2", "SLOT3", "SLOT4" };
        // ItemType comes from the text's position in TypeStr, so "SLOT3" gives (ItemType)2.
        Data.Type = (ItemType)MuseExtensions.IndexOf(TypeStr, aoDatas[0].ToString());
        Data.ItemName = aoDatas[1].ToString();
        Data.Price = aoDatas[3].ToInt32();
        Data.Description = aoDatas[4].ToString();
        Data.UnlockStage = aoDatas[5].ToString();
        Data.Customization = aoDatas[6].ToString();
        Data.IconName = aoDatas[7].ToString();
        // Every loaded item starts neither bought nor equipped.
        Data.IsBuy = false;
        Data.IsEquiped = false;

        // Add throws if the same ItemID appears twice in the sheet.
        ItemDataMgr.Instance.dic_ItemData.Add(Data.ItemID, Data);
    }

    public void XML_EnemyData_Analyze(TypeConvert[] aoDatas)
    {
        // Blank rows are skipped, and so is the header row, whose first cell is the text EnemyID.
        if (aoDatas[0].ToString() == string.Empty) { return; }
        if (aoDatas[0].ToString() == "EnemyID") { return; }

        EnemyData Data = new EnemyData();

        Data.EnemyID = aoDatas[0].ToString();

        // An unknown type code leaves EnemyType unchanged.
        switch (aoDatas[1].ToString())
        {
            case "Sml": Data.EnemyType = eEnemyType.SMALL; break;
            case "Med": Data.EnemyType = eEnemyType.MEDIUM; break;
            case "Lrg": Data.EnemyType = eEnemyType.LARGE; break;
            case "MKJ": Data.EnemyType = eEnemyType.MOKUJIN; break;
        }
        Data.SpawnedLevel = aoDatas[2].ToInt32();
        Data.MaxHP = aoDatas[3].ToInt32();
        // "medium" gives 0.75, and any unknown or empty text falls back to 1.0, the same as
        // "large".
        switch (aoDatas[4].ToString())
        {
            case "small": Data.HPBarScale = 0.5f; break;
            case "medium": Data.HPBarScale = 0.75f; break;
            case "large": Data.HPBarScale = 1.0f; break;
            default: Data.HPBarScale = 1.0f; break;
        }
        Data.HowManyKOToDead = aoDatas[5].ToInt32();

        // An unknown costume text leaves CostumeType unchanged.
        switch (aoDatas[6].ToString())
        {
            case "CANAL": Data.CostumeType = eCostumeType.CANAL; break;
            case "RED_LIGHT": Data.CostumeType = eCostumeType.RED_LIGHT; break;
            case "MARLO": Data.CostumeType = eCostumeType.MARLO; break;
            case "SPECIAL": Data.CostumeType = eCostumeType.SPECIAL; break;
            case "RED": Data.CostumeType = eCostumeType.RED; break; // for test
        }
        Data.CostumeMaterial = aoDatas[7].ToString();

        switch (aoDatas[8].ToString())
        {
            case "GarbageCanLid": Data.Weapon = eWeaponType.GARBAGE_CAN_LID; break;
            case "SewerCover": Data.Weapon = eWeaponType.SEWER_COVER; break;
            case "RiotShield": Data.Weapon = eWeaponType.RIOT_SHIELD; break;
            case "Bat": Data.Weapon = eWeaponType.BAT; break;
            case "Board": Data.Weapon = eWeaponType.BOARD; break;
            case "Pan": Data.Weapon = eWeaponType.PAN; break;
            case "Beer": Data.Weapon = eWeaponType.BEER; break;
            case "Champagne": Data.Weapon = eWeaponType.CHAMPAGNE; break;
            default: Data.Weapon = eWeaponType.NONE; break;
        }
        // An empty weapon cell gives NONE and skips ArmedLevel and CanBlock, leaving them
        // unchanged. A non-empty weapon cell still reads columns 9 and 10, even when its name maps
        // to NONE.
        if (aoDatas[8].ToString() != string.Empty)
        {
            Data.ArmedLevel = aoDatas[9].ToInt32();
        }
        if (aoDatas[8].ToString() != string.Empty)
        {
            Data.CanBlock = aoDatas[10].ToBoolean();
        }

        Data.ChanceToSpawnWeapon = (float)aoDatas[11].ToDouble();

        if (aoDatas[12].ToString() != string.Empty)
        {
            Data.ReArmTimer_Min = (float)aoDatas[12].ToDouble();
        }
        if (aoDatas[13].ToString() != string.Empty)
        {
            Data.ReArmTimer_Max = (float)aoDatas[13].ToDouble();
        }
        Data.DmgFromExecution = (float)aoDatas[14].ToDouble();
        Data.DmgFromPushCounter = (float)aoDatas[15].ToDouble();
        Data.DmgFromLastMultiWindup = (float)aoDatas[16].ToDouble();
        Data.DmgFromNormal = (float)aoDatas[17].ToDouble();
        Data.DmgFromPerfectTimed = (float)aoDatas[18].ToDouble();
        Data.DmgFromTIA = (float)aoDatas[19].ToDouble();
        Data.RunAway = aoDatas[21].ToBoolean();
        Data.ThrownObject = aoDatas[22].ToString();
        Data.HealAmount = aoDatas[23].ToInt32();
        Data.NormalDmg = aoDatas[24].ToInt32();
        Data.TIADmg = aoDatas[25].ToInt32();
        Data.SpecialDmg = aoDatas[26].ToInt32();
        Data.HasArmor = aoDatas[28].ToBoolean();
        // Armored enemies read a multiplier from column 29, where 0 becomes 1: "0" and "1" both
        // give 1, while "2.5" stays 2.5. Without armor, SpecialAbility is left unchanged.
        if (Data.HasArmor)
        {
            Data.SpecialAbility = (float)aoDatas[29].ToDouble();
            Data.SpecialAbility = Data.SpecialAbility == 0 ? 1 : Data.SpecialAbility;
        }
        Data.RegularAtkProbability = (float)aoDatas[30].ToDouble();
        Data.MultiRegularAtkProbability = (float)aoDatas[31].ToDouble();
        Data.SpecialAtkProbability = (float)aoDatas[32].ToDouble();

        // Both "Blind" and "Blinded" map to BLINDED, and an empty cell gives NONE. Any other text
        // leaves DebuffType unchanged.
        switch (aoDatas[33].ToString())
        {
            case "": Data.DebuffType = eDebuffType.NONE; break;
            case "DOT": Data.DebuffType = eDebuffType.DOT; break;
            case "Drunk": Data.DebuffType = eDebuffType.DRUNK; break;
            case "Scared": Data.DebuffType = eDebuffType.SCARED; break;
            case "Blind":
            case "Blinded":
                Data.DebuffType = eDebuffType.BLINDED; break;
            case "KO Absorb": Data.DebuffType = eDebuffType.KO_ABSORB; break;
            case "Heal Absorb": Data.DebuffType = eDebuffType.HEAL_ABSORB; break;
        }
        // Negative strength or duration is clamped to 0, so "-20" becomes 0, while an empty cell
        // leaves the field unchanged.
        if (aoDatas[34].ToString() != string.Empty)
        {
            Data.DebuffStrength = aoDatas[34].ToSingle();
            Data.DebuffStrength = Mathf.Max(Data.DebuffStrength, 0); // debuff strength cannot below 0%, for absorb debuff
        }
        if (aoDatas[35].ToString() != string.Empty)
        {
            Data.DebuffDuration = aoDatas[35].ToSingle();
            Data.DebuffDuration = Mathf.Max(Data.DebuffDuration, 0); // debuff duration cannot below 0s, for absorb debuff
        }
        if (aoDatas[36].ToString() != string.Empty)
        {
            Data.DebuffByRegularAttack = aoDatas[36].ToBoolean();
        }
        // Pattern cells are split on commas without trimming and appended to whatever the lists
        // already hold, so "A, B" yields "A" and " B".
        if (aoDatas[37].ToString() != string.Empty)
        {
            Data.LstTIAPattern.AddRange(aoDatas[37].ToString().Split(','));
        }
        if (aoDatas[38].ToString() != string.Empty)
        {
            Data.LstTIAPattern_SortenTIAItem.AddRange(aoDatas[38].ToString().Split(','));
        }
        if (aoDatas[39].ToString() != string.Empty)
        {
            Data.LstSpecialPattern.AddRange(aoDatas[39].ToString().Split(','));
        }
        Data.RegularCounterTimeBoxSpeed_Normal = (float)aoDatas[40].ToDouble();
        Data.RegularCounterTimeBoxSpeed_Difficult = (float)aoDatas[41].ToDouble();
        Data.DizzyTime_Min = (float)aoDatas[42].ToDouble();
        Data.DizzyTime_Max = (float)aoDatas[43].ToDouble();

        // Add throws if the same EnemyID appears on two rows.
        EnemyDataMgr.Instance.dic_EnemyData.Add(Data.EnemyID, Data);
    }

    public void XML_StageData_Analyze(TypeConvert[] aoDatas)
    {
        // A StageID that is already loaded makes the whole row be skipped, so the first row for an
        // ID wins.
        if (StageDataMgr.Instance.dic_StageData.ContainsKey(aoDatas[0].ToString())) { return; }

        StageData Data = new StageData();

        Data.StageID = aoDatas[0].ToString();
        Data.StageNumber = aoDatas[1].ToString();
        switch (aoDatas[2].ToString())
        {
            case "FIGHTER": Data.StageType = STAGE_TYPE.FIGHTER; break;
            case "RUNNER": Data.StageType = STAGE_TYPE.RUNNER; break;
            case "BOSS": Data.StageType = STAGE_TYPE.BOSS; break;
        }
        Data.UsingID = aoDatas[3].ToString();
        List<string> lstStr = new List<string>();
        lstStr.Clear();
        string _str = aoDatas[4].ToString();
        // Goals are a comma list of integers cast to CHALLENGE_TYPE, so "3,5" gives two goals with
        // values 3 and 5. An empty cell splits into one empty string, which Convert.ToInt16
        // rejects with an exception.
        lstStr.AddRange(_str.Split(','));
        for (int i = 0; i < lstStr.Count; i++)
        {
            Data.arrStageGoal.Add((CHALLENGE_TYPE)Convert.ToInt16(lstStr[i]));
        }

        lstStr.Clear();
        string _str2 = aoDatas[5].ToString();
        // Percent signs are removed and thresholds stay as text, so "50%,3" becomes "50" and "3",
        // one per goal in the same order.
        _str2 = _str2.Replace("%", string.Empty);
        lstStr.AddRange(_str2.Split(','));
        for (int i = 0; i < lstStr.Count; i++)
        {
            Data.StageGoalThreshold.Add(lstStr[i]);
        }

        lstStr.Clear();
        string _str3 = aoDatas[6].ToString();
        lstStr.AddRange(_str3.Split(','));
        for (int i = 0; i < lstStr.Count; i++)
        {
            Data.arrBonusObjective.Add((CHALLENGE_TYPE)Convert.ToInt16(lstStr[i]));
        }

        lstStr.Clear();
        string _str4 = aoDatas[7].ToString();
        _str4 = _str4.Replace("%", string.Empty);
        lstStr.AddRange(_str4.Split(','));
        for (int i = 0; i < lstStr.Count; i++)
        {
            Data.BonusObjectiveThreshold.Add(lstStr[i]);
        }

        Data.BonusObjectiveReward = aoDatas[8].ToString();

        // An empty cell means there is no bonus stage, which avoids a conversion error on the
        // empty text.
        if (aoDatas[9].ToString() == string.Empty)
        {
            Data.HasBonusStage = false;
        }
        else
        {
            Data.HasBonusStage = aoDatas[9].ToBoolean();
        }
        Data.BonusStageSkyBox = aoDatas[10].ToString();

        // KeysToUnlockSecretStage keeps its existing value when the cell is empty.
        if (aoDatas[11].ToString() != string.Empty)
        {
            Data.KeysToUnlockSecretStage = aoDatas[11].ToInt16();
        }
        Data.BackgroundID = aoDatas[12].ToString();
        Data.SkyboxID = aoDatas[13].ToString();

        //////////////////////////////////////////////////////////////////////////////////////
        List<string> tempStrLst = new List<string>();
        // Colors are comma lists of 0–255 channels divided by 255, so "255,128,0,255" gives about
        // (1, 0.502, 0, 1). Fewer than four values make the indexing below throw, and any values
        // past the fourth are ignored.
        tempStrLst.AddRange(aoDatas[14].ToString().Split(','));
        List<float> tempFloatLst = new List<float>();
        for (int i = 0; i < tempStrLst.Count; i++)
        {
            tempFloatLst.Add((float)Convert.ToDouble(tempStrLst[i]) / 255f);
        }
        Data.FarEnemyColor_PosB = new Color(tempFloatLst[0], tempFloatLst[1], tempFloatLst[2], tempFloatLst[3]); // FarEnemyColorPosB

        tempStrLst.Clear();
        tempStrLst.AddRange(aoDatas[15].ToString().Split(','));
        tempFloatLst.Clear();
        for (int i = 0; i < tempStrLst.Count; i++)
        {
            tempFloatLst.Add((float)Convert.ToDouble(tempStrLst[i]) / 255f);
        }
        Data.FarEnemyColor_PosC = new Color(tempFloatLst[0], tempFloatLst[1], tempFloatLst[2], tempFloatLst[3]); // FarEnemyColorPosC
        //////////////////////////////////////////////////////////////////////////////////////

        Data.FarEnemyStrength_PosB = (float)aoDatas[16].ToDouble();
        Data.FarEnemyStrength_PosC = (float)aoDatas[17].ToDouble();
        Data.EnableGoodieBag = aoDatas[18].ToBoolean();
        Data.EnableChargeAttack = aoDatas[19].ToBoolean();
        Data.BeforeCutScene = aoDatas[20].ToString();
        Data.AfterCutScene = aoDatas[21].ToString();

        StageDataMgr.Instance.dic_StageData.Add(Data.StageID, Data);
    }

    public void XML_DistrictData_Analyze(TypeConvert[] aoDatas)
    {
        // Districts are keyed and deduplicated by their name in column 1, not by the ID in column
        // 0.
        if (StageDataMgr.Instance.dic_DistrictData.ContainsKey(aoDatas[1].ToString()))
            return;

        DistrictData Data = new DistrictData();

        Data.DistrictID = aoDatas[0].ToString();
        Data.DistrictName = aoDatas[1].ToString();
        // Each listed stage ID must already be in dic_StageData. An unknown ID throws
        // KeyNotFoundException in the loop below, after the district itself has been stored.
        Data.LstStageID.AddRange(aoDatas[3].ToString().Split(','));
        // Every district unlocks by stars, with the required count taken from column 2.
        Data.UnlockCondition = DISTRICT_UNLOCK.STARS;
        Data.ConditionNumber = aoDatas[2].ToInt32();

        StageDataMgr.Instance.dic_DistrictData.Add(Data.DistrictName, Data);


        // Adds one GameStage per listed ID to the shared LstGameStage, in list order. For a
        // three-stage list, index 0 is marked first and index 2 last. All stages start locked
        // except the first stage of the district named "Canal District".
        for (int i = 0; i < Data.LstStageID.Count; i++)
        {
            GameStage gstage = new GameStage();
            gstage.DistrictName = Data.DistrictName;
            gstage.Stage = StageDataMgr.Instance.dic_StageData[Data.LstStageID[i]];
            gstage.IsFirstStageInDistrict = (i == 0) ? true : false;
            gstage.IsLastStageInDistrict = (i == Data.LstStageID.Count - 1) ? true : false;
            gstage.Locked = true;
            if (Data.DistrictName == "Canal District" && i == 0)
                gstage.Locked = false;
            StageDataMgr.Instance.LstGameStage.Add(gstage);
        }
    }

    public void XML_BattleData_Analyze(TypeConvert[] aoDatas)
    {
        // A row whose ID cell is "x" adds another enemy chance to the battle in NowAnalyzeBattleID
        // instead of creating a battle. A new row with an existing ID returns before updating that
        // field, so the "x" rows after it attach to the last battle that was created.
        if (aoDatas[0].ToString() != "x")
        {
            if (StageDataMgr.Instance.dic_BattleData.ContainsKey(aoDatas[0].ToString()))
            {
                return;
            }

            BattleData oData = new BattleData();

            oData.BattleID = aoDatas[0].ToString();
            oData.EnemyCount = aoDatas[1].ToInt32();
            oData.IsSpecialSpawningRule = aoDatas[4].ToBoolean();
            oData.ProjectileProbability = (float)aoDatas[5].ToDouble();

            // The first enemy chance comes from the battle row itself, in columns 2 and 3.
            oData.LstEnemyAppearChance = new List<EnemyAppearChance>();
            EnemyAppearChance oChance = new EnemyAppearChance();
            oChance.EnemyID = aoDatas[2].ToString();
            oChance.Percent = (float)aoDatas[3].ToDouble();

            oData.LstEnemyAppearChance.Add(oChance);
            StageDataMgr.Instance.dic_BattleData.Add(oData.BattleID, oData);

            NowAnalyzeBattleID = oData.BattleID;
        }
        else
        {
            EnemyAppearChance oChance = new EnemyAppearChance();
            oChance.EnemyID = aoDatas[2].ToString();
            oChance.Percent = (float)aoDatas[3].ToDouble();
            StageDataMgr.Instance.dic_BattleData[NowAnalyzeBattleID].LstEnemyAppearChance.Add(oChance);
        }
    }

    public void XML_RunnerData_Analyze(TypeConvert[] aoDatas)
    {
        if (StageDataMgr.Instance.dic_RunnerData.ContainsKey(aoDatas[0].ToString()))
        {
            return;
        }

        RunnerData data = new RunnerData();

        data.RunnerID = aoDatas[0].ToString();
        data.RunningTime = (float)aoDatas[1].ToDouble();
        // Chunk names are split on commas without trimming.
        data.Chunks.Clear();
        data.Chunks.AddRange(aoDatas[2].ToString().Split(','));

        StageDataMgr.Instance.dic_RunnerData.Add(data.RunnerID, data);
    }

    public void XML_StringData_Analyze(TypeConvert[] aoDatas)
    {
        // There is no duplicate check here, so a repeated string ID throws at the first Add.
        string oStringID = aoDatas[0].ToString();
        StringDataMgr.Instance.dic_English.Add(oStringID, aoDatas[2].ToString());
        StringDataMgr.Instance.dic_TraditionalChinese.Add(oStringID, aoDatas[3].ToString());
        StringDataMgr.Instance.dic_SimplifiedChinese.Add(oStringID, aoDatas[4].ToString());
        StringDataMgr.Instance.dic_French.Add(oStringID, aoDatas[5].ToString());
        StringDataMgr.Instance.dic_German.Add(oStringID, aoDatas[6].ToString());
        StringDataMgr.Instance.dic_Italian.Add(oStringID, aoDatas[7].ToString());
        StringDataMgr.Instance.dic_Polish.Add(oStringID, aoDatas[8].ToString());
        StringDataMgr.Instance.dic_PortugeseBR.Add(oStringID, aoDatas[9].ToString());
        StringDataMgr.Instance.dic_Russian.Add(oStringID, aoDatas[10].ToString());
        StringDataMgr.Instance.dic_Spanish.Add(oStringID, aoDatas[11].ToString());
        StringDataMgr.Instance.dic_Japanese.Add(oStringID, aoDatas[12].ToString());
        StringDataMgr.Instance.dic_Korean.Add(oStringID, aoDatas[13].ToString());

        // ChineseCollect is appended with column 13, the same cell that was stored as Korean
        // above.
        StringDataMgr.Instance.ChineseCollect += aoDatas[13].ToString();

        // Each language dictionary is registered in dic_StringTable only on the first row. The
        // table holds references to those same dictionaries, so entries added by later rows show
        // through it.
        if (!StringDataMgr.Instance.dic_StringTable.ContainsKey(LANGUAGE.ENG))
        {
            StringDataMgr.Instance.dic_StringTable.Add(LANGUAGE.ENG, StringDataMgr.Instance.dic_English);
        }
        if (!StringDataMgr.Instance.dic_StringTable.ContainsKey(LANGUAGE.TRADITIONAL_CHINESE))
        {
            StringDataMgr.Instance.dic_StringTable.Add(LANGUAGE.TRADITIONAL_CHINESE, StringDataMgr.Instance.dic_TraditionalChinese);
        }
        if (!StringDataMgr.Instance.dic_StringTable.ContainsKey(LANGUAGE.SIMPLIFIED_CHINESE))
        {
            StringDataMgr.Instance.dic_StringTable.Add(LANGUAGE.SIMPLIFIED_CHINESE, StringDataMgr.Instance.dic_SimplifiedChinese);
        }
        if (!StringDataMgr.Instance.dic_StringTable.ContainsKey(LANGUAGE.FRENCH))
        {
            StringDataMgr.Instance.dic_StringTable.Add(LANGUAGE.FRENCH, StringDataMgr.Instance.dic_French);
        }
        if (!StringDataMgr.Instance.dic_StringTable.ContainsKey(LANGUAGE.GERMAN))
        {
            StringDataMgr.Instance.dic_StringTable.Add(LANGUAGE.GERMAN, StringDataMgr.Instance.dic_German);
        }
        if (!StringDataMgr.Instance.dic_StringTable.ContainsKey(LANGUAGE.ITALIAN))
        {
            StringDataMgr.Instance.dic_StringTable.Add(LANGUAGE.ITALIAN, StringDataMgr.Instance.dic_Italian);
        }
        if (!StringDataMgr.Instance.dic_StringTable.ContainsKey(LANGUAGE.POLISH))
        {
            StringDataMgr.Instance.dic_StringTable.Add(LANGUAGE.POLISH, StringDataMgr.Instance.dic_Polish);
        }
        if (!StringDataMgr.Instance.dic_StringTable.ContainsKey(LANGUAGE.PORTUGESE_BR))
        {
            StringDataMgr.Instance.dic_StringTable.Add(LANGUAGE.PORTUGESE_BR, StringDataMgr.Instance.dic_PortugeseBR);
        }
        if (!StringDataMgr.Instance.dic_StringTable.ContainsKey(LANGUAGE.RUSSIAN))
        {
            StringDataMgr.Instance.dic_StringTable.Add(LANGUAGE.RUSSIAN, StringDataMgr.Instance.dic_Russian);
        }
        if (!StringDataMgr.Instance.dic_StringTable.ContainsKey(LANGUAGE.SPANISH))
        {
            StringDataMgr.Instance.dic_StringTable.Add(LANGUAGE.SPANISH, StringDataMgr.Instance.dic_Spanish);
        }
        if (!StringDataMgr.Instance.dic_StringTable.ContainsKey(LANGUAGE.JAPANESE))
        {
            StringDataMgr.Instance.dic_StringTable.Add(LANGUAGE.JAPANESE, StringDataMgr.Instance.dic_Japanese);
        }
        if (!StringDataMgr.Instance.dic_StringTable.ContainsKey(LANGUAGE.KOREAN))
        {
            StringDataMgr.Instance.dic_StringTable.Add(LANGUAGE.KOREAN, StringDataMgr.Instance.dic_Korean);
        }
    }

    public void XML_AchievementData_Analyze(TypeConvert[] aoDatas)
    {
        // Achievements are keyed by the ID in column 1, and the first row for an ID wins.
        if (AchievementDataMgr.Instance.dic_AchievementData.ContainsKey(aoDatas[1].ToString()))
            return;

        AchievementData data = new AchievementData();

        data.AchievementName = aoDatas[0].ToString();
        data.AchievementID = aoDatas[1].ToString();
        data.IconName = aoDatas[2].ToString();
        data.Description = aoDatas[3].ToString();

        // Every achievement gets exactly three levels, each with its quantity in the column before
        // its name: columns 4/5, 6/7 and 8/9.
        AchievementLevelData leveldata = new AchievementLevelData();
        leveldata.LevelName = aoDatas[5].ToString();
        leveldata.Quantity = aoDatas[4].ToInt32();
        data.LstAchievementLevel.Add(leveldata);

        leveldata = new AchievementLevelData();
        leveldata.LevelName = aoDatas[7].ToString();
        leveldata.Quantity = aoDatas[6].ToInt32();
        data.LstAchievementLevel.Add(leveldata);

        leveldata = new AchievementLevelData();
        leveldata.LevelName = aoDatas[9].ToString();
        leveldata.Quantity = aoDatas[8].ToInt32();
        data.LstAchievementLevel.Add(leveldata);

        AchievementDataMgr.Instance.dic_AchievementData.Add(data.AchievementID, data);
    }

    public void XML_StatsData_Analyze(TypeConvert[] aoDatas)
    {
        // Stats are keyed by column 1, and the first row for an ID wins.
        if (AchievementDataMgr.Instance.dic_StatsData.ContainsKey(aoDatas[1].ToString()))
            return;

        StatsData Data = new StatsData();

        Data.StatsName = aoDatas[0].ToString();
        Data.StatsID = aoDatas[1].ToString();
        Data.StringID = aoDatas[2].ToString();


        AchievementDataMgr.Instance.dic_StatsData.Add(Data.StatsID, Data);
    }


    public void XML_MoveData_Analyze(TypeConvert[] aoDatas)
    {
        // Moves are keyed by column 0, and the first row for an ID wins.
        if (AchievementDataMgr.Instance.dic_MoveData.ContainsKey(aoDatas[0].ToString()))
            return;

        MoveData Data = new MoveData();

        Data.MoveID = aoDatas[0].ToString();
        Data.VideoName = aoDatas[1].ToString();
        Data.TechniqueName = aoDatas[2].ToString();
        Data.MoveName = aoDatas[3].ToString();
        Data.MoveDescription = aoDatas[4].ToString();


        AchievementDataMgr.Instance.dic_MoveData.Add(Data.MoveID, Data);
    }

}
