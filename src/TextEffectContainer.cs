/*
 * Registers itself as the scene's shared TextEffectContainer on Awake.
 */
using UnityEngine;

public class TextEffectContainer : SceneInstance<TextEffectContainer>
{
    private void Awake()
    {
        instance = this;
    }
}
