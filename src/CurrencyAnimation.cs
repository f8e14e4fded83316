using System.Collections;
using UnityEngine;

/// <summary>
/// The HUD counters that collected currencies fly to: FadeIn shows a counter as a pickup starts
/// flying, Play pops it when the pickup arrives. Blue coins pay as coins and fly to the coin counter.
/// </summary>
public class CurrencyAnimation : MonoBehaviour
{
    [SerializeField]
    private ScalingAnimator coinCounter;

    [SerializeField]
    private ScalingAnimator gemCounter;

    [SerializeField]
    private ScalingAnimator keyCounter;

    [SerializeField]
    private ScalingAnimator artifactCounter;

    [SerializeField]
    private float fadeDuration = 0.3f;

    public Vector3 GetTarget(Currency currency)
    {
        return GetCounter(currency).transform.position;
    }

    public void FadeIn(Currency currency)
    {
        ScalingAnimator counter = GetCounter(currency);
        if (counter.gameObject.activeSelf)
        {
            return;
        }

        counter.gameObject.SetActive(true);
        CanvasGroup group = counter.GetComponent<CanvasGroup>();
        if (group != null)
        {
            StartCoroutine(Fade(group));
        }
    }

    public void Play(Currency currency)
    {
        GetCounter(currency).Play();
    }

    private ScalingAnimator GetCounter(Currency currency)
    {
        switch (currency)
        {
            case Currency.Gem:
                return gemCounter;
            case Currency.Key:
                return keyCounter;
            case Currency.Artifact:
                return artifactCounter;
            default:
                return coinCounter;
        }
    }

    private IEnumerator Fade(CanvasGroup group)
    {
        for (float time = 0; time < fadeDuration; time += Time.deltaTime)
        {
            group.alpha = time / fadeDuration;
            yield return null;
        }
        group.alpha = 1;
    }
}
