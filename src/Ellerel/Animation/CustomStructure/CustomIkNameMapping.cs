/*
 * Pairs a lookup name with an IK controller for serialized lists, and defines a placeholder
 * controller whose Activate and Deactivate only log and whose Start and LateUpdate do nothing.
 */
using System;
using UnityEngine;

namespace Ellerel.Animation.CustomStructure
{
    [Serializable]
    public class CustomIkNameMapping
    {
        public string Name;
        public IKControl IKControl;
    }

    internal class DummyIkControl : IKControl
    {
        public override void Activate()
        {
            Debug.Log("You are activate a dummy IKControl.");
        }

        public override void Deactivate()
        {
            Debug.Log("You are deactivate a dummy IKControl.");
        }

        protected override void Start()
        {
        }

        protected override void LateUpdate()
        {
        }
    }
}
