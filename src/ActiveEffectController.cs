/*
 * Runs timed active skills with their cooldowns, fairy and shop rewards, and the DPS boosts from
 * drawn gestures and spoken phrases. A skill run goes through ExecuteActiveSkill, which starts an
 * effect timer and a cooldown timer keyed by skill id and applies that skill's effect. When the
 * effect timer ends, ActiveSkillEnd undoes the effect and hands the cooldown to the skill button,
 * and CoolDownCompleted reactivates the button. An id present in either timer dictionary blocks a
 * normal start of that skill. Save and Load persist remaining cooldowns, the last recorded skill
 * id and the guardian shield time.
 */
using UnityEngine;
using Spine.Unity.Modules;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using GestureRecognize;
using CalviNor;

public class ActiveEffectController : GameSaveObject
{
    /// <summary>
    /// OfflineCoolDown subtracts this from the offline duration before shortening cooldowns: 100
    /// seconds away cuts each cooldown by 70, and 30 seconds or less cuts nothing.
    /// </summary>
    private const int offlineOffset = 30; // Compensation for resting cool down
    /// <summary>
    /// Assigned in Awake, so the most recently awakened controller is the one reached through this
    /// field.
    /// </summary>
    public static ActiveEffectController Instance;

    /// <summary>
    /// An entry exists from the moment a skill runs until its cooldown ends, when CoolDownCompleted
    /// removes it; Save writes each remaining time.
    /// </summary>
    protected Dictionary<int, Timer> coolDownTimer = new Dictionary<int, Timer>();
    /// <summary>
    /// An entry exists only while a skill's effect is running; ActiveSkillEnd removes it when the
    /// timer runs out.
    /// </summary>
    protected Dictionary<int, Timer> activeEffectTimer = new Dictionary<int, Timer>();
    /// <summary>
    /// Effect objects cached per skill id, built on first use and reused by later runs;
    /// ActiveSkillEnd only hides them.
    /// </summary>
    protected Dictionary<int, GameObject> activeSkillEffect = new Dictionary<int, GameObject>();

    /// <summary>
    /// The ReInforcements skill shortens this skill's cooldown; -1 means none is recorded. Only
    /// runs with isRecordId set update it, and it is saved and loaded.
    /// </summary>
    private int lastEffectId = -1;
    /// <summary>
    /// Set by Energize and cleared by the next ExecuteActiveSkillWithExtraModifier, which
    /// multiplies power by 1 plus energizeModifier: power 2 with modifier 0.5 becomes 3. The
    /// Miracle and fairy paths neither read nor clear it.
    /// </summary>
    private bool isEnergizeNextEffect = false;
    private float energizeModifier = 0f;

    /// <summary>
    /// Set when the main hero speech effect runs and cleared by EndSpeechEffect when a region
    /// completes; while set, VerifySpeechActiveSkill refuses id -1 unless the skill-level check
    /// already passed.
    /// </summary>
    protected bool isTriggerMainHeroSpeechEffect = false;

    /// <summary>
    /// The last gesture applied this region. Drawing the same shape again does not reapply the
    /// effect, and EndGestureEffect resets it to None.
    /// </summary>
    protected GestureShape currentStageSymbol = GestureShape.None;

    /// <summary>
    /// Seconds elapsed in the HoldForTap loop, reset at its start.
    /// </summary>
    private float holdTimeCount;
    /// <summary>
    /// Built lazily from ActiveSkillDataDic keys by the first Save or Load, so both walk the same
    /// ids.
    /// </summary>
    private List<int> skillList;

    public static event MethodVoid BundlePurchaseSuccess;

    /// <summary>
    /// Created when the shield is bought or restored in Load. Save and OnApplicationPause read it
    /// whenever GameSave.IsGuardianShield is true.
    /// </summary>
    public Timer GuardianShieldTimer; 

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected virtual void OnEnable()
    {
        // Subscriptions are paired with the removals in OnDisable, so a disabled controller
        // receives no gesture, speech or region events.
        GestureDetector.OnGestureRecognizeEnd += this.OnGestureRecognizeEnd;
        SpeechRecognizer.OnSpeechRecognizerDidSuccess += this.OnSpeechRecognizerDidSuccess;
        ActionController.OnRegionCompleted += this.OnRegionCompleted;
    }

    protected virtual void OnDisable()
    {
        GestureDetector.OnGestureRecognizeEnd -= this.OnGestureRecognizeEnd;
        SpeechRecognizer.OnSpeechRecognizerDidSuccess -= this.OnSpeechRecognizerDidSuccess;
        ActionController.OnRegionCompleted -= this.OnRegionCompleted;
    }


    /// <summary>
    /// A learned skill with neither timer running passes. If that check fails, id -1, the main hero
    /// speech effect, is gated only by isTriggerMainHeroSpeechEffect, and every other id is
    /// refused.
    /// </summary>
    public bool VerifySpeechActiveSkill(int id)
    {
        if (GameSave.GetActiveSkillLevel(id) > 0 && !coolDownTimer.ContainsKey(id) && !activeEffectTimer.ContainsKey(id))
        {
            return true;
        }
        else
        {
            if (id == -1) // Main Hero
            {
                return !isTriggerMainHeroSpeechEffect;
            }
            else // Normal Active Skill
            {
                return false;
            }
        }
    }

