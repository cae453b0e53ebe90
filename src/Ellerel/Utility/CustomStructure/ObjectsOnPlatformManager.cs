/*
 * Tracks which components stand on each of nine platforms and moves them down when their platform
 * breaks. Register and UnRegister keep each component in at most one platform list. Each component
 * has a status that is DEFAULT while it rests and FALLING while it moves. UpdateRegisterStatus
 * reads platform states from BossFightManager, and for each resting component on a broken platform
 * it finds a lower target with GetFallingIndex and starts the fall. Completion callbacks then
 * re-register the component on its new platform or, for a non-player object with no target,
 * destroy it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Ellerel.Character.CustomStructure;
using UnityEngine;

namespace Ellerel.Utility.CustomStructure
{
    public class ObjectsOnPlatformManager
    {
        enum eRegisterStatus
        {
            DEFAULT = 0,
            FALLING = 1,
            DESTROY = 100,
        }
        IList<IList<Component>> _register;
        IDictionary <Component, eRegisterStatus> _registerStatus;

        /// <summary>
        /// One list per platform index 0 to 8, matching the nine platforms of BossFightObjects.
        /// </summary>
        public ObjectsOnPlatformManager()
        {
            _registerStatus = new Dictionary<Component, eRegisterStatus>();
            _register = new List<IList<Component>>();
            for (int i = 0; i < 9; ++i)
            {
                _register.Add(new List<Component>());
            }
        }

        public void Register(Component register, int platformIdx)
        {
            // Removing first keeps a component in a single list, so registering it on a new
            // platform moves it.
            UnRegister(register);

            // Out-of-range indexes are clamped; for example, 11 is stored under 8.
            platformIdx = Mathf.Clamp(platformIdx, 0, 8);
            _register[platformIdx].Add(register);
            _registerStatus[register] = eRegisterStatus.DEFAULT;
        }

        public void UnRegister(Component register)
        {
            for (int i = 0; i < _register.Count; ++i)
            {
                _register[i].Remove(register);
            }
            if (_registerStatus.ContainsKey(register))
            {
                _registerStatus.Remove(register);
            }
        }

        public void UpdateRegisterStatus()
        {
            for (int i = 0; i < _register.Count; ++i )
            {
                foreach(Component register in _register[i] )
                {
                    if (BossFightManager.Get().PlaneDatas[i].CurrentStatus == eBossFightPlaneStatus.PLATFORM_BREAK)
                    {
                        // Components that are already FALLING are skipped, so a call made every
                        // frame starts only one fall per break.
                        if (_registerStatus[register] != eRegisterStatus.DEFAULT)
                            continue;
                        _registerStatus[register] = eRegisterStatus.FALLING;
                        int fallPlatformIndex = GetFallingIndex(i);
                        // Runs when the fall ends. With no target, the status returns to DEFAULT;
                        // otherwise Register moves the component to the target platform's list.
                        System.Action completeCallback = ()=>{ 
                            if (fallPlatformIndex == -1)
                                _registerStatus[register] = eRegisterStatus.DEFAULT;
                            else
                                Register(register, fallPlatformIndex);
                        };
                        if (register is PlayerCtrlBossFightExt)
                        {
                            (register as PlayerCtrlBossFightExt).FallToPlatform(fallPlatformIndex, completeCallback);
                        }
                        else
                        {
                            // With no platform below, the object sinks to y -20 under its current
                            // platform over 0.3 seconds. It is then removed as a barrier,
                            // unregistered and destroyed.
                            if (fallPlatformIndex < 0)
                            {
                                GameObject curPlatform = BossFightObjects.Get().GetPlatform(i);
                                Vector3 targetPos = curPlatform.transform.position;
                                targetPos.y = -20.0f;
                                Transform barrierTransform = register.transform;
                                DOTween.To(() => barrierTransform.position, (value) => barrierTransform.position = value, targetPos, 0.3f).OnComplete(() =>
                                {
                                    completeCallback();
                                    BossFightManager.Get().RemoveBarrier(register.gameObject);
                                    UnRegister(register);
                                    UnityEngine.Object.Destroy(register.gameObject);
                                });
                            }
                            else
                            {
                                GameObject platform = BossFightObjects.Get().GetPlatform(fallPlatformIndex);
                                Vector3 targetPos = platform.transform.position;

                                Transform barrierTransform = register.transform;
                                DOTween.To(() => barrierTransform.position, (value) => barrierTransform.position = value, targetPos, 0.3f).OnComplete(() =>
                                {
                                    completeCallback();
                                });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An index is blocked while any component, resting or falling, is listed under it.
        /// </summary>
        public bool IsBlocking(int platformIdx)
        {
            platformIdx = Mathf.Clamp(platformIdx, 0, 8);
            return _register[platformIdx].Count != 0;
        }

        /// <summary>
        /// Unregistered components report false instead of throwing.
        /// </summary>
        public bool IsFalling(Component register)
        {
            bool ret = false;
            if (!_registerStatus.ContainsKey(register))
                return ret;

            return _registerStatus[register] == eRegisterStatus.FALLING;
        }

        /// <summary>
        /// Steps down by three indexes while staying at or above 0 and returns the first platform
        /// in DEFAULT status, or -1 if none is found. From 7 it checks 4 and then 1; from 2 it
        /// returns -1 at once.
        /// </summary>
        private int GetFallingIndex(int currentIndex)
        {
            for (int i = currentIndex - 3; i >= 0; i -= 3)
            {
                if (BossFightManager.Get().PlaneDatas[i].CurrentStatus == eBossFightPlaneStatus.DEFAULT)
                    return i;
            }
            return -1;
        }
    }
}
