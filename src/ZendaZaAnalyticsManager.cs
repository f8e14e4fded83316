// Written for this project from its callers; stands in for the analytics service: each event is a log line.
using System.Collections.Generic;
using System.Linq;
using CalviNor;
using UnityEngine;

/// <summary>
/// The game's analytics events; each one is written to the log.
/// </summary>
public class ZendaZaAnalyticsManager : Singleton<ZendaZaAnalyticsManager>
{
    public void logEvent(string eventName, Dictionary<string, object> parameters)
    {
        string values = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        Debug.Log("[Analytics] " + eventName + " {" + values + "}");
    }
}
