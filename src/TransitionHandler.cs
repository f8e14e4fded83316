/*
 * Controls the scene's transition overlays through Animators: the stage fade in and out, the boss
 * and boss-fail overlays, and a speech-recognition overlay with Recording, Successful, Fail and
 * RecordingEnd states. Each method activates the overlay's object if needed and cross-fades at
 * once to the named state. The stage start methods set one pending callback and a deactivate flag.
 * OnStageTransitionEnd consumes both, then fires and clears the static OnTransitionEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransitionHandler : SceneInstance<TransitionHandler> 
{
    [SerializeField]
    private Animator stageTransition;
    [SerializeField]
    private Animator bossTransition;
    [SerializeField]
    private Animator bossFailTransition;
    [SerializeField]
    private Animator speechRecognizationTransition;
    [SerializeField]
    private Image[] speechRecognizationSkillName;

    /// <summary>
    /// Holds only one callback, so starting another stage transition before the current one ends
    /// replaces the earlier callback.
    /// </summary>
    private CalviNor.MethodVoid stageTransitionCallback;

    /// <summary>
    /// Static, so subscribers can attach without the instance. It fires once at the next stage
    /// transition end and is then cleared.
    /// </summary>
    public static CalviNor.MethodVoid OnTransitionEnd;

    /// <summary>
    /// Set by each start call. It decides whether the end of the transition hides the stage
    /// overlay.
    /// </summary>
    private bool isDeactivateStageTransition;

    private void Awake()
	{
        instance = this;
	}

    public void StartStageTransitionFadeIn(bool isDeactivate, CalviNor.MethodVoid callback = null)
    {
        stageTransitionCallback = callback;
        isDeactivateStageTransition = isDeactivate;
        if (!stageTransition.gameObject.activeSelf)
            stageTransition.gameObject.SetActive(true);
        // A duration of 0 makes the switch to the "Victory" state immediate.
        stageTransition.CrossFade("Victory", 0);
    }

    public void StartStageTransitionFadeOut(bool isDeactivate, CalviNor.MethodVoid callback = null)
    {
        stageTransitionCallback = callback;
        isDeactivateStageTransition = isDeactivate;
        if (!stageTransition.gameObject.activeSelf)
            stageTransition.gameObject.SetActive(true);
        stageTransition.CrossFade("fadeout", 0);
    }

    /// <summary>
    /// Meant to be called at the end of the stage transition animation. Both the instance callback
    /// and the static OnTransitionEnd are cleared after one use; the callback before it runs, so a
    /// transition it starts keeps its own callback.
    /// </summary>
    public void OnStageTransitionEnd()
    {
        if (isDeactivateStageTransition)
            stageTransition.gameObject.SetActive(false);

        if (stageTransitionCallback != null)
        {
            CalviNor.MethodVoid callback = stageTransitionCallback;
            stageTransitionCallback = null;
            callback.Invoke();
        }
        if(OnTransitionEnd != null)
        {
            OnTransitionEnd.Invoke();
            // Cleared after invoking, so any handler added to OnTransitionEnd during the call is
            // dropped as well.
            OnTransitionEnd = null;
        }
    }

    public void PlayBossTransition()
    {
        // This class only activates the boss overlays. Nothing in it hides them again.
        bossTransition.gameObject.SetActive(true);
    }

    public void PlayBossFailTransition()
    {
        bossFailTransition.gameObject.SetActive(true);
    }

    public void Recording()
    {
        if (!speechRecognizationTransition.gameObject.activeSelf)
            speechRecognizationTransition.gameObject.SetActive(true);
        speechRecognizationTransition.CrossFade("Recording", 0);
    }

    public void RecordSuccess(Sprite effectName)
    {
        if (!speechRecognizationTransition.gameObject.activeSelf)
            speechRecognizationTransition.gameObject.SetActive(true);

        // Every skill-name image gets the same sprite.
        foreach(var i in speechRecognizationSkillName)
        {
            i.sprite = effectName;
        }
        speechRecognizationTransition.CrossFade("Successful", 0);
    }

    public void RecordFail()
    {
        if (!speechRecognizationTransition.gameObject.activeSelf)
            speechRecognizationTransition.gameObject.SetActive(true);
        speechRecognizationTransition.CrossFade("Fail", 0);
    }

    public void RecordingEnd()
    {
        if (!speechRecognizationTransition.gameObject.activeSelf)
            speechRecognizationTransition.gameObject.SetActive(true);
        speechRecognizationTransition.CrossFade("RecordingEnd", 0);
    }

    public void EndSpeechTransition()
    {
        // Hides the speech overlay. Each of the other speech methods reactivates it on its next
        // call.
        speechRecognizationTransition.gameObject.SetActive(false);
    }
}
