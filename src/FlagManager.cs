using System.Collections.Generic;
using CalviNor;
using UnityEngine;

/// <summary>
/// Country flags by ISO country code, loaded from Resources/Flags once each.
/// </summary>
public class FlagManager : Singleton<FlagManager>
{
    private readonly Dictionary<string, Sprite> flags = new Dictionary<string, Sprite>();

    public Sprite GetImage(string countryCode)
    {
        string code = countryCode.ToLowerInvariant();
        Sprite flag;
        if (!flags.TryGetValue(code, out flag))
        {
            flag = Resources.Load<Sprite>("Flags/" + code);
            flags[code] = flag;
        }
        return flag;
    }
}
