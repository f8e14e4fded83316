/*
 * Keeps one multicast listener per event name: adding combines delegates, removing subtracts them,
 * and a trigger runs them all at once in the order they were added.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Events by name between objects that do not know each other; each carries one value.
/// </summary>
public static class EventManager
{
    private static readonly Dictionary<string, Action<object>> events = new Dictionary<string, Action<object>>();

    public static void StartListening(string eventName, Action<object> listener)
    {
        Action<object> listeners;
        // For a new name listeners stays null, and null plus listener is just listener.
        events.TryGetValue(eventName, out listeners);
        events[eventName] = listeners + listener;
    }

    public static void StopListening(string eventName, Action<object> listener)
    {
        Action<object> listeners;
        if (events.TryGetValue(eventName, out listeners))
        {
            // Removing the last one stores null, which TriggerEvent skips.
            events[eventName] = listeners - listener;
        }
    }

    public static void TriggerEvent(string eventName, object value)
    {
        Action<object> listeners;
        if (events.TryGetValue(eventName, out listeners) && listeners != null)
        {
            listeners(value);
        }
    }
}
