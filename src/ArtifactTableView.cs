/*
 * Drives the artifact screen, which has a scrolling list with one ArtifactCell per owned artifact,
 * a header ArtifactHandler that buys new artifacts through a spin popup, and the ArtifactTableView
 * that feeds the list. Each cell gets its artifact id from DataCenter.Instance.ArtifactsList by
 * row, then reads that artifact's static data, its effects and its saved level. All three classes
 * listen to ActionController events while enabled. Events that change the owned list reload the
 * table, and events that only change values refresh the cells. The static
 * ArtifactTableView.IsFreeUpgrade is set by VerifyFreeUpgrade and read by the cells to waive the
 * upgrade cost.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using CalviNor;

/// <summary>
/// One row of the artifact list. UpdateInformations must run before UpdateProgressiveInformations
/// or OnButtonClick, because both read the data and artifactLevel fields that it sets.
/// </summary>
public class ArtifactCell : GameTableViewCell
{
	[SerializeField]
	Image icon = null;
	
	[SerializeField]
	Image frame = null;
	
	[SerializeField]
	Text name = null;
	
	[SerializeField]
	Text level = null;

	[SerializeField]
	Text description = null;

	[SerializeField]
	TextMeshProUGUI price = null;

	[SerializeField]
	Button levelupButton = null;

	[SerializeField]
	TextMeshProUGUI buttonDescription = null;

	int id;

	ArtifactData data;

	ArtifactEffect effectData;

	int artifactLevel;

	/// <summary>
	/// Set by UpdateProgressiveInformations, and OnButtonClick relies on it without checking the
	/// price again.
	/// </summary>
	bool isUpgradable;

	public int Id { get { return id; } }

	public override void UpdateInformations()
	{
		// RowNumber indexes the owned list, so the rows appear in the order of
		// DataCenter.Instance.ArtifactsList.
		id = DataCenter.Instance.ArtifactsList[RowNumber];
		data = DataCenter.ArtifactDataDic[id];
		effectData = DataCenter.Instance.ArtifactEffect.GetArtifactEffect(id);
		
		ArtifactRarityData rareData = DataCenter.ArtifactRarityDic[data.Rarity];
		frame.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ArtifactImages, rareData.UIFrame);
		name.text = Localization.Get(data.Name);
		description.text = string.Format("+{0} {1}", Localization.Get("txt_all_damage"), effectData.DamageEffect.ToPercentage());
		// For Percentage-formatted artifacts the main effect is scaled to a percent before
		// rounding, so 0.125 becomes 12.5. Other formats show the raw value rounded to two places.
		description.text += ("\n" + string.Format(Localization.Get(data.Description), (effectData.MainEffect * (data.VariableFormat.Equals("Percentage") ? 100 : 1)).Round(2)));

		artifactLevel = GameSave.GetArtifactLevel(id);
		icon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ArtifactImages, data.IconName);
		level.text = artifactLevel.ToString();
	}

	public override void UpdateProgressiveInformations()
	{

		// A MaxLv of -1 means the artifact has no level cap.
		if (data.MaxLv == -1 || artifactLevel < data.MaxLv)
		{
			long upgradeCost; Currency currency;
			// During the free-upgrade window the button is active even when the price check fails,
			// and the price is still shown.
			isUpgradable = DataCenter.Instance.CheckArtifactUpgradePrice(id, out upgradeCost, out currency) || ArtifactTableView.IsFreeUpgrade;
			price.gameObject.SetActive(true);
			price.text = GameSetting.GetUnit(currency) + upgradeCost.ToDecimalDisplay();
			if (ArtifactTableView.IsFreeUpgrade)
			{
				buttonDescription.text = Localization.Get("txt_free");
			}
			else
			{
				buttonDescription.text = Localization.Get("txt_level_up");
			}
		}
		else
		{
			isUpgradable = false;
			price.gameObject.SetActive(false);
			buttonDescription.text = Localization.Get("txt_level_max");
		}
		levelupButton.image.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ArtifactImages, isUpgradable ? "btn_spin" : "btn_lock");
	}

	public void OnButtonClick()
	{
		if (isUpgradable || ArtifactTableView.IsFreeUpgrade)
		{
			if (artifactLevel < data.MaxLv || data.MaxLv == -1)
			{
				// The glow and both refresh passes run only when the controller reports success,
				// so the cell then shows the new level.
				if (SceneInstance<ActionController>.Instance.UpgradeArtifact(id, ArtifactTableView.IsFreeUpgrade))
				{
					icon.transform.SetGlowFrame();
					UpdateInformations();
					UpdateProgressiveInformations();
				}

				// The sound plays whenever the level check passes, even if the upgrade call
				// returned false.
				Singleton<SoundManager>.Instance.Play("LevelUpSound");
			}
		}
	}

	public void OnCellButtonClick()
	{
		// show sell popup
		if (!data.isGacheAble) return;

		// The popup reads its fields from this table. The description shows gemPrice, while cost
		// and isEnoughGem both use sellPrice against the player's premium currency.
		Hashtable propTable = new Hashtable();
		propTable[PopupProperty.Prefab] = SceneInstance<PopupManager>.Instance.GetPopupPrefab(PopupPrefab.ArtifactPopup);
		long sellPrice; long gemPrice;
		DataCenter.Instance.CheckSellArtifactPrice(id, out sellPrice, out gemPrice);
		
		propTable[PopupProperty.Description] = string.Format(Localization.Get("txt_salvage_artifact"), Localization.Get(data.Name),
															string.Format("<color=#1A89FF>{0}</color>",gemPrice));
		propTable["artifactIcon"] = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ArtifactImages, data.IconName);
		propTable["cost"] = sellPrice;
		propTable["isEnoughGem"] = DataCenter.Instance.PremiumCurrency >= sellPrice;
		propTable[PopupProperty.ConfirmButton] = new ButtonFormat(string.Empty, SellArtifact);
		SceneInstance<PopupManager>.Instance.AddPopupToQueueAndShow(propTable);
	}

	void SellArtifact()
	{
		SceneInstance<ActionController>.Instance.SellArtifact(id);
	}
}
/// <summary>
/// Header panel for buying artifacts. It keeps the spin button and the total damage text up to date
/// as relics, purchases, gifts, sales and upgrades come in.
/// </summary>
public class ArtifactHandler : MonoBehaviour 
{
	[SerializeField]
	TextMeshProUGUI nextArtifactPrice = null;

	[SerializeField]
	Button purchaseButton;

	[SerializeField]
	ImageSetter spinButtonImage;

	[SerializeField]
	TextMeshProUGUI damageDisplay;

	
	bool isSpinActive;

	void OnEnable()
	{
		UpdatePurchaseButton();
		UpdateDamage();
		ActionController.OnRelicsIncreased += OnRelicsIncreased;

		ActionController.OnArtifactPurchased += OnArtifactPurchased;
		// A gift changes the owned list the same way a purchase does, so both events share one
		// handler.
		ActionController.OnArtifactGifted += OnArtifactPurchased;
		ActionController.OnArtifactSold += OnArtifactSold;
		ActionController.OnArtifactUpgraded += OnArtifactUpgraded;
		Localization.LocalizeUpdate += UpdateDamage;
	}

	void OnDisable()
	{
		ActionController.OnRelicsIncreased -= OnRelicsIncreased;
		ActionController.OnArtifactPurchased -= OnArtifactPurchased;
		ActionController.OnArtifactGifted -= OnArtifactPurchased;
		ActionController.OnArtifactSold -= OnArtifactSold;
		ActionController.OnArtifactUpgraded -= OnArtifactUpgraded;
		Localization.LocalizeUpdate -= UpdateDamage;
	}

	void OnArtifactUpgraded(int n)
	{
		UpdateDamage();
	}

	void OnArtifactSold(int n)
	{
		UpdatePurchaseButton();
		UpdateDamage();
	}

	void OnArtifactPurchased(int n)
	{
		UpdatePurchaseButton();
		UpdateDamage();
	}

	void OnRelicsIncreased(long n)
	{
		UpdatePurchaseButton();
	}

	void UpdatePurchaseButton()
	{
		long nextArtifactCost;
		// The spin is offered only when the next price is affordable and at least one artifact is
		// still available. The price text is updated either way.
		isSpinActive = DataCenter.Instance.CheckArtifactPrice(out nextArtifactCost) && DataCenter.Instance.AvailableArtifactCount > 0;
		spinButtonImage.SetStatus(isSpinActive ? ButtonStatus.Normal : ButtonStatus.Locked);
		nextArtifactPrice.text = nextArtifactCost.ToDecimalDisplay();
	}

	void UpdateDamage()
	{
		damageDisplay.text = Localization.Get("txt_plus_all_damage") + " " + DataCenter.Instance.ArtifactEffect.AllDamageModifier.ToPercentage();
	}

	public void PurchaseArtifact()
	{
		// isSpinActive is the value cached by the last UpdatePurchaseButton call, not a fresh
		// check.
		if (isSpinActive)
		{
			Hashtable propTable = new Hashtable();
			propTable[PopupProperty.Prefab] = SceneInstance<PopupManager>.Instance.GetPopupPrefab(PopupPrefab.SpinPopup);
			SceneInstance<PopupManager>.Instance.AddPopupToQueueAndShow(propTable, SceneInstance<SpinResultHandler>.Instance.SpinAnimationContainer);
		}
	}

	public void ShwoArtifactList()
	{
		Hashtable propTable = new Hashtable();
		propTable[PopupProperty.Prefab] = SceneInstance<PopupManager>.Instance.GetPopupPrefab(PopupPrefab.ArtifactListPopup);
		// The info text shows the number of defined artifacts and the number owned on two lines,
		// for example 12 and 5.
		propTable["info"] = string.Format(Localization.Get("txt_total_artifacts"), DataCenter.ArtifactDataDic.Count) + "\n" + string.Format(Localization.Get("txt_artifacts_collected"), DataCenter.Instance.ArtifactsList.Count);
		SceneInstance<PopupManager>.Instance.AddPopupToQueueAndShow(propTable);
	}
}


public class ArtifactTableView : TableViewBase 
{
	public static ArtifactTableView Instance;

	/// <summary>
	/// Static so that cells can read the free-upgrade flag without holding a reference to the
	/// table.
	/// </summary>
	public static bool IsFreeUpgrade = false;

	void Awake()
	{
		Instance = this;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Checks the free-upgrade window against the current server time before listening for
		// later time updates.
		VerifyFreeUpgrade(InGameTimer.ServerTime);
		
		ActionController.OnArtifactPurchased += OnArtifactPurchased;
		ActionController.OnArtifactGifted += OnArtifactGifted;
		ActionController.OnArtifactUpgraded += OnArtifactUpgraded;
		ActionController.OnTournamentPointsIncreased += OnTournamentPointsIncreased;
		ActionController.OnRelicsIncreased += OnRelicsIncreased;
		ActionController.OnArtifactSold += OnArtifactSold;
		InGameTimer.OnServerTimeUpdated += VerifyFreeUpgrade;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		ActionController.OnArtifactPurchased -= OnArtifactPurchased;
		ActionController.OnArtifactGifted -= OnArtifactGifted;
		ActionController.OnArtifactUpgraded -= OnArtifactUpgraded;
		ActionController.OnTournamentPointsIncreased -= OnTournamentPointsIncreased;
		ActionController.OnRelicsIncreased -= OnRelicsIncreased;
		ActionController.OnArtifactSold -= OnArtifactSold;
		InGameTimer.OnServerTimeUpdated -= VerifyFreeUpgrade;
	}

	public override int GetNumberOfRowsForTableView (Tacticsoft.TableView tableView)
	{
		return DataCenter.Instance.ArtifactsList.Count;
	}

	void OnRelicsIncreased (long n)
	{
		UpdateProgressiveInformations();
	}

	void OnTournamentPointsIncreased (long n)
	{
		UpdateProgressiveInformations();
	}

	/// <summary>
	/// Events that change the owned list reload the table so the row count is read again.
	/// Value-only events just refresh the cells.
	/// </summary>
	protected void OnArtifactPurchased (int id)
	{
		tableViewScript.ReloadData();
	}

	protected void OnArtifactGifted (int id)
	{
		tableViewScript.ReloadData();
	}

	void OnArtifactUpgraded(int n)
	{
		UpdateInformations();
		UpdateProgressiveInformations();
	}

	protected void OnArtifactSold (int id)
	{
		tableViewScript.ReloadData();
	}

	/// <summary>
	/// The flag changes only when both the server time and the saved start are known, meaning
	/// neither is -1. Otherwise IsFreeUpgrade keeps its last value. The window is inclusive: with a
	/// start of 1000 and a duration of 3600, server time 4600 is still free. Server time 4601, or
	/// any time before 1000, resets the saved start to -1 and ends the window.
	/// </summary>
	void VerifyFreeUpgrade(int serverTime)
	{
		int upgradeStart = GameSave.FreeUpgradeTime;
		if (serverTime != -1 && upgradeStart != -1)
		{
			int timePassed = serverTime - upgradeStart;
			if (timePassed <= GameSetting.FreeUpgradeDuration && timePassed >= 0)
			{
				IsFreeUpgrade = true;
			}
			else
			{
				GameSave.FreeUpgradeTime = -1;
				IsFreeUpgrade = false;
			}
		}

		// Runs even when the flag did not change, so the cell button labels always match it.
		UpdateProgressiveInformations();
	}
}
