/*
 * Drives the prestige screen. Awake shows the object that matches the current journey. Start plays
 * a "time travel" voice-over chosen by prestige count, capped at 10, and records its length.
 * Prestige updates the save first and then loads the current journey scene after a delay.
 */
using EvleVex;
using CalviNor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrestigeHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject firstJourneyObject;
    [SerializeField]
    private GameObject secondJourneyObject;
    private float voLength;

    private void Awake()
    {
        firstJourneyObject.SetActive(GameSave.IsFirstJourney);
        secondJourneyObject.SetActive(GameSave.IsSecondJourney);
    }

    private void Start()
    {
        var vo = VoiceOverController.Instance.PlayVoiceOverByName("time travel " + Mathf.Min(10, GameSave.PrestigeTimes));
        if (vo)
        {
            voLength = vo.length;
        }
    }

    public void Prestige()
    {
        GameSave.Prestige();
        StartCoroutine(LoadScene());
    }

    private IEnumerator LoadScene()
    {
        // Waits for the voice-over length minus two seconds. A 5 s clip waits 3 s, while a clip
        // under 2 s or no clip (length 0) waits 0.
        yield return new WaitForSeconds(Mathf.Max(0, voLength - 2f));

        var async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(GameSave.CurrentJourneySceneName);

        yield return async;
    }
}
