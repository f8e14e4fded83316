/*
 * Drives a tournament event tab each frame from an IgniteEvent record. Once Init supplies the
 * data, Update picks the icon, bar sprite, timer text and highlight effect from the event's Ended,
 * Joined, ComingSoon and Active flags, and pushes each to the UI only when it changes. While the
 * data is null, the tab is dimmed and its button disabled. Shared managers are told about state
 * changes: a joined event that has ended plays the end animation once and keeps syncing virtual
 * goods until they are processed. An ended event that was never joined, or a cascade whose
 * deadline has passed, asks FuelPoweredDataManager to refresh events.
 */
using FuelSDKIntegration.Utils;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

namespace FuelSDKIntegration.UIManager
{
    public class EventTabIgniteUI : MonoBehaviour
    {
        [SerializeField] protected Sprite upcomingIcon;
        [SerializeField] protected Sprite upcomingBar;
        [SerializeField] protected Sprite activeIcon;
        [SerializeField] protected Sprite activeBar;
        [SerializeField] protected Sprite resultIcon;
        [SerializeField] protected Sprite resultBar;
        [SerializeField] protected Image eventIcon;
        [SerializeField] protected Image eventBar;
        [SerializeField] protected EventTabAlphaBehaviour eventTabAlpha;
        [SerializeField] protected Button eventTabButton;
        [SerializeField] protected TMPro.TextMeshProUGUI timerText;
        [SerializeField] protected Image noWifiImage;
        [SerializeField] protected GameObject circleEffect;
        
        private float nextSyncVGTime;
        private float retryVGInterval = 5f;
        /// <summary>
        /// Caches the shown timer string so timerText is assigned only when the text actually
        /// changes.
        /// </summary>
        private string lastTimerTextValue = string.Empty;
        protected bool lastEnableValue = true;
        
        private bool enable;
        public bool Enable
        {
            get => enable;
            set => enable = value;
        }

        public Structures.IgniteEvent localEventData;

        /// <summary>
        /// These hold the sprites last applied so Update reassigns only on change; a state that
        /// picks no sprite sets null here and clears the image.
        /// </summary>
        private Sprite lastEventIcon;
        private Sprite lastEventBar;
        /// <summary>
        /// Update does nothing until Init sets this; Reset does not clear it, so after a Reset
        /// Update takes the null-data branch and disables the tab.
        /// </summary>
        private bool init;

        /// <summary>
        /// Starts the tab hidden and non-interactive until Update first sees event data.
        /// </summary>
        protected virtual void Awake()
        {
            lastEnableValue = enable;
            
            eventTabButton.interactable = false;
            noWifiImage.gameObject.SetActive(false);
            
            eventTabAlpha.DisableImages();
            circleEffect.SetActive(false);
        }

        protected virtual void Start()
        {
        }

