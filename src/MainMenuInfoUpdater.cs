/*
 * Keeps the main menu's damage, gem and key labels in step with DataCenter. OnEnable subscribes to
 * the DPS and currency events and fills every label once, so changes made while the menu was
 * disabled still show. OnDisable unsubscribes the same handlers.
 */
using UnityEngine;
using TMPro;

public class MainMenuInfoUpdater : SceneInstance<MainMenuInfoUpdater>
{
    [SerializeField]
    private TextMeshProUGUI tapDamage;
    [SerializeField]
    private TextMeshProUGUI heroDamage;
    [SerializeField]
    private TextMeshProUGUI currentDamage;
    [SerializeField]
    private TextMeshProUGUI gemCount;
    [SerializeField]
    private TextMeshProUGUI keyCount;

    void Awake()
    {
        // Sets the inherited instance field to this object.
        instance = this;
    }

    void OnEnable()
    {
        DataCenter.OnTotalDPSUpdated += OnTotalDPSUpdated;

        ActionController.OnPremiumCurrencyIncreased += UpdateGemCount;
        ActionController.OnRelicsIncreased += UpdateKeyCount;

        UpdateInfo();
        UpdateGemCount(0);
        UpdateKeyCount(0);
    }

    void OnDisable()
    {
        DataCenter.OnTotalDPSUpdated -= OnTotalDPSUpdated;

        ActionController.OnPremiumCurrencyIncreased -= UpdateGemCount;
        ActionController.OnRelicsIncreased -= UpdateKeyCount;
    }

    /// <summary>
    /// Any DPS change redraws all three damage labels, whatever the value passed.
    /// </summary>
    private void OnTotalDPSUpdated(double data)
    {
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        currentDamage.text = DataCenter.Instance.CurrentTotalDPS.ToDecimalDisplay();
        tapDamage.text = DataCenter.Instance.GetTapDamage().ToDecimalDisplay();
        heroDamage.text = DataCenter.Instance.CurrentHeroDamage.ToDecimalDisplay();
    }

    /// <summary>
    /// The event argument is ignored; the label always shows DataCenter's current total.
    /// </summary>
    private void UpdateGemCount(long i)
    {
        gemCount.text = DataCenter.Instance.PremiumCurrency.ToDecimalDisplay();
    }

    private void UpdateKeyCount(long i)
    {
        keyCount.text = DataCenter.Instance.Relics.ToDecimalDisplay();
    }

    /// <summary>
    /// Refreshes both currency labels at once, for callers outside the events.
    /// </summary>
    public void UpdateCurrency()
    {
        gemCount.text = DataCenter.Instance.PremiumCurrency.ToDecimalDisplay();
        keyCount.text = DataCenter.Instance.Relics.ToDecimalDisplay();
    }
}
