/*
 * Shows task progress as a row of step images. SetProgress fills the earlier steps at once and
 * marks the newest step, and UpdateProgress grows that step's fill from 0 to 1 over duration
 * seconds.
 */
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class TaskMainProgress : AnimatingUpdater
{
    [SerializeField]
    protected Image[] stepProgress;

    [SerializeField]
    protected float duration = 1;

    protected bool isPlaying;

    protected int effectTarget;
    protected float count;

    public void SetProgress(int step)
    {
        var index = 0;
        // With step 3 and five images, images 0 and 1 fill fully, image 2 animates, and images 3
        // and 4 are hidden. If step exceeds the image count, every image is filled and none
        // animates; step 0 hides them all.
        for (index = 0; index < step && index < stepProgress.Length; index++)
        {
            stepProgress[index].enabled = true;
            if (index == step - 1)
            {
                effectTarget = index;
                stepProgress[index].fillAmount = 0;
                count = 0; 
                isPlaying = true;
            }
            else
            {
                stepProgress[index].fillAmount = 1;
            }
        }
        for (; index < stepProgress.Length; index++)
        {
            stepProgress[index].enabled = false;
        }
    }

    protected override void UpdateProgress(float deltaTime)
    {
        if (isPlaying)
        {
            count += deltaTime / duration;

            if (count < 1)
            {
                stepProgress[effectTarget].fillAmount = count;
            }
            else
            {
                stepProgress[effectTarget].fillAmount = 1;
                
                isPlaying = false;
            }
        }
    }
}
