/*
 * Runs one pooled currency pickup from launch to payout. Explsion places the coin, sets its look
 * and flight target, clears its flags and applies a launch force. On touching the object named
 * CoinCollider, it waits two seconds and registers with CoinController for auto-collection, unless
 * ActiveCollect is called first. Either path calls Collect, which flies the coin to the currency
 * counter. The animator's callback End then credits the currency by type and returns the coin to
 * the pool.
 */
using System;
using System.Collections;
using UnityEngine;
using CalviNor;

public class CoinEffect : MonoBehaviour {
    [SerializeField] private Rigidbody2D coinRigidbody;
    [SerializeField] private CircleCollider2D coinCollider;
    [SerializeField] private PointToPointAnimator animator;
    [SerializeField] private SpriteRenderer icon;
    [SerializeField] private GameObject effect;
    [SerializeField] private GameObject blueCoinEffect;
    [SerializeField] private GameObject artifactEffect;
    /// <summary>
    /// Set once a collect begins, so a coin pays out only once, whether tapped or auto-collected.
    /// </summary>
    private bool isCollected = false;
    private double coinValue;
    /// <summary>
    /// Starts as NA so the first SetType always applies, since SetType skips work when the type is
    /// unchanged.
    /// </summary>
    private Currency currencyType = Currency.NA;
    private float timeModifier = 1f;
    private Vector3 target;
    /// <summary>
    /// True once the coin has touched CoinCollider and its delay has started, so the delay starts
    /// only once per launch.
    /// </summary>
    private bool isMarking = false;
    /// <summary>
    /// -1 means the coin carries no artifact; End sets it back after an artifact pays out.
    /// </summary>
    private int artifactId = -1;
    private IEnumerator thread;

    private void OnEnable() {
        TransitionHandler.OnTransitionEnd += OnTransitionEnd;
    }

    private void OnDisable() {
        TransitionHandler.OnTransitionEnd -= OnTransitionEnd;
    }

    private void Start() {
        // End runs when the collect flight finishes.
        animator.SetCallback(End);
    }

    public void Explsion(Vector3 position, Vector2 force, double coinValue, Currency type, float timeModifier = 1) {
        transform.position = position;
        this.coinValue = coinValue;
        this.timeModifier = timeModifier;
        // SetType runs before the artifact check, because the check reads the type it sets.
        SetType(type);
        if(currencyType == Currency.Artifact) {
            transform.position = new Vector3(0, position.y, position.z);
        }
        isCollected = false;
        isMarking = false;
        // Clears velocity left from the coin's previous use before the new force is added.
        coinRigidbody.velocity = Vector2.zero;
        AddForce(force);
    }

    public void Explsion(Vector3 position, Vector2 force, double coinValue, Currency type, ArtifactData data, float timeModifier = 1) {
        transform.position = position;
        this.timeModifier = timeModifier;
        SetType(type, data);
        transform.position = new Vector3(0, position.y, position.z);
        isCollected = false;
        isMarking = false;
        coinRigidbody.velocity = Vector2.zero;
        AddForce(force);
    }

    /// <summary>
    /// The currency's enum value picks both the icon from CurrencyIcons and the sort order. A value
    /// of 2 gives sortingOrder 20, so higher values draw above lower ones.
    /// </summary>
    public void SetType(Currency type) {
        if(currencyType != type) {
            currencyType = type;
            var index = (int)type;
            icon.sortingOrder = index * 10;
            icon.sprite = SceneInstance<CoinController>.Instance.CurrencyIcons[index];
            target = SceneInstance<CurrencyAnimation>.Instance.GetTarget(type);
            // Toggles the extra effects for the new type, so a reused coin loses the effect of its
            // previous type.
            effect.SetActive(type == Currency.Key);
            blueCoinEffect.SetActive(type == Currency.BlueCoin);
            if(type == Currency.BlueCoin) {
                PluginWrapper.Instance.LogFlurryEvent("Blue_Coin_Appear");
            }
        }
    }

    public void SetType(Currency type, ArtifactData data) {
        // A pooled coin that last carried an artifact has the type already, but no artifact id.
        if(currencyType != type || artifactId != data.Id) {
            currencyType = type;
            var index = (int)type;
            icon.sortingOrder = index * 10;
            artifactId = data.Id;
            icon.sprite = ArtifactGiftController.Sprites.GetSpriteByName("artifacts_" + data.Id + "_s");
            target = SceneInstance<CurrencyAnimation>.Instance.GetTarget(type);
            icon.gameObject.GetComponent<Rigidbody2D>().mass = 10F;
            icon.gameObject.GetComponent<Rigidbody2D>().angularDrag = 0F;
            gameObject.name = "DimensionalArtifact";
            artifactEffect.transform.position = new Vector3(icon.transform.position.x, icon.transform.position.y, icon.transform.position.z);
            artifactEffect.SetActive(true);
        }
    }

