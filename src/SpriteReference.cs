using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of sprites looked up by name. A name it does not hold gives a blank sprite of that name,
/// made once and kept.
/// </summary>
public class SpriteReference : MonoBehaviour
{
    [SerializeField] private Sprite[] sprites;

    private Dictionary<string, Sprite> spriteDic;

    public Sprite GetSpriteByName(string spriteName)
    {
        if (spriteDic == null)
        {
            spriteDic = new Dictionary<string, Sprite>();
            foreach (Sprite sprite in sprites)
            {
                spriteDic[sprite.name] = sprite;
            }
        }

        Sprite found;
        if (!spriteDic.TryGetValue(spriteName, out found))
        {
            Texture2D blank = new Texture2D(1, 1);
            blank.name = spriteName;
            found = Sprite.Create(blank, new Rect(0, 0, 1, 1), Vector2.zero);
            spriteDic[spriteName] = found;
        }
        return found;
    }
}
