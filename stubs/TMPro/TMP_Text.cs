// Stand-in for TextMesh Pro (TMPro): TMP_Text and TextMeshProUGUI hold the text they show and its font and size settings; TMP_SpriteAsset and TMP_FontAsset are blank assets.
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

        public TMP_FontAsset font { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_SpriteAsset : ScriptableObject { }

    public class TMP_FontAsset : ScriptableObject { }
}
