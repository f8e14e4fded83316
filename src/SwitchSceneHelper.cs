/*
 * Handles the first journey switch. It loads the "opening 2" scene asynchronously and, once
 * loading finishes, clears the first-time flag, toggles the journey, and draws new random seeds
 * for artifacts and weapons.
 */
using EvleVex;
using CalviNor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwitchSceneHelper : Singleton<SwitchSceneHelper>
{
    public void SwitchJourneyFirstTime()
    {
        StartCoroutine(LoadOpening2());
    }

    private IEnumerator LoadOpening2()
    {
        var async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("opening 2");

        yield return async;

        // These save updates run only after the new scene has finished loading.
        GameSave.FirstTimeSwitchJourney = false;
        GameSave.ToggleJourney();
        // Both seeds use the same ArtifactRandomSeedMax bound, symmetric around zero.
        GameSave.ArtifactRandomSeed = Random.Range(-GameSetting.ArtifactRandomSeedMax, GameSetting.ArtifactRandomSeedMax);
        GameSave.WeaponRandomSeed = Random.Range(-GameSetting.ArtifactRandomSeedMax, GameSetting.ArtifactRandomSeedMax);
    }
}