        private void Update()
        {
            if (!init)
            {
                return;
            }
            
            if (localEventData != null)
            {
                var remainText = string.Empty;
                
                Sprite newEventIcon = null;
                Sprite newEventBar = null;
                
                var isEffectEnable = false;
                var enableButton = true;

                // Refreshed every frame while data is present, so the badge follows service
                // availability as it changes.
                noWifiImage.gameObject.SetActive(!FuelPoweredDataManager.Instance.IsFuelPoweredServiceAvailable());

                if (localEventData.Ended && localEventData.Joined)
                {
                    newEventIcon = resultIcon;
                    newEventBar = resultBar;

                    // The EndAnimationShown flag lives on the event data, so the finish notice and
                    // end animation fire once per event rather than every frame.
                    if (!localEventData.VisualData.EndAnimationShown)
                    {
                        localEventData.VisualData.EndAnimationShown = true;
                        FuelPoweredDataManager.Instance.setEventJoinedAsFinish();
                        FuelSDKUIManager.Instance.PlayEndAnimation();
                    }
                    
                    // Until goods are processed, SyncVG runs every frame but is throttled inside;
                    // the highlight appears only after processing completes.
                    if (!localEventData.VisualData.VirtualGoodProcessed)
                    {
                        SyncVG();
                        remainText = Localization.Get("txt_tourn_state_processing");
                    }
                    else
                    {
                        isEffectEnable = true;
                        remainText = Localization.Get("txt_tourn_state_result");
                    }
                }
                else
                {
                    // Returns before any UI is updated, so the tab keeps the previous frame's
                    // look; the refresh request repeats every frame while this state persists.
                    if (localEventData.Ended && !localEventData.Joined)
                    {
                        FuelPoweredDataManager.Instance.UpdatedEvents();
                        return;
                    }
                    else if (localEventData.ComingSoon)
                    {
                        newEventIcon = upcomingIcon;
                        newEventBar = upcomingBar;
                        remainText = Localization.Get("txt_tourn_state_upcoming");
                    }
                    else if(!localEventData.Joined)
                    {
                        // With a known cascade end, the countdown targets that time plus
                        // CascadeInterval seconds; for example, an end of 12:00:00 with an
                        // interval of 300 counts down to 12:05:00. Otherwise it uses the event's
                        // own remaining time.
                        isEffectEnable = true;
                        
                        newEventIcon = upcomingIcon;
                        newEventBar = upcomingBar;
                            
                        var cascadeEndTime = new System.DateTime();
                        if (!FuelPoweredDataManager.Instance.GetCascadeEndTime(localEventData.Metadata.CascadeId, out cascadeEndTime))
                        {
                            remainText = localEventData.RemainingEndTimeShortString;
                        }
                        else
                        {
                            cascadeEndTime = cascadeEndTime.AddSeconds(localEventData.Metadata.CascadeInterval);
                            remainText = TimeUtility.RemainingTimeString(cascadeEndTime, TimeUtility.TimeStringType.HoursMinutesSeconds);

                            if (TimeUtility.TimeIsInThePast(cascadeEndTime))
                            {
                                // UIUpdate limits the refresh request to the first frame past the
                                // deadline; the highlight is switched off on that frame only.
                                if (!localEventData.VisualData.UIUpdate)
                                {
                                    isEffectEnable = false;
                                    localEventData.VisualData.UIUpdate = true;
                                    FuelPoweredDataManager.Instance.UpdatedEvents();
                                }
                            }
                        }
                    }
                    else if(localEventData.Active)
                    {
                        newEventIcon = activeIcon;
                        newEventBar = activeBar;
                        remainText = localEventData.RemainingEndTimeShortString;
                        
                        // This is reapplied on every frame the tab shows a joined, active event.
                        ActionController.SetGameMode(GameModeType.Tournament);
                    }
                    
                }
                
                // If no branch matched (joined, but not ended, upcoming or active), remainText
                // stays empty and both sprites are null, and these values are applied below.
                if (!lastTimerTextValue.Equals(remainText))
                {
                    lastTimerTextValue = remainText;
                    timerText.text = lastTimerTextValue;
                }

                if (lastEventIcon != newEventIcon)
                {
                    lastEventIcon = newEventIcon;
                    eventIcon.sprite = lastEventIcon;
                }

                if (lastEventBar != newEventBar)
                {
                    lastEventBar = newEventBar;
                    eventBar.sprite = lastEventBar;
                }
                
                circleEffect.SetActive(isEffectEnable);
                eventTabAlpha.EnableImages();

                eventTabButton.interactable = enableButton;
            }
            else
            {
                eventTabButton.interactable = false;
                eventTabAlpha.DisableImages();
            }
        }

        public void Reset()
        {
            // Hides the effect and drops the data; because init stays true, Update then keeps the
            // button disabled and the images dimmed.
            circleEffect.SetActive(false);
            localEventData = null;
            Enable = false;
        }

        /// <summary>
        /// Assigning data and setting init together starts the per-frame updates in Update.
        /// </summary>
        public virtual void Init(Structures.IgniteEvent eventData)
        {
            localEventData = eventData;

            Enable = true;
            init = true;
        }

        /// <summary>
        /// Replaces the data without touching init or Enable, so Update uses it only once Init has
        /// run.
        /// </summary>
        public void UpdateEventData(Structures.IgniteEvent eventData)
        {
            localEventData = eventData;
        }

        public void PressButton()
        {
            // Reads localEventData without a null check; the button is interactable only while
            // Update has data.
            FuelSDKUIManager.Instance.ShowEventPopup(localEventData.Id);

            if (localEventData.Ended)
            {
                Singleton<SoundManager>.Instance.Play("TournamentRanking");
            }
            else
            {
                Singleton<SoundManager>.Instance.Play("TournamentInfo");
            }
        }

        public void SyncVG()
        {
            // Throttles the sync to one call per retryVGInterval (5 s); nextSyncVGTime starts at
            // 0, so the first call always syncs.
            if (Time.time >= nextSyncVGTime)
            {
                nextSyncVGTime = Time.time + retryVGInterval;
                FuelPoweredDataManager.Instance.SyncVirtualGoods();
            }

            // MinValue marks an unset start time, so the processing start is saved once and later
            // calls leave it unchanged.
            if (localEventData.VisualData.ProcessingStartDateTime == System.DateTime.MinValue)
            {
                localEventData.VisualData.SaveProcessingStartDateTime();
            }
        }
    }
}
