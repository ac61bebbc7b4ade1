// Stand-in for TMPro.TMP_Text: the text and its face colour as state; no glyphs are laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }

        public Color32 faceColor { get; set; } = new Color32(255, 255, 255, 255);
    }
}
