/*
 * Holds one named material property target that is serialized with its owner. It stores either a
 * float or a colour, with an eValueType tag saying which one applies. Both value fields always
 * exist, so the one the tag does not select keeps whatever value it last had.
 */
using UnityEngine;

namespace Ellerel.Animation.CustomStructure
{
    [System.Serializable]
    public class CustomMaterialValueScrtucure
    {
        [SerializeField]
        private string name;
        [SerializeField]
        private eValueType valueType;
        [SerializeField]
        private float floatValue;
        [SerializeField]
        private Color colorValue;

        /// <summary>
        /// A fresh entry is a float target of 0 with an empty name, and black as the unused colour.
        /// </summary>
        public CustomMaterialValueScrtucure()
        {
            name = string.Empty;
            valueType = eValueType.FLOAT;
            floatValue = 0f;
            colorValue = Color.black;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public eValueType ValueType
        {
            get
            {
                return valueType;
            }
            set
            {
                valueType = value;
            }
        }

        public float FloatValue
        {
            get
            {
                return floatValue;
            }
            set
            {
                floatValue = value;
            }
        }

        public Color ColorValue
        {
            get
            {
                return colorValue;
            }
            set
            {
                colorValue = value;
            }
        }
    }
}
