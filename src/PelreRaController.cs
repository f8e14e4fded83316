/*
 * Tracks which hero ids can still claim a scanned reward today, using a bit array rebuilt from the
 * saved availabilities on Awake and on every new in-game day. A scan is simulated in the editor
 * from a bundled JSON asset, or on devices runs through the SDK scanner after a gate popup. Either
 * way it ends in OnScanComplete, which queues the reward, shows the result page and clears that
 * hero's bit. ExecuteEffect later applies the queued rewards and empties the queue. The callback
 * handler must refresh the saved availabilities before the bit array is rebuilt from them.
 */
using UnityEngine;
using System.Collections;
using CalviNor;
using PelreRa.Sdk;
using System;
using System.Collections.Generic;

public class PelreRaController : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so it is null until this component has awoken; CheckAnyAvailability reads the
	/// hero list through it.
	/// </summary>
	public static PelreRaController Instance;
	private List<int> heroIdList = new List<int>{ 0, 1, 3, 5, 15 };
	public List<int> HeroIdList { get { return heroIdList; } }

	/// <summary>
	/// One bit per hero id, true while that hero's reward can still be claimed. A new array
	/// replaces it on Awake and each new day, so a reference taken earlier from PelreraAvalibility
	/// keeps the old bits.
	/// </summary>
	protected LongBitArray pelreraAvalibility = new LongBitArray();
	public LongBitArray PelreraAvalibility { get { return pelreraAvalibility; } }

	private SpriteReference sprites;
	public SpriteReference Sprites {
		get{
			if (sprites == null) {
				sprites = Resources.Load<SpriteReference> ("ImageDic/PelreRaImages");
			}
			return sprites;
		}
	}

	private PelreRaPopup popup;

	protected List<PelreRaData> rewardList = new List<PelreRaData>();
	
	void Awake ()
	{
		Instance = this;

		// The handler refreshes GameSave first; reading PelreRaRewardAvailabilities before this
		// would rebuild the bits from the previous state.
		SceneInstance< PelreRaCallbackHandler >.Instance.UpdatePelreRaRewardAvailabilities();
		pelreraAvalibility = new LongBitArray( GameSave.PelreRaRewardAvailabilities );

		CheckAnyAvailability();
	}

	void OnEnable ()
	{
		PelreRaCallbackHandler.OnScanComplete += OnScanComplete;
		InGameTimer.OnNewDay += OnNewDay;
	}

	void OnDisable ()
	{
		PelreRaCallbackHandler.OnScanComplete -= OnScanComplete;
		InGameTimer.OnNewDay -= OnNewDay;
	}
	
	void OnReceivedCargo()
	{
	}
	
	void OnNewDay( DateTime date )
	{
		SceneInstance<PelreRaCallbackHandler>.Instance.UpdatePelreRaRewardAvailabilities();
		pelreraAvalibility = new LongBitArray(GameSave.PelreRaRewardAvailabilities);

		CheckAnyAvailability();
	}
	
	public void ShowPelreRaPopup()
	{
		Hashtable hastable = new Hashtable ();
		hastable [PopupProperty.Prefab] = SceneInstance<PopupManager>.Instance.GetPopupPrefab (PopupPrefab.PelreRaPopup);
		hastable [PopupProperty.Title] = "txt_pelrera_title";
		popup = SceneInstance<PopupManager>.Instance.ShowPopup (hastable) as PelreRaPopup;
	}
	
	/// <summary>
	/// Opens the popup if none is held, then switches its page; this class uses page 2 with id 0 or
	/// 1 and page 3 with a hero id.
	/// </summary>
	public void ShowPelreRaPopup(int page, int id)
	{
		if (popup == null) {
			ShowPelreRaPopup ();
		}
		popup.SwitchPage (page, id );
	}
	
	public void OpenPelreRaScanning()
	{
		// In the editor the three handler callbacks are fired at 0.5, 1 and 2 seconds, keeping
		// detection, activation start and activation end in that order.
		if (Application.isEditor) {
		PCOCodeAdapterEventArgs args = new PCOCodeAdapterEventArgs (
			                               (Resources.Load ("GameSetting/PelreRaRewardJson") as TextAsset).text, 0);
			this.InvokeDelegate(() => {
				SceneInstance<PelreRaCallbackHandler>.Instance.OnCodeDetected(this, args);
			}, 0.5f);
			
			this.InvokeDelegate(() => {
				SceneInstance<PelreRaCallbackHandler>.Instance.OnCodeActivationStarted(this, args);
			}, 1.0f);
			
			this.InvokeDelegate(() => {
				SceneInstance<PelreRaCallbackHandler>.Instance.OnCodeActivationEnded(this, args);
			}, 2);
		
		} else {
			// Without a network the popup opens on page 2 with id 0; otherwise the scan starts
			// only when the gate popup invokes the action.
			if( PluginWrapper.Instance.IsNetworkAvailable )
			{
				UnityEngine.Events.UnityAction execute = () => {
					Dictionary<string, string> params_ = PluginWrapper.Instance.CommonFlurryLogParams();
					params_.Add("pelrera_toys_count: ", GameSave.PelreRaToysCount.ToString() );
					PluginWrapper.Instance.LogFlurryEvent ("pelrera_scan",params_);
					
					PCOSdkManager.Instance.StartCodeScanner();
				};
				
				SceneInstance<PopupManager>.Instance.HandleShowMathGatePopup( execute );
			}
			else
			{
				ShowPelreRaPopup(2,0);
			}
		}
	}
	
	/// <summary>
	/// A hero whose bit is already cleared gets page 2 with id 1. Example: hero 3 available, so the
	/// reward is queued, page 3 with id 3 opens and bit 3 clears; a second hero 3 scan that day
	/// then shows page 2 with id 1.
	/// </summary>
	public void OnScanComplete( PelreRaData data )
	{
		if( pelreraAvalibility[ data.HeroId ] )
		{
			rewardList.Add( data );
			ShowPelreRaPopup(3,data.HeroId);
			pelreraAvalibility[ data.HeroId ] = false;
			
			CheckAnyAvailability();
		}
		else
		{
			ShowPelreRaPopup(2,1);
		}
	}
	
	public void ExecuteEffect()
	{
		foreach( PelreRaData data in rewardList )
		{
			SceneInstance<PelreRaCallbackHandler>.Instance.PelreRaEffect( data.Id );
		}
		// The queue is replaced after the loop, so each queued reward's effect runs once.
		rewardList = new List<PelreRaData>();
	}
	
	public bool CheckRewardList(int id)
	{
		foreach( PelreRaData data in rewardList )
		{
			if( data.HeroId == id )
			{
				return true;
			}
		}
		return false;
	}
	
	public void OnRewardAvailable()
	{
		
	}
	
	public void OnRewardUnavailable()
	{
		
	}
	
	/// <summary>
	/// Checks the heroes in list order and stops at the first one with a positive damage modifier
	/// and a set bit.
	/// </summary>
	public void CheckAnyAvailability()
	{
		foreach (int id in PelreRaController.Instance.HeroIdList )
		{
			if( GameSave.GetPelreRaDamageModifier(id) > 0f && pelreraAvalibility[id] == true )
			{
				OnRewardAvailable();
				return;
			}
		}
		
		OnRewardUnavailable();
	}
}
