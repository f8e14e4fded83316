/*
 * Drives the game clock and server time sync. Update feeds frame time into UpdateTime, which fires
 * static events on a fixed 0.2-step reaction tick, on every fifth tick (one second) and on every
 * fifth second. The per-second handler advances game time and the running-seconds counter in
 * GameSave.OfflineTime, while the five-second handler saves and, on every twelfth call, requests a
 * server time. The server reply only sets a flag, and the next per-second tick processes it: it
 * checks for a new day and works out the time spent away to grant offline rewards.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CalviNor
{
	public class InGameTimer : SceneInstance<InGameTimer>
	{
		public const float TimerUpdateFrequency = 1.0f; //Frequency for realtime action, action performing frequent (player will get notice)
		public const float LowTimerUpdateFrequency = 5.0f; //Frequency for background action perform occasionally (player won't get notice)
		public const float ReactionTime = 0.2f;

		[SerializeField] protected bool ignoreTimescale;

		private void Awake()
		{
			instance = this;
		}

		// Counter
		public static event TimeUpdateVoid TimeUpdateEvent;
		/// <summary>
		/// Static events are shared by every instance and outlive this component; OnDestroy clears
		/// the four tick events but leaves OnNewDay and OnServerTimeUpdated subscribed.
		/// </summary>
		public static event TimeUpdateVoid TimeLowUpdateEvent;
		public static event TimeUpdateVoid ReactionTimeUpdate;
		public static event TimeUpdate OnCounterUpdate;
		public static event NewDay OnNewDay;
		public static event ServerTimeUpdate OnServerTimeUpdated;
		/// <summary>
		/// Unix time in whole seconds, taken from the local UTC clock and truncated to int.
		/// </summary>
		public static int CurrentSystemTime { get { return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds; } }
		public static int ServerTime { get { return serverTime; } }
		public static int GameTime { get { return gameTime; } }

		/// <summary>
		/// -1 marks that no server time or saved offline count has been read yet; these are static,
		/// so they persist across scene reloads and Start reads GameSave.OfflineTime only once per
		/// run.
		/// </summary>
		protected static int serverTime = -1;
		protected static int gameTime = 0;
		protected static int lastOfflineTime = -1;

		protected bool isServerTimeUpdated = false;

		private float lastRealTime;
		private float lastUpdateTime;
		private float timeCount;
		private int updateCount = 0;
		private int secondCount = 0;
		private int serverTimeUpdateCount = 0;
		protected int lastActiveTime = -1;
		protected bool isVerifingServerTime = false;
		protected bool isOfflineVerify = false;

		private void Start()
		{
			// -1 equals Unity's SleepTimeout.NeverSleep, so the screen does not dim while the game
			// runs.
			Screen.sleepTimeout = -1;
			// timeCount and lastUpdateTime start from the same value so the first reaction tick
			// fires ReactionTime later.
			lastRealTime = Time.realtimeSinceStartup;
			lastUpdateTime = lastRealTime;
			timeCount = lastRealTime;

			if (lastOfflineTime == -1)
			{
				lastOfflineTime = GameSave.OfflineTime;
				GameSave.OfflineTime = 0;
			}

			// Marks the first server reply as a launch check so ServerTimeEventExecution computes
			// offline time for it.
			isOfflineVerify = true;
			VerifyServerTime();
		}

		private void OnEnable()
		{
			TimeUpdateEvent += UpdatePerSecond;
			TimeLowUpdateEvent += UpdateInLowFrequency;
			Encryption.Instance.OnServerTimeRequested += OnServerTimeUpdate;
		}

		private void OnDisable()
		{
			TimeUpdateEvent -= UpdatePerSecond;
			TimeLowUpdateEvent -= UpdateInLowFrequency;
			Encryption.Instance.OnServerTimeRequested -= OnServerTimeUpdate;
		}

		private void Update()
		{
			float deltaTime = Time.deltaTime;
			if (ignoreTimescale)
			{
				// Measures unscaled real time since the previous frame, so a slowed or paused
				// Time.timeScale does not slow the counters.
				deltaTime = Time.realtimeSinceStartup - lastRealTime;
				lastRealTime = Time.realtimeSinceStartup;
			}

			UpdateTime(deltaTime);
		}

		protected virtual void UpdateTime(float deltaTime)
		{
			if (OnCounterUpdate != null) OnCounterUpdate(deltaTime);
			timeCount += deltaTime;
			// At most one reaction tick fires per frame, and lastUpdateTime advances by a fixed
			// 0.2 rather than jumping to timeCount, so a long frame leaves a backlog that later
			// frames work off and the average rate stays one tick per 0.2.
			if (timeCount >= lastUpdateTime + ReactionTime)
			{
				if (ReactionTimeUpdate != null) ReactionTimeUpdate();
				updateCount++;
				// 1.0 / 0.2 is five, so every fifth reaction tick counts as one second, and
				// secondCount fires the low-frequency event on every fifth second.
				if (updateCount >= TimerUpdateFrequency/ReactionTime)
				{
					//Update Exection every second
					if (TimeUpdateEvent != null) TimeUpdateEvent();
					updateCount = 0;
					secondCount++;
					if (secondCount >= LowTimerUpdateFrequency)
					{
						//Update Exection every "LowTimerUpdateFrequency"
						if (TimeLowUpdateEvent != null) TimeLowUpdateEvent();
						secondCount = 0;
					}
				}
				lastUpdateTime += ReactionTime;
			}
		}

		protected virtual void UpdatePerSecond()
		{
			// GameSave.OfflineTime counts seconds run since the last server sync;
			// ServerTimeEventExecution subtracts it and then resets it.
			lastActiveTime = CurrentSystemTime;
			gameTime++;
			GameSave.OfflineTime++;
			// The server reply only sets isServerTimeUpdated, so the handling below runs from
			// Update on the next per-second tick; in the editor the server value is replaced by
			// the local clock.
			if (isServerTimeUpdated)
			{
				isServerTimeUpdated = false;
				if (Application.isEditor)
				{
					serverTime = CurrentSystemTime;
				}
				ServerTimeEventExecution(serverTime);
			}
		}

		protected virtual void UpdateInLowFrequency()
		{
			GameSave.Save();
			// The counter cycles 1 to 11 and then 0, so a server check runs on every twelfth
			// five-second tick.
			serverTimeUpdateCount++;
			serverTimeUpdateCount %= 12;
			if (serverTimeUpdateCount == 0)
			{
				VerifyServerTime();
			}
		}

		#region New day counter
		private void NewDayReset(DateTime date)
		{
			GameSave.ResetPelreRaReward = true;
		}

		#endregion


		public virtual void VerifyServerTime()
		{
			// The flag blocks overlapping requests and stays set until OnServerTimeUpdate receives
			// a reply.
			if (!isVerifingServerTime)
			{
				isVerifingServerTime = true;
				Encryption.Instance.GetNetworkTimeAsync();
			}
		}

		protected virtual void OnServerTimeUpdate(int currentTime)
		{
			serverTime = currentTime;
			isVerifingServerTime = false;
			isServerTimeUpdated = true;
		}

		protected virtual void ServerTimeEventExecution(int currentTime)
		{
			Debug.Log("Game Server Time: " + currentTime);
			// A -1 time records the local clock instead and skips all further processing.
			GameSave.LastSystemGameTime = currentTime != -1 ? currentTime : CurrentSystemTime;
			if (currentTime != -1)
			{
				// Runs before LastEffectiveServerGameTime is overwritten below, because
				// VerifyNewDay compares against the previously stored time.
				VerifyNewDay(currentTime);
				if (isOfflineVerify)
				{
					isOfflineVerify = false;
					int lastServerTime = GameSave.LastEffectiveServerGameTime;
					if (lastServerTime != -1)
					{
						// Elapsed server time minus the seconds known to have been spent running.
						// Example: last sync 1000, 40 seconds saved from the previous run, 5
						// seconds since launch and a server time of 2000 give 2000 − 5 − 1000 − 40
						// = 955.
						int offlineTime = currentTime - GameSave.OfflineTime - lastServerTime - lastOfflineTime;
						// Zeroed so that later resume checks do not subtract the launch-time count
						// again.
						lastOfflineTime = 0;
						Debug.Log("Offline Duration: " + offlineTime);
						// A new bonus needs at least 300 seconds away, no tutorial and no pending
						// bonus; a bonus still pending shows the collect button anyway.
						if (offlineTime >= GameSetting.OfflineClaimTimeRequest && !TutorialController.IsTutorial && GameSave.OfflineBonus == 0)
						{
							GameSave.OfflineBonus = DataCenter.Instance.CalculateOfflineBonus(offlineTime);
						}
						if(GameSave.OfflineBonus != 0)
                        {
							MainUIController.Instance.ShowOfflineCollectButton();
						}
						ActiveEffectController.Instance.OfflineCoolDown(offlineTime);
						ActionController.Instance.OfflineRevive(offlineTime);
					}
				}
				else
				{
					Debug.Log("Invalid time");
				}
				// Resets the running-seconds count and makes this reply the baseline for the next
				// offline and new-day check.
				GameSave.OfflineTime = 0;
				GameSave.LastEffectiveServerGameTime = currentTime;
				if (OnServerTimeUpdated != null) OnServerTimeUpdated(currentTime);
			}
		}

		void OnApplicationPause(bool isPause)
		{
			// Resuming treats the next reply as a launch check, and pausing saves progress.
			if (!isPause)
			{
				isOfflineVerify = true;
				VerifyServerTime();
			}

			if (isPause)
			{
				GameSave.Save();
			}
		}

		void OnApplicationQuit()
		{
			GameSave.Save();
		}

		protected void VerifyNewDay(int serverTime)
		{
			DateTime serverDateTime = Tools.UnixTimeStampToDateTime(serverTime);
			DateTime lastGameTime = Tools.UnixTimeStampToDateTime(GameSave.LastEffectiveServerGameTime);
			// rewardDate is midnight after the date of the last stored server time, so a last sync
			// at 23:50 followed by a server time of 00:05 the next day counts as a new day.
			DateTime rewardDate = new DateTime(lastGameTime.Year, lastGameTime.Month, lastGameTime.Day).AddDays(1);
			Debug.Log("[InGameTimer]: Reward Day - " + rewardDate.ToString());
			if (serverDateTime >= rewardDate)
			{
				Debug.Log("[InGameTimer]: New Day - " + serverDateTime.ToString());	
				NewDayReset(serverDateTime);
				if (OnNewDay != null) OnNewDay(serverDateTime);
			}
		}

		private void ClearEvent()
		{
			Debug.Log("Clear Event");
			TimeUpdateEvent = null;
			TimeLowUpdateEvent = null;
			ReactionTimeUpdate = null;
			OnCounterUpdate = null;
		}

		private void OnDestroy()
		{
			ClearEvent();
		}
	}
}