    private void OnTransitionEnd() {
        if(artifactId == 37) {
            SceneInstance<ActionController>.Instance.ArtifactTutorial(transform.position);
        }
    }

    public void AddForce(Vector2 force) {
        coinRigidbody.AddForce(force);
    }

    public void AutoCollect() {
        if(!isCollected) {
            isCollected = true;
            Collect();
        }
    }

    private void OnCollisionEnter2D(Collision2D coll) {
        // Artifacts never auto-collect, and isMarking keeps repeated bounces from starting more
        // delays.
        if(coll.gameObject.name == "CoinCollider" && currencyType != Currency.Artifact && !isMarking) {
            isMarking = true;
            thread = DelayAddAutoCollect();
            StartCoroutine(thread);
        }
    }

    /// <summary>
    /// After one second the coin is stopped; after another, it is queued for auto-collection.
    /// </summary>
    private IEnumerator DelayAddAutoCollect() {
        yield return new WaitForSeconds(1f);
        coinRigidbody.velocity = Vector2.zero;
        yield return new WaitForSeconds(1f);
        SceneInstance<CoinController>.Instance.AddAutoCollect(this);
    }

    public void ActiveCollect(bool isClick) {
        if(!isCollected) {
            if(isMarking) {
                // Stops the pending delay so a tapped coin is not also added to the auto-collect
                // list later.
                StopCoroutine(thread);
            }

            // Only a tap converts a blue coin, turning it into a gem worth 1; auto-collected blue
            // coins pay main currency.
            if (currencyType == Currency.BlueCoin && isClick == true) {
                SetType(Currency.Gem);
                coinValue = 1;
                GameSave.RainCachedPremiumCurrency++;
                PluginWrapper.Instance.LogFlurryEvent("Blue_Coin_Is_Gem");
            }
            isCollected = true;
            Collect();
            CalviNor.Singleton<SoundManager>.Instance.Play("Coin");
            SceneInstance<BattleEffect>.Instance.GenerateCoinTextEffect(coinValue, transform.position);
        }
    }

    private void Collect() {
        SceneInstance<CurrencyAnimation>.Instance.FadeIn(currencyType);
        // Flight time is 0.8 to 1.2 seconds scaled by timeModifier, along a random curve to the
        // target set in SetType.
        animator.Play(transform.position, target, UnityEngine.Random.Range(0.8f, 1.2f) * timeModifier, PointToPointAnimator.PathType.RandomCurve);
    }

    /// <summary>
    /// Coins and blue coins add coinValue as main currency. Gems and keys round it to a whole
    /// number; Math.Round defaults to rounding to even, so 2.5 gives 2. An artifact is granted by
    /// id, and its popup is queued.
    /// </summary>
    private void End() {
        switch (currencyType)
        {
            case Currency.Coin:
            case Currency.BlueCoin:
                SceneInstance<ActionController>.Instance.GainMainCurrency(coinValue);
                break;
            case Currency.Gem:
                SceneInstance<ActionController>.Instance.GainRainPremiumCurrency((int)Math.Round(coinValue));
                break;
            case Currency.Key:
                SceneInstance<ActionController>.Instance.GainRainRelics((int)Math.Round(coinValue));
                break;
            case Currency.Artifact:
                int index = artifactId;
                ArtifactData artifactData = SceneInstance<ActionController>.Instance.GiftArtifact(index);
                var table = new Hashtable();
                table[PopupProperty.Prefab] = SceneInstance<PopupManager>.Instance.GetPopupPrefab(PopupPrefab.GetSpecialArtifactPopup);
                table["id"] = index;
                SceneInstance<PopupManager>.Instance.AddPopupToQueueAndShow(table);
                ArtifactGiftController.Instance.ArtifactDropped = false;
                artifactEffect.SetActive(false);
                this.gameObject.name = "Key(Clone)";
                // Resets to no artifact, so a later SetType with an artifact is not skipped on a
                // matching id.
                artifactId = -1;
                break;
            default:
                break;
        }

        SceneInstance<CurrencyAnimation>.Instance.Play(currencyType);
        // Returning to the pool comes last, after the payout and counter animation, because it
        // deactivates this object.
        SceneInstance<CoinController>.Instance.AddReusableObject(this);
    }

    private void DestroyThisObject() {
        Destroy(gameObject);
    }
}
