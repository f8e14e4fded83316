/*
 * Spawns, pools and collects the currency pickups in the scene. Each drop reuses an inactive
 * CoinEffect from a stack or instantiates one under this transform, then launches it with a random
 * force. Settled coins register for auto-collection, and that list is flushed on each
 * low-frequency timer event or once it passes 50 entries. A coin that finishes its collect flight
 * comes back through AddReusableObject, which deactivates it and pushes it onto the stack for the
 * next drop.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CalviNor;

public class CoinController : SceneInstance<CoinController> {
    [SerializeField] private Sprite[] currencyIcons;
    [SerializeField] private GameObject CoinPrefab;

    private List<CoinEffect> coinEffectList;
    /// <summary>
    /// Inactive coins ready for reuse; every drop pops from here before instantiating a new one.
    /// </summary>
    private Stack<CoinEffect> reusableObject = new Stack<CoinEffect>();
    /// <summary>
    /// Settled coins waiting to be flown to the counter; a coin leaves this list when it returns to
    /// the pool.
    /// </summary>
    private List<CoinEffect> autoCollectList = new List<CoinEffect>();
    public static readonly Vector3 monsterGoldDropPosition = new Vector3(0, 2, 0);

    private void Awake() {
        instance = this;
    }
    
    /// <summary>
    /// 怪物金幣產生位置
    /// </summary>
    /// <value>The monster gold drop position.</value>
    public static Vector3 MonsterGoldDropPosition { get { return monsterGoldDropPosition + (Vector3)UnityEngine.Random.insideUnitCircle * 0.5f; } }

    /// <summary>
    /// 貨幣UI圖片
    /// </summary>
    /// <value>The currency icons.</value>
    public Sprite[] CurrencyIcons { get { return currencyIcons; } }

    private void OnEnable() {
        InGameTimer.TimeLowUpdateEvent += AutoCollect;
    }

    private void OnDisable() {
        InGameTimer.TimeLowUpdateEvent -= AutoCollect;
    }
    
    private void Start() {
        // Objects on Unity layer 8 pass through one another instead of colliding.
        Physics2D.IgnoreLayerCollision(8, 8);
    }

    /// <summary>
    /// 在遊戲中掉落金幣
    /// </summary>
    public void DropCoin(int amount, double coinValue, bool isContainSpecial) {
        DropCoin(amount, coinValue, MonsterGoldDropPosition, Currency.Coin, isContainSpecial);
    }

    /// <summary>
    /// Launches amount coins of one type from position; an amount of 0 or less drops nothing. With
    /// isContainSpecial, each coin on its own has GameSetting.SpecialCoinChance odds of becoming a
    /// blue coin.
    /// </summary>
    public void DropCoin(int amount, double coinValue, Vector3 position, Currency type, bool isContainSpecial = false) {
        for(int i = 0; i < amount; ++i) {
            CoinEffect coin;
            Currency currentType = type;
            if(reusableObject.Count > 0) {
                coin = reusableObject.Pop();
                coin.gameObject.SetActive(true);
            } else {
                coin = CoinPrefab.ToInstantiate(transform).GetComponent<CoinEffect>();
            }
            
            if (isContainSpecial && UnityEngine.Random.Range(0f, 1f) <= GameSetting.SpecialCoinChance) {
                currentType = Currency.BlueCoin;
            }
            // Horizontal force falls in -0.5 to 0.5 and vertical in 1.7 to 2, so coins spray
            // mostly upward.
            coin.Explsion(position, new Vector2(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(1.7f, 2f)), coinValue, currentType);
        }
    }

    /// <summary>
    /// Same as the overload above, but passes the artifact data on, so each coin shows that
    /// artifact's icon and is centered horizontally.
    /// </summary>
    public void DropCoin(int amount, double coinValue, Vector3 position, Currency type, ArtifactData data, bool isContainSpecial = false) {
        for(int i = 0; i < amount; ++i) {
            CoinEffect coin;
            Currency currentType = type;
            if(reusableObject.Count > 0) {
                coin = reusableObject.Pop();
                coin.gameObject.SetActive(true);
            } else {
                coin = CoinPrefab.ToInstantiate(transform).GetComponent<CoinEffect>();
            }
            
            if (isContainSpecial && UnityEngine.Random.Range(0f, 1f) <= GameSetting.SpecialCoinChance) {
                currentType = Currency.BlueCoin;
            }
            coin.Explsion(position, new Vector2(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(1.7f, 2f)), coinValue, currentType, data);
        }
    }

    /// <summary>
    /// 在離線領金幣時掉金幣
    /// </summary>
    public void OfflineClaimCoinExplsion(int amount, double coinValue, Vector3 position) {
        // Replaced on every call, so the delayed collect in OfflineClaimCollect acts on the coins
        // of the latest call.
        coinEffectList = new List<CoinEffect>();
        for(int i = 0; i < amount; i++) {
            CoinEffect coin;
            if(reusableObject.Count > 0) {
                coin = reusableObject.Pop();
                coin.gameObject.SetActive(true);
            } else {
                coin = CoinPrefab.ToInstantiate(transform).GetComponent<CoinEffect>();
            }
            coinEffectList.Add(coin);
            // A wider, partly downward spread than a normal drop; timeModifier 0.5 halves the
            // later collect flight time.
            coin.Explsion(position, new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 2f)), coinValue, Currency.Coin, 0.5f);
        }

        // Collects every coin from this call after half a second, without waiting for the coins to
        // settle.
        StartCoroutine(OfflineClaimCollect());
    }

    private IEnumerator OfflineClaimCollect() {
        yield return new WaitForSeconds(0.5f);
        for(int i = 0; i < coinEffectList.Count; i++) {
            coinEffectList[i].AutoCollect();
        }
    }

    /// <summary>
    /// Drops the coin from the auto-collect list first, so a later flush does not collect an
    /// inactive pooled coin again.
    /// </summary>
    public void AddReusableObject(CoinEffect e) {
        if(autoCollectList.Contains(e)) {
            autoCollectList.Remove(e);
        }
        e.gameObject.SetActive(false);
        reusableObject.Push(e);
    }

    public void AddAutoCollect(CoinEffect e) {
        if(!autoCollectList.Contains(e)) {
            autoCollectList.Add(e);
        }
        // Caps the waiting list: the 51st settled coin triggers an immediate collect of all of
        // them.
        if(autoCollectList.Count > 50) {
            AutoCollect();
        }
    }

    public void AutoCollect() {
        for(int i = 0; i < autoCollectList.Count; ++i) {
            autoCollectList[i].AutoCollect();
        }
        autoCollectList.Clear();
    }
}
