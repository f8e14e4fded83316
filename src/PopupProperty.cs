/// <summary>
/// Keys of the Hashtable given to PopupManager.ShowPopup; Prefab holds the popup prefab.
/// </summary>
public enum PopupProperty
{
    Prefab,
    Title,
    Description,
    Image,
    ConfirmButton,
    DismissButton,
    FrameSize
}
