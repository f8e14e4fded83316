/// <summary>
/// The settings menu's web view for the update and event news pages; shown once a page has loaded.
/// </summary>
public class SettingUIWebView : UIWebView
{
    public static SettingUIWebView Instance;

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        CallOnLoadedEvent += OnLoaded;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        CallOnLoadedEvent -= OnLoaded;
    }

    public void ShowUpdateWebview()
    {
        Show(PluginWrapper.Instance.UpdateNewsLink);
    }

    public void ShowEventWebview()
    {
        Show(PluginWrapper.Instance.EventNewsLink);
    }

    private void Show(string url)
    {
        webViewObject.SetVisibility(false);
        LoadUrlAsync(url);
    }

    private void OnLoaded(string url)
    {
        webViewObject.SetVisibility(true);
    }
}
