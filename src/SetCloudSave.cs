/*
 * Applies the cloud save through PGCloudSavedGameManager first, so that the journey scene then
 * loaded is the one the applied save names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetCloudSave : MonoBehaviour
{

    private IEnumerator Start()
    {
        CalviNor.Singleton<PGCloudSavedGameManager>.Instance.SetGameSave();
        yield return SceneManager.LoadSceneAsync(GameSave.CurrentJourneySceneName);
    }


}
