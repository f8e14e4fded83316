using CalviNor;
using UnityEngine;

/// <summary>
/// Drops an artifact the player doesn't own yet once the round reaches its GiftLevel (0 = never),
/// one at a time: ArtifactDropped stays set until the dropped artifact is picked up (CoinEffect).
/// </summary>
public class ArtifactGiftController : SceneInstance<ArtifactGiftController>
{
    private static SpriteReference sprites;

    public static SpriteReference Sprites
    {
        get
        {
            if (sprites == null)
            {
                sprites = Resources.Load<SpriteReference>("ImageDic/ArtifactImages");
            }
            return sprites;
        }
    }

    public bool ArtifactDropped { get; set; }

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        ActionController.OnMonsterGenerated += OnMonsterGenerated;
    }

    void OnDisable()
    {
        ActionController.OnMonsterGenerated -= OnMonsterGenerated;
    }

    private void OnMonsterGenerated(EnemyType type)
    {
        if (ArtifactDropped)
        {
            return;
        }

        int round = DataCenter.Instance.CurrentStage.CurrentRound;
        foreach (ArtifactData data in DataCenter.ArtifactDataDic.Values)
        {
            if (data.GiftLevel > 0 && round >= data.GiftLevel && !DataCenter.Instance.ArtifactsList.Contains(data.Id))
            {
                ArtifactDropped = true;
                SceneInstance<ActiveEffectController>.Instance.SpecialArtifactRain(data);
                return;
            }
        }
    }
}
