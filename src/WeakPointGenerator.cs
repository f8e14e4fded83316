/*
 * Spawns and pools clickable weak points over a normal monster. On each InGameTimer tick it rolls
 * against a probability that depends on the round. Spawning also needs a normal monster to be
 * present, or the force-weak-point flag outside the first journey, and fewer than
 * GameSetting.MaxWeakPointCount active points. Finished points come back through
 * AddUsableWeakPointObject to a stack that GenerateWeakPoint reuses before instantiating.
 * weakPointList holds every live handler, and killing a normal monster ends all moving points.
 */
using CalviNor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeakPointGenerator : SceneInstance<WeakPointGenerator>
{
    /// <summary>
    /// The centre of the area weak points wander in; WeakPointHandler.Refresh reads it.
    /// </summary>
    public static readonly Vector2 weakPointCenterPosition = (Vector2)new Vector3(0, 1.5f);

    /// <summary>
    /// True from a normal monster's generation until a normal monster is killed or the boss battle
    /// is left.
    /// </summary>
    private bool isGenerate = false;

    /// <summary>
    /// Inactive objects waiting for reuse. Each has a handler that also stays in weakPointList.
    /// </summary>
    private Stack<GameObject> usableWeakPointObject = new Stack<GameObject>();
    private List<WeakPointHandler> weakPointList = new List<WeakPointHandler>();

    /// <summary>
    /// Spawn circle centres; each circle's radius is at the same index in radiusList.
    /// </summary>
    private Vector2[] pointList = new Vector2[]{
        new Vector2(0, 2.46f),
        new Vector2(0, 0.88f)
    };

    private float[] radiusList = new float[]{
        0.95f,
        1.04f
    };

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        ActionController.OnMonsterBeKilled += OnMonsterBeKilled;
        // Leaving a boss battle uses the same handler, which acts only when the passed type is
        // Normal.
        ActionController.OnLeaveBossBattle += OnMonsterBeKilled;
        ActionController.OnMonsterGenerated += OnMonsterGenerated;
        InGameTimer.TimeUpdateEvent += TimeUpdateEvent;
    }

    private void OnDisable()
    {
        ActionController.OnMonsterBeKilled -= OnMonsterBeKilled;
        ActionController.OnLeaveBossBattle -= OnMonsterBeKilled;
        ActionController.OnMonsterGenerated -= OnMonsterGenerated;
        InGameTimer.TimeUpdateEvent -= TimeUpdateEvent;
    }

    private void OnMonsterGenerated(EnemyType type)
    {
        if (type == EnemyType.Normal)
            isGenerate = true;
    }

    private void OnMonsterBeKilled(EnemyType type)
    {
        if (type == EnemyType.Normal)
        {
            isGenerate = false;

            StopAllWeakPoints();
        }
    }

    private void TimeUpdateEvent()
    {
        bool isAllow = false;

        if (GameSave.IsFirstJourney)
            isAllow = isGenerate;
        else
            isAllow = isGenerate || DataCenter.Instance.ActiveForceWeakPoint;

        // For example, a probability of 0.3 spawns on about 30% of ticks. The value 2, returned
        // when the skill is active, always passes because Random.Range(0f, 1f) never exceeds 1.
        if (isAllow && Random.Range(0.0f, 1.0f) <= GetProbability() && WeakPointCount < GameSetting.MaxWeakPointCount)
        {
            GenerateWeakPoint();
        }
    }

    public int WeakPointCount
    {
        get
        {
            // Counts active points as all handlers minus the pooled ones. For example, 5 handlers
            // with 2 pooled gives 3 active.
            return weakPointList.Count - usableWeakPointObject.Count;
        }
    }

    public void GenerateWeakPoint()
    {
        Vector3 focusPoint = GetFoucsPoint();

        GameObject weakPointObj;
        if (usableWeakPointObject.Count > 0)
        {
            weakPointObj = usableWeakPointObject.Pop();
            // A pooled object destroyed in the meantime compares equal to null. It is dropped, and
            // a new object is made below.
            if (weakPointObj != null)
            {
                weakPointObj.transform.localScale = GetSize() * Vector3.one;
                weakPointObj.transform.position = focusPoint;
                // Activating triggers the handler's OnEnable, which starts its timer and movement.
                weakPointObj.SetActive(true);
                return;
            }
        }
        // New objects start moving when they are instantiated, so they are made at the focus point.
        weakPointObj = Instantiate(Resources.Load("Prefab/Effect/WeakPointFocus") as GameObject, focusPoint, Quaternion.identity, transform);

        // Only new objects are added to the list, because reused ones are already in it.
        weakPointList.Add(weakPointObj.GetComponent<WeakPointHandler>());

        weakPointObj.transform.localScale = GetSize() * Vector3.one;
        weakPointObj.transform.position = focusPoint;
    }

    public float GetProbability()
    {
        if (DataCenter.Instance.ActiveForceWeakPoint)
            return 2f;

        int round = DataCenter.Instance.CurrentStage.CurrentRound;

        System.Func<int, float> calculate = (x) =>
        {
            // x / 10 is integer division, so the value falls in steps every 10 rounds. Round 25
            // gives Base × (1 − 2 × 0.04) = 0.92 × Base.
            return GameSetting.BaseWeakPointProbability * (1f - (x / 10) * 0.04f);
        };

        // The lower bound is the round-200 value in the first journey (0.2 × Base) and the
        // round-100 value otherwise (0.6 × Base). The artifact modifier is added as a fraction of
        // Base before Calculation.Clamp is called with these bounds.
        float min = GameSave.IsFirstJourney ? calculate(200) : calculate(100);
        float max = 0.8f;

        return Calculation.Clamp(calculate(round) + DataCenter.Instance.ArtifactEffect.WeakPointFrequencyModifier * GameSetting.BaseWeakPointProbability, min, max);
    }

    public float GetSpeed()
    {
        int round = DataCenter.Instance.CurrentStage.CurrentRound;

        System.Func<int, float> calculate = (x) =>
        {
            // Rises by 0.08 × Base every 5 rounds. Round 12 gives 0.16 × Base, and rounds 0 to 4
            // give 0.
            return GameSetting.BaseWeakPointSpeed * ((x / 5) * 0.08f);
        };

        // The bounds are 0 in the first journey or the round-100 value (1.6 × Base) otherwise, up
        // to the round-200 value (3.2 × Base). The artifact speed modifier divides the result
        // rather than adding to it.
        float min = GameSave.IsFirstJourney ? 0 : calculate(100);
        float max = calculate(200);

        return Calculation.Clamp(calculate(round) / (1f + DataCenter.Instance.ArtifactEffect.WeakPointSpeedModifier), min, max);
    }

    public float GetDuration()
    {
        int round = DataCenter.Instance.CurrentStage.CurrentRound;

        System.Func<int, float> calculate = (x) =>
        {
            // Falls by 3% of Base every 10 rounds. The result is passed to Calculation.Clamp with
            // the round-200 value (0.4 × Base) as the minimum and 10 as the maximum.
            return GameSetting.BaseWeakPointDuration * (1f - (x / 10) * 0.03f);
        };

        float min = calculate(200);
        float max = 10f;

        return Calculation.Clamp(calculate(round), min, max);
    }

    public float GetSize()
    {
        int round = DataCenter.Instance.CurrentStage.CurrentRound;

        System.Func<int, float> calculate = (x) =>
        {
            // Falls by 4% of Base every 10 rounds, with the round-150 value (0.4 × Base) as the
            // minimum and Base itself as the maximum, even after the area modifier is added.
            return GameSetting.BaseWeakPointSize * (1f - (x / 10) * 0.04f);
        };

        float min = calculate(150);
        float max = GameSetting.BaseWeakPointSize;

        return Calculation.Clamp(calculate(round) + DataCenter.Instance.ArtifactEffect.WeakPointAreaModifier * GameSetting.BaseWeakPointSize, min, max);
    }

    public float GetRadius()
    {
        return GameSetting.BaseWeakPointRadius;
    }

    public void AddUsableWeakPointObject(GameObject go)
    {
        go.SetActive(false);
        usableWeakPointObject.Push(go);
    }

    public void RemoveWeakPoint(WeakPointHandler handler)
    {
        // Called from a handler's OnDestroy. A handler that is not in the list is ignored.
        if (weakPointList.Contains(handler))
        {
            weakPointList.Remove(handler);
        }
    }

    public void StopAllWeakPoints()
    {
        for (int i = 0; i < weakPointList.Count; i++)
        {
            // Only moving points are ended, which sends them to the pool.
            if (weakPointList[i].IsMoving)
                weakPointList[i].EndWeakPoint();
        }
    }

    public Vector3 GetFoucsPoint()
    {
        int idx = Random.Range(0, pointList.Length);

        // Picks one of the two circles with equal chance, then a uniform point inside it, with z
        // set to 0. For example, circle 0 gives y between 1.51 and 3.41.
        return Random.insideUnitCircle * radiusList[idx] + pointList[idx];
    }
}
