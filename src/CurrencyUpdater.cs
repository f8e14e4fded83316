using UnityEngine;

/// <summary>
/// Base of widgets that follow one currency: while enabled, OnCurrencyChange is called with each
/// currency that goes up or down, and once with targetCurrency when enabled.
/// </summary>
public abstract class CurrencyUpdater : MonoBehaviour
{
    [SerializeField]
    protected Currency targetCurrency;

    protected virtual void OnEnable()
    {
        ActionController.OnMainCurrencyIncreased += OnMainCurrencyChanged;
        ActionController.OnPremiumCurrencyIncreased += OnPremiumCurrencyChanged;
        ActionController.OnRelicsIncreased += OnRelicsChanged;
        ActionController.OnTournamentPointsIncreased += OnTournamentPointsChanged;
        OnCurrencyChange(targetCurrency);
    }

    /// <summary>
    /// Follows that currency from now on.
    /// </summary>
    public void SetTarget(Currency currency)
    {
        targetCurrency = currency;
        OnCurrencyChange(currency);
    }

    protected virtual void OnDisable()
    {
        ActionController.OnMainCurrencyIncreased -= OnMainCurrencyChanged;
        ActionController.OnPremiumCurrencyIncreased -= OnPremiumCurrencyChanged;
        ActionController.OnRelicsIncreased -= OnRelicsChanged;
        ActionController.OnTournamentPointsIncreased -= OnTournamentPointsChanged;
    }

    private void OnMainCurrencyChanged(double amount)
    {
        OnCurrencyChange(Currency.Coin);
    }

    private void OnPremiumCurrencyChanged(long amount)
    {
        OnCurrencyChange(Currency.Gem);
    }

    private void OnRelicsChanged(long amount)
    {
        OnCurrencyChange(Currency.Key);
    }

    private void OnTournamentPointsChanged(long amount)
    {
        OnCurrencyChange(Currency.TournamentPoint);
    }

    protected abstract void OnCurrencyChange(Currency currency);
}
