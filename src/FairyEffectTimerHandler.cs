/*
 * Keeps a fixed set of scene FairyTimer objects and two UI containers, handing out the first
 * inactive timer and a sprite dictionary shared through a static field.
 */
using UnityEngine;

public class FairyEffectTimerHandler : SceneInstance<FairyEffectTimerHandler> {
	[SerializeField]
	protected FairyTimer[] fairyEffectTimers;
    [SerializeField]
    protected Transform gestureBarContainer;
    public Transform GestureBarContainer
    {
        get
        {
            return gestureBarContainer;
        }
    }
    [SerializeField]
    protected Transform speechBarContainer;
    public Transform SpeechBarContainer
    {
        get
        {
            return speechBarContainer;
        }
    }
    void Awake()
	{
        instance = this;
    }

    /// <summary>
    /// Static, so the dictionary is loaded once and outlives this component.
    /// </summary>
    private static SpriteReference sprites;
    public static SpriteReference Sprites
    {
        get
        {
            if (sprites == null) sprites = Resources.Load<SpriteReference>("ImageDic/MiniInfoImages");
            return sprites;
        }
    }

    public FairyTimer GetTimerById(int id)
    {
        int selectIndex = 0;
        // If every timer is already active, index 0 is reused and faded in again.
        for (int i = 0; i < fairyEffectTimers.Length; i++)
        {
            if (!fairyEffectTimers[i].gameObject.activeSelf)
            {
                selectIndex = i;
                break;
            }
        }

        fairyEffectTimers[selectIndex].gameObject.SetActive(true);
        fairyEffectTimers[selectIndex].FadeIn();
        return fairyEffectTimers[selectIndex];
    }
}
