/*
 * Runs a recurring fairy that appears on a timer, leaves after a timeout and, when tapped, applies
 * a random fairy effect; it also spawns falling gift and rain effects. Start hooks the fairy's
 * click and end events and both timers, then starts the appearance timer. Its expiry calls
 * ShowFairy, which starts the timeout timer leading to FairyLeave. FairyEnd hides the fairy and
 * restarts the appearance timer, closing the loop.
 */
using UnityEngine;
using System.Collections;
using CalviNor;

public class FairyController : SceneInstance<FairyController> {

    private Timer fairyTimer;
    private Timer fairyTimeoutTimer;
    private bool isColletedBonus;
    private bool isTimeout;

    private FairyAnimator fairy;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Built from the Prefab/OrkoUI resource under this object on first access and cached, so the
    /// first access in Start does the loading.
    /// </summary>
    public FairyAnimator Fairy
    {
        get
        {
            if (fairy == null)
            {
                fairy = Resources.Load<GameObject>("Prefab/OrkoUI").ToInstantiate(this.transform).GetComponent<FairyAnimator>();
            }
            return fairy;
        }
    }

    public GiftEffectHandler GetGiftEffect()
    {
        GameObject obj = ReuseableObjectManager.Instantiate("Prefab/Effect/GiftEffect", Vector3.zero, Quaternion.identity);
        // SetParent keeps world scale by default, so local scale is reset to one to make the
        // effect take this controller's scale.
        obj.transform.SetParent(transform);
        obj.transform.localScale = Vector3.one;
        return obj.GetComponent<GiftEffectHandler>();
    }

    public GiftEffectHandler GetRainEffect()
    {
        GameObject obj = ReuseableObjectManager.Instantiate("Prefab/Effect/RainEffect", Vector3.zero, Quaternion.identity);
        obj.transform.SetParent(transform);
        obj.transform.localScale = Vector3.one;
        return obj.GetComponent<GiftEffectHandler>();
    }

    void Start()
    {
        Fairy.OnFairyClicked += DropGold;
        Fairy.OnFairyEnd += FairyEnd;
        Fairy.gameObject.SetActive(false);

        fairyTimer = new Timer(DataCenter.Instance.GetFairyFrequency());
        fairyTimeoutTimer = new Timer(GameSetting.FairyTimeout);

        fairyTimer.OnTimeIsUp += ShowFairy;
        fairyTimeoutTimer.OnTimeIsUp += FairyLeave;

        fairyTimer.StartTimer();
    }

    public void ShowFairy(int timerId)
    {
        // During the tutorial or the first last-boss phase the fairy is not shown, and the
        // appearance check is retried after 3 seconds.
        if (!TutorialController.IsTutorial && DataCenter.Instance.CurrentEnemy.Type != EnemyType.LastbossPhase1)
        {
            Fairy.gameObject.SetActive(true);
            Fairy.Play();

            fairyTimeoutTimer.Reset(GameSetting.FairyTimeout + Random.Range(-1f, 1f));
            fairyTimeoutTimer.StartTimer();
        }
        else
        {
            fairyTimer.Reset(3f);
            fairyTimer.StartTimer();
        }
    }

    public void FairyLeave(int timerId)
    {
        // Only a fairy still flying around is sent off, so a timeout arriving after a tap does not
        // interrupt it.
        if (Fairy.CurrentStatus == FairyAnimator.FairyStatus.Handaround)
        {
            Fairy.SetLeave();
        }
    }

    public void FairyEnd()
    {
        // Stopped when the fairy ends before the timeout expires, so the timeout does not fire
        // while it is hidden.
        if (fairyTimeoutTimer.IsCounting)
        {
            fairyTimeoutTimer.StopTimer();
        }

        Fairy.gameObject.SetActive(false);
        fairyTimer.Reset(GameSetting.FairyFrequency);
        fairyTimer.StartTimer();
    }

    public void DropGold()
    {
        FairyEffectData data = DataCenter.Instance.GetRandomFairyData();

        SoundManager.Instance.Play("OrkoClick");

        // A free effect rides a gift that falls from the fairy and applies the effect 0.3 units
        // above where it explodes; any other price applies it at once at the origin.
        if (data.Price.Equals("Free"))
        {
            GiftEffectHandler handler = GetGiftEffect();

            handler.Callback = delegate(Vector3 position) {
                ActionController.Instance.ExecuteFairyEffect(data, position + new Vector3(0, 0.3f));
            };

            handler.Play(Fairy.transform.position);

            if(!handler.gameObject.activeSelf)
            {
                handler.gameObject.SetActive(true);
            }
        }
        else
        {
            ActionController.Instance.ExecuteFairyEffect(data, Vector3.zero);
        }
    }

    public IEnumerator MakeItRain(MethodVector explosionCallback, int amount, int round)
    {
        Vector3 left = InGameCoordinate.Instance.GetCoordinate(Horizontal.Left, Vertical.Top);
        Vector3 right = InGameCoordinate.Instance.GetCoordinate (Horizontal.Right, Vertical.Top);
        // Rounds are capped at amount, and each round spawns ceil(amount / round) drops until
        // count reaches amount; amount 10 and round 4 give rounds of 3, 3, 3 and 1, 0.1 seconds
        // apart, each at a random x along the top edge.
        round = Mathf.Min(amount, round);
        int eachRound = Mathf.CeilToInt((float)amount / round);
        int count = 0;

        for (int i = 0; i < round; i++)
        {
            for(int j = 0; j < eachRound && count < amount; j++)
            {
                Vector3 randomPosition = new Vector3(Random.Range(left.x, right.x), left.y);
                GenerateRainEffect (randomPosition, explosionCallback);
                count++;
            }
            yield return new WaitForSeconds(0.1f);
        }


    }

    public IEnumerator MakeItRainMiddle(MethodVector explosionCallback, int amount, int round)
    {
        Vector3 left = InGameCoordinate.Instance.GetCoordinate(Horizontal.Left, Vertical.Top);
        // A single drop starts at the horizontal centre of the top edge.
        Vector3 randomPosition = new Vector3(0, left.y);
        GenerateRainEffect(randomPosition, explosionCallback);
        yield return new WaitForSeconds(0.1f);
    }

    public void GenerateRainEffect(Vector3 fromPosition, MethodVector explosionCallback)
    {
        GiftEffectHandler handler = GetRainEffect();

        handler.Callback = explosionCallback;

        handler.Play(fromPosition);

        if (!handler.gameObject.activeSelf)
        {
            handler.gameObject.SetActive(true);
        }
    }
}
