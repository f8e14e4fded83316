// Stand-in for the geo-IP lookup service that tells the player's country from the network address: it answers this machine's country from the setting GAME_COUNTRY.
using System;
using UnityEngine;

namespace GeoIp
{
    public static class GeoIpLookup
    {
        /// <summary>The variable that names this machine's country (a two-letter code such as US).</summary>
        public const string CountryVariable = "GAME_COUNTRY";

        /// <summary>The country of this machine, to onCountry; no answer without a network or when no country is set.</summary>
        public static void Lookup(Action<string> onCountry)
        {
            string country = Environment.GetEnvironmentVariable(CountryVariable);
            if (Application.internetReachability != NetworkReachability.NotReachable && !string.IsNullOrEmpty(country))
            {
                onCountry(country);
            }
        }
    }
}
