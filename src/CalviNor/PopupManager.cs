using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CalviNor
{
    /// <summary>
    /// Shows the popups from their parameters (PopupProperty and the popup's own keys), under the
    /// popup container. ShowPopup shows one at once, on top; AddPopupToQueueAndShow waits until no
    /// popup is open. ActivePopup is the top one.
    /// </summary>
    public class PopupManager : SceneInstance<PopupManager>
    {
        private const string PopupPath = "Prefab/Popup/";
        private const string MathGatePopup = "MathGatePopup";
        private const string GemShopPopup = "GemShopPopup";
        private const string StorePopupCellPath = "Prefab/StorePopupCell";

        private readonly List<SimplePopup> popups = new List<SimplePopup>();
        private readonly Queue<KeyValuePair<Hashtable, Transform>> queue = new Queue<KeyValuePair<Hashtable, Transform>>();

        private void Awake()
        {
            instance = this;
        }

        public SimplePopup ActivePopup
        {
            get { return popups.Count > 0 ? popups[popups.Count - 1] : null; }
        }

        public GameObject GetPopupPrefab(PopupPrefab popup)
        {
            return Resources.Load<GameObject>(PopupPath + popup);
        }

        public void AddPopupToQueueAndShow(Hashtable parameters)
        {
            AddPopupToQueueAndShow(parameters, PopupContainer.Instance.transform);
        }

        public void AddPopupToQueueAndShow(Hashtable parameters, Transform parent)
        {
            queue.Enqueue(new KeyValuePair<Hashtable, Transform>(parameters, parent));
            ShowNextInQueue();
        }

        public SimplePopup ShowPopup(Hashtable parameters)
        {
            return ShowPopup(parameters, PopupContainer.Instance.transform);
        }

        /// <summary>
        /// Called by a popup once it has closed.
        /// </summary>
        public void RemovePopup(SimplePopup popup)
        {
            popups.Remove(popup);
            ShowNextInQueue();
        }

        public void ShowMessagePopup(string title, string message)
        {
            Hashtable parameters = new Hashtable();
            parameters[PopupProperty.Prefab] = GetPopupPrefab(PopupPrefab.SimplePopup);
            parameters[PopupProperty.Title] = title;
            parameters[PopupProperty.Description] = message;
            parameters[PopupProperty.ConfirmButton] = new ButtonFormat("txt_ok");
            ShowPopup(parameters);
        }

        public void NoInternetPopup()
        {
            ShowMessagePopup(string.Empty, "txt_no_internet");
        }

        /// <summary>
        /// A popup without buttons; whoever opened it closes it (ActivePopup.Close).
        /// </summary>
        public SimplePopup ShowLoadingPopup()
        {
            Hashtable parameters = new Hashtable();
            parameters[PopupProperty.Prefab] = GetPopupPrefab(PopupPrefab.SimplePopup);
            parameters[PopupProperty.Description] = "txt_loading";
            return ShowPopup(parameters);
        }

        public SimplePopup ShowAdvanceLoadingPopup(Func<bool> condition, MethodVoid timeoutAction, float time)
        {
            return ShowAdvanceLoadingPopup(new ConditionResult(condition), time, timeoutAction);
        }

        /// <summary>
        /// A loading popup that closes itself once the condition holds, or after time seconds; then
        /// timeoutAction runs if the condition still does not hold.
        /// </summary>
        public SimplePopup ShowAdvanceLoadingPopup(ConditionResult condition, float time, MethodVoid timeoutAction = null)
        {
            SimplePopup popup = ShowLoadingPopup();
            StartCoroutine(CloseWhenDone(popup, condition, Time.realtimeSinceStartup + time, timeoutAction));
            return popup;
        }

        /// <summary>
        /// The parent gate: callback runs once the math question is answered.
        /// </summary>
        public void HandleShowMathGatePopup(UnityAction callback)
        {
            Hashtable parameters = new Hashtable();
            parameters[PopupProperty.Prefab] = Resources.Load<GameObject>(PopupPath + MathGatePopup);
            parameters["callback"] = callback;
            ShowPopup(parameters);
        }

        /// <summary>
        /// The store's real-money products, one StorePopupCell each, under the popup.
        /// </summary>
        public void ShowGemShopPopup()
        {
            Hashtable parameters = new Hashtable();
            parameters[PopupProperty.Prefab] = Resources.Load<GameObject>(PopupPath + GemShopPopup);
            Transform content = ShowPopup(parameters).transform;
            StorePopupCell cellPrefab = Resources.Load<StorePopupCell>(StorePopupCellPath);
            foreach (ShopItemData item in DataCenter.IAPDic)
            {
                string price;
                if (!DataCenter.ProductLocalPriceList.TryGetValue(item.ProductId, out price))
                {
                    price = item.DisplayPrice;
                }
                Instantiate(cellPrefab, content, false).Set(item.Id, ShopTableView.Sprites.GetSpriteByName(item.IconName),
                    Localization.Get(item.Name), price, item.ProductId);
            }
        }

        private SimplePopup ShowPopup(Hashtable parameters, Transform parent)
        {
            GameObject popupObject = ((GameObject)parameters[PopupProperty.Prefab]).ToInstantiate(parent);
            popupObject.transform.SetAsLastSibling();
            SimplePopup popup = popupObject.GetComponent<SimplePopup>();
            popups.Add(popup);
            popup.Show(parameters);
            return popup;
        }

        private void ShowNextInQueue()
        {
            // A popup destroyed with its parent never closed, so it no longer counts as open.
            popups.RemoveAll(popup => popup == null);
            if (popups.Count == 0 && queue.Count > 0)
            {
                KeyValuePair<Hashtable, Transform> next = queue.Dequeue();
                ShowPopup(next.Key, next.Value);
            }
        }

        private IEnumerator CloseWhenDone(SimplePopup popup, ConditionResult condition, float endTime, MethodVoid timeoutAction)
        {
            while (popup && !condition.Result && Time.realtimeSinceStartup < endTime)
            {
                yield return null;
            }
            if (popup)
            {
                popup.Close();
                if (!condition.Result && timeoutAction != null)
                {
                    timeoutAction();
                }
            }
        }
    }
}
