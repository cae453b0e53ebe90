using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// The RootStage's number and id we are going to set this citizen setting for
    /// </summary>
    [System.Serializable]
    public class BonusRunnerCitizenSettingStructure
    {
        /// <summary>
        /// The actual stage number
        /// </summary>
        public string RootStageNumber => _rootStageNumber;
        /// <summary>
        /// The actual stage id
        /// </summary>
        public string RootStageID => _rootStageID;
        /// <summary>
        /// The actual citizen's count in this stage
        /// </summary>
        public int CitizensCount => _citizensCount;

        /// <summary>
        /// The stage number and id are both strings, so a stage number is matched as text, not as a
        /// number.
        /// </summary>
        [SerializeField] private string _rootStageNumber = string.Empty;
        [SerializeField] private string _rootStageID = string.Empty;
        /// <summary>
        /// Each stage defaults to 6 citizens. At 5 s per citizen in the runner settings, that gives
        /// 30 s.
        /// </summary>
        [SerializeField] private int _citizensCount = 6;
    }
}
