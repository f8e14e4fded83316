/*
 * Button for one active skill that switches its look between ready, running and cooling down, and
 * passes taps to ActionController.UseActiveSkill. Timers held by ActiveEffectController drive it
 * through OnCounting callbacks looked up by Id. Start hooks a cooldown timer that already exists,
 * and OnDestroy unhooks both timers. While cooling down it shows a video icon when the plugin
 * reports a video, and rechecks on each ad-available event.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class ActiveSkillTimer : MonoBehaviour
{
    [SerializeField]
    protected Image bg;

    [SerializeField]
    protected Image icon;
    public Image Icon
    {
        get
        {
            return icon;
        }
    }

    [SerializeField]
    protected Image videoIcon;
    public Image VideoIcon
    {
        get { return videoIcon; }
    }

    [SerializeField]
    protected Image timerImage;

    [SerializeField]
    protected Image coolDownImage;

    [SerializeField]
    protected Text coolDownText;

    [SerializeField]
    protected Button executeButton;

    [SerializeField]
    protected Image countDownTextBg;

    /// <summary>
    /// Start and OnDestroy look the timers up by this, so it must be set before Start runs.
    /// </summary>
    public int Id { set; get; }

    public enum ActiveSkillStatus : int
    {
        Ready = 0,
        CoolingDown = 1,
        Executing = 2,
        Deactivated = 3
    }

    /// <summary>
    /// Set by StartSkill, StartCoolDown and ActivateSkill, and checked by OnVideoBecomeAvaliable.
    /// </summary>
    public ActiveSkillStatus CurrentStatus;

    protected virtual void OnEnable()
    {
        EventManager.StartListening("OnHeyzapAdAvailable", OnVideoBecomeAvaliable);        
    }

    protected virtual void OnDisable()
    {
        EventManager.StopListening("OnHeyzapAdAvailable", OnVideoBecomeAvaliable);
    }

    protected virtual void OnDestroy()
    {
        // The timers outlive a destroyed button, so it leaves their countdowns.
        Timer timer;
        if (ActiveEffectController.Instance.CoolDownTimer.TryGetValue(Id, out timer))
            timer.OnCounting -= OnCoolDownCounting;
        if (ActiveEffectController.Instance.ActiveEffectTimer.TryGetValue(Id, out timer))
            timer.OnCounting -= OnTimerCounting;
    }

    protected virtual void Start()
    {
        // If a cooldown timer already exists for this Id, the button starts in the cooldown look
        // and follows that timer.
        if (ActiveEffectController.Instance.CoolDownTimer.ContainsKey(Id))
        {
            StartCoolDown();
            ActiveEffectController.Instance.CoolDownTimer[Id].OnCounting += OnCoolDownCounting;
        }
    }

    public virtual void StartSkill()
    {
        var particleEffect = CalviNor.ReuseableObjectManager.Instantiate("Prefab/Effect/Skill_BT", Vector3.zero, Quaternion.identity);
        particleEffect.transform.SetParent(transform.parent);
        particleEffect.transform.localPosition = Vector3.zero;
        particleEffect.transform.localScale = Vector3.one;
        
        CurrentStatus = ActiveSkillStatus.Executing;
        SetToCountDown();
    }

    public virtual void StartCoolDown()
    {
        CurrentStatus = ActiveSkillStatus.CoolingDown;
        SetToCoolDown();
    }

    public virtual void OnTimerCounting(float remainTime, float totalTime)
    {
        // While running, the ring shrinks from full: 30 of 60 seconds left gives 0.5.
        timerImage.fillAmount = remainTime / totalTime;
        int time = (int)remainTime;
        // Whole seconds left, as minutes and seconds: 125.7 is cut to 125 and shown as 02:05.
        coolDownText.text = String.Format("{0:00}:{1:00}", time / 60, time % 60);
    }

    public virtual void OnCoolDownCounting(float remainTime, float totalTime)
    {
        float percent = remainTime / totalTime;
        // Cooldown fills the other way, from empty to full: 15 of 60 seconds left gives 0.75.
        timerImage.fillAmount = 1 - percent;        

        int time = (int)remainTime;
        coolDownText.text = String.Format("{0:00}:{1:00}", time / 60, time % 60);
    }

    public virtual void ActivateSkill()
    {        
        CurrentStatus = ActiveSkillStatus.Ready;
        Reset();
    }

    /// <summary>
    /// Running look: full yellow ring drawn counterclockwise, overlay cleared, video icon hidden.
    /// </summary>
    void SetToCountDown()
    {
        timerImage.fillAmount = 1;
        timerImage.fillClockwise = false;
        timerImage.color = new Color32(253, 221, 79, 255);
        coolDownText.color = new Color32(253, 221, 79, 255);
        countDownTextBg.enabled = true;
        coolDownImage.fillAmount = 0;
        videoIcon.enabled = false;
    }

    /// <summary>
    /// Cooldown look: empty white ring drawn clockwise and full overlay; the video icon appears
    /// only if a video is available now.
    /// </summary>
    void SetToCoolDown()
    {
        timerImage.fillAmount = 0;
        timerImage.fillClockwise = true;
        timerImage.color = new Color32(255, 255, 255, 255);
        coolDownText.color = new Color32(255, 255, 255, 255);
        countDownTextBg.enabled = true;

        if (PluginWrapper.Instance.CheckVideoAvailability())
        {
            videoIcon.enabled = true;
        }
        coolDownImage.fillAmount = 1;
    }

    /// <summary>
    /// Ready look: full yellow ring, no overlay, no time text, no text background and no video
    /// icon.
    /// </summary>
    void Reset()
    {
        timerImage.fillAmount = 1;
        coolDownImage.fillAmount = 0;
        timerImage.color = new Color32(253, 221, 79, 255);
        coolDownText.color = new Color32(253, 221, 79, 255);
        coolDownText.text = string.Empty;
        videoIcon.enabled = false;
        countDownTextBg.enabled = false;
    }

    public virtual void OnVideoBecomeAvaliable(object result)
    {
        // Acts only while cooling down and rechecks availability first; it only ever shows the
        // icon, never hides it.
        if (CurrentStatus == ActiveSkillStatus.CoolingDown)
        {
            if (PluginWrapper.Instance.CheckVideoAvailability())
                videoIcon.enabled = true;
        }
    }

    public virtual void OnButtonClick()
    {
        SceneInstance<ActionController>.Instance.UseActiveSkill(Id);
    }
}
