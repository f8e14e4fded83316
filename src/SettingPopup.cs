using CalviNor;

/// <summary>
/// The settings popup. The news pages it shows close with it, and whatsNewClosed tells its menu so.
/// </summary>
public class SettingPopup : SimplePopup
{
    public event MethodVoid whatsNewClosed;

    public override void Close()
    {
        if (whatsNewClosed != null)
        {
            whatsNewClosed();
        }
        base.Close();
    }
}
