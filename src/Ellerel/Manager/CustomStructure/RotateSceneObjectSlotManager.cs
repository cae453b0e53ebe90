/*
 * Divides a ring around a rotating root into 24 equal angular slots, each holding a bottom-up
 * stack of crates and citizens, and works out which slot a world position falls in. Initial must
 * run first: it builds the slot transforms and a helper locator whose local position drives the
 * slot lookup. While an attack window opened by StartLowAttackDetecting or StartMidAttackDetecting
 * is active, Update maps the boss's tail or right hand to a slot each frame, breaks one stack
 * level there and hurts a player standing in that slot. BreakAndRespawnAllCrates rebuilds the
 * whole ring and keeps Respawning raised until citizens are placed.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Ellerel.Parameter.CustomStructure;

namespace Ellerel.Manager.CustomStructure
{
    internal class RotateSceneObjectSlotManager
    {
        /// <summary>
        /// Gives the angle per slot (360 / 24 = 15 degrees) and the modulus for wrapping slot
        /// indexes; the fixed 12 in GetGameObjectLocation is half of this count.
        /// </summary>
        public static readonly int SLOT_QUANTITY = 24;

        private ThirdBossFightPhase2Structure _usingParam;
        private IList<RotateSceneObjectSlot> _slots;
        private Transform _root;
        private Transform _calcPlayerLocator;
        /// <summary>
        /// Slot indexes already swept in the current attack window, so each slot is processed at
        /// most once per window; cleared whenever a new window opens.
        /// </summary>
        private IList<int> _hasAttackedBlock;
        private bool _isDetectingAttacking;
        private bool _isLowAttack;
        /// <summary>
        /// Rig bone whose position is mapped to a slot each frame: the tail for low attacks, the
        /// right hand for mid attacks.
        /// </summary>
        private Transform _refAttackPoint;
        /// <summary>
        /// Set while crates and citizens are being rebuilt; read through Respawning to hold off
        /// attacks.
        /// </summary>
        private bool _respawning;

        public RotateSceneObjectSlotManager()
        {

        }

        /// <summary>
        /// Builds the slot hierarchy under rotationRoot, so every slot and the locator turn with
        /// it.
        /// </summary>
        public void Initial(Transform rotationRoot)
        {
            _usingParam = EllerelParameter.Instance.UsingParam.ThirdBossFightPhase2Parameter;

            _hasAttackedBlock = new List<int>();
            GameObject go = new GameObject("Slots_Root");
            go.transform.SetParent(rotationRoot);
            _root = go.transform;

            // Helper transform under the slot root; GetGameObjectLocation moves it onto a world
            // point to read that point in the ring's local frame.
            go = new GameObject("CalcPlayerLocator");
            go.SetGameObjectIcon(EllerelExtensions.eEditorGameObjectIcon.ICON_NAME, 5);
            go.transform.SetParent(_root);
            _calcPlayerLocator = go.transform;

            _slots = new List<RotateSceneObjectSlot>();
            float angle = 360f / SLOT_QUANTITY;
            float curAngle = 0f;
            for (int index = 0; index < SLOT_QUANTITY; index++)
            {
                go = new GameObject($"Slots_{index}");
                go.transform.SetParent(_root);
                // Slot i is turned i × 15 degrees about Y; the extra 360 gives the same
                // orientation. With each slot root offset by (-87, 0, 0), slot 0 sits on the -X
                // side of the ring, slot 6 on +Z and slot 18 on -Z in the root's local space.
                go.transform.localRotation = Quaternion.Euler(0f, curAngle + 360f, 0f);
                RotateSceneObjectSlot slot = new RotateSceneObjectSlot();
                slot.Initial(go.transform, index);
                _slots.Add(slot);
                curAngle += angle;
            }
        }

        /// <summary>
        /// Opens a low-attack window that tracks the tail; swept slots lose only their bottom
        /// object.
        /// </summary>
        internal void StartLowAttackDetecting()
        {
            InitialAttackDetecting();
            _isLowAttack = true;
            _refAttackPoint = Boss003RunnerPhaseCtrl.Get().RigDictionary.FindRigTransformByName("Tail");
        }

        /// <summary>
        /// Opens a mid-attack window that tracks the right hand; swept slots lose their second
        /// object.
        /// </summary>
        internal void StartMidAttackDetecting()
        {
            InitialAttackDetecting();
            _isLowAttack = false;
            _refAttackPoint = Boss003RunnerPhaseCtrl.Get().RigDictionary.FindRigTransformByName("RightHand");
        }

        private void InitialAttackDetecting()
        {
            _hasAttackedBlock.Clear();
            _isDetectingAttacking = true;
        }

        internal void StopAttackDetecting()
        {
            _isDetectingAttacking = false;
        }
        
        /// <summary>
        /// Does nothing unless a window is open. The slot is recorded before the invincibility
        /// check, so a slot crossed while the player is invincible is not revisited in the same
        /// window.
        /// </summary>
        internal void Update()
        {
            int refSlotLoc = 0;
            if (!_isDetectingAttacking)
                return;
            refSlotLoc = GetGameObjectLocation(_refAttackPoint.position);
            refSlotLoc = Mathf.Clamp(refSlotLoc, 0, SLOT_QUANTITY - 1);
            if (_hasAttackedBlock.IndexOf(refSlotLoc) != -1)
                return;
            _hasAttackedBlock.Add(refSlotLoc);
            var ctrl = PlayerCtrlPhase4.Instance.GetComponentInParent<PlayerCtrlRunnerExt>();
            if (ctrl.IsInvincible)
                return;

            // The player is hurt only when standing in the same slot the bone has just reached.
            int playerLoc = GetPlayerLocation();
            if (_isLowAttack)
            {
                _slots[refSlotLoc].TryBreakLowObjects();
                if (refSlotLoc == playerLoc)
                {
                    // Low attacks land only when the player's animated model sits below a local
                    // height of 10, so a raised model is missed.
                    if (PlayerCtrlPhase4.Instance.AM.transform.localPosition.y < 10f)
                    {
                        // Invincibility is switched on before the hit and damage, so the
                        // IsInvincible check above skips further sweeps for the next 0.5 seconds.
                        PlayerCtrlPhase4.Instance.EnableInvincible(0.5f);
                        PlayerCtrlPhase4.Instance.GetHit(null, ePimmGetHitType.BRICK_GET_HIT);
                        PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP((int)_usingParam.UniverseAttackDamage, 0f);
                    }
                }
            }
            else
            {
                _slots[refSlotLoc].TryBreakMiddleObjects();
                if (refSlotLoc == playerLoc)
                {
                    // Mid attacks land only inside the height band between 14 and 28; a model
                    // below 14 or above 28 is missed.
                    if (PlayerCtrlPhase4.Instance.AM.transform.localPosition.y > 14f && PlayerCtrlPhase4.Instance.AM.transform.localPosition.y < 28f)
                    {
                        PlayerCtrlPhase4.Instance.EnableInvincible(0.5f);
                        PlayerCtrlPhase4.Instance.GetHit(null, ePimmGetHitType.BRICK_GET_HIT);
                        PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP((int)_usingParam.UniverseAttackDamage, 0f);
                    }
                }
            }
        }

        /// <summary>
        /// Searches every slot because the caller does not say where the object sits; a matching
        /// slot drops it and its remaining objects slide down to close the gap.
        /// </summary>
        public void RemoveSceneObject(BaseBoss003Phase002CharacterCtrl ctrl)
        {
            foreach (var slot in _slots)
            {
                if (slot._objects.Contains(ctrl))
                {
                    slot._objects.Remove(ctrl);
                    slot.Relocation();
                }
            }
        }

        /// <summary>
        /// Out-of-range indexes are clamped to the first or last slot, and one crate is added on
        /// top of that slot's stack.
        /// </summary>
        public void SpawnCrate(int index, int quantity)
        {
            index = Mathf.Clamp(index, 0, SLOT_QUANTITY - 1);

            _slots[index].SpawnCrate();
        }

        public void BreakAllObjects(bool isAttack = true)
        {
            foreach (var slot in _slots)
            {
                slot.BreakAllObjects(isAttack);
            }
        }

        /// <summary>
        /// Clears the ring, then fills slots in groups from a point ahead of the player around to
        /// just before a point behind it. Example with player slot 10, HeadSpawnSection 2 and
        /// TailSpawnSection 3: addLoc starts at 12 and minCmp is 7. Because addLoc is incremented
        /// before use, slots 13 to 23 and 0 to 6 get crates while slots 7 to 12 stay empty.
        /// </summary>
        public void BreakAndRespawnAllCrates(bool tween = true)
        {
            BreakAllObjects();

            int playerLoc = GetPlayerLocation();
            int addLoc = (playerLoc + _usingParam.HeadSpawnSection) % SLOT_QUANTITY;
            var minCmp = (playerLoc - _usingParam.TailSpawnSection + SLOT_QUANTITY) % SLOT_QUANTITY;
            int gap = 0;
            int curAmount = 0;
            // Unity's integer Random.Range excludes its upper bound, so the + 1 lets the
            // configured maximum be drawn.
            var maxCrates = Random.Range(_usingParam.MinMaxCratesForGroup.First, _usingParam.MinMaxCratesForGroup.Second + 1);
            while(true)
            {
                addLoc++;
                var nextLoc = (addLoc) % SLOT_QUANTITY;
                if (nextLoc == minCmp)
                    break;

                if (gap > 0)
                {
                    gap--;
                    continue;
                }
                // Within a group the first slot gets one crate, the middle slots two, and the last
                // slot one or two with even odds. A group of three gives 1, 2, then 1 or 2. A
                // group of one takes the first branch and gets a single crate.
                if (curAmount == 0)
                {
                    _slots[nextLoc].SpawnCrate();
                }
                else if (curAmount == maxCrates - 1)
                {
                    if (Random.value >= 0.5f)
                    {
                        _slots[nextLoc].SpawnCrate();
                        _slots[nextLoc].SpawnCrate();
                    }
                    else
                    {
                        _slots[nextLoc].SpawnCrate();
                    }
                }
                else
                {
                    _slots[nextLoc].SpawnCrate();
                    _slots[nextLoc].SpawnCrate();
                }
                curAmount++;
                // After a full group, the next gap slots are skipped and a new group size is
                // drawn.
                if (curAmount >= maxCrates)
                {
                    gap = Random.Range(_usingParam.MinMaxGap.First, _usingParam.MinMaxGap.Second + 1);
                    curAmount = 0;
                    maxCrates = Random.Range(_usingParam.MinMaxCratesForGroup.First, _usingParam.MinMaxCratesForGroup.Second + 1);
                }
            }
            // Respawning stays true until the citizens are placed, which with tweening happens
            // only after the falling animation reports completion.
            _respawning = true;
            System.Action finalAction = () => {
                // Citizens are placed on top of existing stacks, starting 5 slots past the player
                // and stepping 4 or 5 slots per try. A try that lands on a slot already holding a
                // citizen is skipped without moving the base, so fewer than CitizenSpawnAmount may
                // be added. Example: player in slot 20 gives base 1, and the first try lands in
                // slot 5 or 6.
                addLoc = (GetPlayerLocation() + 5) % SLOT_QUANTITY;
                for (int i = 0; i < _usingParam.CitizenSpawnAmount; i++)
                {
                    var nextLoc = (addLoc + Random.Range(4, 6)) % SLOT_QUANTITY;
                    if (_slots[nextLoc].GetCitizenQuantity() > 0)
                        continue;
                    _slots[nextLoc].SpawnCitizen();
                    addLoc = nextLoc;
                }
                _respawning = false;
            };

            if (!tween)
            {
                finalAction();
            }
            else
            {
                DoTweenFallingSpawnCrates(finalAction);
            }
        }

        /// <summary>
        /// Drops every object into place from 500 units above its resting height with a bouncing
        /// ease. Slots are visited from the one after the player's around to the one before it.
        /// Each duration grows by 0.2 seconds per stack level and 0.05 seconds per slot visited, so
        /// stacks settle in a staggered wave. Each finished tween bumps a shared counter, and the
        /// callback runs once that counter reaches the object count taken at the start.
        /// </summary>
        private void DoTweenFallingSpawnCrates(System.Action completeCallback)
        {
            int totalObjects = 0;
            foreach (var slot in _slots)
                foreach (var obj in slot._objects)
                    totalObjects++;

            int accuCompleteObjects = 0;
            int accuColu = 0;
            int playerLoc = GetPlayerLocation() % SLOT_QUANTITY;
            int accuslot = (playerLoc + 1) % SLOT_QUANTITY;
            while (accuslot != playerLoc)
            {
                var slotObjs = _slots[accuslot]._objects;
                for (int i = 0; i < slotObjs.Count; i++)
                {
                    var ctrl = slotObjs[i];
                    Transform tf = ctrl.transform;
                    // The resting position is captured before the object is lifted, and the tween
                    // returns the object to it.
                    Vector3 toPos = tf.localPosition;
                    tf.localPosition += new Vector3(0f, 500f, 0f);
                    DOTween.To(() => tf.localPosition, value => tf.localPosition = value, toPos, i * 0.2f + accuColu * 0.05f)
                        .SetEase(Ease.OutBounce)
                        .OnComplete(() =>
                        {
                            accuCompleteObjects++;
                            if (accuCompleteObjects >= totalObjects)
                                completeCallback.Invoke();
                        });
                }
                accuColu++;
                accuslot = (accuslot + 1) % SLOT_QUANTITY;
            }
        }

        /// <summary>
        /// Maps the player's world position to a slot index with the same lookup used for attack
        /// bones.
        /// </summary>
        internal int GetPlayerLocation()
        {
            return GetGameObjectLocation(PlayerCtrlPhase4.Instance.transform.position);
        }

        /// <summary>
        /// Moves the locator onto the point, flattens it onto the ring plane in local space, and
        /// measures its angle from the -X direction where slot 0 sits. With z ≥ 0 the angle of 0 to
        /// 180 maps straight to slots 0 to 12. With z &lt; 0 the mirrored angle is counted on from
        /// slot 12. Examples: local (0, 0, 87) gives 90 degrees and slot 6; local (0, 0, -87) gives
        /// 90 degrees and 12 + 6 = slot 18.
        /// </summary>
        private int GetGameObjectLocation(Vector3 refPoint)
        {
            _calcPlayerLocator.position = refPoint;
            _calcPlayerLocator.localPosition = new Vector3(_calcPlayerLocator.localPosition.x, 0f, _calcPlayerLocator.localPosition.z);
            Vector3 fixTangent = new Vector3(-87f, 0f, 0f);
            float npceAngle = Vector3.Angle(fixTangent.normalized, _calcPlayerLocator.localPosition.normalized);
            float sectionAngle = 360f / SLOT_QUANTITY;
            int locationNum = 0;
            if (_calcPlayerLocator.localPosition.z >= 0f)
            {
                locationNum = Mathf.FloorToInt(npceAngle / sectionAngle);
            }
            else
            {
                locationNum = 12;
                locationNum += Mathf.FloorToInt((180f - npceAngle) / sectionAngle);
            }
            return locationNum;
        }

        /// <summary>
        /// Clamps against the list count, so any index reads a real slot instead of throwing.
        /// </summary>
        public int GetCrateQuantity(int index)
        {
            index = Mathf.Clamp(index, 0, _slots.Count - 1);
            return _slots[index].GetCrateQuantity();
        }

        public int GetTotalCrateQuantity()
        {
            int amount = 0;
            foreach (var slot in _slots)
                amount += slot.GetCrateQuantity();
            return amount;
        }

        /// <summary>
        /// Summed over all slots; RotateSceneManager treats a total of zero as a reason to reset
        /// the attack.
        /// </summary>
        public int GetTotalCitizenQuantity()
        {
            int amount = 0;
            foreach (var slot in _slots)
                amount += slot.GetCitizenQuantity();
            return amount;
        }

        public bool Respawning { get { return _respawning; } set { _respawning = value; } }
    }

    /// <summary>
    /// One angular slot: a root offset 87 units along the slot's -X axis and an ordered list where
    /// list index equals stack level. Index 0 is the bottom, and each level sits 14.7 units above
    /// the previous one.
    /// </summary>
    internal class RotateSceneObjectSlot
    {
        public IList<BaseBoss003Phase002CharacterCtrl> _objects;
        public Transform Root;

        public RotateSceneObjectSlot()
        {

        }

        public void Initial(Transform parent, int index)
        {
            _objects = new List<BaseBoss003Phase002CharacterCtrl>();
            GameObject go = new GameObject($"Root_{index}");
            go.SetGameObjectIcon(EllerelExtensions.eEditorGameObjectIcon.LABEL, 4);
            go.transform.SetParent(parent);
            Root = go.transform;
            Root.localRotation = Quaternion.identity;
            Root.localPosition = new Vector3(-87f, 0f, 0f);
        }

        /// <summary>
        /// Stacks a new crate at the next free level. Only a crate placed on an empty slot is
        /// switched to the open form; any crate placed on top of something is solid.
        /// </summary>
        public void SpawnCrate()
        {
            var go = GameObject.Instantiate(RotateSceneManager.Get().CratePrefab);
            go.transform.SetParent(Root);
            go.transform.localRotation = Quaternion.identity;
            go.transform.localPosition = new Vector3(0f, _objects.Count * 14.7f, 0f);
            var ctrl = go.GetComponent<CrateCtrl>();
            ctrl.Initial();
            ctrl.SetBreakFmodEvent(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.MarloHitOneCageEvent);

            if (_objects.Count == 0)
                ctrl.SwitchToOpenCrate();
            else
                ctrl.SwitchToSolidCrate();
            _objects.Add(ctrl);
        }

        /// <summary>
        /// Citizens follow the same stacking rule as crates, so a citizen lands on top of whatever
        /// the slot already holds.
        /// </summary>
        public void SpawnCitizen()
        {
            var go = GameObject.Instantiate(RotateSceneManager.Get().CitizenPrefab);
            go.transform.SetParent(Root);
            go.transform.localRotation = Quaternion.identity;
            go.transform.localPosition = new Vector3(0f, _objects.Count * 14.7f, 0f);
            var ctrl = go.GetComponent<Boss003Phase002CitizenCtrl>();
            ctrl.Initial();
            _objects.Add(ctrl);
        }

        /// <summary>
        /// Animates every object to the height of its current list index over 0.1 seconds and opens
        /// a crate that has become the bottom object. The target height is computed when each tween
        /// is created.
        /// </summary>
        internal void Relocation()
        {
            for (int index = 0; index < _objects.Count; index++)
            {
                if (index == 0 && _objects[index] is CrateCtrl)
                    (_objects[index] as CrateCtrl).SwitchToOpenCrate();
                Transform tf = _objects[index].transform;
                DOTween.To(() => tf.localPosition, value => tf.localPosition = value, new Vector3(0f, index * 14.7f, 0f), 0.1f);
            }
        }

        public void BreakAllObjects(bool isAttack)
        {
            foreach (var ctrl in _objects)
            {
                ctrl.SetIsAttackByBoss(isAttack);
                ctrl.Break();
            }
            _objects.Clear();
        }

        /// <summary>
        /// Breaks the bottom object, then opens every remaining crate and lets the stack drop one
        /// level; an empty slot is left alone.
        /// </summary>
        public void TryBreakLowObjects()
        {
            if (_objects.Count == 0)
                return;
            var ctrl = _objects[0];
            _objects.Remove(ctrl);
            ctrl.Break();

            foreach (var item in _objects)
            {
                if (item is CrateCtrl)
                    (item as CrateCtrl).SwitchToOpenCrate();
            }
            Relocation();
        }

        /// <summary>
        /// Needs at least two objects; breaks only the second level and lets anything above it drop
        /// down.
        /// </summary>
        public void TryBreakMiddleObjects()
        {
            if (_objects.Count <= 1)
                return;
            var ctrl = _objects[1];
            _objects.Remove(ctrl);
            ctrl.Break();
            Relocation();
        }

        /// <summary>
        /// Breaks everything above the bottom object. The targets are copied out first so the list
        /// can shrink without disturbing the loop that collects them, and all of them are removed
        /// before any is broken.
        /// </summary>
        public void TryBreakMiddleUpperObjects()
        {
            if (_objects.Count <= 1)
                return;

            IList<BaseBoss003Phase002CharacterCtrl> breakList = new List<BaseBoss003Phase002CharacterCtrl>();
            for (int index = 1; index < _objects.Count; index++)
                breakList.Add(_objects[index]);
            for (int i = 0; i < breakList.Count; i++)
                _objects.Remove(breakList[i]);

            for (int index = 0; index < breakList.Count; index++)
                breakList[index].Break();

            Relocation();
        }

        /// <summary>
        /// Counts by runtime type, so citizens in the same stack are left out.
        /// </summary>
        public int GetCrateQuantity()
        {
            int amount = 0;
            foreach (var ctrl in _objects)
            {
                if (ctrl is CrateCtrl)
                    amount++;
            }
            return amount;
        }

        public int GetCitizenQuantity()
        {
            int amount = 0;
            foreach (var ctrl in _objects)
            {
                if (ctrl is Boss003Phase002CitizenCtrl)
                    amount++;
            }
            return amount;
        }

    }

}
