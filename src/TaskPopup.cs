/*
 * Shows one of four sequential tasks with its steps, per-step progress bars and a completion
 * button. InitPopup fills the view from the info in parameters and subscribes to task updates,
 * which then refresh single bars. Close unsubscribes and runs the info's completion callback. Next
 * either closes after the last task or cross-fades and runs the same callback without closing.
 * Static IsShowing and Instance let other code see the open popup.
 */
using CalviNor;
using CalviNor.UIAnimation;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TaskPopup : SimplePopup
{
    [SerializeField]
    private TextMeshProUGUI taskTitle;

    [SerializeField]
    private Image taskIcon;

    [SerializeField]
    private TextMeshProUGUI taskName;

    [SerializeField]
    private Text taskDescription;

    [SerializeField]
    private Image[] stepIcon;

    [SerializeField]
    private Text[] stepDescription;

    [SerializeField]
    private TaskMainProgress mainProgress;

    [SerializeField]
    private TaskProgressBar[] stepProgressBar;

    [SerializeField]
    private GameObject closeButton;

    [SerializeField]
    private GameObject completedButton;

    [SerializeField]
    private TextMeshProUGUI buttonText;

    [SerializeField]
    private GameObject copyTarget;

    private bool isCompletedTask;
    private bool isCompletedAllTask;
    /// <summary>
    /// Taken from each TaskInfo. It runs on Close, and Next also passes it to RefreshEffect.
    /// </summary>
    private MethodVoid callback;

    public static bool IsShowing = false;
    public static TaskPopup Instance;

    private TaskData data;

    protected override void InitPopup()
    {
        base.InitPopup();
        IsShowing = true;
        Instance = this;

        UpdateInfo(parameters);

        // Live updates change only the step bars. Completion flags, the main progress and the
        // buttons are set only by UpdateInfo.
        SceneInstance<TaskHandler>.Instance.OnTaskUpdate += UpdateProgress;
    }

    public override void Close()
    {
        base.Close();

        SceneInstance<TaskHandler>.Instance.OnTaskUpdate -= UpdateProgress;
        IsShowing = false;

        // The callback runs after the base Close and the unsubscribe, so it sees IsShowing already
        // false.
        if (callback != null)
        {
            callback();
        }
    }

    public void UpdateInfo(Hashtable parameters)
    {
        var info = (TaskInfo)parameters["info"];
        var taskId = info.Id;
        callback = info.CompletedCallBack;

        data = DataCenter.TaskDic[taskId];

        // The expression is evaluated left to right, so Id 2 gives 3 + "/" + 4 = "3/4".
        taskTitle.text = string.Format(Localization.Get(data.Title), (info.Id + 1 + "/" + 4));
        taskIcon.sprite = TutorialController.Sprites.GetSpriteByName(data.Icon);
        taskName.text = Localization.Get(data.Name);
        taskDescription.text = Localization.Get(data.Description);

        int completedStepCount = 0;
        // stepIcon, stepDescription and stepProgressBar must each hold at least StepList.Count
        // entries.
        for (int i = 0; i < data.StepList.Count; i++)
        {
            var step = data.StepList[i];
            stepIcon[i].sprite = TutorialController.Sprites.GetSpriteByName(step.Icon);

            // The marker "na" means the step text has no placeholder to fill. Otherwise the
            // variable is inserted, after localizing it when VariableLocalization is set.
            if (step.DescriptionVariable.Equals("na"))
            {
                stepDescription[i].text = Localization.Get(step.Description);
            }
            else
            {
                if (step.VariableLocalization)
                {
                    stepDescription[i].text = string.Format(Localization.Get(step.Description), Localization.Get(step.DescriptionVariable));
                }
                else
                {
                    stepDescription[i].text = string.Format(Localization.Get(step.Description), step.DescriptionVariable);
                }
            }

            // Steps before CurrentStep show as full, later steps show as empty, and only the
            // current step uses CurrentProgress. For example, 3 of 5 gives a fill of 0.6 and the
            // label "3/5".
            if (i < info.CurrentStep)
            {
                stepProgressBar[i].UpdateProgress(1, (step.Target + "/" + step.Target));
                completedStepCount++;
            }
            else if (i > info.CurrentStep)
            {
                stepProgressBar[i].UpdateProgress(0, (0 + "/" + step.Target));
            }
            else
            {
                var progress = (float)info.CurrentProgress / (float)step.Target;
                stepProgressBar[i].UpdateProgress(progress, info.CurrentProgress + "/" + step.Target);

                if (progress >= 1)
                {
                    completedStepCount++;
                }
            }
        }

        mainProgress.SetProgress(completedStepCount);

        // The task counts as complete once two steps are done, whatever the step count. For
        // example, CurrentStep 1 with its progress at target gives a count of 2.
        isCompletedTask = completedStepCount >= 2;
        // Id 3 is the last of the four tasks numbered in the title.
        isCompletedAllTask = isCompletedTask && (info.Id >= 3);

        closeButton.SetActive(!isCompletedTask);

        string skipContent = isCompletedAllTask ? Localization.Get("txt_completed_all_task") : Localization.Get("txt_next_task");
        buttonText.text = "<sprite=1> " + skipContent;

        completedButton.SetActive(isCompletedTask);
    }

    public void RefreshEffect(MethodVoid refresh)
    {
        // A clone of copyTarget, placed under the same parent, fades out and destroys itself when
        // the fade completes. Meanwhile the original resets and fades in, so old and new content
        // cross-fade.
        GameObject copy = copyTarget.ToInstantiate(copyTarget.transform.parent);

        var copyFade = copy.GetComponent<UITweenFadeCrossAnimation>();
        copyFade.OnFadeOutCompleted.AddListener(() =>
        {
            Destroy(copy);
        });

        copyFade.FadeOut();

        var originFade = copyTarget.GetComponent<UITweenFadeCrossAnimation>();
        originFade.ResetPosition();
        originFade.FadeIn();

        // An info shown without a completion callback has nothing to refresh.
        if (refresh != null)
        {
            refresh();
        }
    }

    public void UpdateProgress(int step, int progress)
    {
        // The label is the raw progress over the step's Target, and the fill is that ratio.
        stepProgressBar[step].UpdateProgress(progress / (float)data.StepList[step].Target, progress + "/" + data.StepList[step].Target);
    }

    /// <summary>
    /// Does nothing until the task is complete. After the final task the popup closes, which runs
    /// the callback. Otherwise it stays open, and RefreshEffect runs the callback.
    /// </summary>
    public void Next()
    {
        if (isCompletedTask)
        {
            SceneInstance<CurrencyAnimation>.Instance.FadeIn(Currency.Gem);

            if (isCompletedAllTask)
            {
                Close();
            }
            else
            {
                RefreshEffect(callback);
            }
        }
    }
}
