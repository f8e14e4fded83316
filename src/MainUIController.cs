/*
 * Drives the main battle screen. It listens to ActionController, DailyRewardHandler and
 * InGameTimer events, subscribing in OnEnable and unsubscribing in OnDisable, and updates the
 * currency text, the stage bar, the leave-battle button and either the normal or the boss HP bar.
 * Taps pass through TapAttack(bool), which allows at most one attack per frame because Update
 * reopens the isAllowTap gate. Reward buttons are created from Resources on first need inside
 * rewardButtonGroup and only toggled afterwards. Popups are described as Hashtables and queued on
 * PopupManager, and gesture, speech, hero and click effects are spawned and timed with coroutines
 * and PointToPointAnimator callbacks.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalviNor;
using System;

public class MainUIController : SceneInstance<MainUIController>
{
	private const string dailyRewardButtonName = "DailyRewardButton";
	private const string offlineGoldButtonName = "OfflineGoldButton";
	private const string weaponUpgradeButtonName = "WeaponUpgradeButton";
	private const string socialButtonName = "SocialButton";

	/// <summary>
	/// Click, weak-point and active-skill effects each have a prefab and a list of spawned
	/// instances that GetEffectObject reuses.
	/// </summary>
	[SerializeField]
	private GameObject clickEffect;
	private List<GameObject> clickEffectList = new List<GameObject>();

	[SerializeField]
	private GameObject weakPointEffect;
	private List<GameObject> weakPointEffectList = new List<GameObject>();

	[SerializeField]
	private GameObject activeSkillEffect;
	private List<GameObject> activeSkillEffectList = new List<GameObject>();
	
	[SerializeField]
	private TextMeshProUGUI mainCurrency;
	[SerializeField]
	private BarHandler hpBar;
	[SerializeField]
	private BossBarHandler bossHpBar;
	[SerializeField]
	private StageBar stageBar;

	[SerializeField]
	private Button leaveBattleButton;
	[SerializeField]
	private CalviNor.Localize leaveBattleButtonDescription;

	/// <summary>
	/// Name of the enemy at the last accepted tap, checked against femaleMonsterNames to pick the
	/// sound set.
	/// </summary>
	private string enemyName;
	/// <summary>
	/// Gate for monster hit sounds: TapAttack(bool) clears it when a sound starts and
	/// PlayMonsterSound sets it again one second later, so at most one monster sound plays per
	/// second however fast the taps come.
	/// </summary>
	private bool canPlayMonsterSound = true;

	[SerializeField]
	VerticalLayoutGroup rewardButtonGroup;

	[SerializeField]
	private ImageSetter leaveBattleButtonImage;
	
	/// <summary>
	/// Points at hpBar or bossHpBar depending on the last generated enemy; it stays null until
	/// OnMonsterGenerated first runs, which is why OnAttacked checks it.
	/// </summary>
	private BarHandler currentHPBar;

	private GameObject dailyRewardButton;
	private GameObject offlineGoldButton;
	private GameObject weaponUpgradeButton;
	private GameObject socialButton;
	private GameObject subdollarButton;
	private GameObject winterfest2017Button;

	/// <summary>
	/// Level-up effects spawned by PowerUpEffect(int) are kept here until PowerUpEnd deactivates
	/// them and empties the list.
	/// </summary>
	protected List<GameObject> powerupEffectList = new List<GameObject>();
    /// <summary>
    /// Most recent gesture info object; a new gesture fades this one out first if it is still
    /// active.
    /// </summary>
    protected GestureInfo gestureEffectInfo;
    private GestureInfo speechEffectInfo;
    /// <summary>
    /// Out target for DateTime.TryParse in ParseDateTime; on a failed parse TryParse sets it to
    /// DateTime.MinValue, so that value is returned.
    /// </summary>
    private DateTime targetDate;
    /// <summary>
    /// Set by ShowWelcomeOfCNY and destroyed by OnStageCompleted three seconds after a stage-ending
    /// round.
    /// </summary>
    private GameObject cnyFeatureObject;
	
	/// <summary>
	/// ActionController events are static, so every handler added here must be removed in OnDisable
	/// or the event keeps calling a disabled or destroyed controller. Both the upgrade and purchase
	/// events go to OnArtifactPurchased. DailyRewardHandler.Instance is dereferenced without a
	/// check, so it must exist before this component is enabled.
	/// </summary>
	private void OnEnable()
	{
		ActionController.OnAttacked += OnAttacked;
		ActionController.OnMonsterBeKilled += OnMonsterBeKilled;
		ActionController.OnMonsterGenerated += OnMonsterGenerated;
		ActionController.OnLeaveBossBattle += OnLeaveBossBattle;
		ActionController.OnBossFightFail += OnBossFightFail;
		ActionController.OnMainCurrencyIncreased += OnMainCurrencyIncreased;
		ActionController.OnArtifactUpgraded += OnArtifactPurchased;
		ActionController.OnArtifactPurchased += OnArtifactPurchased;
		ActionController.OnStageCompleted += OnStageCompleted;
		ActionController.OnWeaponPointsIncreased += OnWeaponPointsIncreased;

		DailyRewardHandler.Instance.OnDailyRewardAvaliable += OnDailyRewardAvaliable;
		DailyRewardHandler.Instance.OnDailyRewardClaim += OnDailyRewardClaim;

        InGameTimer.OnNewDay += OnNewDay; 
	}

	/// <summary>
	/// Mirrors OnEnable handler for handler; the DailyRewardHandler removals are skipped when its
	/// instance is already null.
	/// </summary>
	private void OnDisable()
	{
		ActionController.OnAttacked -= OnAttacked;
		ActionController.OnMonsterBeKilled -= OnMonsterBeKilled;
		ActionController.OnMonsterGenerated -= OnMonsterGenerated;
		ActionController.OnLeaveBossBattle -= OnLeaveBossBattle;
		ActionController.OnBossFightFail -= OnBossFightFail;
		ActionController.OnMainCurrencyIncreased -= OnMainCurrencyIncreased;
		ActionController.OnArtifactUpgraded -= OnArtifactPurchased;
		ActionController.OnArtifactPurchased -= OnArtifactPurchased;
		ActionController.OnStageCompleted -= OnStageCompleted;
		ActionController.OnWeaponPointsIncreased -= OnWeaponPointsIncreased;

		if(DailyRewardHandler.Instance != null)
		{
			DailyRewardHandler.Instance.OnDailyRewardAvaliable -= OnDailyRewardAvaliable;
		}

		if(DailyRewardHandler.Instance != null)
		{
			DailyRewardHandler.Instance.OnDailyRewardClaim -= OnDailyRewardClaim;
		}

        InGameTimer.OnNewDay -= OnNewDay; 
	}

	public GameObject WeaponUpgradeButton
	{
		get
		{
			return weaponUpgradeButton;
		}

		set
		{
			weaponUpgradeButton = value;
		}
	}

	public GameObject SubdollarButton
	{
		get
		{
			return subdollarButton;
		}

		set
		{
			subdollarButton = value;
		}
	}

	/// <summary>
	/// World point where gesture and speech effects appear and where their flight to the effect
	/// bars begins.
	/// </summary>
	public Vector3 GestureTargetPosition = new Vector3(0f, 1.54f, 0f);

	/// <summary>
	/// Awake runs before any Start, so other scripts can reach this controller through instance
	/// from their own Start.
	/// </summary>
	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Sets the leave-battle button from the saved progress state before any monster event arrives,
	/// then fills in the currency and stage icons.
	/// </summary>
	private void Start()
	{
        CheckProgress();
		mainCurrency.text = DataCenter.Instance.MainCurrency.ToDecimalDisplay();
		StageProgress.Instance.UpdateStageIcons(DataCenter.Instance.CurrentStage.CurrentRound);

		if(PluginWrapper.Instance.CNYFeatureActive)
		{
			ShowWelcomeOfCNY();
		}
	}

	public void UpdateMainCurrency()
	{
		mainCurrency.text = DataCenter.Instance.MainCurrency.ToDecimalDisplay();
	}

	/// <summary>
	/// Refreshes name, HP text and fill of whichever bar is current; ignored before the first
	/// monster is generated.
	/// </summary>
	private void OnAttacked(AttackType type)
	{
		if(currentHPBar != null)
		{
			currentHPBar.UpdateContent(DataCenter.Instance.CurrentEnemy.Name,
			                           DataCenter.Instance.CurrentEnemy.Hp.ToDecimalDisplay() + " HP",
			                           DataCenter.Instance.CurrentEnemy.HpPercentage);
		}
	}

	/// <summary>
	/// Range(0, 100) yields 0 to 99, and the modulo folds it into 0 to numSounds - 1. For example
	/// 57 with numSounds 5 gives 2 and plays "MonsterHit2". A numSounds of 0 throws
	/// DivideByZeroException.
	/// </summary>
	public void PlayRandomSound(int numSounds, string soundName)
	{
		int index = UnityEngine.Random.Range(0, 100) % numSounds;
		Singleton<SoundManager>.Instance.Play(soundName + index.ToString());
	}

	/// <summary>
	/// Plays one sound from the male or female set, then waits one second before reopening
	/// canPlayMonsterSound.
	/// </summary>
	private IEnumerator PlayMonsterSound(bool femaleMonster)
	{
		if (!femaleMonster)
		{
			PlayRandomSound(5, "MonsterHit");
		}
		else
		{
			PlayRandomSound(3, "MonsterFemaleCry");
		}
		yield return new WaitForSeconds(1f);
		canPlayMonsterSound = true;
	}

	private List<string> femaleMonsterNames = new List<string>()
	{
		"txt_enemy_6","txt_enemy_6"
	};

	/// <summary>
	/// Only a boss kill changes the HUD here: the leave-battle button and the boss bar are hidden.
	/// </summary>
	private void OnMonsterBeKilled(EnemyType type)
	{
		if(type == EnemyType.Boss)
		{
			leaveBattleButton.gameObject.SetActive(false);
			
			if(currentHPBar != null)
			{
				currentHPBar.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// After leaving a boss fight the same button becomes the way back into it, with its image
	/// shown.
	/// </summary>
	private void OnLeaveBossBattle(EnemyType type)
	{
		leaveBattleButtonDescription.Key = "txt_boss_fight";
		leaveBattleButtonImage.SetUIActive(true);
	}
	
	/// <summary>
	/// A boss subscribes UpdateBossTime to its timer, shows the leave label and swaps in the boss
	/// bar. Any other enemy reruns CheckProgress and swaps in the normal bar. currentHPBar is
	/// always assigned before the shared refresh below, so the call needs no null check.
	/// </summary>
	private void OnMonsterGenerated(EnemyType type)
	{
		if(type == EnemyType.Boss)
		{
			DataCenter.Instance.CurrentEnemy.BossTimer.OnCounting += UpdateBossTime;
			leaveBattleButtonDescription.Key = "txt_leave_boss";
			leaveBattleButtonImage.SetUIActive(true);
			leaveBattleButton.gameObject.SetActive(true);

			StageProgress.Instance.SetStageStatus(true);

			bossHpBar.gameObject.SetActive(true);
			hpBar.gameObject.SetActive(false);
			currentHPBar = bossHpBar;
		}
		else
		{
            CheckProgress();

			StageProgress.Instance.SetStageStatus(false);

			bossHpBar.gameObject.SetActive(false);
			hpBar.gameObject.SetActive(true);
			currentHPBar = hpBar;
		}

		currentHPBar.UpdateContent(DataCenter.Instance.CurrentEnemy.Name,
		                           DataCenter.Instance.CurrentEnemy.Hp.ToDecimalDisplay() + " HP",
		                           DataCenter.Instance.CurrentEnemy.HpPercentage);

		UpdateStageBar();
	}

    /// <summary>
    /// Sets the leave-battle button label and visibility from game mode and enemy state. In normal
    /// mode or online tournament mode it offers the boss fight when the boss is ready and a normal
    /// enemy is up, offers leaving during a boss, and hides the button otherwise. In offline
    /// tournament mode the button is always shown, labelled for leaving during a boss or as offline
    /// with its image hidden.
    /// </summary>
    public void CheckProgress()
    {
        if(ActionController.GameMode == GameModeType.Tournament)
        {
            if(ActionController.TournamentOnline)
            {
                if(DataCenter.Instance.CurrentEnemy.Type != EnemyType.Boss &&
		        DataCenter.Instance.CurrentStage.BossReady)
		        {
			        // activeSelf is checked before SetActive so an already visible button is not
			        // toggled again.
			        if(!leaveBattleButton.gameObject.activeSelf)
			        {
			        	leaveBattleButton.gameObject.SetActive(true);
			        }
			        leaveBattleButtonDescription.Key = "txt_boss_fight";
			        leaveBattleButtonImage.SetUIActive(true);
		        }
		        else if(DataCenter.Instance.CurrentEnemy.Type == EnemyType.Boss)
		        {
			        if(!leaveBattleButton.gameObject.activeSelf)
			        {
			        	leaveBattleButton.gameObject.SetActive(true);
			        }
			        leaveBattleButtonDescription.Key = "txt_leave_boss";
			        leaveBattleButtonImage.SetUIActive(true);
		        }
		        else if(leaveBattleButton.gameObject.activeSelf)
		        {
		        	leaveBattleButton.gameObject.SetActive(false);
		        }
            }
            else
            {
                if(!leaveBattleButton.gameObject.activeSelf)
                {
                    leaveBattleButton.gameObject.SetActive(true);
                }
                if(DataCenter.Instance.CurrentEnemy.Type == EnemyType.Boss)
                {
                    leaveBattleButtonDescription.Key = "txt_leave_boss";
                    leaveBattleButtonImage.SetUIActive(true);
                }
                else
                {
                    leaveBattleButtonDescription.Key = "txt_offline";
                    leaveBattleButtonImage.SetUIActive(false);
                }
            }
        }
        else
        {
		    if(DataCenter.Instance.CurrentEnemy.Type != EnemyType.Boss &&
		       DataCenter.Instance.CurrentStage.BossReady)
		    {
			    if(!leaveBattleButton.gameObject.activeSelf)
			    {
			    	leaveBattleButton.gameObject.SetActive(true);
			    }
			    leaveBattleButtonDescription.Key = "txt_boss_fight";
			    leaveBattleButtonImage.SetUIActive(true);
		    }
		    else if(DataCenter.Instance.CurrentEnemy.Type == EnemyType.Boss)
		    {
			    if(!leaveBattleButton.gameObject.activeSelf)
			    {
			    	leaveBattleButton.gameObject.SetActive(true);
			    }
			    leaveBattleButtonDescription.Key = "txt_leave_boss";
			    leaveBattleButtonImage.SetUIActive(true);
		    }
		    else if(leaveBattleButton.gameObject.activeSelf)
		    {
		    	leaveBattleButton.gameObject.SetActive(false);
		    }
        }
    }

	/// <summary>
	/// Seconds are rounded for display and the fill is the remaining fraction: remain 12.6 with
	/// total 30 shows "13" and fills 0.42. Float division by a zero total gives Infinity or NaN
	/// rather than an exception.
	/// </summary>
	private void UpdateBossTime(float remain, float total)
	{
		bossHpBar.UpdateTime(Mathf.RoundToInt(remain).ToString(),
		                                      remain / total);
	}

	/// <summary>
	/// The increase amount is not used; the full balance is read back from DataCenter.
	/// </summary>
	private void OnMainCurrencyIncreased(double amount)
	{
		mainCurrency.text = DataCenter.Instance.MainCurrency.ToDecimalDisplay();
	}

	/// <summary>
	/// GameSave.IsShownHintsFail is set before the popup so the hint appears once per save.
	/// </summary>
	private void OnBossFightFail()
	{
		if(!GameSave.IsShownHintsFail)
		{
			GameSave.IsShownHintsFail = true;
			ShowFailHints();
		}
	}

	private void OnArtifactUpgraded(int id)
	{
		OnArtifactUpdated(id);
	}

	private void OnArtifactPurchased(int id)
	{
		OnArtifactUpdated(id);
	}

	/// <summary>
	/// Only artifacts whose AffectedProperty is StageMonster change the stage bar. An id missing
	/// from ArtifactDataDic throws KeyNotFoundException.
	/// </summary>
	private void OnArtifactUpdated(int id)
	{
		if(DataCenter.ArtifactDataDic[id].AffectedProperty == GameProperty.StageMonster)
		{
			UpdateStageBar();
		}
	}

	/// <summary>
	/// The welcome object is removed only on a round that closes a stage: if RoundInStage were 10,
	/// level 20 qualifies and level 25 does not.
	/// </summary>
	private void OnStageCompleted(int level)
	{
		UpdateStageBar();
		StageProgress.Instance.ShiftStage(DataCenter.Instance.CurrentStage.CurrentRound);

		if(PluginWrapper.Instance.CNYFeatureActive && cnyFeatureObject != null && level % GameSetting.RoundInStage == 0)
		{
			Destroy(cnyFeatureObject, 3);
		}
	}

	/// <summary>
	/// Nothing is shown during the tutorial. The first call builds the button and later calls only
	/// reactivate it, so the listener is attached once.
	/// </summary>
	private void OnDailyRewardAvaliable()
	{
		if(TutorialController.IsTutorial)
		{
			return;
		}
		
		if(dailyRewardButton == null)
		{
			dailyRewardButton = (Resources.Load("Prefab/RewardButtons/DailyRewardButton") as GameObject).ToInstantiate(rewardButtonGroup.transform);

			// Re-parenting with worldPositionStays false keeps the prefab's local layout values
			// under the layout group.
			dailyRewardButton.transform.SetParent(rewardButtonGroup.transform, false);

			Button newReadyButton = dailyRewardButton.GetComponent<Button>();
            // Clearing first leaves ShowDailyReward as the only click handler, whatever the prefab
            // had assigned.
            newReadyButton.onClick.RemoveAllListeners();
			newReadyButton.onClick.AddListener(ShowDailyReward);
		}
		else
		{
			dailyRewardButton.SetActive(true);
		}
	}

	/// <summary>
	/// Assumes OnDailyRewardAvaliable has already created the button.
	/// </summary>
	private void OnDailyRewardClaim()
	{
		dailyRewardButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Label is "round - description", for example "12 - " followed by the stage description, and
	/// the fill is the stage progress.
	/// </summary>
	public void UpdateStageBar()
	{
		stageBar.UpdateContent(DataCenter.Instance.CurrentStage.CurrentRound.ToString() + " - " +
		                       DataCenter.Instance.CurrentStage.Description,
		                       DataCenter.Instance.CurrentStage.StageProgress);
	}

	/// <summary>
	/// Hides the hero's mesh, flies the hero_born effect from position to the hero over 0.8
	/// seconds, and on arrival plays the level-up effect. If the gesture DPS modifier equals the
	/// premium value it adds the power-up effect. After 0.45 seconds it shows the mesh again and
	/// deactivates the flying effect. The mesh stays hidden until that last step runs.
	/// </summary>
	public void HeroPurchasedEffect(int id, Vector3 position)
	{
		MeshRenderer heroRenderer = DataCenter.Instance.HeroDic[id].HeroAnimation.AnimationController.GetComponent<MeshRenderer>();
		heroRenderer.enabled = false;

		GameObject effectObject = ReuseableObjectManager.Instantiate("Prefab/Effect/hero_born",
		                                                             Vector3.zero,
		                                                             Quaternion.identity);

		effectObject.transform.SetParent(transform);
		Vector3 pos = position;
		effectObject.transform.position = pos;

		PointToPointAnimator animator = effectObject.GetComponent<PointToPointAnimator>();
		animator.SetCallback(() =>
		{
			UpgradeEffect(id);

			if(DataCenter.Instance.GestureDPSModifier == GameSetting.GesturePremiumDPSModifier)
			{
				PowerUpEffect(id);
			}

			StartCoroutine(DelayAnimation(0.45f, () =>
			{
				heroRenderer.enabled = true;
				effectObject.SetActive(false);
			}));
		});

		animator.Play(pos, heroRenderer.transform.position, 0.8f, PointToPointAnimator.PathType.RandomCurve);
	}

	/// <summary>
	/// Runs callback once after time seconds; shared by the hero, gesture and speech effect
	/// sequences.
	/// </summary>
	IEnumerator DelayAnimation(float time, MethodVoid callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}

	/// <summary>
	/// Id 0 is placed at Heman's position and every other id at its HeroDic entry.
	/// </summary>
	public void UpgradeEffect(int heroId)
	{
		GameObject go = ReuseableObjectManager.Instantiate("Prefab/Effect/Lvup_Effect",
		                                                            Vector3.zero,
		                                                            Quaternion.identity);
		go.transform.SetParent(BattleEffect.Instance.transform);
		go.transform.localScale = Vector3.one;

		if(heroId == 0)
		{
			go.transform.position = DataCenter.Instance.Heman.Position;
		}
		else
		{
			go.transform.position = DataCenter.Instance.HeroDic[heroId].Position;
		}
	}

	/// <summary>
	/// Same placement as UpgradeEffect, but the effect is also recorded so PowerUpEnd can switch it
	/// off.
	/// </summary>
	public void PowerUpEffect(int heroId)
	{
		GameObject go = ReuseableObjectManager.Instantiate("Prefab/Effect/DPSup_Effect",
		                                                            Vector3.zero,
		                                                            Quaternion.identity);
		go.transform.SetParent(BattleEffect.Instance.transform);
		go.transform.localScale = Vector3.one;

		if(heroId == 0)
		{
			go.transform.position = DataCenter.Instance.Heman.Position;
		}
		else
		{
			go.transform.position = DataCenter.Instance.HeroDic[heroId].Position;
		}

		powerupEffectList.Add(go);
	}

	public void PowerUpEnd()
	{
		for(int i = 0; i < powerupEffectList.Count; i++)
		{
			powerupEffectList[i].SetActive(false);
		}

		powerupEffectList.Clear();
	}

	/// <summary>
	/// Gives every living hero except id 0 both the level-up and power-up effects.
	/// </summary>
	public void PowerUpEffect()
	{
		foreach(Hero hero in DataCenter.Instance.HeroDic.Values)
		{
			if(hero.Id != 0 && hero.IsAlive)
			{
				UpgradeEffect(hero.Id);
				PowerUpEffect(hero.Id);
			}
		}
	}

	/// <summary>
	/// Slash and TapAttack differ only in the flag passed on and share the sound choice: a random
	/// slash sound in melee mode, the gun sound in long-distance mode. The attack sound plays on
	/// every call, even when TapAttack(bool) rejects the tap.
	/// </summary>
	public void Slash()
	{
		TapAttack(true);

		if(!DataCenter.Instance.Heman.MainHeroAnimation.IsLongDistanceMode)
		{
			PlayRandomSound(3, "SlashAttack");
		}
		else
		{
			Singleton<SoundManager>.Instance.Play("GunAttack");
		}
	}

	public void TapAttack()
	{
		TapAttack(false);

		if(!DataCenter.Instance.Heman.MainHeroAnimation.IsLongDistanceMode)
		{
			PlayRandomSound(3, "SlashAttack");
		}
		else
		{
			Singleton<SoundManager>.Instance.Play("GunAttack");
		}
	}

	/// <summary>
	/// Accepts a tap only if none was accepted earlier in this frame and
	/// ActionController.HoldTapInput is off. ActionController receives !isSlash, so a slash passes
	/// false.
	/// </summary>
	public void TapAttack(bool isSlash)
	{
		if(isAllowTap && !ActionController.HoldTapInput)
		{
			isAllowTap = false;
		    SceneInstance<ActionController>.Instance.TapAttack(AttackType.Normal, !isSlash);
			enemyName = DataCenter.Instance.CurrentEnemy.Name;
			if (canPlayMonsterSound)
			{
				if (!femaleMonsterNames.Contains(enemyName))
				{
					StartCoroutine(PlayMonsterSound(false));
				}
				else
				{
					StartCoroutine(PlayMonsterSound(true));
				}
				canPlayMonsterSound = false;
			}
		}
	}

	/// <summary>
	/// Reset to true each frame by Update, limiting accepted taps to one per frame.
	/// </summary>
	private bool isAllowTap = true;

	private void Update()
	{
		isAllowTap = true;
	}
	
	/// <summary>
	/// Converts the pointer to world space and jitters it by up to 0.2 units in x and y.
	/// </summary>
	public void PlayClickEffect(AttackType type)
	{
		PlayClickEffect(Camera.main.ScreenToWorldPoint(Input.mousePosition) + (Vector3)(UnityEngine.Random.insideUnitCircle * 0.2f), type);
	}

	/// <summary>
	/// Position is flattened to z = 0. WeakPoint and Advance share the weak-point effect and its
	/// sound; every other type except ActiveSkill uses the plain click effect.
	/// </summary>
	public void PlayClickEffect(Vector3 position, AttackType type)
	{
		position.z = 0f;

		GameObject effect;
		switch(type)
		{
		case AttackType.ActiveSkill:
			effect = GetEffectObject(activeSkillEffect, activeSkillEffectList);
			break;

		case AttackType.WeakPoint:
		case AttackType.Advance:			
			effect = GetEffectObject(weakPointEffect, weakPointEffectList);
			Singleton<SoundManager>.Instance.Play("Weakpoint");
			break;

		default:
			effect = GetEffectObject(clickEffect, clickEffectList);
			break;
		}

		effect.transform.position = position;
	}

	/// <summary>
	/// Returns the first inactive instance after reactivating it, or creates a new one under
	/// GameController when all are busy. The list only grows, and reuse depends on instances being
	/// deactivated elsewhere when they finish.
	/// </summary>
	private GameObject GetEffectObject(GameObject prefab, List<GameObject> effectList)
	{
		for(int i = 0; i < effectList.Count; i++)
		{
			if(!effectList[i].activeSelf)
			{
				effectList[i].SetActive(true);
				return effectList[i];
			}
		}

		GameObject go = prefab.ToInstantiate(GameController.Instance.transform);
		effectList.Add(go);
		return go;
	}
	
	/// <summary>
	/// Shapes missing from PatternDataMapDic do nothing. A match shakes the camera and plays
	/// "Drawing_Symbols"; a miss plays "Drawing_Symbols2". With the CNY feature active the symbol
	/// sits inside a holder and lives 6.5 seconds, otherwise it lives 2 seconds. With shift set, a
	/// gesture info icon flies to the gesture bar 0.4 seconds later.
	/// </summary>
	public void GestureEffect(GestureShape shape, bool shift, bool match)
	{
		if(DataCenter.PatternDataMapDic.ContainsKey(shape))
		{
			if(match)
			{
				CameraShaker.Instance.Shake(CameraShaker.IntensityLevel.High);
			}
			
			PatternData data = DataCenter.PatternDataMapDic[shape];

			if(PluginWrapper.Instance.CNYFeatureActive)
			{
				GameObject effectHolder = ReuseableObjectManager.Instantiate("Prefab/Effect/cny_Drawing_Symbols",
				                                                BattleEffect.Instance.transform);

				if(match)
				{
					Animator animator = effectHolder.GetComponent<Animator>();
					if(animator != null)
					{
						animator.CrossFade(data.CNYAnimator, 0f);
					}
				}
				
				// The sprite and animator are looked up on the child named "Symbols" of the
				// holder.
				GameObject go = effectHolder.transform.FindChild("Symbols").gameObject;
				if(go != null)
				{
					SpriteRenderer gestureSR = go.GetComponent<SpriteRenderer>();
					string animation = match ? "Drawing_Symbols" : "Drawing_Symbols2";
					Animator gestureAnim = go.GetComponent<Animator>();
					gestureAnim.CrossFade(animation, 0f);
					
					if(gestureSR != null)
					{
						gestureSR.sprite = GestureDetector.Sprites.GetSpriteByName(data.EffectImage);
					}
					
					gestureSR.transform.eulerAngles = new Vector3(0f, 0f, data.RotateAngle);
				}
				
				effectHolder.transform.position = GestureTargetPosition;
				
				// A deactivater is added only when the instance lacks one, so a reused instance
				// keeps its existing component.
				AutoDeactivater deactivater = effectHolder.GetComponent<AutoDeactivater>();
				if(deactivater == null)
				{
					deactivater = effectHolder.AddComponent<AutoDeactivater>();
				}
				
				deactivater.Set(null, 6.5f);
				deactivater.Play();
			}
			else
			{
				GameObject go = ReuseableObjectManager.Instantiate("Prefab/Effect/Drawing_Symbols",
				                                                BattleEffect.Instance.transform);
				
				SpriteRenderer gestureSR = go.GetComponentInChildren<SpriteRenderer>();
				string animation = match ? "Drawing_Symbols" : "Drawing_Symbols2";
				Animator gestureAnim = go.GetComponentInChildren<Animator>();
				gestureAnim.CrossFade(animation, 0f);
				
				if(gestureSR != null)
				{
					gestureSR.sprite = GestureDetector.Sprites.GetSpriteByName(data.EffectImage);
				}
				
				gestureSR.transform.eulerAngles = new Vector3(0f, 0f, data.RotateAngle);
				gestureSR.transform.position = GestureTargetPosition;
				
				AutoDeactivater deactivater = go.GetComponent<AutoDeactivater>();
				if(deactivater == null)
				{
					deactivater = go.AddComponent<AutoDeactivater>();
				}

				deactivater.Set(null, 2f);
				deactivater.Play();
			}

			if(shift)
			{
				// The callbacks read the gestureEffectInfo field when they run, not the object
				// created here, so a later gesture that replaces the field also redirects them.
				StartCoroutine(DelayAnimation(0.4f, () =>
				{
					if(gestureEffectInfo != null && gestureEffectInfo.gameObject.activeSelf)
					{
						gestureEffectInfo.FadeOut();
					}
					
					GameObject gestureInfoEffect = ReuseableObjectManager.Instantiate("Prefab/GestureInfo",
					                                                                  FairyEffectTimerHandler.Instance.GestureBarContainer);
					
					gestureInfoEffect.transform.position = GestureTargetPosition;
					gestureEffectInfo = gestureInfoEffect.GetComponent<GestureInfo>();
					gestureEffectInfo.Reset(shape);
					gestureEffectInfo.SetEffectActive(true);

					PointToPointAnimator animator = gestureInfoEffect.GetComponent<PointToPointAnimator>();
					if(animator == null)
					{
						animator = gestureInfoEffect.AddComponent<PointToPointAnimator>();
					}

					animator.SetCallback(() =>
					{
						gestureEffectInfo.PlayAnimator();
						// On arrival the icon is snapped to its container's anchor so the bar
						// layout holds it in place.
						gestureEffectInfo.gameObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
						StartCoroutine(DelayAnimation(0.4f, () =>
						{
							gestureEffectInfo.SetEffectActive(false);
						}));
					});

					animator.Play(GestureTargetPosition,
					              FairyEffectTimerHandler.Instance.GestureBarContainer.position,
					              .8f,
					              PointToPointAnimator.PathType.RandomCurve);
				}));
			}
		}
	}

	public void EndGestureEffect()
	{
		if(gestureEffectInfo != null && gestureEffectInfo.gameObject.activeSelf)
		{
			gestureEffectInfo.FadeOut();
		}
	}

    /// <summary>
    /// Same flight as the gesture info icon, but it goes to the speech bar and is filled from the
    /// match's mini icon and effect value.
    /// </summary>
    public void SpeechEffect(SpeechMatchData data)
	{
        if(speechEffectInfo != null && speechEffectInfo.gameObject.activeSelf)
		{
            speechEffectInfo.FadeOut();
		}

        GameObject gestureInfoEffect = ReuseableObjectManager.Instantiate("Prefab/GestureInfo",
                                                                          FairyEffectTimerHandler.Instance.SpeechBarContainer);
		
        gestureInfoEffect.transform.position = GestureTargetPosition;
        speechEffectInfo = gestureInfoEffect.GetComponent<GestureInfo>();
        speechEffectInfo.Reset(data.MiniIcon, data.EffectValue);
        speechEffectInfo.SetEffectActive(true);

        PointToPointAnimator animator = gestureInfoEffect.GetComponent<PointToPointAnimator>();
        if(animator == null)
		{
            animator = gestureInfoEffect.AddComponent<PointToPointAnimator>();
		}

        animator.SetCallback(() =>
			{
                speechEffectInfo.PlayAnimator();
                speechEffectInfo.gameObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
				StartCoroutine(DelayAnimation(0.4f, () =>
					{
                        speechEffectInfo.SetEffectActive(false);
					}));
			});

        animator.Play(GestureTargetPosition,
					  FairyEffectTimerHandler.Instance.SpeechBarContainer.position,
			          .8f,
			          PointToPointAnimator.PathType.RandomCurve);
	}

    public void EndSpeechEffect()
	{
        if(speechEffectInfo != null && speechEffectInfo.gameObject.activeSelf)
        {
            speechEffectInfo.FadeOut();
        }
	}

	/// <summary>
	/// During a boss fight it sets BossPaused and pauses the challenge. Otherwise it resumes
	/// progress only when GameSave.IsOnProgress is false and the game is not in offline tournament
	/// mode.
	/// </summary>
	public void BossSwitch()
	{
		if(DataCenter.Instance.CurrentEnemy.Type != EnemyType.Boss)
		{
			if(!GameSave.IsOnProgress)
			{
				if(ActionController.GameMode == GameModeType.Tournament && !ActionController.TournamentOnline)
				{
					return;
				}
				GameSave.BossPaused = false;

				SceneInstance<ActionController>.Instance.BackToProgress();
			}
		}
		else
		{
			GameSave.BossPaused = true;
			SceneInstance<ActionController>.Instance.PauseBossChallenge();
		}
	}

	/// <summary>
	/// The offline hint shows once per save. The click handler is chosen only when the button is
	/// first built: the video popup if a video is available then, direct collection otherwise.
	/// Later calls just reactivate the button.
	/// </summary>
	public void ShowOfflineCollectButton()
	{
		if(!GameSave.IsShownHintsOffline)
		{
			GameSave.IsShownHintsOffline = true;
			ShowOfflineHints();
		}

		if(offlineGoldButton == null)
		{
			offlineGoldButton = (Resources.Load("Prefab/RewardButtons/OfflineBonus") as GameObject).ToInstantiate(rewardButtonGroup.transform);

			offlineGoldButton.transform.SetParent(rewardButtonGroup.transform, false);

			Button newReadyButton = offlineGoldButton.GetComponent<Button>();
            newReadyButton.onClick.RemoveAllListeners();
			if (PluginWrapper.Instance.CheckVideoAvailability())
			{
				newReadyButton.onClick.AddListener(ShowOfflineCollectPopup);
			}
			else
            {
				newReadyButton.onClick.AddListener(CollectOfflineBonus);
            }
		}
		else
		{
			offlineGoldButton.SetActive(true);
		}
	}

	/// <summary>
	/// Shown only after PluginWrapper reports IsTakeoverEnd. The dismiss button collects the normal
	/// amount and the confirm button starts the doubling video.
	/// </summary>
	public void ShowOfflineCollectPopup()
	{
		if(PluginWrapper.Instance.IsTakeoverEnd)
		{
			Hashtable popupTable = new Hashtable();
			popupTable[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.OfflinePopup);
			popupTable[PopupProperty.Image] = TutorialController.Sprites.GetSpriteByName("icon_store_10");
			popupTable[PopupProperty.Title] = "txt_tutorial_text_9_title";
			popupTable["Name"] = GameSave.OfflineBonus.ToDecimalDisplay();
			popupTable[PopupProperty.Description] = Localization.Get("txt_offline_gold_description");
			popupTable[PopupProperty.DismissButton] = new ButtonFormat("txt_collect_gold", CollectOfflineBonus, SpriteAlignment.BottomRight, false, new Vector3(-200f, 90f, 0f));
			popupTable[PopupProperty.ConfirmButton] = new ButtonFormat("txt_double_gold_free", DoubleOfflineCollect, SpriteAlignment.BottomLeft, false, new Vector3(200f, 90f, 0f));

			PopupManager.Instance.AddPopupToQueueAndShow(popupTable);	
		}
	}

	public void CollectOfflineBonus()
	{
		CollectOfflineBonus(false);
	}
	
	/// <summary>
	/// The button's position is passed as the origin for the collection, and the button is then
	/// hidden; the button must already exist.
	/// </summary>
	public void CollectOfflineBonus(bool doubleAmount)
	{
		SceneInstance<ActionController>.Instance.CollectOfflineBonus(offlineGoldButton.transform.position, doubleAmount);
		offlineGoldButton.gameObject.SetActive(false);
	}

	public void ShowAchievement()
	{
		Hashtable popupTable = new Hashtable();
		popupTable[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.AchievementPopup);
		
		PopupManager.Instance.AddPopupToQueueAndShow(popupTable);

		Singleton<SoundManager>.Instance.Play("UIButtonClick");
	}

	public void ShowSetting()
	{
		Hashtable popupTable = new Hashtable();
		popupTable[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.SettingPopup);

		PopupManager.Instance.AddPopupToQueueAndShow(popupTable);

		Singleton<SoundManager>.Instance.Play("UIButtonClick");

        if(StatisticsUpdate.Instance != null)
		{
            StatisticsUpdate.Instance.setStatistics();
		}
	}

	public void ShowGameServices()
	{
		Hashtable popupTable = new Hashtable();
		popupTable[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.GameServicesPopup);

		PopupManager.Instance.AddPopupToQueueAndShow(popupTable);

		Singleton<SoundManager>.Instance.Play("UIButtonClick");
	}

	public void ShowDailyReward()
	{
		Hashtable popupTable = new Hashtable();
		popupTable[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.DailyRewardPopup);
		
		PopupManager.Instance.AddPopupToQueueAndShow(popupTable);

		Singleton<SoundManager>.Instance.Play("UIButtonClick");
	}

	public void ShowOfflineHints()
	{
		Hashtable popupTable = new Hashtable();
		popupTable[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TutorialHints);
		popupTable[PopupProperty.Image] = TutorialController.Sprites.GetSpriteByName("tut_icon_8");
		popupTable[PopupProperty.Title] = "txt_tutorial_text_9_title";
		popupTable[PopupProperty.Description] = "txt_tutorial_text_9";
		popupTable[PopupProperty.ConfirmButton] = new ButtonFormat("txt_ok", null, SpriteAlignment.BottomCenter, false, new Vector3(0, 100f));
		
		PopupManager.Instance.AddPopupToQueueAndShow(popupTable);
	}

	public void ShowFailHints()
	{
		Hashtable popupTable = new Hashtable();
		popupTable[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TutorialHints);
		popupTable[PopupProperty.Image] = TutorialController.Sprites.GetSpriteByName("tut_icon_7_a");
		popupTable[PopupProperty.Title] = "txt_tutorial_text_8_title";
		popupTable[PopupProperty.Description] = "txt_tutorial_text_8";
		popupTable[PopupProperty.ConfirmButton] = new ButtonFormat("txt_ok", IndicateBackButton, SpriteAlignment.BottomCenter, false, new Vector3(0, 100f));
		
		PopupManager.Instance.AddPopupToQueueAndShow(popupTable);
	}

	public void IndicateBackButton()
	{
		StartCoroutine(PointToBackButton());
	}

	/// <summary>
	/// After 0.1 seconds, and only if the leave button is visible, an indicator rotated 90 degrees
	/// is placed on the button. It stays for up to three one-second waits, or until the button
	/// hides, and is then destroyed.
	/// </summary>
	private IEnumerator PointToBackButton()
	{
		yield return new WaitForSeconds(0.1f);
		if(leaveBattleButton.gameObject.activeSelf)
		{
			GameObject go = (Resources.Load("Tutorial/Indicator") as GameObject).ToInstantiate(this.transform);
			go.transform.position = leaveBattleButton.transform.position;
			go.transform.localEulerAngles = new Vector3(0f, 0f, 90f);

			int count = 3;
			while (count > 0 && leaveBattleButton.gameObject.activeSelf)
			{
				yield return new WaitForSeconds(1f);
				count--;
			}

			Destroy(go);
		}
	}

	/// <summary>
	/// The cached reward is set before the ad is shown; the -1 and the tag are passed through
	/// unchanged.
	/// </summary>
	public void DoubleOfflineCollect()
	{
		PluginWrapper.CachedVideoReward = new VideoReward(VideoRewardType.OfflineGold, -1, "DoubleOfflineGold");
		PluginWrapper.Instance.ShowVideoAd();
	}

	/// <summary>
	/// Never creates or shows the button while GameSave.IsSecondJourney is true; otherwise it
	/// builds the button once and reactivates it later.
	/// </summary>
	public void ShowWeaponButton()
	{
		if(weaponUpgradeButton == null && !GameSave.IsSecondJourney)
		{
			weaponUpgradeButton = (Resources.Load("Prefab/RewardButtons/WeaponUpgrade") as GameObject).ToInstantiate(rewardButtonGroup.transform);

			weaponUpgradeButton.transform.SetParent(rewardButtonGroup.transform, false);

			Button newReadyButton = weaponUpgradeButton.GetComponent<Button>();
            newReadyButton.onClick.RemoveAllListeners();
			newReadyButton.onClick.AddListener(WeaponListHandler.Instance.ShowSpinPopup);
		}
		else if(!GameSave.IsSecondJourney)
		{
			weaponUpgradeButton.SetActive(true);
		}
	}

	public void HideWeaponButton()
	{
		weaponUpgradeButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only a positive increase shows the weapon button.
	/// </summary>
	public void OnWeaponPointsIncreased(int amount)
	{
		if(amount > 0)
		{
			ShowWeaponButton();
		}
		Debug.Log("Amount: " + amount);
	}

	/// <summary>
	/// Only builds the button; once it exists later calls do nothing, so a button hidden by
	/// HideSubdollarButton stays hidden.
	/// </summary>
	public void ShowSubdollarButton()
	{
		if(subdollarButton == null)
		{
			subdollarButton = (Resources.Load("Prefab/RewardButtons/SubdollarButton") as GameObject).ToInstantiate(rewardButtonGroup.transform);

			subdollarButton.transform.SetParent(rewardButtonGroup.transform, false);

			Button newReadyButton = subdollarButton.GetComponent<Button>();
			newReadyButton.onClick.RemoveAllListeners();
			newReadyButton.onClick.AddListener(ShowBundleNotificationPopup);
		}
	}

	public void HideSubdollarButton()
	{
		subdollarButton.gameObject.SetActive(false);
	}

	public void ShowBundleNotificationPopup()
	{
		Hashtable popupTable = new Hashtable();
		popupTable[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TripleDpsPopup);

		PopupManager.Instance.AddPopupToQueueAndShow(popupTable);
	}

	public void ShowSocialPopup()
	{
		Hashtable popupTable = new Hashtable();
		popupTable[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.FriendCodePopup);
		
		PopupManager.Instance.AddPopupToQueueAndShow(popupTable);
	}

	public void ShowCalendarPopupPreEvent()
	{
		Hashtable popupTable = new Hashtable();
		popupTable[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.CalendarPopupPreEvent);

		PopupManager.Instance.AddPopupToQueueAndShow(popupTable);
	}

    public void ShowCalendarPopup()
    {
		Hashtable popupTable = new Hashtable();
		popupTable[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.CalendarPopup);
		
		PopupManager.Instance.AddPopupToQueueAndShow(popupTable);
    }

	/// <summary>
	/// Built once; its click handler depends on the event start date through ChooseCalendarPopup.
	/// </summary>
	private void ShowCalendarButton()
	{
		if(winterfest2017Button == null)
		{
			winterfest2017Button = (Resources.Load("Prefab/RewardButtons/CalendarButton") as GameObject).ToInstantiate(rewardButtonGroup.transform);

			winterfest2017Button.transform.SetParent(rewardButtonGroup.transform, false);

			Button winterfestButton = winterfest2017Button.GetComponent<Button>();
			
			ChooseCalendarPopup(winterfestButton);
		}
	}

	private void HideCalendarButton()
	{
		if(winterfest2017Button != null)
		{
			winterfest2017Button.SetActive(false);
		}
	}

    public void ChooseCalendarPopup()
    {
        ChooseCalendarPopup(winterfest2017Button.GetComponent<Button>());
    }

	/// <summary>
	/// Before the parsed start date the button opens the pre-event popup, from the start date on
	/// the full calendar. An unparsable start date yields DateTime.MinValue, which always selects
	/// the full calendar.
	/// </summary>
	private void ChooseCalendarPopup(Button calendarButton)
	{
		calendarButton.onClick.RemoveAllListeners();
		int timeDifference = 0;
		timeDifference = DateTime.Compare(DateTime.Now, ParseDateTime(GameSave.WinterfestCalendarStartDate));
		
		if(timeDifference < 0)
		{
			calendarButton.onClick.AddListener(ShowCalendarPopupPreEvent);
            Debug.Log("SHOULD SHOW CALENDARPOPUPPRE");
		}
		else
		{
			calendarButton.onClick.AddListener(ShowCalendarPopup);
            Debug.Log("SHOULD SHOW CALENDAR");
		}
	}

    private DateTime ParseDateTime(string dateTime)
    {
    	if(DateTime.TryParse(dateTime, out targetDate))
    	{
    		return targetDate;
    	}

    	return targetDate;
    }

	/// <summary>
	/// True when now is at or past the end date, since Compare returns 0 on equality. An unparsable
	/// end date counts as over.
	/// </summary>
	private bool IsEventOver()
	{
		int timeDifference = 0;
		timeDifference = DateTime.Compare(DateTime.Now, ParseDateTime(GameSave.WinterfestCalendarEndDate));

		if(timeDifference < 0)
		{
			return false;
		}

		return true;
	}

    /// <summary>
    /// Checked once per in-game day; hiding the calendar button is a no-op if it was never built.
    /// </summary>
    private void OnNewDay(DateTime date)
    {
    	if(IsEventOver())
    	{
    		HideCalendarButton();
    	}
    }

    /// <summary>
    /// The spawned object is kept in cnyFeatureObject so OnStageCompleted can destroy it later.
    /// </summary>
    public void ShowWelcomeOfCNY()
    {
    	if(PluginWrapper.Instance.CNYFeatureActive)
    	{
			cnyFeatureObject = ReuseableObjectManager.Instantiate("Prefab/Effect/cny_redpaper",
			                                              BattleEffect.Instance.transform);            

			Singleton<SoundManager>.Instance.Play("Firecrackers");
		}
		else
		{
			Debug.Log("CNY feature no active");
		}
    }
}
