// Stand-in for UnityEngine.UI.InputField: keeps its text, filtered by the character validation, and reports changes.
using System;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        /// <summary>
        /// Only three modes exist in this stub; Unity's CharacterValidation also has Alphanumeric,
        /// Name and EmailAddress.
        /// </summary>
        public enum CharacterValidation
        {
            None,
            Integer,
            Decimal
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public CharacterValidation characterValidation
        {
            get { return m_CharacterValidation; }
            set { m_CharacterValidation = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = Validate(value ?? string.Empty);
                if (m_Text == v)
                {
                    return;
                }
                m_Text = v;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        // Integer keeps digits and a leading minus; Decimal also keeps one decimal point.
        private string Validate(string input)
        {
            if (m_CharacterValidation == CharacterValidation.None)
            {
                return input;
            }
            StringBuilder kept = new StringBuilder();
            bool point = false;
            foreach (char c in input)
            {
                if (c >= '0' && c <= '9')
                {
                    kept.Append(c);
                }
                else if (c == '-' && kept.Length == 0)
                {
                    kept.Append(c);
                }
                else if (c == '.' && m_CharacterValidation == CharacterValidation.Decimal && !point)
                {
                    point = true;
                    kept.Append(c);
                }
            }
            return kept.ToString();
        }
    }
}
