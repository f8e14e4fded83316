// Written for this project from its callers; stands in for the Google Play saved-games cloud: the snapshot is kept on this machine, in cloudsave.json beside the save.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CalviNor;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The player's saved game in the cloud: the whole save (the PlayerPrefs file) uploaded as one
/// snapshot, and brought back over the local save through the scene holding SetCloudSave. The cloud
/// of this machine is cloudsave.json under Application.persistentDataPath.
/// </summary>
public class PGCloudSavedGameManager : Singleton<PGCloudSavedGameManager>
{
    public const string RestoreSceneName = "SetCloudSaveScene";

    public static event Action<string> SaveGameDataDidSuccessEvent;
    public static event Action<string> SaveGameDataDidFailEvent;

    private class SavedGame
    {
        public string Description;
        public Dictionary<string, object> Prefs;
    }

    private SavedGame fetchedGame;

    private static string CloudPath { get { return Path.Combine(Application.persistentDataPath, "cloudsave.json"); } }

    private static string PrefsPath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

    /// <summary>
    /// The platform's slot picker offers the one saved game, so saving goes straight to it.
    /// </summary>
    public void SaveToCloudPopup()
    {
        UploadToCloud();
    }

    /// <summary>
    /// The answer (SaveGameDataDidSuccessEvent or SaveGameDataDidFailEvent) comes on a later frame.
    /// </summary>
    public void UploadToCloud()
    {
        StartCoroutine(Upload());
    }

    private IEnumerator Upload()
    {
        yield return null;

        if (!Social.localUser.authenticated)
        {
            Answer(SaveGameDataDidFailEvent, "Not signed in to the game services");
            yield break;
        }

        GameSave.Save();
        SavedGame game = new SavedGame();
        game.Description = "Stage " + GameSave.HighestRound;
        game.Prefs = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(PrefsPath));
        File.WriteAllText(CloudPath, JsonConvert.SerializeObject(game));
        Answer(SaveGameDataDidSuccessEvent, game.Description);
    }

    /// <summary>
    /// Opens the saved game and restarts the game on it; nothing happens without one.
    /// </summary>
    public void FetchSavedGames()
    {
        if (!Social.localUser.authenticated || !File.Exists(CloudPath))
        {
            Debug.Log(Social.localUser.authenticated ? "Cloud save: no saved game" : "Cloud save: not signed in to the game services");
            return;
        }
        fetchedGame = JsonConvert.DeserializeObject<SavedGame>(File.ReadAllText(CloudPath));
        SceneManager.LoadSceneAsync(RestoreSceneName);
    }

    /// <summary>
    /// Replaces the local save with the fetched one; the scene loaded next reads it.
    /// </summary>
    public void SetGameSave()
    {
        if (fetchedGame == null)
        {
            return;
        }
        PlayerPrefs.DeleteAll();
        foreach (KeyValuePair<string, object> pref in fetchedGame.Prefs)
        {
            if (pref.Value is string)
            {
                PlayerPrefs.SetString(pref.Key, (string)pref.Value);
            }
            else if (pref.Value is long)
            {
                PlayerPrefs.SetInt(pref.Key, (int)(long)pref.Value);
            }
            else
            {
                PlayerPrefs.SetFloat(pref.Key, Convert.ToSingle(pref.Value));
            }
        }
        PlayerPrefs.Save();
        fetchedGame = null;
    }

    private static void Answer(Action<string> answer, string message)
    {
        Debug.Log("Cloud save: " + message);
        if (answer != null)
        {
            answer(message);
        }
    }
}
