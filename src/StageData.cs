using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stage (a row of XML_Stage): its kind, the battle or runner it plays (UsingID), its goals and
/// bonus objectives with their thresholds (kept as written, "%" removed), the bonus stage, the
/// look of the scene (background, sky box, colour and strength of the far enemies) and the
/// cut scenes around it.
/// </summary>
public class StageData
{
    public string StageID;
    public string StageNumber;
    public STAGE_TYPE StageType;
    public string UsingID;

    public List<CHALLENGE_TYPE> arrStageGoal = new List<CHALLENGE_TYPE>();
    public List<string> StageGoalThreshold = new List<string>();
    public List<CHALLENGE_TYPE> arrBonusObjective = new List<CHALLENGE_TYPE>();
    public List<string> BonusObjectiveThreshold = new List<string>();
    public string BonusObjectiveReward;

    public bool HasBonusStage;
    public string BonusStageSkyBox;
    public int KeysToUnlockSecretStage;

    public string BackgroundID;
    public string SkyboxID;

    public Color FarEnemyColor_PosB;
    public Color FarEnemyColor_PosC;
    public float FarEnemyStrength_PosB;
    public float FarEnemyStrength_PosC;

    public bool EnableGoodieBag;
    public bool EnableChargeAttack;

    public string BeforeCutScene;
    public string AfterCutScene;
}
