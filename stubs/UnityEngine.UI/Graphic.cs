// Stand-in for the engine's UnityEngine.UI Graphic and MaskableGraphic: the colour every UI graphic holds.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        /// <summary>Sizes the graphic to its content; a plain graphic has none.</summary>
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }
}
