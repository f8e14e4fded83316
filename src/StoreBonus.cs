/*
 * Holds a store package bonus: package id, credited amount, message and the currency to grant.
 */
using UnityEngine;
using System;

public class StoreBonus
{
    public StoreBonus(string packageId, string currency, long credit, string message)
    {
        PackageId = packageId;
        CurrencyId = currency;
        Credits = credit;
        Message = message;
    }

    public string PackageId{get;set;}

    #region CurrencyId
    public string CurrencyId
    {
        set
        {
            try
            {
                // Parsing ignores case. An unknown, empty or null name throws ArgumentException or
                // a subclass of it, and the currency falls back to Gem.
                BonusCurrency = (Currency)Enum.Parse(typeof(Currency), value, true);
            }
            catch (ArgumentException)
            {
                BonusCurrency = Currency.Gem;
            }
        }
    }
    public Currency BonusCurrency{get; protected set;}
    #endregion

    public string Message{get; set;}

    public long Credits{get;set;}
}
