/*
 * Turns every ScrollRect under this object on or off, including ones on inactive children. The
 * list is gathered on the first call and cached, so scroll views added later are not affected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectHandler : MonoBehaviour
{
    protected List<ScrollRect> scrollviews;

    public void SetEnable(bool isEnable)
    {
        if (scrollviews == null)
        {
            scrollviews = new List<ScrollRect>(this.gameObject.GetComponentsInChildren<ScrollRect>(true));
        }
        for (int i = 0; i < scrollviews.Count; i++)
        {
            scrollviews[i].enabled = isEnable;
        }
    }
}
