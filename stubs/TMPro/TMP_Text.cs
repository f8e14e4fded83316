// Stand-in for TextMesh Pro (TMPro): TMP_Text and TextMeshProUGUI hold the text they show and its size settings; TMP_SpriteAsset is a blank asset.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        public float fontSize { get; set; } = 36f;

        public float fontSizeMax { get; set; } = 72f;

        public bool enableAutoSizing { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_SpriteAsset : ScriptableObject { }
}
