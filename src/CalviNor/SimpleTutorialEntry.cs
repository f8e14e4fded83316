/*
 * Runs one tutorial step from JSON data given through SetData, which must come before Show. Show
 * resets the previous button, sets the blocking image and calls showDelayed after the data's
 * delay. showDelayed toggles scene objects, picks and highlights a target button, then starts the
 * show animation. When the step has been shown, the step either waits for a click on the target
 * button or hides itself. Each stage reports to the TutorialManager singleton: will show, did
 * show, will hide, did hide and button click.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalviNor
{
	public class SimpleTutorialEntry : TutorialEntry
	{
		/// <summary>
		/// Keys looked up in tutorialData; a missing key reads as null, false or 0, and each method
		/// handles that case.
		/// </summary>
		public static string KEY_SHOW_ANIMATION_TYPE = "showAnimationType";
		public static string KEY_SHOW_ANIMATION_NAME = "showAnimationName";
		public static string KEY_HIDE_ANIMATION_TYPE = "hideAnimationType";
		public static string KEY_HIDE_ANIMATION_NAME = "hideAnimationName";
		public static string KEY_AUTO_HIDE = "autoHide";
		public static string KEY_DIALOG_TXT = "dialogText";
		
		public static string KEY_PREFAB_BUTTON_NAME = "prefabButtonName";
		public static string KEY_SCENE_BUTTON_NAME = "sceneButtonName";
		public static string KEY_CLICK_SOUND = "clickSound";
		public static string KEY_HIGHLIGHT_BUTTON = "highlightButton";
		
		public static string KEY_ENABLE_GAMEOBJECTS = "enableGameObjects";
		public static string KEY_DISABLE_GAMEOBJECTS = "disableGameObjects";
		public static string KEY_DELAY = "delay";

		public static string KEY_ENABLE_BLOCK = "enableBlock";
		
		protected JSONNode tutorialData;
		protected GameObject targetButtonObj;
		protected Button targetButton;

		[SerializeField] protected Animator tutorialAnimator;
		[SerializeField] protected Text generalText;
		[SerializeField] protected HighlightWithArrow highlightButton;
		
		public override void SetData(JSONNode data)
		{
			this.tutorialData = data;
		}

		public override void Show()
		{
			// The manager hears of the step before any state changes, so the old button listener
			// is still attached at this point.
			Singleton<TutorialManager>.Instance.TutorialWillShow(this);
			// Clears the previous run's button and listener so a reused entry does not call
			// ButtonOnClick twice.
			ResetPrefab();

			SetBlock();
			
			gameObject.SetActive(true);		//set active so Invoke works
			
			// A missing delay reads as 0, so showDelayed runs on the next Invoke tick; "delay":
			// 0.5 runs it half a second later.
			float delay = tutorialData[KEY_DELAY].AsFloat;
			Invoke("showDelayed", delay);
		}
	
		protected virtual void SetBlock(){
			Image img = GetComponent<Image>();
			if(img != null){
				// With no autoHide entry the blocking image is always on; with one, the
				// enableBlock flag decides, defaulting to off.
				if(tutorialData[KEY_AUTO_HIDE] == null){
					img.enabled = true;
				}else{
					img.enabled = tutorialData[KEY_ENABLE_BLOCK].AsBool;
				}
			}
		}

		protected virtual void showDelayed()
		{
			// Enabling runs before disabling, so a name listed in both arrays ends up inactive.
			SetTargetGameObjects(true);
			SetTargetGameObjects(false);
            // The target button must be set before highlighting, since HighlightTargetButton
            // returns early when targetButton is null.
            SetTargetButton();
            HighlightTargetButton();
            
			HandleShowAnimation();
		}

		public override void HandleShowAnimation()
		{
			string showAnimationType = (string)tutorialData[KEY_SHOW_ANIMATION_TYPE];
			// This method calls tutorialDidShow only when no show animation type is set.
			// "CrossFade" plays the named state at once, and any other type does nothing.
			if (showAnimationType != null)
			{
				switch (showAnimationType)
				{
					case "CrossFade":
						{
							string showAnimationName = (string)tutorialData[KEY_SHOW_ANIMATION_NAME];
							tutorialAnimator.CrossFade(showAnimationName, 0.0f);
						}
						break;
					default:
						break;
				}
			}
			else
			{
				tutorialDidShow();
			}
		}

		protected virtual void tutorialDidShow()
		{
			Singleton<TutorialManager>.Instance.TutorialDidShow(this);

			// With a target button the step stays open and waits for ButtonOnClick. Without one it
			// hides unless autoHide is explicitly false: a missing value or "true" hides, "false"
			// keeps it shown.
			if (targetButtonObj)
			{
				targetButtonObj.SetActive(true);
			}
			else if(string.IsNullOrEmpty(tutorialData[KEY_AUTO_HIDE]) || tutorialData[KEY_AUTO_HIDE].AsBool)
			{
				Hide();
			}
		}

		public override void Hide()
		{
			Singleton<TutorialManager>.Instance.TutorialWillHide(this);
			
			HandleHideAnimation();
		}

		public override void HandleHideAnimation()
		{
			string hideAnimationType = (string)tutorialData[KEY_HIDE_ANIMATION_TYPE];
			// As with showing, tutorialDidHide is reached from here only when no hide animation
			// type is set.
			if (hideAnimationType != null)
			{
				switch (hideAnimationType)
				{
					case "CrossFade":
						{
							string hideAnimationName = (string)tutorialData[KEY_HIDE_ANIMATION_NAME];
							tutorialAnimator.CrossFade(hideAnimationName, 0.0f);
						}
						break;
					default:
						break;
				}
			}
			else
			{
				tutorialDidHide();
			}
		}

		protected virtual void tutorialDidHide()
		{
			Singleton<TutorialManager>.Instance.TutorialDidHide(this);
		}

		public override void ButtonOnClick()
		{
			// Hides the button before the manager is told, so the click cannot fire again while
			// the manager reacts.
			targetButtonObj.SetActive( false );
			Singleton<TutorialManager>.Instance.TutorialButtonOnClick(this);
		}

		public virtual void ResetPrefab()
		{
			if (targetButton)
			{
				targetButton.onClick.RemoveListener(ButtonOnClick);
			}
			targetButton = null;
			targetButtonObj = null;
			if (highlightButton)
			{
				highlightButton.enabled = false;
			}
		}

		public virtual void SetTargetButton()
		{
			string prefabButtonName;
			Transform toRetObj;

			prefabButtonName = (string)tutorialData[KEY_PREFAB_BUTTON_NAME];
			// A child of this entry matching the prefab name takes priority. Otherwise a scene
			// object found by name is cloned under this entry, keeping its scale, so the copy sits
			// above the tutorial's block.
			if(prefabButtonName != null && (toRetObj = SystemExtensions.FindRecursively(this.transform, prefabButtonName)) != null)
			{
				targetButton = toRetObj.GetComponent<Button>();
				targetButtonObj = targetButton.gameObject;
			}
			else
			{
				string sceneButtonName = (string)tutorialData[KEY_SCENE_BUTTON_NAME];
				GameObject targetTutorialButton = GameObject.Find(sceneButtonName);
				if(targetTutorialButton != null){
					GameObject buttonCopy = Instantiate(targetTutorialButton, targetTutorialButton.transform.position, targetTutorialButton.transform.rotation);
					buttonCopy.transform.SetParentAndKeepScale(transform);
					targetButtonObj = buttonCopy;
					// The scene copy's Button may sit on a child, so targetButtonObj (the root
					// copy) and targetButton can be different objects.
					targetButton = buttonCopy.GetComponentInChildren<Button>();
				}
			}

			if(targetButton != null){
				targetButton.onClick.AddListener(ButtonOnClick);
			}
		}

		public virtual void SetTargetGameObjects(bool enable)
		{
			string targetGameObjectName;
			Transform toEnableObj;
			// The flag selects which array is read; names not found under the manager's target
			// canvas are skipped silently.
			JSONArray objNames = tutorialData[enable?KEY_ENABLE_GAMEOBJECTS:KEY_DISABLE_GAMEOBJECTS].AsArray;

			if (objNames != null)
			{		
				foreach(JSONData data_ in objNames)
				{
                    targetGameObjectName = data_.Value;
					toEnableObj = SystemExtensions.FindRecursively(Singleton<TutorialManager>.Instance.TargetCanvasTransform, (targetGameObjectName));
					if (toEnableObj != null)
					{
						toEnableObj.gameObject.SetActive(enable);
					}
				}
			}
		}

		public virtual void HighlightTargetButton()
		{
			// Highlighting needs a found button, highlightButton set true in the data, and the
			// button active and enabled.
			if (targetButton == null || !tutorialData[KEY_HIGHLIGHT_BUTTON].AsBool || !targetButton.IsActive())
			{
				return;
			}

			// Replaces the serialized reference with this object's own HighlightWithArrow
			// component before pointing it at the button.
			highlightButton = gameObject.GetComponent<HighlightWithArrow>();
			highlightButton.TargetGameObject = targetButtonObj;
			highlightButton.enabled = true;
		}

		public virtual void ChangeGeneralText()
		{
			string txt;

			// The dialog text is a localization key, not the text shown.
			txt = (string)tutorialData[KEY_DIALOG_TXT];
			if (txt != null)
			{
				generalText.text = Localization.Get(txt);
			}
		}
	}
}
