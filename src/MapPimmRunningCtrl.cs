/*
 * Moves the player's model on the world map between stage buttons by following waypoints stored in
 * a DOTweenPath, and dresses the model in the current equipment. MovingToStage builds a route with
 * MovingBetweenStage, MovingToBonus or MovingFromBonusToRootStage, and each of these turns the
 * inspector's per-stage 1-based waypoint ranges into a list of positions. MovingBetweenPoint then
 * tweens through that list one segment at a time. When the last segment ends, it either fires a
 * pending follow-up leg stored in OnGoBonusEvent or OnRunningCompleteEvent, or sets the idle
 * animation and commits stopTarget as the current stage. UpdatePimmEquipment attaches or reuses
 * item objects on rig bones and swaps the body texture.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Waypoint data for one stage, matched by StageString. Each int[] holds two 1-based waypoint
/// indices, [start, end], taken from PathCtrl.wps.
/// </summary>
[System.Serializable]
public class StageWayPointsDataStructure
{
	[SerializeField] private string _stageString;
	[SerializeField] private int _stageBtnPointIdx;
	[SerializeField] private int[] _toPreviousStage;
	[SerializeField] private int[] _toNextStage;
	[SerializeField] private int[] _toBonusStage;    
	[SerializeField] private GameObject[] _unlockNextStageDots;
	[SerializeField] private GameObject[] _unlockBonusDots;
	
	public string StageString => _stageString;
	public int StageBtnPointIdx => _stageBtnPointIdx;
	public int[] ToPreviousStage => _toPreviousStage;
	public int[] ToNextStage => _toNextStage;
	public int[] ToBonusStage => _toBonusStage;
	public GameObject[] UnlockNextStageDots => _unlockNextStageDots;
	public GameObject[] UnlockBonusDots => _unlockBonusDots;
}

public class MapPimmRunningCtrl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so a later instance replaces an earlier one.
    /// </summary>
    public static MapPimmRunningCtrl Instance { get; private set; }
    /// <summary>
    /// True from the start of MovingToStage until the final leg ends and idle is set.
    /// </summary>
    public bool IsRunning = false;
    /// <summary>
    /// Run once and cleared when the current route ends. Setting it also stops the idle and
    /// stop-target step for that route, so a chained leg can run first.
    /// </summary>
    public Action OnRunningCompleteEvent;
    /// <summary>
    /// A pending move into a bonus stage, run once when the route to the bonus root stage ends, and
    /// then cleared.
    /// </summary>
    public Action OnGoBonusEvent;
    [SerializeField] private DOTweenPath PathCtrl;
	[SerializeField] private GameObject PimmModelRoot;
	[SerializeField] private Animator PimmAniCtrl;    
    [SerializeField] private Animator ScooterAniCtrl;
    [SerializeField] private StageWayPointsDataStructure[] StageWayPointsData;
    /// <summary>
    /// Remembers which item object is shown for each item slot, so the next equipment update can
    /// hide it or reuse it.
    /// </summary>
    private ModelLook CurrentModelLook = new ModelLook();
    /// <summary>
    /// The body's starting diffuse texture, kept so the body can go back to it when the jacket slot
    /// is empty.
    /// </summary>
    private Texture2D InitJacket;
    
    /// <summary>
    /// The root stage passed from MovingFromBonusToRootStage to the delayed ShowSeed call.
    /// </summary>
    private string showingSeedStageRoot = String.Empty;
    public string currentPimmStageString = String.Empty;
    /// <summary>
    /// The stage that becomes currentPimmStageString when a route ends without a pending callback.
    /// </summary>
    private string stopTarget = String.Empty;
	private Tween _pimmMoveTween;
    private void Awake()
    {
        Instance = this;
        GameObject pimmBodyMesh = PimmAniCtrl.transform.Find("Meshes/Default/Pim_Mesh").gameObject;
        Material mat = pimmBodyMesh.GetComponent<SkinnedMeshRenderer>().material;
        // Renderer.material gives this renderer its own material instance, so the texture read
        // here is the model's starting jacket.
        InitJacket = (Texture2D) mat.GetTexture("_DiffuseTexture");
    }
    protected virtual void OnEnable()
    {
        
    }
    protected virtual void OnDisable()
    {
        // Stops any running movement tween, so OnComplete cannot chain into a next segment while
        // the object is disabled.
        _pimmMoveTween.Kill();
    }
    // Start is called before the first frame update
    void Start()
    {
    }
    public void InitPimmPosition()
    {
        // With no current stage, the last played stage is read from the save. An empty saved value
        // falls back to "1-1".
        if (StageDataMgr.Instance.CurrentStageString == String.Empty)
        {
            string lastPlayStageString = HamsterSave.GetString("LatestPlayedStageString");
            lastPlayStageString = lastPlayStageString == String.Empty ? "1-1" : lastPlayStageString;
            SetPimmOnStageBtn(lastPlayStageString);
        }
        else
        {
            SetPimmOnStageBtn(StageDataMgr.Instance.CurrentStageString);
        }
        
    }
    public void SetPimmOnStageBtn(string LevelString)
    {
        // StageBtnPointIdx is 1-based. For example, a value of 5 places the model on wps[4].
        int wayPointIdx = GetPointsData(LevelString).StageBtnPointIdx - 1;
        PimmModelRoot.transform.position = PathCtrl.wps[wayPointIdx];
        currentPimmStageString = LevelString;
    }
    /// <summary>
    /// Moves from an explicit start stage by overwriting the tracked current stage first.
    /// </summary>
    void MovingToStage(string currentStageString, string targetStageString)
    {
        currentPimmStageString = currentStageString;
        MovingToStage(targetStageString);
    }
    public void MovingToStage(string targetStageString)
    {
        IsRunning = true;
        // When standing in a bonus stage, the model first walks back to the root stage. The
        // callback then resets the current stage to that root and calls MovingToStage again with
        // the same target, so the rest of the route starts from a normal stage.
        if (currentPimmStageString.Contains("Bonus"))
        {
            // Substring(0, 3) keeps only the first three characters, so a bonus stage name needs a
            // three-character root prefix.
            string BonusRootString = currentPimmStageString.Substring(0, 3); //1-3-Bonus01 剛好會只剩 1-3而已
            MovingFromBonusToRootStage(BonusRootString, () =>
            {
                currentPimmStageString = BonusRootString;
                MovingToStage(targetStageString);
            });  
            return;
        }
        if (targetStageString.Contains("Bonus"))
        {
            string BonusRootString = targetStageString.Substring(0, 3); //1-3-Bonus01 剛好會只剩 1-3而已
            // Walk to the bonus root stage first. When that leg ends, this stored action switches
            // stopTarget to the bonus stage itself and starts the branch path to it.
            OnGoBonusEvent=()=>
            {
                stopTarget = targetStageString;
                MovingToBonus(BonusRootString);
            };
            MovingBetweenStage(currentPimmStageString, BonusRootString);
        }
        else
        {
            MovingBetweenStage(currentPimmStageString, targetStageString);
        }

        // Runs right after the route starts, while currentPimmStageString still names the stage
        // being left, so this turns off the boss icon of the departure stage. MovingBetweenPoint
        // turns it on again at the destination.
        if (currentPimmStageString.Contains("MiniBoss") ||
            currentPimmStageString.Contains("-10"))
        {
            GameObject oldBtn = WorldMapCtrl.Instance.GetUIStageObjByStageNum(currentPimmStageString).btn_Stage;
            oldBtn.transform.parent.transform.parent.transform.Find("Floating Icon/world_map_boss").GetComponent<Animator>().SetBool("ToIconOff", true);
        }
    }

    /// <summary>
    /// Builds the branch path from a root stage into its bonus stage. It walks ToBonusStage[0] up
    /// to ToBonusStage[1] and leaves out a waypoint equal to the one before it, so joins between
    /// segments do not make zero-length steps.
    /// </summary>
    private void MovingToBonus(string bonusRootString)
    {
        List<Vector3> targetPath = new List<Vector3>();
        int startWayPointIdx = GetPointsData(bonusRootString).ToBonusStage[0];
        int endWayPointIdx=GetPointsData(bonusRootString).ToBonusStage[1];
        
        for (int ptIdx = startWayPointIdx; ptIdx <= endWayPointIdx; ptIdx++)
        {
            Vector3 nowWayPoint = PathCtrl.wps[ptIdx - 1];
            if (targetPath.Count == 0)
            {
                targetPath.Add(nowWayPoint);
            }
            else
            {
                if (nowWayPoint != targetPath[targetPath.Count - 1])
                {
                    targetPath.Add(nowWayPoint);
                }
            }
        }
        // Sets the root stage's seed object animator to "ToPimmOn" as the model heads into the
        // bonus branch.
        WorldMapCtrl.Instance.GetUIStageObjByStageNum(bonusRootString).btn_BonusStage_SeedObj.GetComponent<Animator>()
            .SetBool("ToPimmOn",true);
        MovingOnPath(targetPath);

    }
    /// <summary>
    /// Reverse of MovingToBonus: it walks ToBonusStage[1] down to ToBonusStage[0]. DoEvent becomes
    /// OnRunningCompleteEvent, so the idle step is skipped at the root and the caller's next leg
    /// runs instead.
    /// </summary>
    private void MovingFromBonusToRootStage(string bonusRootString, Action DoEvent=null)
    {
        OnRunningCompleteEvent = DoEvent;
        List<Vector3> targetPath = new List<Vector3>();
        int startWayPointIdx = GetPointsData(bonusRootString).ToBonusStage[1];
        int endWayPointIdx=GetPointsData(bonusRootString).ToBonusStage[0];
        for (int ptIdx = startWayPointIdx; ptIdx >= endWayPointIdx; ptIdx--)
        {
            Vector3 nowWayPoint = PathCtrl.wps[ptIdx - 1];
            if (targetPath.Count == 0)
            {
                targetPath.Add(nowWayPoint);
            }
            else
            {
                if (nowWayPoint != targetPath[targetPath.Count - 1])
                {
                    targetPath.Add(nowWayPoint);
                }
            }
        }

        // Each trigger is reset before it is set, so a trigger left over from an earlier call
        // cannot fire a second transition.
        PimmAniCtrl.ResetTrigger("DoHopOnScooter");
        PimmAniCtrl.SetTrigger("DoHopOnScooter");
        ScooterAniCtrl.ResetTrigger("DoHopOnScooter");
        ScooterAniCtrl.SetTrigger("DoHopOnScooter");
        showingSeedStageRoot = bonusRootString;
        // Shows the seed leave animation half a second after the model starts moving back out of
        // the bonus branch.
        HamsterdamExtensions.SetDelayCall(this,0.5f,ShowSeed);
        MovingOnPath(targetPath);
    }

    private void ShowSeed()
    {
        WorldMapCtrl.Instance.GetUIStageObjByStageNum(showingSeedStageRoot).btn_BonusStage_SeedObj.GetComponent<Animator>()
            .SetBool("ToPimmLeave",true);
    }

    /// <summary>
    /// Builds one path through every stage between current and target in play order. Forward, each
    /// stage from the current index up to target-1 adds its ToNextStage range. Backward, each stage
    /// from the current index down to target+1 adds its ToPreviousStage range in reverse. For
    /// example, going from index 2 to 4 uses the ToNextStage ranges of the stages at indices 2 and
    /// 3.
    /// </summary>
    void MovingBetweenStage(string currentStageString, string targetStageString, Action DoEvent = null)
    {
        // Clears any leftover callback unless one is passed, and records where the route should
        // stop.
        OnRunningCompleteEvent = DoEvent;
        stopTarget = targetStageString;
        PimmAniCtrl.ResetTrigger("DoHopOnScooter");
        PimmAniCtrl.SetTrigger("DoHopOnScooter");
        ScooterAniCtrl.ResetTrigger("DoHopOnScooter");
        ScooterAniCtrl.SetTrigger("DoHopOnScooter");
        
        List<Vector3> targetPath = new List<Vector3>();
         int currentPimmStageNumberProgressIdx =
             StageDataMgr.Instance.GetStageNumberProgressionIdx(currentStageString);
         int targetStageNumberProgressIdx = StageDataMgr.Instance.GetStageNumberProgressionIdx(targetStageString);

         // Equal indices take the else branch, where the loop does not run. The path stays empty,
         // and MovingBetweenPoint goes straight to its end-of-route step.
         if (targetStageNumberProgressIdx > currentPimmStageNumberProgressIdx)
         {
             for (int progressIdx = currentPimmStageNumberProgressIdx; progressIdx < targetStageNumberProgressIdx; progressIdx++)
             {
                 string stageStrIdx = StageDataMgr.Instance.LstGameStage[progressIdx].Stage.StageNumber;
                 int startWayPointIdx = GetPointsData(stageStrIdx).ToNextStage[0];
                 int endWayPointIdx = GetPointsData(stageStrIdx).ToNextStage[1];

                 for (int ptIdx = startWayPointIdx; ptIdx <= endWayPointIdx; ptIdx++)
                 {
                     // Waypoint ranges are 1-based, hence ptIdx - 1. A point equal to the last one
                     // added is skipped.
                     Vector3 nowWayPoint = PathCtrl.wps[ptIdx - 1];
                     if (targetPath.Count == 0)
                     {
                         targetPath.Add(nowWayPoint);
                     }
                     else
                     {
                         if (nowWayPoint != targetPath[targetPath.Count - 1])
                         {
                             targetPath.Add(nowWayPoint);
                         }
                     }
                 }
             }
         }
         else
         {
             for (int progressIdx = currentPimmStageNumberProgressIdx; progressIdx > targetStageNumberProgressIdx; progressIdx--)
             {
                 string stageStrIdx = StageDataMgr.Instance.LstGameStage[progressIdx].Stage.StageNumber;
                 int startWayPointIdx = GetPointsData(stageStrIdx).ToPreviousStage[0];
                 int endWayPointIdx = GetPointsData(stageStrIdx).ToPreviousStage[1];

                 for (int ptIdx = startWayPointIdx; ptIdx >= endWayPointIdx; ptIdx--)
                 {
                     Vector3 nowWayPoint = PathCtrl.wps[ptIdx - 1];
                     if (targetPath.Count == 0)
                     {
                         targetPath.Add(nowWayPoint);
                     }
                     else
                     {
                         if (nowWayPoint != targetPath[targetPath.Count - 1])
                         {
                             targetPath.Add(nowWayPoint);
                         }
                     }
                 }
             }
         }
         MovingOnPath(targetPath);
    }

    /// <summary>
    /// Linear search by exact stage string. Logs an error and returns null when no entry matches.
    /// </summary>
    public StageWayPointsDataStructure GetPointsData(string StageString)
    {
        for (int i = 0; i < StageWayPointsData.Length; i++)
        {
            if (StageWayPointsData[i].StageString == StageString)
            {
                return StageWayPointsData[i];
            }
        }
        Debug.LogError("No This Way Points Data : " + StageString);
        return null;
    }

    void MovingOnPath(List<Vector3> PointsInPath)
    {
        MovingBetweenPoint(PointsInPath,0);
    }

    /// <summary>
    /// Tweens from point currentPointIdx to the next one in 0.2 s at linear speed, and starts the
    /// next segment from OnComplete. A path of n points therefore takes (n-1)*0.2 s; for example, 6
    /// points take 1 s. With 0 or 1 points it goes straight to the end step.
    /// </summary>
    void MovingBetweenPoint(List<Vector3> PointsInPath,int currentPointIdx)
    {
	    // Kills any earlier tween, so only one segment chain drives the model at a time.
	    _pimmMoveTween.Kill();
	    if (currentPointIdx < PointsInPath.Count - 1)
        {
            Vector3 CurrentPosition = PointsInPath[currentPointIdx];
            _pimmMoveTween = DOTween.To(
                    () => CurrentPosition,
                    (localpos) => CurrentPosition = localpos, PointsInPath[currentPointIdx + 1],
                    0.2f).SetEase(Ease.Linear)
                .OnUpdate(() =>
                {
                    PimmModelRoot.transform.position = CurrentPosition;
                    // Turns the model toward the segment's end point on every update.
                    PimmModelRoot.transform.LookAt(PointsInPath[currentPointIdx + 1]);
                })
                .OnComplete(() =>
                {
                    // Snaps onto the exact end point before the next segment, so small tween
                    // errors do not add up.
                    PimmModelRoot.transform.position = PointsInPath[currentPointIdx + 1];
                    MovingBetweenPoint(PointsInPath,currentPointIdx + 1);
                })
				.Play();
        }
        else
        {
            // Only a route with no pending follow-up is final. It sets idle, commits stopTarget as
            // the current stage, clears IsRunning, and turns on the boss icon where the stop stage
            // name contains "MiniBoss" or "-10".
            if (OnRunningCompleteEvent == null && OnGoBonusEvent == null)
            {
                PimmAniCtrl.ResetTrigger("DoHopOnScooter");
                ScooterAniCtrl.ResetTrigger("DoHopOnScooter");
                PimmAniCtrl.SetTrigger("DoIdle");
                ScooterAniCtrl.SetTrigger("DoIdle");
                currentPimmStageString = stopTarget;
                IsRunning = false;
                if (stopTarget.Contains("MiniBoss") ||
                    stopTarget.Contains("-10"))
                {
                    GameObject newBtn = WorldMapCtrl.Instance.GetUIStageObjByStageNum(stopTarget).btn_Stage;
                    newBtn.transform.parent.transform.parent.transform.Find("Floating Icon/world_map_boss")
                        .GetComponent<Animator>().SetBool("ToIconOn", true);
                }
            }


            if (OnGoBonusEvent != null)
            {
                // Runs before the field is cleared. The action starts the next leg's first tween
                // and returns at once, so clearing it afterwards lets the next leg end as a final
                // route.
                OnGoBonusEvent();
                OnGoBonusEvent = null;
            }
            if (OnRunningCompleteEvent != null)
            {
                OnRunningCompleteEvent();
                OnRunningCompleteEvent = null;
            }
        }
    }

    /// <summary>
    /// Slots 0 and 1 are attached to the Head bone, and slot 2 to both hands. Each slot first hides
    /// its old object. If the equipped item has a Customization name, it reuses a child of that
    /// bone with the same name or creates one. Slot 3 swaps the body's diffuse texture instead of
    /// attaching an object.
    /// </summary>
    public void UpdatePimmEquipment()
    {
        for (int TypeIndex = 0; TypeIndex < 3; TypeIndex++)
        {
            if (ItemDataMgr.Instance.NowEquiped[TypeIndex] != null)
            {
                if (CurrentModelLook.dic_Type2Object[(ItemType)TypeIndex] != null)
                {
                    CurrentModelLook.dic_Type2Object[(ItemType)TypeIndex].SetActive(false);
                    if(TypeIndex==2)
                        CurrentModelLook.RightHandGloveObject.SetActive(false);
                }

                if (TypeIndex == 0||TypeIndex==1)
                {
                    GameObject Head =
                        PimmAniCtrl.GetComponent<RigDictionary>().FindRigTransformByName("Head").gameObject;
                    if (ItemDataMgr.Instance.NowEquiped[TypeIndex].Customization != String.Empty)
                    {
                        GameObject newObject;
                        // Objects created earlier stay under the bone and are named after their
                        // Customization without "(Clone)", so Find can reuse them instead of
                        // creating them again.
                        if (Head.transform.Find(ItemDataMgr.Instance.NowEquiped[TypeIndex].Customization) == null)
                        {
                            newObject = CreateItemObj(ItemDataMgr.Instance.NowEquiped[TypeIndex].Customization, "Head");
                        }
                        else
                        {
                            newObject = Head.transform.Find(ItemDataMgr.Instance.NowEquiped[TypeIndex].Customization)
                                .gameObject;
                        }

                        newObject.gameObject.SetActive(true);
                        CurrentModelLook.dic_Type2Object[(ItemType)TypeIndex] = newObject;
                    }
                    
                }

                if (TypeIndex == 2)
                {
                    GameObject LeftHand =
                        PimmAniCtrl.GetComponent<RigDictionary>().FindRigTransformByName("LeftHand").gameObject;
                    if (ItemDataMgr.Instance.NowEquiped[TypeIndex].Customization !=
                        String.Empty)
                    {
                        GameObject newObject;
                        if (LeftHand.transform.Find(ItemDataMgr.Instance.NowEquiped[TypeIndex].Customization) == null)
                        {
                            newObject = CreateItemObj(ItemDataMgr.Instance.NowEquiped[TypeIndex].Customization,
                                "LeftHand");
                        }
                        else
                        {
                            newObject = LeftHand.transform.Find(ItemDataMgr.Instance.NowEquiped[TypeIndex]
                                .Customization).gameObject;
                        }

                        newObject.gameObject.SetActive(true);
                        // The left-hand object is stored under the item's own Type, not under
                        // (ItemType)2 as the other slots are.
                        CurrentModelLook.dic_Type2Object[ItemDataMgr.Instance.NowEquiped[TypeIndex].Type] = newObject;
                        // For these item IDs the left-hand object is hidden again, so only the
                        // right-hand object stays visible.
                        if (ItemDataMgr.Instance.NowEquiped[TypeIndex].ItemID == "GLOVE_007" ||
                            ItemDataMgr.Instance.NowEquiped[TypeIndex].ItemID == "GLOVE_010" ||
                            ItemDataMgr.Instance.NowEquiped[TypeIndex].ItemID == "GLOVE_012" ||
                            ItemDataMgr.Instance.NowEquiped[TypeIndex].ItemID == "GLOVE_013" ||
                            ItemDataMgr.Instance.NowEquiped[TypeIndex].ItemID == "GLOVE_023")
                        {
                            newObject.gameObject.SetActive(false);
                        }
                    }

                    GameObject RightHand =
                        PimmAniCtrl.GetComponent<RigDictionary>().FindRigTransformByName("RightHand").gameObject;
                    if (ItemDataMgr.Instance.NowEquiped[TypeIndex].Customization !=
                        String.Empty)
                    {
                        GameObject newObject;
                        if (RightHand.transform.Find(ItemDataMgr.Instance.NowEquiped[TypeIndex].Customization) == null)
                        {
                            newObject = CreateItemObj(ItemDataMgr.Instance.NowEquiped[TypeIndex].Customization,
                                "RightHand");
                        }
                        else
                        {
                            newObject = RightHand.transform.Find(ItemDataMgr.Instance.NowEquiped[TypeIndex]
                                .Customization).gameObject;
                        }

                        newObject.gameObject.SetActive(true);
                        CurrentModelLook.RightHandGloveObject = newObject;
                    }
                }
            }
            else
            {
                // An empty slot hides its object and clears its entry. For slot 2 it also clears
                // the right-hand object.
                if (CurrentModelLook.dic_Type2Object[(ItemType)TypeIndex] != null)
                {
                    CurrentModelLook.dic_Type2Object[(ItemType)TypeIndex].SetActive(false);
                    CurrentModelLook.dic_Type2Object[(ItemType)TypeIndex] = null;
                    if (TypeIndex == 2)
                    {
                        CurrentModelLook.RightHandGloveObject.SetActive(false);
                        CurrentModelLook.RightHandGloveObject = null;
                    }
                }
            }
        }

        GameObject pimmBodyMesh = PimmAniCtrl.transform.Find("Meshes/Default/Pim_Mesh").gameObject;
        Material mat = pimmBodyMesh.GetComponent<SkinnedMeshRenderer>().material;
        if (ItemDataMgr.Instance.NowEquiped[3] != null)
        {
            Texture2D jacketColor =
                ItemDataMgr.Instance.GetJacketTexture(ItemDataMgr.Instance.NowEquiped[3].Customization);
            // A jacket item whose texture lookup returns null leaves the current texture
            // unchanged.
            if (jacketColor != null)
            {
                mat.SetTexture("_DiffuseTexture", jacketColor);
                CurrentModelLook.JacketTextureName = ItemDataMgr.Instance.NowEquiped[3].Customization;
            }
        }
        else
        {
            mat.SetTexture("_DiffuseTexture", InitJacket);
        }
    }

    /// <summary>
    /// Creates the item prefab under the named rig bone with zeroed local position and rotation and
    /// unit scale.
    /// </summary>
    private GameObject CreateItemObj(string Customization, string rootName)
    {
        GameObject itemPrefab = ItemDataMgr.Instance.GetItemPrefab(Customization);
        if (itemPrefab == null)
        {
            Debug.LogError("NULL");
        }

        GameObject ObjCreated = Instantiate(itemPrefab);
        ObjCreated.transform.SetParent(
            PimmAniCtrl.GetComponent<RigDictionary>().FindRigTransformByName(rootName));
        ObjCreated.transform.localPosition = Vector3.zero;
        ObjCreated.transform.localRotation = Quaternion.Euler(Vector3.zero);
        ObjCreated.transform.localScale = new Vector3(1, 1, 1);
        // Removes "(Clone)" so the object's name equals Customization, which the Find lookups in
        // UpdatePimmEquipment depend on.
        ObjCreated.name = ObjCreated.name.Replace("(Clone)", string.Empty);
        if (rootName == "RightHand")
        {
            // The right-hand copy is mirrored with a negative X scale and flipped by 180° on Y and
            // Z.
            ObjCreated.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 180));
            ObjCreated.transform.localScale = new Vector3(-1, 1, 1);
        }

        // Every object under the item that has a Cloth component also gets a ClothFix component.
        Cloth[] clothComponents = ObjCreated.GetComponentsInChildren<Cloth>();
        for (int i = 0; i < clothComponents.Length; i++)
        {
            CheckClothComponent(clothComponents[i].gameObject);
        }

        return ObjCreated;
    }

    private void CheckClothComponent(GameObject obj)
    {
        if (obj.GetComponent<Cloth>() != null)
        {
            obj.AddComponent<ClothFix>();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
