/*
 * Abstract row of buttons where button 0 is always shown. The extra buttons appear after a second
 * click while the detect timer is running, or after a press held until the hold timer runs out.
 * They hide again when the showing timer runs out. Subclasses report how many buttons are usable
 * through GetActiveButtonCount. Showing reveals one more button than that count, up to the array
 * length, and greys out the buttons beyond the usable ones. showingButton tracks how many buttons
 * are visible, and HideExtraButtons sets it back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CalviNor;

public abstract class MultiButton : MonoBehaviour
{
    [SerializeField] protected AdvanceButton[] buttons;
    /// <summary>
    /// The first OnEnable runs before Start, so this flag keeps it from hiding buttons before Start
    /// has wired their listeners.
    /// </summary>
    protected bool isInit;

    protected abstract int GetActiveButtonCount();

    protected Timer showingTimer = new Timer(1.5f);
    protected Timer showDetectTimer = new Timer(0.5f);
    protected Timer holdDetectTimer = new Timer(0.3f);
    /// <summary>
    /// Number of visible buttons, counting button 0.
    /// </summary>
    protected int showingButton = 1;
    /// <summary>
    /// When false, ShowExtraButton does nothing, so only button 0 is ever used.
    /// </summary>
    public bool AllowMultipleButton = true;

    public Button MainButton => this.buttons[0];

    #region MonoBehaviour

    protected virtual void Start()
    {
        this.isInit = true;
        for (int i = 0; i < this.buttons.Length; i++)
        {
            // Copies the loop index so each lambda keeps its own button id.
            int id = i;
            buttons[i].onClick.AddListener(() => OnButtonClick(id));
            buttons[i].OnPointerDownEvent.AddListener(OnButtonDown);
            buttons[i].OnPointerUpEvent.AddListener(OnButtonUp);
        }

        // Set to the full length so HideExtraButtons deactivates every extra button, whatever the
        // scene state.
        this.showingButton = this.buttons.Length;
        this.HideExtraButtons();
        this.holdDetectTimer.OnTimeIsUp += OnHoldEnd;
        this.showingTimer.OnTimeIsUp += OnShowingEnd;
    }

    void OnEnable()
    {
        if (this.isInit)
        {
            this.showingButton = this.buttons.Length;
            this.HideExtraButtons();
        }
    }

    private void OnDisable()
    {
        this.StopAllTimer();
    }

    #endregion

    protected virtual void OnButtonClick(int id)
    {
        if (this.buttons.Length > 1)
        {
            // While the extras are visible, a click resets the showing timer and keeps them up.
            if (showingButton > 1)
            {
                this.showingTimer.Reset();
            }
            else
            {
                // A second click while the detect timer is still counting counts as a double
                // click.
                if (this.showDetectTimer.IsCounting)
                {
                    this.ShowExtraButton();
                    this.showDetectTimer.StopTimer();
                }
                else
                {
                    this.showDetectTimer.Reset();
                    this.showDetectTimer.StartTimer();
                }
            }
        }
    }

    protected virtual void OnButtonDown(AdvanceButton sender)
    {
        // Hold detection runs only while the extras are hidden.
        if (showingButton == 1)
        {
            this.holdDetectTimer.Reset();
            this.holdDetectTimer.StartTimer();   
        }
    }

    protected virtual void OnButtonUp(AdvanceButton sender)
    {
        // A release before the hold timer ends stops it, so a short press does not count as a
        // hold.
        this.holdDetectTimer.StopTimer();
    }

    protected virtual void OnHoldEnd(int id)
    {
        ShowExtraButton();
    }

    protected virtual void ShowExtraButton()
    {
        if (AllowMultipleButton)
        {
            var activeButtonCount = this.GetActiveButtonCount();
            // With three buttons, a count of 1 shows buttons 0 and 1, and button 1 is greyed out.
            // A count of 3 gives min(4, 3), so all three are shown.
            this.showingButton = Mathf.Min(activeButtonCount + 1, this.buttons.Length);
            this.ShowButton(this.showingButton);
            this.UpdateActiveButton(activeButtonCount);
            this.showingTimer.Reset();
            this.showingTimer.StartTimer();
        }
    }

    protected virtual void OnShowingEnd(int id)
    {
        this.HideExtraButtons();
    }

    protected virtual void HideExtraButtons()
    {
        // Starts at 1 so button 0 is never hidden.
        for (int i = 1; i < this.showingButton && i < this.buttons.Length; i++)
        {
            this.buttons[i].gameObject.SetActive(false);
        }

        this.showingButton = 1;
    }

    protected virtual void ShowButton(int count)
    {
        for (int i = 1; i < count && i < this.buttons.Length; i++)
        {
            this.buttons[i].gameObject.SetActive(true);
        }
    }

    protected virtual void UpdateActiveButton(int activeButton)
    {
        // Buttons below activeButton look active, and the rest up to showingButton look inactive.
        for (int i = 0; i < activeButton; i++)
        {
            this.buttons[i].SetApparenceActive(true);
        }

        for (int i = activeButton; i < this.showingButton; i++)
        {
            this.buttons[i].SetApparenceActive(false);
        }
    }

    /// <summary>
    /// Public form that cells call to refresh the buttons' look and get the usable count.
    /// </summary>
    public virtual int UpdateActiveButton()
    {
        int activeButton = this.GetActiveButtonCount();
        this.UpdateActiveButton(activeButton);
        return activeButton;
    }

    public virtual void Refresh()
    {
        this.StopAllTimer();
        this.HideExtraButtons();
    }

    protected virtual void StopAllTimer()
    {
        this.showingTimer.StopTimer();
        this.showDetectTimer.StopTimer();
        this.holdDetectTimer.StopTimer();
    }

    public void SetButtonImage(Sprite s)
    {
        foreach (var b in buttons)
        {
            b.image.sprite = s;
        }
    }

    public void SetButtonImageSetter(ImageSetterParameters p)
    {
        // Each button gets the normal sprite directly. The ImageSetter is optional and is given
        // the full set when present.
        foreach (var b in buttons)
        {
            b.image.sprite = p.NormalSprite;
            var setter = b.gameObject.GetComponent<ImageSetter>();
            if (setter != null)
            {
                setter.SetParameter(p, false);
            }
        }
    }
}
