/*
 * Acts as a scene singleton that turns Fuel SDK data into tournament UI: the first event tab,
 * popups, a start/end animator and name changes. While enabled, it listens to static events from
 * FuelPoweredDataManager to refresh the event dictionary, resolve pending name updates and finish
 * reward processing. Reward processing shares state across calls: ProcessVGResult stores the event
 * and goods list and clears vgProcessing, which a loading popup polls until VGConsume or VGError
 * sets it true. A name change stores three one-shot handlers, sends the request and races a
 * ten-second coroutine against the OnUpdatedUser reply.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using Random = UnityEngine.Random;
using FuelSDKIntegration.Structures;
using FuelSDKIntegration.Utils;
using CalviNor;

namespace FuelSDKIntegration.UIManager
{
    public class FuelSDKUIManager : MonoBehaviour
    {
        [SerializeField]
        protected CanvasGroup canvasGroup;

        [SerializeField]
        protected List<EventTabIgniteUI> eventTabs;       

        [SerializeField]
        protected Animator animator;

        protected enum State
        {
            Online,
            Offline,
            UpdatingUserName
        };

        /// <summary>
        /// Set to UpdatingUserName when a name request starts, and back to Online when any reply
        /// arrives.
        /// </summary>
        protected State currentState;
        /// <summary>
        /// Keyed by activity id and replaced wholesale by each server update, so ShowEventPopup
        /// only finds ids from the latest dictionary.
        /// </summary>
        protected Dictionary<string, IgniteEvent> eventsDict;
        /// <summary>
        /// One-shot handlers for the pending name update. OnUpdatedUser clears the success and
        /// failure handlers after running one of them, and the timeout coroutine clears the timeout
        /// handler after running it.
        /// </summary>
        protected Action onUpdateUserInfoSuccessCallback;
        protected Action onUpdateUserInfoFailedCallback;
        protected Action onUpdateUserInfoTimeoutCallback;        

        protected Dictionary<string, EventTabIgniteUI> tabsUIDict;
        private int countInitializated;
        /// <summary>
        /// Polled by the advance loading popup through a lambda. It is false while an
        /// acknowledgement or sync is in flight, and set true by VGConsume, VGError or an
        /// already-rewarded cascade.
        /// </summary>
        bool vgProcessing = false;
        /// <summary>
        /// Event whose rewards are being acknowledged. It is kept together with VGToProcessList so
        /// RetryProcess can resend the same request, and VGConsume reads it to show the result.
        /// </summary>
        IgniteEvent eventToProcessVG = null;
        List<VirtualGoodData> VGToProcessList;

        private IgniteEvent currentEvent;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so Instance is null before this object wakes and
        /// after it is destroyed.
        /// </summary>
        static FuelSDKUIManager s_instance;
        SimplePopup targetPopup;

        void Awake()
        {
            eventsDict = new Dictionary<string, IgniteEvent>();
            tabsUIDict = new Dictionary<string, EventTabIgniteUI>();

            s_instance = this;
            vgProcessing = false;
            eventToProcessVG = null;
            VGToProcessList = new List<VirtualGoodData>();
            // The animator object starts hidden and is turned on only by the play-animation
            // methods.
            animator.gameObject.SetActive(false);
        }

        void Start()
        {
            // Builds the UI once from data the data manager already holds, covering updates raised
            // before this object subscribed in OnEnable.
            OnGetEventsAndUpdateUI(FuelPoweredDataManager.Instance.EventsDic);
        }

        private void OnEnable()
        {
            // Each subscription is removed in OnDisable, so a disabled or destroyed manager stops
            // receiving these static callbacks.
            FuelPoweredDataManager.UpdatedEventsToProcess += OnGetEventsAndUpdateUI;
            FuelPoweredDataManager.UpdatedUserDataToProcess += OnUpdatedUser;
            FuelPoweredDataManager.VGConsumeToProcess += VGConsume;
            FuelPoweredDataManager.VGErrorToProcess += VGError;
        }

        private void OnDisable()
        {
            FuelPoweredDataManager.UpdatedEventsToProcess -= OnGetEventsAndUpdateUI;
            FuelPoweredDataManager.UpdatedUserDataToProcess -= OnUpdatedUser;
            FuelPoweredDataManager.VGConsumeToProcess -= VGConsume;
            FuelPoweredDataManager.VGErrorToProcess -= VGError;
        }

        void OnDestroy()
        {
            s_instance = null;
        }

        private void OnGetEventsAndUpdateUI(Dictionary<string, IgniteEvent> eventsDicFromServer)
        {
            eventsDict = eventsDicFromServer;
            // currentEvent comes from the data manager, not from the passed dictionary, and may be
            // null.
            currentEvent = FuelPoweredDataManager.Instance.GetCurrentEvent();
            UpdateEventTabs();
        }

        public void UpdateEventTabs()
        {
            // StartAnimationShown is set before playing, so the start animation plays once per
            // event even though this runs on every data update.
            if (currentEvent != null && currentEvent.Joined && currentEvent.Active && !currentEvent.VisualData.StartAnimationShown)
            {
                currentEvent.VisualData.StartAnimationShown = true;
                PlayStartAnimation();
            }

            // Only the first tab is driven; it is reset and then initialised with currentEvent,
            // which may be null.
            if (eventTabs.Count > 0)
            {
                eventTabs[0].Reset();
                eventTabs[0].Init(currentEvent);
            }
        }

        private void OnUpdatedUser(bool success)
        {
            // StopCoroutine with a string stops only coroutines started with that same string,
            // which is why UpdateUserName starts the timeout by name. Stopping it here keeps the
            // timeout popup from following a reply.
            StopCoroutine("TimeOutInTheUpdateUserInfo");            
            currentState = State.Online;
            if (success)
            {
                if (onUpdateUserInfoSuccessCallback != null) onUpdateUserInfoSuccessCallback();
            }
            else
            {
                if (onUpdateUserInfoFailedCallback != null) onUpdateUserInfoFailedCallback();
            }

            // Only the success and failure handlers are cleared here; the timeout handler stays
            // set, but its coroutine has already been stopped.
            onUpdateUserInfoSuccessCallback = null;
            onUpdateUserInfoFailedCallback = null;
        }

        private void VGConsume(string tag)
        {
            // Closes the loading popup from ProcessVGResult, if one is still referenced.
            if (targetPopup != null) targetPopup.Close();
            // The tag picks the result view: the non-event tag shows the collected goods list, and
            // any other tag shows the result for eventToProcessVG and then forgets that event.
            if (tag.Equals("non-event-virtual-goods"))
            {
                List<VirtualGoodData> collectedVG = FuelPoweredDataManager.Instance.GetAcknowledgeVirtualGoodDataList(tag);
                ShowResultNoDataPopup(collectedVG);
            }
            else
            {
                ShowResultPopup(eventToProcessVG);
                eventToProcessVG = null;
            }

            // Setting vgProcessing true ends the loading popup's wait, then an event refresh is
            // requested so the tabs and popups see the new reward state.
            vgProcessing = true;
            FuelPoweredDataManager.Instance.UpdatedEvents();
        }

        private void VGError(string tag, string description)
        {
            // Errors for the "sync" tag from ProcessVGResult's sync path return early, leaving
            // vgProcessing false and the loading popup in place.
            if (tag.Equals("sync")) return;
            if (targetPopup != null) targetPopup.Close();
            vgProcessing = true;
        }

        public static FuelSDKUIManager Instance
        {
            get { return s_instance; }
        }


//Events+--+UI

        public void ShowEventPopup(string activityId)
        {
            // Unknown ids show nothing. The prefab depends on the event's state. If the event is
            // ended and joined, goods that are processed but not collected lead to the
            // collect-reward popup, or to the no-internet result when the service is unavailable;
            // otherwise the end popup is used. If it is joined, active and not opted out, the info
            // popup is used. Any other state gets the coming-soon or start popup. Example:
            // Joined=true, Active=true, Ended=false and not opted out picks TournamentInfoPopup.
            if (eventsDict.ContainsKey(activityId))
            {
                IgniteEvent igniteEventData = eventsDict[activityId];

                Hashtable szPopupparameters = new Hashtable();
                szPopupparameters["eventData"] = igniteEventData;
                // Every variant receives the event, the current user name and the title, whichever
                // prefab is chosen.
                szPopupparameters["userName"] = FuelPoweredDataManager.Instance.UserName;
                szPopupparameters[PopupProperty.Title] = igniteEventData.Metadata.Name;
                if (igniteEventData.Ended && igniteEventData.Joined)
                {
                    if (igniteEventData.VisualData.VirtualGoodProcessed && !igniteEventData.VisualData.VirtualGoodCollected)
                    {
                        if (FuelPoweredDataManager.Instance.IsFuelPoweredServiceAvailable())
                        { 
                            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentCollectRewardPopup);
                        }
                        else
                        {
                            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentResultNoInternetPopup);
                        }
                    }                    
                    else
                    {
                        szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentEndPopup);
                    }
                }
                else if (igniteEventData.Joined && igniteEventData.Active && !GameSave.GetOptOut(igniteEventData.Metadata.CascadeId))
                {
                    szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentInfoPopup);
                }
                else
                {
                    // isComingSoon is only set on this branch.
                    szPopupparameters["isComingSoon"] = igniteEventData.ComingSoon;
                    if (igniteEventData.ComingSoon)
                    {
                        szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentComingSoonPopup);
                    }
                    else
                    {
                        szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentStartPopup);
                    }
                }
                PopupManager.Instance.AddPopupToQueueAndShow(szPopupparameters);
            }
        }

        public void RetryProcess()
        {
            // Replays the last stored event and list; a null event again means a plain sync.
            ProcessVGResult(eventToProcessVG, VGToProcessList);
        }

        public void ProcessVGResult(IgniteEvent eventToprocess, List<VirtualGoodData> list)
        {
            eventToProcessVG = eventToprocess;
            VGToProcessList = list;
            // vgProcessing is reset before the popup is created, so a true value left from an
            // earlier run does not end this wait immediately.
            vgProcessing = false;
            // The popup is given a poll of vgProcessing, RetryProcess as its retry action, and 10
            // seconds.
            targetPopup = PopupManager.Instance.ShowAdvanceLoadingPopup(()=>{ return vgProcessing; },RetryProcess, 10f);

            if (eventToprocess == null)
            {
                // With no event, goods are synced under the "sync" tag. VGError ignores that tag,
                // so failure is handled here: a false result with no connection closes the loading
                // popup and shows the no-internet popup.
                bool success = FuelSDK.SyncVirtualGoods("sync");
                if (!success && !FuelPoweredUtils.HasIntenet())
                {
                    if (targetPopup != null) targetPopup.Close();
                    PopupManager.Instance.NoInternetPopup();
                }
            }
            else
            {
                // An event whose cascade is already rewarded returns early, and its loading popup
                // closes.
                if (GameSave.GetCascadeRewarded(eventToprocess.Metadata.CascadeId))
                {
                    vgProcessing = true;
                    return;
                }

                string tag = string.Empty;
                if (eventToprocess == null)
                {
                    tag = "non-event-virtual-goods";
                }
                else
                {
                    tag = eventToprocess.Id;
                }

                // Goods are acknowledged only when the data manager accepts the list under this
                // tag. The SDK receives just each item's acknowledgement token, in list order.
                if (FuelPoweredDataManager.Instance.AddAcknowledgeVirtualGoodDataList(tag, list))
                {
                    List<object> acknowledgelist = new List<object>();
                    foreach (VirtualGoodData data in list)
                    {
                        acknowledgelist.Add(data.AcknowledgementToken);
                    }

                    bool success = FuelSDK.AcknowledgeVirtualGoods(tag, acknowledgelist);
                    // A false return on its own does not end the wait. The loading popup is
                    // swapped for the no-internet popup only when there is also no connection.
                    if (!success && !FuelPoweredUtils.HasIntenet())
                    {
                        if (targetPopup != null) targetPopup.Close();
                        PopupManager.Instance.NoInternetPopup();
                    }
                }
            }
        }

        /// <summary>
        /// Queued like most popups here through AddPopupToQueueAndShow.
        /// </summary>
        public void ShowResultPopup(IgniteEvent igniteEventData)
        {
            Hashtable prefabSimplePopupparameters = new Hashtable();
            prefabSimplePopupparameters["eventData"] = igniteEventData;
            prefabSimplePopupparameters["userName"] = FuelPoweredDataManager.Instance.UserName;
            prefabSimplePopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentResultPopup);
            PopupManager.Instance.AddPopupToQueueAndShow(prefabSimplePopupparameters);
        }

        public void ShowCollectNoDataPopup(VirtualGoodData virtualGoodData)
        {
            Hashtable szPopupparameters = new Hashtable();
            szPopupparameters["virtualGoodData"] = virtualGoodData;
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentCollectNoDataPopup);
            PopupManager.Instance.AddPopupToQueueAndShow(szPopupparameters);
        }

        /// <summary>
        /// The list goes under the same "virtualGoodData" key that ShowCollectNoDataPopup uses for
        /// a single item, so the two prefabs read different types from one key.
        /// </summary>
        public void ShowResultNoDataPopup(List<VirtualGoodData> virtualGoodDataList)
        {
            Hashtable szPopupparameters = new Hashtable();
            szPopupparameters["virtualGoodData"] = virtualGoodDataList;
            szPopupparameters["userName"] = FuelPoweredDataManager.Instance.UserName;
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentResultNoDataPopup);
            PopupManager.Instance.AddPopupToQueueAndShow(szPopupparameters);
        }

        public void ShowPrestigePopup(IgniteEvent igniteEventData)
        {
            long heroLevelBonus;
            long stageCompletionBonus;
            long fullTeamBonus;
            long potionBonus;
            // The four bonus parts come back through out parameters, and the return value is their
            // total. All five are formatted with ToDecimalDisplay into data0 to data4, in that
            // order.
            long totalBonus = DataCenter.Instance.GetPrestigeBonus(
                out heroLevelBonus,
                out stageCompletionBonus,
                out fullTeamBonus,
                out potionBonus,
                true);

            Hashtable szPopupparameters = new Hashtable();
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentPrestigePopup);
            szPopupparameters["data0"] = heroLevelBonus.ToDecimalDisplay();
            szPopupparameters["data1"] = stageCompletionBonus.ToDecimalDisplay();
            szPopupparameters["data2"] = fullTeamBonus.ToDecimalDisplay();
            szPopupparameters["data3"] = potionBonus.ToDecimalDisplay();
            szPopupparameters["data4"] = totalBonus.ToDecimalDisplay();
            szPopupparameters["eventData"] = igniteEventData;
            // Both buttons lead back to the event popup for the same event.
            szPopupparameters[PopupProperty.DismissButton] = new ButtonFormat(() =>
            {
                ShowEventPopup(igniteEventData.Id);
            });
            szPopupparameters[PopupProperty.ConfirmButton] = new ButtonFormat(() =>
            {
                ShowEventPopup(igniteEventData.Id);
            });
            PopupManager.Instance.AddPopupToQueueAndShow(szPopupparameters);
        }

        /// <summary>
        /// Opens the EditYourNamePopup prefab, which reads eventData, userName and both button
        /// formats from these keys. Its Cancel runs the dismiss action, which returns to the event
        /// popup.
        /// </summary>
        public void ShowChangeNamePopup(IgniteEvent igniteEventData)
        {
            Hashtable szPopupparameters = new Hashtable();
            szPopupparameters["eventData"] = igniteEventData;
            szPopupparameters["userName"] = FuelPoweredDataManager.Instance.UserName;
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.EditYourNamePopup);
            szPopupparameters[PopupProperty.DismissButton] = new ButtonFormat(() =>
            {
                ShowEventPopup(igniteEventData.Id);
            });
            szPopupparameters[PopupProperty.ConfirmButton] = new ButtonFormat(() =>
            {
                ShowEventPopup(igniteEventData.Id);
            });
            PopupManager.Instance.AddPopupToQueueAndShow(szPopupparameters);
        }

        public void ShowPrizesPopup(IgniteEvent igniteEventData)
        {
            Hashtable szPopupparameters = new Hashtable();
            szPopupparameters["eventData"] = igniteEventData;
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentPrizesPopup);
            szPopupparameters[PopupProperty.DismissButton] = new ButtonFormat(() =>
            {
                ShowEventPopup(igniteEventData.Id);
            });

            PopupManager.Instance.AddPopupToQueueAndShow(szPopupparameters);
        }

        public void ShowTournamentNoInternet(IgniteEvent igniteEventData)
        {
            Hashtable szPopupparameters = new Hashtable();
            szPopupparameters["eventData"] = igniteEventData;
            if (igniteEventData.Ended)
            {
                szPopupparameters["description"] = Localization.Get("txt_tourn_optout_desc3");
            }
            else
            {
                szPopupparameters["description"] = Localization.Get("txt_tourn_optout_desc1");
            }
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentNoInternetPopup);

            PopupManager.Instance.AddPopupToQueueAndShow(szPopupparameters);
        }

        public void ShowOptOutPopup(IgniteEvent igniteEventData)
        {
            Hashtable szPopupparameters = new Hashtable();
            szPopupparameters["eventData"] = igniteEventData;
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentOptOutConfirmPopup);
            PopupManager.Instance.AddPopupToQueueAndShow(szPopupparameters);
        }

        public void ShowOptOutDonePopup()
        {
            Hashtable szPopupparameters = new Hashtable();            
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentOptOutDonePopup);
            PopupManager.Instance.AddPopupToQueueAndShow(szPopupparameters);
        }

        /// <summary>
        /// Shown through ShowPopup instead of the queue. OK reopens the name editor, so a rejected
        /// name loops back to editing.
        /// </summary>
        public void ShowNotAcceptedNamePopup(IgniteEvent igniteEventData)
        {
            Hashtable szPopupparameters = new Hashtable();
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.SimplePopup);
            szPopupparameters[PopupProperty.FrameSize] = new Vector2(600f, 300f);
            szPopupparameters[PopupProperty.Description] = Localization.Get("txt_tourn_name_not_accepted");
            szPopupparameters[PopupProperty.ConfirmButton] = new ButtonFormat("txt_ok", () =>
            {
                ShowChangeNamePopup(igniteEventData);
            }, SpriteAlignment.BottomCenter, false, new Vector3(0f, 100f, 0f));
            PopupManager.Instance.ShowPopup(szPopupparameters);
        }

        /// <summary>
        /// Same pattern as the not-accepted popup, with the go-online text; OK returns to the name
        /// editor.
        /// </summary>
        public void ShowTimeOutUpdateNamePopup(IgniteEvent igniteEventData)
        {
            Hashtable szPopupparameters = new Hashtable();
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.SimplePopup);
            szPopupparameters[PopupProperty.FrameSize] = new Vector2(600f, 300f);
            szPopupparameters[PopupProperty.Description] = Localization.Get("txt_tourn_go_online_change_name");
            szPopupparameters[PopupProperty.ConfirmButton] = new ButtonFormat("txt_ok", () =>
            {
                ShowChangeNamePopup(igniteEventData);
            }, SpriteAlignment.BottomCenter, false, new Vector3(0f, 100f, 0f));
            PopupManager.Instance.ShowPopup(szPopupparameters);
        }

        /// <summary>
        /// The title and description are fixed strings here, while the other popups use
        /// Localization keys. OK leads to the queued closed popup.
        /// </summary>
        public void ShowClosedNotificationPopup(IgniteEvent igniteEventData)
        {
            SoundManager.Instance.Play("TournamentConnectFail");

            Hashtable szPopupparameters = new Hashtable();
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.SimplePopup);
            szPopupparameters[PopupProperty.FrameSize] = new Vector2(600f, 400f);
            szPopupparameters[PopupProperty.Title] = "Closed";
            szPopupparameters[PopupProperty.Description] = "Oops! Time is up for joining this tournament. Please join earlier next time.";
            szPopupparameters[PopupProperty.ConfirmButton] = new ButtonFormat("txt_ok", () =>
            {
                ShowClosedPopup(igniteEventData);
            }, SpriteAlignment.BottomCenter, false, new Vector3(0f, 100f, 0f));
            PopupManager.Instance.ShowPopup(szPopupparameters);
        }

        public void ShowClosedPopup(IgniteEvent igniteEventData)
        {
            Hashtable szPopupparameters = new Hashtable();
            szPopupparameters["eventData"] = igniteEventData;
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentClosedPopup);

            PopupManager.Instance.AddPopupToQueueAndShow(szPopupparameters);
        }

        public void ShowJoinNoInternetPopup(IgniteEvent igniteEventData)
        {
            SoundManager.Instance.Play("TournamentConnectFail");

            Hashtable szPopupparameters = new Hashtable();
            szPopupparameters["eventData"] = igniteEventData;
            szPopupparameters[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.TournamentJoinNoInternetPopup);

            PopupManager.Instance.AddPopupToQueueAndShow(szPopupparameters);
        }

        /// <summary>
        /// Shows a loading popup, stores three handlers that each close the active popup, then
        /// sends nickname and avatarURL. On success the nickname is stored locally and the event
        /// popup reopens; on failure the not-accepted popup shows; on timeout the go-online popup
        /// shows. Both fields default to empty strings.
        /// </summary>
        public void UpdateUserName (IgniteEvent igniteEventData, string nickname = "", string avatarURL = "")
        {
            PopupManager.Instance.ShowLoadingPopup();
            currentState = State.UpdatingUserName;

            onUpdateUserInfoSuccessCallback = () =>
            {
                if (PopupManager.Instance.ActivePopup != null)
                {
                    PopupManager.Instance.ActivePopup.Close();
                }              
                // The locally held name changes only after the server reports success.
                FuelPoweredDataManager.Instance.UserName = nickname;
                ShowEventPopup(igniteEventData.Id);
            };

            onUpdateUserInfoFailedCallback = () =>
            {
                if (PopupManager.Instance.ActivePopup != null)
                {
                    PopupManager.Instance.ActivePopup.Close();
                }
                ShowNotAcceptedNamePopup(igniteEventData);
            };

            onUpdateUserInfoTimeoutCallback = () =>
            {
                if (PopupManager.Instance.ActivePopup != null)
                {
                    PopupManager.Instance.ActivePopup.Close();
                }
                ShowTimeOutUpdateNamePopup(igniteEventData);
            };

            FuelSDK.RequestUpdateUserInfo(new Dictionary<string, object>(){
				{"nickname", nickname},
				{"avatarURL", avatarURL},
			});

            // Started by name so OnUpdatedUser can stop it with the same string.
            StartCoroutine("TimeOutInTheUpdateUserInfo");
        }

        private void OnUpdateUserInfoSuccess(IgniteEvent igniteEventData)
        {
            if (PopupManager.Instance.ActivePopup != null)
            {
                PopupManager.Instance.ActivePopup.Close();
            }

            ShowEventPopup(igniteEventData.Id);
        }

        private void OnUpdateUserInfoFailed(IgniteEvent igniteEventData)
        {
            if (PopupManager.Instance.ActivePopup != null)
            {
                PopupManager.Instance.ActivePopup.Close();
            }
            ShowNotAcceptedNamePopup(igniteEventData);
        }

        private void OnUpdateUserInfoTimeout(IgniteEvent igniteEventData)
        {
            if (PopupManager.Instance.ActivePopup != null)
            {
                PopupManager.Instance.ActivePopup.Close();
            }
            ShowTimeOutUpdateNamePopup(igniteEventData);
        }

        /// <summary>
        /// After 10 seconds, runs the timeout handler once and clears it. If a reply arrives
        /// afterwards, OnUpdatedUser still runs the success or failure handler, because those are
        /// cleared only there.
        /// </summary>
        private IEnumerator TimeOutInTheUpdateUserInfo()
        {
            yield return new WaitForSeconds(10f);
            if (onUpdateUserInfoTimeoutCallback != null)
            {
                onUpdateUserInfoTimeoutCallback();
                onUpdateUserInfoTimeoutCallback = null;
            }
        }


        /// <summary>
        /// Reactivates the hidden animator object and restarts the "start" state from its beginning
        /// (normalized time 0), along with its sound.
        /// </summary>
        public void PlayStartAnimation()
        {
            animator.gameObject.SetActive(true);
            animator.Play("start", -1, 0f);
            SoundManager.Instance.Play("TournamentStart");
        }


        public void PlayEndAnimation()
        {
            animator.gameObject.SetActive(true);
            animator.Play("end", -1, 0f);
            SoundManager.Instance.Play("TournamentEnd");
        }

//Events+--+UI
    }
}
