// Stand-in for the engine's UnityEngine.UI Image: sprite, fill amount and direction, native size from the sprite.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        public bool fillClockwise { get; set; } = true;

        public override void SetNativeSize()
        {
            var rect = transform as RectTransform;
            if (sprite != null && rect != null) rect.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }
}
