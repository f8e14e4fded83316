/*
 * Shows what is lost while the hero named by the "id" parameter is dead, counts down its revive
 * timer, and offers an instant revive paid in gems. InitPopup subscribes CountDown and End to that
 * hero's dead timer, and OnDisable removes the same handlers, so reopening the popup does not
 * stack them. When the timer runs out the popup closes itself. OnClick revives at the discount
 * when gems sufficed at init time, or opens the gem shop otherwise.
 */
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class RevivePopup : SimplePopup
{
    [SerializeField] private Image icon;
    [SerializeField] private TMPro.TextMeshProUGUI description;
    [SerializeField] private Text dps;
    [SerializeField] private Text tapDamage;
    [SerializeField] private Text gold;
    [SerializeField] private Text critical;
    [SerializeField] private Text remainTime;
    [SerializeField] private TMPro.TextMeshProUGUI buttonDescription;
    [SerializeField] private Button comfirmButton;
    [SerializeField] private Sprite buttonLock;
    [SerializeField] private Sprite buttonBlue;

    private Hero data;
    private bool enoughGem;
    /// <summary>
    /// -1 means no hero has been set, and OnClick then skips both revive and shop.
    /// </summary>
    private int heroId = -1;
    protected override void InitPopup()
    {
        base.InitPopup();

        // The cast unboxes, so the "id" parameter must be stored as an int.
        heroId = (int)parameters["id"];
        PluginWrapper.Instance.HeroId = heroId;
        // When the hero is missing, TryGetValue leaves data null, no handlers are attached, and
        // OnDisable skips unsubscribing.
        if (DataCenter.Instance.HeroDic.TryGetValue(heroId, out data))
        {
            description.text = 
                string.Format(Localization.Get("txt_master_wounded"), Localization.Get(data.Data.Name));
            icon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.HeroTableView, data.Data.Icon);
            dps.text = "-" + data.Damage.ToDecimalDisplay();

            DeadDataSet diff = DataCenter.Instance.GetDeadDataDiffence(heroId);
            tapDamage.text = "-" + diff.TapDamage.ToDecimalDisplay();
            gold.text = "-" + diff.GoldModifier.ToPercentage();
            critical.text = "-" + diff.CriticalDamageModifier.ToPercentage();

            // The gem check is stored here and not repeated in OnClick, so a balance change while
            // the popup is open is not seen.
            enoughGem = DataCenter.Instance.CheckReviveCost(heroId, out long needed, GameSetting.ReviveDiscount);
            buttonDescription.text = "<sprite=1>  " + needed.ToString() + " " + Localization.Get("txt_master_recover_now");

            data.HeroAnimation.DeadTimer.OnCounting += CountDown;
            data.HeroAnimation.DeadTimer.OnTimeIsUp += End;
        }
    }

    /// <summary>
    /// Removes exactly the two handlers added in InitPopup.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        if (data != null)
        {
            data.HeroAnimation.DeadTimer.OnCounting -= CountDown;
            data.HeroAnimation.DeadTimer.OnTimeIsUp -= End;
        }
    }

    protected void CountDown(float remain, float total)
    {
        // Seconds are rounded to the nearest whole number, so 12.6 remaining shows as 13.
        remainTime.text = Mathf.RoundToInt(remain).ToTimeFormat();
    }

    protected void End(int timerId)
    {
        Close();
    }

    public void OnClick()
    {
        if (heroId != -1)
        {
            if (enoughGem)
            {
                // The flag is set before ReviveHero runs, so that call already sees it on.
                SceneInstance<ActionController>.Instance.InstantRevive = true;
                SceneInstance<ActionController>.Instance.ReviveHero(heroId, GameSetting.ReviveDiscount);
            }
            else
            {
                SceneInstance<PopupManager>.Instance.ShowGemShopPopup();
            }
        }

        // Runs in every branch, even when no hero was set.
        Close();
    }
}
