/*
 * Switches to the other journey. Prestige toggles the journey in the save first, so
 * CurrentJourneySceneName already names the new journey's scene, and then loads that scene
 * asynchronously through a coroutine.
 */
using EvleVex;
using CalviNor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwitchJourneySceneHandler : MonoBehaviour
{
    [SerializeField]
    private Animator transition;

    public void Prestige()
    {
        GameSave.ToggleJourney();
        LoadScene(GameSave.CurrentJourneySceneName);
    }

    private void LoadScene(string sceneName)
    {
        StartCoroutine(LoadSceneAsync(sceneName));
    }

    private IEnumerator LoadSceneAsync(string sceneName)
    {
        yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
    }
}
