using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The row of rounds around the current one, each with its number and its stage's icon, and the
/// mark shown while the current round's boss is fought.
/// </summary>
public class StageProgress : SceneInstance<StageProgress>
{
    [SerializeField] private Image[] stageIcons;
    [SerializeField] private TextMeshProUGUI[] roundTexts;
    // The icon of the current round; those before it show the rounds passed.
    [SerializeField] private int currentIconIndex = 1;
    [SerializeField] private GameObject bossMark;
    [SerializeField] private SpriteReference stageSprites;

    private void Awake()
    {
        instance = this;
    }

    public void UpdateStageIcons(int round)
    {
        for (int i = 0; i < stageIcons.Length; i++)
        {
            int shownRound = round + i - currentIconIndex;
            bool exists = shownRound >= 1 && shownRound <= GameSetting.MaxStage;
            stageIcons[i].gameObject.SetActive(exists);
            if (exists)
            {
                // The same stage data as the round's Stage uses: RoundInStage rounds to a stage.
                StageData data = DataCenter.StageList[((shownRound - 1) / GameSetting.RoundInStage) % DataCenter.StageList.Count];
                stageIcons[i].sprite = stageSprites.GetSpriteByName(data.StageIcon);
                roundTexts[i].text = shownRound.ToString();
            }
        }
    }

    /// <summary>
    /// Moves the row on to a new round.
    /// </summary>
    public void ShiftStage(int round)
    {
        UpdateStageIcons(round);
    }

    public void SetStageStatus(bool isBoss)
    {
        bossMark.SetActive(isBoss);
    }
}
