/*
 * Pairs one serialized child widget with an offset value for it. Callers can change the offset at
 * runtime, but the widget reference itself can only be read.
 */
using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    [Serializable]
    public class CustomBaseIAWidgetData
    {
        [SerializeField]
        private BaseIAWidget _baseIAWidget;
        [SerializeField]
        private float _customSequenceOffset;

        public BaseIAWidget IAWidget
            {
                get { return this._baseIAWidget; }
            }

            public float CustomSequenceOffset
            {
                get { return this._customSequenceOffset; }
                set { this._customSequenceOffset = value; }
            }
    }
}
