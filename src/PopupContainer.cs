/// <summary>
/// The scene's object that the popups are shown under.
/// </summary>
public class PopupContainer : SceneInstance<PopupContainer>
{
    private void Awake()
    {
        instance = this;
    }
}
