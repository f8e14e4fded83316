/*
 * Shows one panel of `transitions` at a time by index, fading the old panel out and the new one
 * in. When isSetButton is set, the matching ImageSetter goes to Normal for the shown index and to
 * Deactive for the rest. Start sets up this state only when fadeInOnStart is set. The callback
 * gets the new index after each real change. SetDefaultIndex affects the first panel only if it is
 * called before Start.
 */
using UnityEngine;
using UnityEngine.Events;
using CalviNor.UIAnimation;

/// <summary>
/// Set the callback for changing menus.
/// </summary>
[System.Serializable]
public class MenuCallback : UnityEvent<int>{};

/// <summary>
/// Manages the UI animations for the menu to switch from different menu.
/// </summary>
public class MenuSwitcher : MonoBehaviour
{
    [SerializeField] protected UITweenFadeCrossAnimation[] transitions;
    [SerializeField] protected bool fadeInOnStart;
    /// <summary>
    /// When set, Start resets each transition's init status, with different arguments for the
    /// default panel and for the others.
    /// </summary>
    [SerializeField] protected bool resetTransitionInitStatus;
    [SerializeField] protected int defaultIndex;
    [SerializeField] protected MenuCallback callback;

    [SerializeField] protected ImageSetter[] imageSetters;
    [SerializeField] protected bool isSetButton;
    /// <summary>
    /// This stays 0 until Start assigns defaultIndex, which happens only when fadeInOnStart is set.
    /// </summary>
    protected int currentIndex;

    public void SetDefaultIndex(int i)
    {
        defaultIndex = i;
    }
    
    
    #region Monobehaviour
    
    protected virtual void Start()
    {
        if (fadeInOnStart)
        {
            for (int i = 0; i < this.transitions.Length; i++)
            {
                if (i == defaultIndex)
                {
                    if (resetTransitionInitStatus)
                    {
                        this.transitions[i].SetInitStatus(false, false);
                    }

                    // The panel is activated before FadeIn so the animation runs on an active
                    // object.
                    if (!transitions[i].gameObject.activeSelf)
                    {
                        transitions[i].gameObject.SetActive(true);
                    }
                    
                    this.transitions[i].FadeIn();
                    if (isSetButton)
                    {
                        imageSetters[i].SetStatus(ButtonStatus.Normal);
                    }
                }
                else
                {
                    if (resetTransitionInitStatus)
                    {
                        this.transitions[i].SetInitStatus(true, true);
                    }

                    // Non-default panels are deactivated outright, so they take no part until they
                    // are switched to.
                    if (transitions[i].gameObject.activeSelf)
                    {
                        transitions[i].gameObject.SetActive(false);
                    }
                    
                    if (isSetButton)
                    {
                        imageSetters[i].SetStatus(ButtonStatus.Deactive);
                    }
                }
            }

            this.currentIndex = defaultIndex;
        }
    }
    
    #endregion

    public virtual void Switch(int index)
    {
        // Switching to the current index does nothing, and no callback fires.
        if (currentIndex != index)
        {
            this.transitions[currentIndex].FadeOut();

            if (!transitions[index].gameObject.activeSelf)
            {
                transitions[index].gameObject.SetActive(true);
            }
            this.transitions[index].FadeIn();
            
            if (isSetButton)
            {
                // The outgoing button is set to Deactive before currentIndex changes, because the
                // old index is still needed here.
                imageSetters[currentIndex].SetStatus(ButtonStatus.Deactive);
                imageSetters[index].SetStatus(ButtonStatus.Normal);
            }
            currentIndex = index;
            this.callback?.Invoke(index);
        }
    }
}
