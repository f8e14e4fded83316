/*
 * Base for components that compare a stored price against the balance of one watched currency and
 * pass the affordable-or-not answer to a subclass.
 */
using UnityEngine;

public abstract class PriceChecker : CurrencyUpdater
{
    [SerializeField]
    protected long price = 0;

    public void SetTarget(Currency currency, long price)
    {
        this.price = price;
        SetTarget(currency);
    }

    protected override void OnCurrencyChange(Currency currency)
    {
        // Changes to any other currency are ignored.
        if (targetCurrency == currency)
        {
            bool enough = DataCenter.Instance.CheckEnoughCurrency(currency, price);
            EnoughCurrencyCheck(enough);
        }
    }

    protected abstract void EnoughCurrencyCheck(bool enough);
}
