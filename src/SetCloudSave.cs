using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetCloudSave : MonoBehaviour
{

    /// <summary>
    /// Runs on scene start: sets the cloud save, then loads the journey scene named in GameSave.
    /// </summary>
    private IEnumerator Start()
    {
        var manager = CalviNor.Singleton<PGCloudSavedGameManager>.Instance;
        manager.SetGameSave();
        AsyncOperation async = SceneManager.LoadSceneAsync(GameSave.CurrentJourneySceneName);
        yield return async;
    }


}
