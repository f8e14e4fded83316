/*
 * Drops a gift from a start point straight down to targetY, then on Explosion waits a second,
 * swaps the falling visual for the explosion, reports its position to Callback and disables itself
 * 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;
using CalviNor;

public class GiftEffectHandler : MonoBehaviour {
    [SerializeField]
    FloatingAnimator giftAnimator;
    [SerializeField]
    GameObject giftEffect;
    [SerializeField]
    GameObject giftExplosion;
    [SerializeField]
    float targetY = -0.4f;

    public MethodVector Callback
    {
        get;
        set;
    }

    public void Play(Vector3 position)
    {
        giftAnimator.Set(position, new Vector3(position.x, targetY, position.z));
        giftEffect.SetActive(true);
        giftAnimator.Play();
    }

    void OnDisable()
    {
        // Hides both visuals so the next reuse starts clean.
        giftEffect.SetActive(false);
        giftExplosion.SetActive(false);
    }

    public void Explosion()
    {
        StartCoroutine(DelayExplosion());
    }

    IEnumerator DelayExplosion()
    {
        yield return new WaitForSeconds(1);
        giftExplosion.SetActive(true);
        giftEffect.SetActive(false);

        if (Callback != null)
        {
            Callback(transform.position);
            // Cleared so a reused handler never calls an earlier caller's callback.
            Callback = null;
        }
        yield return new WaitForSeconds(1.5f);

        gameObject.SetActive(false);
    }
}
