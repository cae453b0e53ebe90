// Stand-in for TextMesh Pro (TMPro): text components keep their text and layout settings; no mesh is built or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Left = 513,
        Center = 514,
        Right = 516,
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;
        [SerializeField]
        protected float m_fontSize = 36f;
        [SerializeField]
        protected float m_lineSpacing;
        [SerializeField]
        protected float m_characterSpacing;
        [SerializeField]
        protected bool m_enableWordWrapping = true;
        [SerializeField]
        protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        /// <summary>
        /// Only the string is stored; the preferred sizes and textInfo that TextMesh Pro works out
        /// from the text are not computed here.
        /// </summary>
        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public float lineSpacing
        {
            get { return m_lineSpacing; }
            set { m_lineSpacing = value; }
        }

        public float characterSpacing
        {
            get { return m_characterSpacing; }
            set { m_characterSpacing = value; }
        }

        public bool enableWordWrapping
        {
            get { return m_enableWordWrapping; }
            set { m_enableWordWrapping = value; }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }
    }

    // The UI (canvas) text component.
    public class TextMeshProUGUI : TMP_Text
    {
    }

    // The world-space text component.
    public class TextMeshPro : TMP_Text
    {
    }
}