    /// <summary>
    /// True only for a learned skill (level above zero) with no effect or cooldown running.
    /// ExecuteActiveSkillWithExtraModifier repeats the timer part of this check.
    /// </summary>
    public bool VerifyActiveSkill(int id)
    {
        if (GameSave.GetActiveSkillLevel(id) > 0 && !coolDownTimer.ContainsKey(id) && !activeEffectTimer.ContainsKey(id))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Both timers start together, so this is false while the effect runs and true only in the
    /// cooldown time left after the effect has ended.
    /// </summary>
    public bool VerifyCoolingDownSkill(int id)
    {
        if (GameSave.GetActiveSkillLevel(id) > 0 && coolDownTimer.ContainsKey(id) && !activeEffectTimer.ContainsKey(id))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsTriggerMainHeroSpeechEffect
    {
        get
        {
            return isTriggerMainHeroSpeechEffect;
        }
    }

    /// <summary>
    /// Returns the live dictionary, so callers see and can change the same timers this class uses.
    /// </summary>
    public Dictionary<int, Timer> CoolDownTimer
    {
        get
        {
            return coolDownTimer;
        }
    }

    public Dictionary<int, Timer> ActiveEffectTimer
    {
        get
        {
            return activeEffectTimer;
        }
    }

    public void ExecuteActiveSkill(int id)
    {
        // A modifier of 1 leaves the configured power unchanged.
        ExecuteActiveSkillWithExtraModifier(id, 1);
    }

    /// <summary>
    /// The phrase heard runs the entry whose match strings hold it; they are kept lowercased.
    /// </summary>
    private void OnSpeechRecognizerDidSuccess(string result)
    {
        // When several entries match, the first in dictionary enumeration order wins; when none
        // match, data is null and nothing runs.
        SpeechMatchData data = DataCenter.CurrentDataConfiguration.SpeechRecognizerMatchDic.Values.FirstOrDefault(d => d.MatchString.Contains(result.ToLower()));
        if (data != null && VerifySpeechActiveSkill(data.EffectId))
        {
            ExecuteActiveSkillBySpeech(data);
        }
    }

    public void ExecuteActiveSkillBySpeech(SpeechMatchData data)
    {
        // Id -1 is not a skill with timers. It replaces SpeechDPSModifier with EffectValue until
        // EndSpeechEffect resets it, and the UI icon shows only when MiniIcon is set and not "na".
        // Other ids go through the normal skill path with EffectValue as an extra multiplier.
        if (data.EffectId == -1) // Main Hero Effect
        {
            if (!String.IsNullOrEmpty(data.MiniIcon) && data.MiniIcon != "na")
            {
                SceneInstance<MainUIController>.Instance.SpeechEffect(data);
            }
            DataCenter.Instance.SpeechDPSModifier = data.EffectValue;
            VoiceOverController.Instance.PlayVoiceOverByName(data.SoundFile);
            isTriggerMainHeroSpeechEffect = true;
            
            Debug.Log("Main Hero Effect");
        }
        else 
        {
            ExecuteActiveSkillWithExtraModifier(data.EffectId, data.EffectValue);
        }
    }

    public void ExecuteActiveSkillWithExtraModifier(int id, float effectModifier)
    {
        // If the skill is unknown or either of its timers is running, nothing happens and no error
        // is raised.
        if (DataCenter.Instance.ActiveSkillDynamicData.TryGetValue(id, out ActiveSkill skill) && !coolDownTimer.ContainsKey(id) && !activeEffectTimer.ContainsKey(id))
        {
            // Final power is config power times the energize factor times effectModifier: power 2,
            // energize 0.5 and modifier 1.5 give 2 × 1.5 × 1.5 = 4.5.
            float effectPower = skill.Power;
            if (this.isEnergizeNextEffect)
            {   
                effectPower *= (1 + this.energizeModifier);
                isEnergizeNextEffect = false;
            }

            // Miracle and ReInforcements are never recorded, so ReInforcements always targets the
            // last other recorded skill.
            var recordId = id != ActiveSkillData.ReInforcements && id != ActiveSkillData.Miracle;

            ExecuteActiveSkill(DataCenter.ActiveSkillDataDic[id], skill.Peroid, skill.CoolDown, effectPower * effectModifier, recordId);
        }
    }

    /// <summary>
    /// Unlike the normal path, this skips the cooldown check, so a skill still cooling down can
    /// fire. Passing its remaining cooldown keeps the cooldown from restarting at full length.
    /// </summary>
    public void ExecuteActiveSkillByMiracle(int id, float lastCoolDownTime, float modifier)
    {
        if (DataCenter.Instance.ActiveSkillDynamicData.TryGetValue(id, out ActiveSkill skill) && !activeEffectTimer.ContainsKey(id))
        {
            float effectPower = skill.Power * modifier;

            ExecuteActiveSkill(DataCenter.ActiveSkillDataDic[id], skill.Peroid, lastCoolDownTime, effectPower, isRecordId: false);
        }
    }

    public void ExecuteActiveSkillByFairy(int id)
    {
        // Uses the stats one level above the saved level and checks no timers, so a fairy can fire
        // a skill that is cooling down or running. The current remaining cooldown, or 0 if none,
        // is kept as the new cooldown.
        ActiveSkill skill = DataCenter.Instance.GetActiveSkillAtLevel(id, GameSave.GetActiveSkillLevel(id) + 1);
        float lastCoolDownTime = 0;
        if (coolDownTimer.ContainsKey(id))
        {
            lastCoolDownTime = coolDownTimer[id].RemainTime;
        }
        
        ExecuteActiveSkill(DataCenter.ActiveSkillDataDic[id], skill.Peroid, lastCoolDownTime, skill.Power, isFairyEffect: true);
    }

    /// <summary>
    /// Core run: record the id, replace the effect timer and hook the UI to it, replace the
    /// cooldown timer, apply the per-skill effect, attach any hero effect, then notify
    /// ActionController. Both timers start now, so cooldown is measured from the start of the
    /// effect.
    /// </summary>
    public void ExecuteActiveSkill(ActiveSkillData data, float effectPeroid, float coolDownTime, float effectValue, bool isRecordId = false, bool isFairyEffect = false)
    {
        int id = data.Id;

        if (isRecordId)
        {
            lastEffectId = id;
        }

        // Active Effect Timer
        if (activeEffectTimer.ContainsKey(id))
        {
            // Stopping the old timer and clearing its events keeps its time-up from calling
            // ActiveSkillEnd or CoolDownCompleted in the middle of the new run.
            activeEffectTimer[id].StopTimer();
           
            activeEffectTimer[id].ClearEvent();
        }
        activeEffectTimer[id] = new Timer(id, effectPeroid);

        if (isFairyEffect)
        {
            // Fairy-run skills show their countdown on the fairy timer widget instead of the skill
            // button. The label is "+" with the power as a percentage and the period rounded to
            // whole seconds.
            FairyTimer fairyTimer = SceneInstance<FairyEffectTimerHandler>.Instance.GetTimerById(id);
            fairyTimer.SetTimer(FairyEffectTimerHandler.Sprites.GetSpriteByName(data.MiniIcon), "+" + effectValue.ToPercentage(), Mathf.RoundToInt(effectPeroid).ToTimeFormat());

            activeEffectTimer[id].OnCounting += fairyTimer.OnCounting;
            activeEffectTimer[id].OnTimeIsUp += fairyTimer.OnTimeIsUp;
        }
        else
        {
            // Skills without a registered button still run; they simply have no countdown shown.
            if (ActiveSkillButtonManager.Instance.ActiveSkillTimerDic.ContainsKey(id))
            {
                ActiveSkillButtonManager.Instance.ActiveSkillTimerDic[id].StartSkill();
                
                activeEffectTimer[id].OnCounting += ActiveSkillButtonManager.Instance.ActiveSkillTimerDic[id].OnTimerCounting;
            }
        }

        // This handler ends the effect when the effect timer runs out.
        activeEffectTimer[id].OnTimeIsUp += ActiveSkillEnd;

        activeEffectTimer[id].StartTimer();


        // Cool Down Timer
        if (coolDownTimer.ContainsKey(id))
        {
            coolDownTimer[id].StopTimer();

            coolDownTimer[id].ClearEvent();
        }
        // The cooldown counts down from now in parallel with the effect. The button shows it only
        // after ActiveSkillEnd hooks OnCoolDownCounting.
        coolDownTimer[id] = new Timer(id, coolDownTime);
        coolDownTimer[id].OnTimeIsUp += CoolDownCompleted;
        coolDownTimer[id].StartTimer();


        switch (id)
        {
            case ActiveSkillData.ShadowClone:
                // The reciprocal of the power is passed, so power 4 gives 0.25.
                SceneInstance<BattleEffect>.Instance.ShadowClone.SetAlive(1 / effectValue);

                if (!GameSave.IsSecondJourney)
                {
                    SoundManager.Instance.Play("BattleCat");
                }

                break;

            case ActiveSkillData.BounceSlash:
                DataCenter.Instance.Heman.MainHeroAnimation.SetActiveSkillAnimation(data.HeroSkillName);
                // Tap input stays held until ActiveSkillEnd releases it. The strike waits HitTime
                // seconds so it lands with the hero animation.
                ActionController.HoldTapInput = true;
                StartCoroutine(DelayExecute(data.HitTime, delegate ()
                {
                    SceneInstance<MainUIController>.Instance.PlayClickEffect(new Vector3(0, 0.33f), AttackType.ActiveSkill);
                    SceneInstance<ActionController>.Instance.HeavenlyStrike(effectValue);
                    SoundManager.Instance.Play("PowerSlam");
                }
                ));

                break;

            case ActiveSkillData.ForceWeakPoint:
                // The flag and damage modifier stay set until ActiveSkillEnd clears both.
                DataCenter.Instance.ActiveForceWeakPoint = true;
                DataCenter.Instance.ActiveWeakPointDamageModifier = effectValue;
                SoundManager.Instance.Play("OtherSkills");
                break;

            case ActiveSkillData.Allowance:
                DataCenter.Instance.ActiveGoldDropModifier = effectValue;
                SoundManager.Instance.Play("OtherSkills");
                break;

            case ActiveSkillData.TapForAll:
                DataCenter.Instance.ActiveTapDamageModifier = effectValue;
                SoundManager.Instance.Play("OtherSkills");
                break;

            case ActiveSkillData.Miracle:
                // Candidates are learned skills whose effect is not running, excluding Miracle
                // itself; skills still cooling down qualify. With no candidates, only Miracle's
                // own timers start.
                List<int> list = new List<int>();
                foreach (KeyValuePair<int, ActiveSkill> pair in DataCenter.Instance.ActiveSkillDynamicData)
                {
                    if (pair.Value.Level > 0 && !activeEffectTimer.ContainsKey(pair.Key) && pair.Key != id)
                    {
                        list.Add(pair.Key);
                    }
                }
                
                if (list.Count > 0)
                {
                    // Random.Range with int bounds excludes the maximum, so the index is always
                    // valid.
                    int randomId = list[UnityEngine.Random.Range(0, list.Count)];
                    
                    float lastCoolDownTime = 0;
                    if (coolDownTimer.ContainsKey(randomId))
                    {
                        lastCoolDownTime = coolDownTimer[randomId].RemainTime;
                    }

                    // The orb is instantiated once under the button manager and given a
                    // PointToPointAnimator. Later runs reposition and re-show the same object.
                    if (!activeSkillEffect.ContainsKey(id))
                    {
                        GameObject miracleEffect = Resources.Load("Prefab/Effect/ActiveSkills/" + data.EffectName) as GameObject;
                        var effect = miracleEffect.ToInstantiate(ActiveSkillButtonManager.Instance.transform);
                        effect.AddComponent<PointToPointAnimator>();

                        activeSkillEffect.Add(id, effect);
                    }

                    // Indexing ActiveSkillTimerDic directly requires both the Miracle button and
                    // the target's button to be registered.
                    var currentPos = ActiveSkillButtonManager.Instance.ActiveSkillTimerDic[id].transform.position;
                    activeSkillEffect[id].transform.position = currentPos;
                    activeSkillEffect[id].SetActive(true);
                    
                    var targetPosition = ActiveSkillButtonManager.Instance.ActiveSkillTimerDic[randomId].transform.position;

                    var pointToPointController = activeSkillEffect[id].GetComponent<PointToPointAnimator>();
                    // The callback runs when the orb arrives and shows the extra effect at the
                    // target button.
                    pointToPointController.SetCallback(delegate () { 
                        SceneInstance<BattleEffect>.Instance.PointToEffect(data.ExtraEffect, targetPosition);
                    });
                    pointToPointController.Play(currentPos, targetPosition, 0.9f, PointToPointAnimator.PathType.RandomCurve);
                    
                    // Miracle's power becomes the target's power multiplier, and the target keeps
                    // its remaining cooldown.
                    this.ExecuteActiveSkillByMiracle(randomId, lastCoolDownTime, effectValue);
                    SoundManager.Instance.Play("FloatingOrb");
                }
                break;

            case ActiveSkillData.ReInforcements:
                // Runs only when the recorded skill is cooling down. It cuts that cooldown by the
                // power in seconds: 60 remaining and power 20 leave 40.
                if (this.lastEffectId != -1 && this.CoolDownTimer.ContainsKey(this.lastEffectId))
                {
                    this.CoolDownTimer[this.lastEffectId].ReduceCountTime(effectValue);

                    if (!activeSkillEffect.ContainsKey(id))
                    {
                        GameObject effectPrefab = Resources.Load("Prefab/Effect/ActiveSkills/" + data.EffectName) as GameObject;
                        var effect = effectPrefab.ToInstantiate(ActiveSkillButtonManager.Instance.transform);
                        effect.AddComponent<PointToPointAnimator>();

                        activeSkillEffect.Add(id, effect);
                    }

                    var currentPos = ActiveSkillButtonManager.Instance.ActiveSkillTimerDic[id].transform.position;
                    activeSkillEffect[id].transform.position = currentPos;
                    activeSkillEffect[id].SetActive(true);
                    activeSkillEffect[id].GetComponent<PointToPointAnimator>().Play(currentPos, ActiveSkillButtonManager.Instance.ActiveSkillTimerDic[this.lastEffectId].transform.position, 0.9f, PointToPointAnimator.PathType.RandomCurve);
                    
                    var targetPosition = ActiveSkillButtonManager.Instance.ActiveSkillTimerDic[this.lastEffectId].transform.position;

                    var pointToPointController = activeSkillEffect[id].GetComponent<PointToPointAnimator>();
                    pointToPointController.SetCallback(delegate () { 
                        SceneInstance<BattleEffect>.Instance.PointToEffect(data.ExtraEffect, targetPosition);
                    });
                    pointToPointController.Play(currentPos, targetPosition, 0.9f, PointToPointAnimator.PathType.RandomCurve);

                    SoundManager.Instance.Play("FloatingOrb");
                }
                break;

            case ActiveSkillData.SnatchAndRun:
                // Tapping the monster yields gold at the given percentage while this flag is set;
                // ActiveSkillEnd clears the flag.
                DataCenter.Instance.ActiveForceMonsterGoldPerTap = true;
                DataCenter.Instance.ActiveForceMonsterGoldPrecentage = effectValue;
                SoundManager.Instance.Play("OtherSkills");
                break;

            case ActiveSkillData.Retribution:
                // Timed sequence measured from now: a random hero is killed at 0.6 s, the hit
                // effect plays at 1.0 s and the monster dies at 1.2 s. Tap input is released at
                // effect end. The coroutines run on this object, so deactivating its GameObject
                // cancels them.
                ActionController.HoldTapInput = true;
                DataCenter.Instance.Heman.MainHeroAnimation.SetActiveSkillAnimation(data.HeroSkillName);
                
                StartCoroutine(DelayExecute(0.6f, delegate ()
                {
                    SceneInstance<ActionController>.Instance.KillRandomHero(effectValue, 2.3f);
                }));
                StartCoroutine(DelayExecute(1, delegate ()
                {
                    SceneInstance<BattleEffect>.Instance.InstantlyKillHitEffect();
                }));

                StartCoroutine(DelayExecute(1.2f, delegate ()
                {
                    SceneInstance<ActionController>.Instance.InstantlyKillMonster();
                }));

                SoundManager.Instance.Play("HeroicShout");
                break;

            case ActiveSkillData.Energize:
                // Only the next normal-path skill run is boosted. Mathf.Min caps the modifier at
                // the given constant.
                isEnergizeNextEffect = true;
                energizeModifier = Mathf.Min(effectValue, 10000000000);
                
                // The Energize visual is created once and shown at the Energize button on each
                // run.
                if (!activeSkillEffect.ContainsKey(id))
                {
                    GameObject effectPrefab = Resources.Load("Prefab/Effect/ActiveSkills/" + data.EffectName) as GameObject;
                    var effect = effectPrefab.ToInstantiate(ActiveSkillButtonManager.Instance.transform);

                    activeSkillEffect.Add(id, effect);
                }

                activeSkillEffect[id].transform.position = ActiveSkillButtonManager.Instance.ActiveSkillTimerDic[id].transform.position;
                activeSkillEffect[id].SetActive(true);
                SoundManager.Instance.Play("OtherSkills");

                break;
        }

        if (data.IsHeroEffect)
        {
            // The container follows the hero's bone named by EffectContainer through Spine's
            // BoneFollower and is created once per skill id. The sorting order is matched to the
            // hero on every run.
            if (!activeSkillEffect.ContainsKey(id))
            {
                GameObject container = new GameObject();
                container.name = "effect" + id;
                container.transform.SetParent(DataCenter.Instance.Heman.HeroTransform);
                container.transform.localScale = Vector3.one;

                BoneFollower boneFollower = container.AddComponent<BoneFollower>();
                boneFollower.SkeletonRenderer = DataCenter.Instance.Heman.MainHeroAnimation.AnimationController;
                boneFollower.boneName = data.EffectContainer;
                boneFollower.followBoneRotation = data.IsFollowRotation;
                boneFollower.followZPosition = true;

                activeSkillEffect[id] = InitEffectToMainHero(data.EffectName, container.transform);
            }

            activeSkillEffect[id].SetActive(true);
            activeSkillEffect[id].SetSortingOrderRecursively(DataCenter.Instance.Heman.MainHeroAnimation.HeroSortingOrder);
        }


        // ActionController is told only after all modifiers and timers for this run are in place.
        SceneInstance<ActionController>.Instance.OnActiveSkillBeUsed(id);
    }

    private IEnumerator DelayExecute(float time, MethodVoid callback)
    {
        // WaitForSeconds uses scaled time, so a changed Time.timeScale stretches or shrinks these
        // delays.
        yield return new WaitForSeconds(time);
        callback();
    }

    /// <summary>
    /// Undoes the effect, hides its visual and drops the effect timer, then moves on to cooldown.
    /// Example: with a 30 s period and 20 s cooldown, the cooldown ends first and CoolDownCompleted
    /// leaves the button inactive. At 30 s this finds no cooldown and calls CoolDownCompleted,
    /// which activates the button.
    /// </summary>
    private void ActiveSkillEnd(int id)
    {
        Debug.Log("End Effect : " + id);

        // Energize, Miracle and ReInforcements have no case here; the energize flag, for instance,
        // stays set until a skill run consumes it.
        switch (id)
        {
            case ActiveSkillData.ShadowClone:
                SceneInstance<BattleEffect>.Instance.ShadowClone.SetDie();
                break;

            case ActiveSkillData.BounceSlash:
                ActionController.HoldTapInput = false;
                break;

            case ActiveSkillData.ForceWeakPoint:
                DataCenter.Instance.ActiveForceWeakPoint = false;
                DataCenter.Instance.ActiveWeakPointDamageModifier = 0;
                break;

            case ActiveSkillData.Allowance:
                DataCenter.Instance.ActiveGoldDropModifier = 0;
                break;

            case ActiveSkillData.TapForAll:
                DataCenter.Instance.ActiveTapDamageModifier = 0;
                break;
            case ActiveSkillData.SnatchAndRun:
                DataCenter.Instance.ActiveForceMonsterGoldPerTap = false;
                break;
            case ActiveSkillData.Retribution:
                ActionController.HoldTapInput = false;
                break;
        }

        SceneInstance<ActionController>.Instance.EndActiveSkill(id);

        if (activeSkillEffect.ContainsKey(id))
        {
            activeSkillEffect[id].SetActive(false);
        }

        if (activeEffectTimer.ContainsKey(id))
        {
            activeEffectTimer[id] = null;
            activeEffectTimer.Remove(id);
        }

        if (coolDownTimer.ContainsKey(id))
        {
            if (ActiveSkillButtonManager.Instance.ActiveSkillTimerDic.ContainsKey(id))
            {
                // The cooldown display is hooked only now, so the button shows the effect
                // countdown first and then the remaining cooldown.
                coolDownTimer[id].OnCounting += ActiveSkillButtonManager.Instance.ActiveSkillTimerDic[id].OnCoolDownCounting;

                ActiveSkillButtonManager.Instance.ActiveSkillTimerDic[id].StartCoolDown();
            }
        }
        else
        {
            CoolDownCompleted(id);
        }
    }

    private GameObject InitEffectToMainHero(string prefabName, Transform container)
    {
        string path = "Prefab/Effect/ActiveSkills/" + prefabName;
        return (Resources.Load(path) as GameObject).ToInstantiate(container);
    }

    /// <summary>
    /// Removes the cooldown entry. It reactivates the button only when no effect is running;
    /// otherwise ActiveSkillEnd calls this again once the effect ends.
    /// </summary>
    private void CoolDownCompleted(int id)
    {
        Debug.Log("Skill " + id + " Cool Down Completed");

        if (coolDownTimer.ContainsKey(id))
        {
            coolDownTimer[id] = null;
            coolDownTimer.Remove(id);
        }


        if (!activeEffectTimer.ContainsKey(id))
        {
            if (ActiveSkillButtonManager.Instance.ActiveSkillTimerDic.ContainsKey(id))
            {
                Debug.Log("Activate Skill " + id);
                ActiveSkillButtonManager.Instance.ActiveSkillTimerDic[id].ActivateSkill();
            }

        }
    }

    public void OfflineCoolDown(int duration)
    {
        // Duration is in whole seconds.
        duration -= offlineOffset;
        if (duration > 0)
        {
            ReduceCoolDown(duration);
        }
    }

    public void ReduceCoolDown(float duration)
    {
        // Every running cooldown is shortened by the same amount.
        foreach (var pair in coolDownTimer)
        {
            pair.Value.ReduceCountTime(duration);
        }
    }

    public void ExecuteFairyEffect(FairyEffectData data)
    {
        // Delegates to the overload with Vector3.zero as the position.
        ExecuteFairyEffect(data, Vector3.zero);
    }

    public void ExecuteFairyEffect(FairyEffectData data, Vector3 position)
    {
        switch (data.Id)
        {
            case FairyEffectData.CoinRain:
            case FairyEffectData.CoinRainContinue:
                // The rain is a multiple of the current stage's total monster gold: value 2 with
                // 1000 stage gold rains 2000 coins.
                double goldAmount = data.Value * DataCenter.Instance.CurrentStage.TotalStageMonsterGold;
                CoinRain(goldAmount); 
                break;

            case FairyEffectData.GemRain:
                // CeilToInt rounds fractional gem values up, so 2.1 gives 3.
                GemRain(Mathf.CeilToInt(data.Value));
                break;

            case FairyEffectData.SpecialSkill:
            case FairyEffectData.SpecialSkillExtra:
                ExecuteActiveSkillByFairy(data.ExecuteEffectId);
                break;

            case FairyEffectData.GambleRain:
                GemRain(Mathf.CeilToInt(data.Value));
                break;

            case FairyEffectData.DPSUp:
                // The multiplier grows by the value but never passes 10: 9.5 plus 1 gives 10.
                // TotalDPS is then recalculated.
                GameSave.FairyDPSMultiplier = Mathf.Min(GameSave.FairyDPSMultiplier + data.Value, 10);
                DataCenter.Instance.UpdateData(GameProperty.TotalDPS);
                break;

            case FairyEffectData.Bonus:
                GemRain(Mathf.CeilToInt(data.Value));
                break;
        }
        // The fairy present is collected after every effect, including ids with no case.
        SceneInstance<ActionController>.Instance.CollectFairyPresent();
    }

    public void ExecuteStoreEffect(int id)
    {
        // An id missing from ShopItemDic does nothing, not even a purchase record. Otherwise the
        // record count goes up before the effect applies.
        if (DataCenter.ShopItemDic.TryGetValue(id, out ShopItemData data))
        {
            GameSave.SetPurchaseRecord(id, GameSave.GetPurchaseRecord(id) + 1);

            float effectValue = data.Value;

            switch (id)
            {
            case ShopItemData.CoinRain:

                const int rainAmount = 15;
                const int divideToRound = 5;
                const int coinInRange = 5;

                // 15 drops in 5 rounds with 5 coins each make 75 coins, each worth a 75th of the
                // total: 7500 gold gives 100 per coin.
                var totalGoldAmount = DataCenter.Instance.CurrentStage.TotalStageMonsterGold * effectValue;
                var currenyAmount = totalGoldAmount / rainAmount / coinInRange;

                MakeItRain(rainAmount, divideToRound, coinInRange, currenyAmount, 0, Currency.Coin);

                    break;

                case ShopItemData.SkipStage:
                SceneInstance<BattleEffect>.Instance.InstantlyKillHitEffect();
                // The short delay lets the hit effect start before the monster dies.
                StartCoroutine(DelayExecute(0.2f, delegate ()
                {
                    SceneInstance<ActionController>.Instance.InstantlyKillMonster();
                }));
                break;

            case ShopItemData.AutoTap:
                InputHandler.IsAutoTap = true;
                // Auto tap runs for 120 seconds at 1/AutoTapMax-second intervals, so an AutoTapMax
                // of 10 gives a tap chance every 0.1 s.
                StartCoroutine(HoldForTap(120, 1f / GameSetting.AutoTapMax));
                break;

            case ShopItemData.GuardianShield:
                // Buying while a shield is active changes nothing beyond the purchase record. The
                // value is in hours: 2 becomes 7200 seconds.
                if (!GameSave.IsGuardianShield)
                {
                    GameSave.IsGuardianShield = true;

                    int duration = Mathf.RoundToInt(effectValue) * 3600;
                    GameSave.GuardianShieldTime = duration;

                    GuardianShieldTimer = new Timer(duration);
                    GuardianShieldTimer.OnTimeIsUp += EndOfGuardianShield;
                    GuardianShieldTimer.StartTimer();
                }
                break;

            case ShopItemData.TimeMachine:
                foreach (var pair in coolDownTimer)
                {
                    // Cutting each cooldown by its own remaining time brings every running
                    // cooldown to zero.
                    pair.Value.ReduceCountTime(pair.Value.RemainTime);
                }
                break;

            case ShopItemData.ExtendedTime:
                foreach (var pair in activeEffectTimer)
                {
                    // A negative reduction adds time, so each running effect gets its remaining
                    // time again: 20 s left becomes 40.
                    pair.Value.ReduceCountTime(-pair.Value.RemainTime);
                }
                break;

            case ShopItemData.KeyRain:
                var collectedRelics = DataCenter.Instance.GetPrestigeBonus(false);

                this.KeyRain(collectedRelics);
                break;

            case ShopItemData.AdsBlocker:
                // Each purchase lowers the monster count modifier by one, and stage monster data
                // is recalculated.
                GameSave.StoreMonsterCountModifier -= 1;
                DataCenter.Instance.UpdateData(GameProperty.StageMonster);
                break;

            case ShopItemData.DPSUp:
                // This multiplier adds up over repeat purchases, while the permanent gold, DPS and
                // key multipliers below are replaced by each purchase.
                GameSave.StoreDPSMultiplier += effectValue;
                DataCenter.Instance.UpdateData(GameProperty.TotalDPS);
                break;

            case ShopItemData.GoldUp:
                GameSave.StoreGoldPermanentMultiplier = effectValue;
                DataCenter.Instance.UpdateData(GameProperty.GoldAmount);
                break;

            case ShopItemData.DPSPermanentUp:
                GameSave.StoreDPSPermanentMultiplier = effectValue;
                DataCenter.Instance.UpdateData(GameProperty.TotalDPS);
                break;

            case ShopItemData.KeyUp:
                GameSave.StoreRelicsPermanentMultiplier = effectValue;
                break;

                case ShopItemData.FirstPurchase:
                case ShopItemData.Purchase5Dollars:
                case ShopItemData.Purchase10Dollars:
                case ShopItemData.Purchase30Dollars:
                case ShopItemData.Purchase100Dollars:
                {
                    // Rounded gems are granted and also added to the running purchased-gem total.
                    var gem = Mathf.RoundToInt(effectValue);
                    SceneInstance<ActionController>.Instance.GainPremiumCurrency(gem);
                    GameSave.PurchasedPremiumCurrency += gem;
                    break;
                }

            case ShopItemData.GoldRain:
                double goldAmount = DataCenter.Instance.CurrentStage.TotalStageMonsterGold * effectValue;
                this.CoinRain(goldAmount);

                break;

            case ShopItemData.GemRain:
                this.GemRain((int)effectValue);
                break;

                case ShopItemData.KeyRain100:
                    this.KeyRain((int)effectValue);
                    break;

                case ShopItemData.HellStarterPackage:
                    double pCost;
                    // Grants main currency equal to the price CheckHeroPrice reports for one level
                    // of hero 12, then upgrades that hero by one level, alongside gems and relics.
                    DataCenter.Instance.CheckHeroPrice(12, 1, out pCost);
                    SceneInstance<ActionController>.Instance.GainMainCurrencyForBundles(pCost);

                    SceneInstance<ActionController>.Instance.GainPremiumCurrency(Mathf.RoundToInt(effectValue));
                    GameSave.PurchasedPremiumCurrency += Mathf.RoundToInt(effectValue);
                    SceneInstance<ActionController>.Instance.GainRelics(Mathf.RoundToInt(data.ExtraValue));
                    SceneInstance<ActionController>.Instance.UpgradeHero(12, 1);
                    EventManager.TriggerEvent("BundlePurchaseSuccess", ShopItemData.HellStarterPackage);
                    break;

                case ShopItemData.HellAdvanceStarterPackage:
                    // pCost is the variable declared in the previous case; switch sections share
                    // one scope.
                    DataCenter.Instance.CheckHeroPrice(16, 1, out pCost);
                    SceneInstance<ActionController>.Instance.GainMainCurrencyForBundles(pCost);

                    SceneInstance<ActionController>.Instance.UpgradeHero(16, 1);
                    SceneInstance<ActionController>.Instance.GainPremiumCurrency(Mathf.RoundToInt(effectValue));
                    GameSave.PurchasedPremiumCurrency += Mathf.RoundToInt(effectValue);
                    SceneInstance<ActionController>.Instance.GainRelics(Mathf.RoundToInt(data.ExtraValue));
                    EventManager.TriggerEvent("BundlePurchaseSuccess", ShopItemData.HellAdvanceStarterPackage);
                    break;

                case ShopItemData.ExclusivePackage:
                    // Assigned, not added, so repeat purchases do not stack. A bundle event is
                    // raised for listeners.
                    GameSave.StoreDPSPermanentMultiplierSubdollar = effectValue;
                    DataCenter.Instance.UpdateData(GameProperty.TotalDPS);
                    EventManager.TriggerEvent("BundlePurchaseSuccess", ShopItemData.ExclusivePackage);
                    break;

                case ShopItemData.StarterPackage:
                {
                    var gem = Mathf.RoundToInt(effectValue);
                    SceneInstance<ActionController>.Instance.GainPremiumCurrency(gem);
                    GameSave.PurchasedPremiumCurrency += gem;
                    break;
                }
                case ShopItemData.StarterPackagePlus:
                {
                    var gem = Mathf.RoundToInt(effectValue);
                    SceneInstance<ActionController>.Instance.GainPremiumCurrency(gem);
                    GameSave.PurchasedPremiumCurrency += gem;
                    SceneInstance<ActionController>.Instance.GainRelics(Mathf.RoundToInt(data.ExtraValue));
                    break;
                }
                case ShopItemData.PowerBundle:
                {
                    var gem = Mathf.RoundToInt(effectValue);
                    SceneInstance<ActionController>.Instance.GainPremiumCurrency(gem);
                    GameSave.PurchasedPremiumCurrency += gem;
                    SceneInstance<ActionController>.Instance.GainRelics(Mathf.RoundToInt(data.ExtraValue));
                    // Besides gems and relics, this bundle grants fixed amounts of weapon points,
                    // tournament points and time travel potions.
                    DataCenter.Instance.GainWeaponPoint(30);
                    DataCenter.Instance.GainTournamentPoint(100);
                    DataCenter.Instance.GainTimeTravelPotion(10);
                    EventManager.TriggerEvent("BundlePurchaseSuccess", ShopItemData.PowerBundle);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Loops while auto tap stays on and elapsed time is within duration; clearing IsAutoTap
    /// elsewhere ends it early. Taps happen only while the input is held. With 120 s and 0.1 s
    /// ticks the loop runs about 1200 ticks.
    /// </summary>
    private IEnumerator HoldForTap(float duration, float frequency)
    {
        this.holdTimeCount = 0;
        while (InputHandler.IsAutoTap && this.holdTimeCount <= duration)
        {
            yield return new WaitForSeconds(frequency);
            this.holdTimeCount += frequency;
            if (InputHandler.IsHold)
            {
                SceneInstance<MainUIController>.Instance.TapAttack();
            }
        }
        // Turns auto tap off when the loop ends, whichever condition ended it.
        InputHandler.IsAutoTap = false;
    }

    public void CoinRain(double coin)
    {
        const int rainAmount = 15;
        const int divideToRound = 5;
        const int coinInRange = 5;

        // Same 75-coin split as the shop rain: 1500 gold gives 20 per coin. Division is in double,
        // so there is no remainder.
        double currenyAmount = coin / rainAmount / coinInRange;

        this.MakeItRain(rainAmount, divideToRound, coinInRange, currenyAmount, 0, Currency.Coin);
    }

    public void KeyRain(long collectedRelics)
    {
        // The full amount is added to the cached total before any early return or drop.
        GameSave.RainCachedRelics += collectedRelics;

        // Max rain = 15
        // Divide : 5
        int amount = (int)Math.Min(15, collectedRelics);
        // Zero or negative amounts stop here after being cached.
        if (amount <= 0)
        {
            return;
        }
        int rounds = Mathf.Min(5, amount);
        // Example: 100 relics give 15 drops in 5 rounds and 3 per drop, each worth 100/15/3 = 2 in
        // integer division. The remainder is 100 − 90 = 10. With 7 relics it is 7 drops of one
        // relic each and no remainder.
        int coinInRange = (int)Mathf.Min(3, collectedRelics / amount);
        long currencyAmount = collectedRelics / amount / coinInRange;
        long reminder = collectedRelics - (currencyAmount * amount * coinInRange);

        this.MakeItRain(amount, rounds, coinInRange, currencyAmount, reminder, Currency.Key);
    }

    public void GemRain(long collectedGem)
    {
        GameSave.RainCachedPremiumCurrency += collectedGem;

        // Max rain = 15
        // Divide : 5
        int amount = (int)Math.Min(15, collectedGem);
        if (amount <= 0)
        {
            return;
        }
        int rounds = Mathf.Min(5, amount);
        // Same split as KeyRain: 20 gems give 15 drops of one gem plus a remainder of 5 as an
        // extra drop.
        int coinInRange = (int)Mathf.Min(3, collectedGem / amount);
        long currencyAmount = collectedGem / amount / coinInRange;
        long reminder = collectedGem - (currencyAmount * amount * coinInRange);

        this.MakeItRain(amount, rounds, coinInRange, currencyAmount, reminder, Currency.Gem);
    }

    public void SpecialArtifactRain(ArtifactData data)
    {
        // Drops a single artifact coin carrying the artifact data from one middle rain.
        StartCoroutine(SceneInstance<FairyController>.Instance.MakeItRainMiddle(delegate (Vector3 position)
        {
            SceneInstance<CoinController>.Instance.DropCoin(1, 1, position, Currency.Artifact, data, false);
        }, 1, 1));
    }

    public void MakeItRain(int rainAmount, int divideToRound, int coinInRain, double currenyAmount, double reminder, Currency type)
    {
        // Starts the fairy rain coroutine with the drop count and round count. Each callback drops
        // coinInRain coins of currenyAmount at the given position.
        StartCoroutine(SceneInstance<FairyController>.Instance.MakeItRain(delegate (Vector3 position)
        {
            SceneInstance<CoinController>.Instance.DropCoin(coinInRain, currenyAmount, position, type, false);
        }, rainAmount, divideToRound));

        // Any remainder falls as a separate one-coin rain carrying the whole remainder, so the
        // total matches exactly.
        if (reminder > 0)
        {
            StartCoroutine(SceneInstance<FairyController>.Instance.MakeItRain(delegate (Vector3 position)
            {
                SceneInstance<CoinController>.Instance.DropCoin(1, reminder, position, type, false);
            }, 1, 1));
        }
    }

    public GestureShape CurrentStageSymbol
    {
        get
        {
            return currentStageSymbol;
        }
        set
        {
            currentStageSymbol = value;
        }
    }

    private void OnGestureRecognizeEnd(GestureShape result)
    {
        // A None result is ignored. Repeating the current symbol still shows UI feedback and logs
        // the analytics event but does not reapply the effect.
        if (result != GestureShape.None)
        {
            bool activableNewSymbol = !(currentStageSymbol == result);
            bool correctSymbol = result == DataCenter.Instance.CurrentStage.EffectSymbol;

            if (activableNewSymbol) // SET NEW SYMBOL
            {
                currentStageSymbol = result;
                this.ExecuteGestureEffect(result);
            }

            SceneInstance<MainUIController>.Instance.GestureEffect(result, activableNewSymbol, correctSymbol);

            // Logs which symbol was drawn, the stage symbol and whether they matched.
            Dictionary<string, string> flurryParameters = PluginWrapper.Instance.CommonFlurryLogParams();
            flurryParameters.Add("Drawn_symbol_id: ", result.ToString());
            flurryParameters.Add("Stage_symbol_id: ", DataCenter.Instance.CurrentStage.EffectSymbol.ToString());
            flurryParameters.Add("Symbol_matched: ", correctSymbol ? "true" : "false");
            PluginWrapper.Instance.LogFlurryEvent("symbol_drawing", flurryParameters);
        }
    }

    public void ExecuteGestureEffect(GestureShape result)
    {
        // Any recognized symbol gives a boost. The stage's symbol sets the premium modifier, any
        // other sets the advance modifier, and each replaces the previous value.
        if (result == DataCenter.Instance.CurrentStage.EffectSymbol) // CORRECT SYMBOL
        {
            SceneInstance<MainUIController>.Instance.PowerUpEffect();
            DataCenter.Instance.GestureDPSModifier = GameSetting.GesturePremiumDPSModifier;
        }
        else // SYMBOL MISMATCH
        {
            SceneInstance<MainUIController>.Instance.PowerUpEnd();
            DataCenter.Instance.GestureDPSModifier = GameSetting.GestureAdvanceDPSModifier;
        }
        EventManager.TriggerEvent("GestureEffectUpdate", "Execute");

    }

    private void OnRegionCompleted()
    {
        // Completing a region ends both the gesture and the speech boosts.
        this.EndGestureEffect();
        this.EndSpeechEffect();
        SceneInstance<MainUIController>.Instance.EndGestureEffect();
    }

    public void EndGestureEffect()
    {
        // Resetting to None lets the next drawing in the new region apply again.
        this.currentStageSymbol = GestureShape.None;
        DataCenter.Instance.GestureDPSModifier = 0;
        SceneInstance<MainUIController>.Instance.PowerUpEnd();
        EventManager.TriggerEvent("GestureEffectUpdate", "End");
    }

    public void EndSpeechEffect()
    {
        // Clears the main hero speech boost and its flag so VerifySpeechActiveSkill accepts id -1
        // again.
        DataCenter.Instance.SpeechDPSModifier = 0;
        SceneInstance<MainUIController>.Instance.EndSpeechEffect();
        this.isTriggerMainHeroSpeechEffect = false;
    }

    /// <summary>
    /// Writes a time for every configured skill, with 0 where none is cooling down, so old values
    /// are overwritten. Remaining seconds are truncated: 12.9 is saved as 12.
    /// </summary>
    public override void Save()
    {
        if (this.skillList == null)
        {
            this.skillList = new List<int>(DataCenter.ActiveSkillDataDic.Keys);
        }

        for (int i = 0; i < this.skillList.Count; i++)
        {
            if (this.coolDownTimer.ContainsKey(this.skillList[i]))
            {
                GameSave.SetActiveSkillCoolDownTime(this.skillList[i], (int)this.coolDownTimer[this.skillList[i]].RemainTime);
            }
            else
            {
                GameSave.SetActiveSkillCoolDownTime(this.skillList[i], 0);
            }
        }
        GameSave.LastActiveEffect = this.lastEffectId;

        if (GameSave.IsGuardianShield)
        {
            // Relies on GuardianShieldTimer having been created whenever the shield flag is true.
            GameSave.GuardianShieldTime = Mathf.RoundToInt(this.GuardianShieldTimer.RemainTime);
        }
    }

    /// <summary>
    /// Recreates cooldown timers only for positive saved times; running effects are not restored.
    /// Button activation is left to other code.
    /// </summary>
    public override void Load()
    {
        if (this.skillList == null)
        {
            this.skillList = new List<int>(DataCenter.ActiveSkillDataDic.Keys);
        }

        for (int i = 0; i < this.skillList.Count; i++)
        {
            int resetTime = GameSave.GetActiveSkillCoolDownTime(this.skillList[i]);
            if (resetTime > 0)
            {
                int id = this.skillList[i];
                Timer timer = new Timer(id, resetTime);
                this.coolDownTimer[id] = timer;
                timer.OnTimeIsUp += CoolDownCompleted;
                timer.StartTimer();
            }
        }
        this.lastEffectId = GameSave.LastActiveEffect;

        if (GameSave.IsGuardianShield)
        {
            // Real time passed since the last save is taken off the shield: 7200 s saved with 1000
            // s elapsed leaves 6200, and the value never drops below 0.
            int restTime = InGameTimer.CurrentSystemTime - GameSave.LastSystemGameTime;
            if (restTime > 0)
            {
                GameSave.GuardianShieldTime = Mathf.Max(0, GameSave.GuardianShieldTime - restTime);
            }

            if (GameSave.GuardianShieldTime > 0)
            {
                GuardianShieldTimer = new Timer(GameSave.GuardianShieldTime);
                GuardianShieldTimer.OnTimeIsUp += EndOfGuardianShield;
                GuardianShieldTimer.StartTimer();
            }
            else
            {
                // A shield with no time left is switched off instead of getting a timer.
                GameSave.IsGuardianShield = false;
            }
        }
    }

    /// <summary>
    /// Realtime stamp from when the app paused; OnApplicationPause uses it on resume.
    /// </summary>
    private float pauseAtTime;
    void OnApplicationPause(bool isPause)
    {
        if (GameSave.IsGuardianShield)
        {
            if (!isPause)
            {
                // On resume, the shield loses the paused span rounded to whole seconds: paused at
                // 100 and resumed at 400 takes off 300.
                GuardianShieldTimer.ReduceCountTime(Mathf.RoundToInt(Mathf.Max(0, Time.realtimeSinceStartup - pauseAtTime)));
            }
            else
            {
                pauseAtTime = Time.realtimeSinceStartup;
            }
        }
    }

    public void EndOfGuardianShield(int timerId)
    {
        // Only the saved flag is cleared; the timer object stays assigned.
        GameSave.IsGuardianShield = false;
    }
}
