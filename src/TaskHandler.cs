/*
 * Runs the task tutorial. It walks through TotalTask tasks from DataCenter.TaskDic, each a list of
 * steps, and counts progress toward the current step's Target from ActionController gameplay
 * events. Start resumes at the task index saved in GameSave.TaskTutorial, or destroys the object
 * if the tutorial is over. When a step reaches its target, checking stops and the task popup is
 * shown with Next as its completion callback. Next moves to the following step or task, saves the
 * task index, and destroys the object after the last task.
 */
using CalviNor;
using CalviNor.UIAnimation;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TaskHandler : SceneInstance<TaskHandler>
{
    public const int TotalTask = 4;
    [SerializeField]
    protected ProgressBar previewBar;
    [SerializeField]
    private UITweenFadeCrossAnimation transition;
    
    /// <summary>
    /// Tracks whether the progress bar has faded in. It fades in at the first main currency gain,
    /// or at Start when a task after the first is resumed.
    /// </summary>
    private bool isShown = false;

    public event MethodIntInt OnTaskUpdate;

    protected TaskData currentTask;
    protected TaskStep currentStep;
    protected int currentTaskIndex;
    protected int currentStepIndex;
    /// <summary>
    /// Holds either an absolute total or a running count, depending on the step. Steps 0, 2 and 6
    /// copy a currency total, step 1 adds the upgrade amount, and the other steps add one per
    /// event.
    /// </summary>
    protected int currentProgress;

    /// <summary>
    /// False while a completed step waits for the popup callback, so events arriving then are
    /// ignored.
    /// </summary>
    protected bool isChecking = false;

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        ActionController.OnMainCurrencyIncreased += OnMainCurrencyIncreased;
        ActionController.OnRelicsIncreased += OnRelicsIncreased;
        ActionController.OnHeroPurchased += OnHeroPurchased;
        ActionController.OnArtifactPurchased += OnArtifactPurchased;
        ActionController.OnActiveSkillUpgraded += OnActiveSkillUpgraded;
        ActionController.OnActiveSkillUsed += OnActiveSkillUsed;
        ActionController.OnHeroUpgraded += OnHeroUpgraded;
    }

    private void OnDisable()
    {
        ActionController.OnMainCurrencyIncreased -= OnMainCurrencyIncreased;
        ActionController.OnRelicsIncreased -= OnRelicsIncreased;
        ActionController.OnHeroPurchased -= OnHeroPurchased;
        ActionController.OnArtifactPurchased -= OnArtifactPurchased;
        ActionController.OnActiveSkillUpgraded -= OnActiveSkillUpgraded;
        ActionController.OnActiveSkillUsed -= OnActiveSkillUsed;
        ActionController.OnHeroUpgraded -= OnHeroUpgraded;
    }

    private void OnMainCurrencyIncreased(double amount)
    {
        // The fade-in happens on any currency gain, even when no step is being checked.
        if (!isShown)
        {
            transition.FadeIn();
            isShown = true;
        }
        
        if (isChecking)
        {
            // Steps 0 and 2 track the current balance itself, not the amount gained. The cast
            // drops the fraction.
            if (currentStep.Id == 0 || currentStep.Id == 2)
            {
                currentProgress = (int)DataCenter.Instance.MainCurrency;
                UpdateProgress();
            }
        }
    }

    private void OnHeroUpgraded(int id, int amout)
    {
        // Only upgrades of hero 0 count, and each one adds amout to the progress.
        if (isChecking &&
            currentStep.Id == 1 &&
            id == 0)
        {
            currentProgress += amout;
            UpdateProgress();
        }
    }

    private void OnHeroPurchased(int id)
    {
        if (isChecking &&
            currentStep.Id == 3)
        {
            currentProgress++;
            UpdateProgress();
        }
    }

    private void OnActiveSkillUpgraded(int id)
    {
        if (isChecking &&
            currentStep.Id == 4)
        {
            currentProgress++;
            UpdateProgress();
        }
    }

    private void OnActiveSkillUsed(int id)
    {
        if (isChecking &&
            currentStep.Id == 5)
        {
            currentProgress++;
            UpdateProgress();
        }
    }

    private void OnRelicsIncreased(long amount)
    {
        if (isChecking &&
            currentStep.Id == 6)
        {
            // Like the currency steps, this uses the Relics total rather than the increase.
            currentProgress = (int)DataCenter.Instance.Relics;
            UpdateProgress();
        }
    }

    private void OnArtifactPurchased(int id)
    {
        if (isChecking &&
            currentStep.Id == 7)
        {
            currentProgress++;
            UpdateProgress();
        }
    }

    private void Start()
    {
        currentTaskIndex = GameSave.TaskTutorial;
        // A saved value of -1, or any value at or above TotalTask, means the tutorial is over.
        if (currentTaskIndex < TotalTask && currentTaskIndex != -1)
        {
            // Resuming a later task shows the bar at once instead of waiting for a currency gain.
            if (GameSave.TaskTutorial > 0 && !isShown){
                isShown = true;
                transition.FadeIn();
            }
            currentTask = DataCenter.TaskDic[currentTaskIndex];
            currentStepIndex = 0;
            // A resumed task always restarts at its first step, and currentProgress keeps its
            // default of 0.
            currentStep = currentTask.StepList[currentStepIndex];
            isChecking = true;

            RefreshUI();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void UpdateProgress()
    {
        RefreshUI();
        // For example, with a Target of 5, the event that brings progress to 5 completes the step.
        // Checking stops before the popup so later events cannot complete the step again.
        if (currentProgress >= currentStep.Target)
        {
            isChecking = false;
            OnStepCompleted();
        }
        // OnTaskUpdate is raised only while the step is still in progress, not for the event that
        // completes it.
        if (isChecking && OnTaskUpdate != null)
        {
            OnTaskUpdate.Invoke(currentStepIndex, currentProgress);
        }
    }

    public void RefreshUI()
    {
        // For example, a progress of 3 with a target of 4 fills the bar to 0.75 and shows the
        // shortcut text above "3/4".
        previewBar.UpdateProgress((float)currentProgress / (float)currentStep.Target, currentStep.ShortCut + "\n" + currentProgress + "/" + currentStep.Target);
    }

    public void OnStepCompleted()
    {
        // Next is handed to the popup as its completion callback rather than called here.
        ShowProgress(Next);
    }

    public void Next()
    {
        currentStepIndex++;
        if (currentStepIndex >= currentTask.StepList.Count)
        {
            currentTaskIndex++;
            // Saves the next task index as soon as a task finishes, so a restart resumes there.
            // Reaching TotalTask makes Start treat the tutorial as over.
            GameSave.TaskTutorial = currentTaskIndex;

            if (currentTaskIndex < TotalTask)
            {
                currentTask = DataCenter.TaskDic[currentTaskIndex];
                currentStepIndex = 0;
                currentStep = currentTask.StepList[currentStepIndex];

                currentProgress = 0;

                RefreshUI();
                isChecking = true;
                // Shows the new task in the popup with no callback.
                ShowProgress();
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            // A following step in the same task starts at zero, even a currency step, until the
            // next currency event sets its total.
            currentStep = currentTask.StepList[currentStepIndex];
            currentProgress = 0;
            RefreshUI();
            isChecking = true;
        }
    }

    public void ShowProgress()
    {
        ShowProgress(null);
    }

    public void ShowProgress(MethodVoid callback)
    {
        TaskInfo info = new TaskInfo();
        info.Id = currentTask.Id;
        info.CurrentStep = currentStepIndex;
        info.CurrentProgress = currentProgress;
        info.CompletedCallBack = callback;

        // An open popup receives the new info in place. Otherwise, a popup is queued along with
        // its prefab.
        if (TaskPopup.IsShowing)
        {
            var queue = new Hashtable();
            queue["info"] = info;
            TaskPopup.Instance.UpdateInfo(queue);
        }
        else
        {
            var queue = new Hashtable();
            queue["info"] = info;
            queue[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TaskPopup);
            PopupManager.Instance.AddPopupToQueueAndShow(queue);
        }
    }
}

/// <summary>
/// Snapshot handed to the task popup inside a Hashtable under the key "info". CompletedCallBack may
/// be null.
/// </summary>
public class TaskInfo
{
    public int Id;
    public int CurrentStep;
    public int CurrentProgress;
    public MethodVoid CompletedCallBack;
}
