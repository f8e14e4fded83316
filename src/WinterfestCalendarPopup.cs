/*
 * Popup type that adds no behavior beyond what SimplePopup provides.
 */
using UnityEngine;

public class WinterfestCalendarPopup : CalviNor.SimplePopup 
{
}
