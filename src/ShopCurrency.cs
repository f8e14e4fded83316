/// <summary>
/// Video and AppOnboard name the ad formats PluginWrapper shows through AdNetwork.
/// </summary>
public enum ShopCurrency
{
    Gem,
    Real,
    Video,
    AppOnboard
}
