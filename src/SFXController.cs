using CalviNor;

/// <summary>
/// Sound effects of the costume screen: each costume category has its own sound.
/// </summary>
public class SFXController : Singleton<SFXController>
{
    private const string CustomizationSoundPrefix = "Customization_";

    public void CustomizationSFX(string category)
    {
        SoundManager.Instance.Play(CustomizationSoundPrefix + category);
    }
}
