// The start's scene table: for each scene the game loads, the first-commit scripts that stand in it, each on a GameObject named after its class; and what prefabs and references hold.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
    public static class SceneTable
    {
        public const string BootScene = "boot";

        static readonly string[] journey =
        {
            "GameController", "DataCenter", "ActionController", "ActiveEffectController", "InGameTimer", "Encryption",
            "MainUIController", "InputHandler Image", "CoinController", "WeakPointGenerator", "FairyController", "FairyEffectTimerHandler",
            "DailyRewardHandler", "StatisticsHandler", "TaskHandler", "TransitionHandler", "CameraShaker", "BattleEffect",
            "StageProgress", "TextEffectContainer", "InGameCoordinate", "SmokeHandler", "CurrencyAnimation", "PopupContainer",
            "PopupManager", "InGameVoiceOverController", "WeaponSpinResultHandler", "ArtifactGiftController", "GPGSController",
            "ActiveSkillButtonManager", "MenuController", "MainMenuInfoUpdater", "MainHeroTableView", "HeroesTableView", "WhatsNewHandler",
            "SubdollarController", "BundleButton", "MenuInfoUpdater",
            "SocialMenu", "SocialWrapper", "ShareSelfieContainer", "PlayFabHelper", "FuelSDKUIManager", "PelreRaCallbackHandler", "PelreRaController",
            "ArtifactHandler", "ArtifactTableView",
        };

        /// <summary>Scene name to its objects: each the name of its script, then the other components the object carries.</summary>
        public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
        {
            { BootScene, new[] { "InitGame", "VoiceOverController", "PopupContainer", "PopupManager", "SpeechRecognizer" } },
            { "opening", new[] { "InitGame", "VoiceOverController", "PopupContainer", "PopupManager" } },
            { "opening 2", new[] { "InitGame", "VoiceOverController", "PopupContainer", "PopupManager" } },
            { "GameScene", journey },
            { "GameScene 2", journey },
            { "PrestigeScene", new[] { "PrestigeHandler Animator", "VoiceOverController" } },
            { "SwitchJourneyScene", new[] { "SwitchJourneySceneHandler" } },
            { "SetCloudSaveScene", new[] { "SetCloudSave" } },
        };

        /// <summary>What the project's prefabs carry beyond the game class their name gives (a path, or a folder ending in '/');
        /// naming that class too sets its place in the order Awake and OnEnable run; "RectTransform" makes the prefab a UI object.</summary>
        public static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
        {
            { "Prefab/Heroes/", new[] { "SkeletonAnimation", "MeshRenderer" } },
            { "Prefab/Enemies/", new[] { "SkeletonAnimation" } },
            { "Prefab/BG/", new[] { "SpriteReference" } },
            { "Prefab/OrkoUI", new[] { "FairyAnimator" } },
            { "Prefab/Effect/DamageEffectObject", new[] { "FloatInEffect" } },
            { "Prefab/Effect/GiftEffect", new[] { "GiftEffectHandler", "FloatingAnimator" } },
            { "Prefab/Popup/ArtifactPopup", new[] { "SimplePopup" } },
            { "Prefab/Popup/HeroDetailPopup", new[] { "WeaponListPopup", "HeroPassiveSkillTableView" } },
            { "Prefab/Popup/CustomizationPopup", new[] { "CustomizationHeroPopup", "CustomizationContentTableView" } },
            { "Prefab/Effect/Slash_Effect_y", new[] { "TrailRenderer" } },
            { "Prefab/Effect/Drawing_Symbols", new[] { "Animator", "SpriteRenderer" } },
            { "Prefab/GestureInfo", new[] { "RectTransform", "GestureInfo" } },
            { "Prefab/Popup/WhatsNewPopup", new[] { "RectTransform", "PopupUIWebView", "WhatsNewPopup" } },
            { "Prefab/Popup/TutorialPopup", new[] { "RectTransform", "PopupUIWebView" } },
            { "Prefab/Popup/SettingPopup", new[] { "SettingMenu", "StatisticsUpdate" } },
            { "Prefab/Popup/SecondJourneyInfoPopup", new[] { "SimplePopup" } },
            { "Prefab/Effect/RainEffect", new[] { "GiftEffectHandler", "FloatingAnimator" } },
            { "Prefab/Effect/WeakPointFocus", new[] { "WeakPointHandler" } },
            { "Prefab/Effect/hero_born", new[] { "PointToPointAnimator" } },
            { "Prefab/Popup/TutorialHints", new[] { "SimplePopup" } },
            { "Prefab/Popup/SkillPopup", new[] { "SimplePopup" } },
            { "Prefab/Popup/MainHeroDetailPopup", new[] { "HeroPopup", "HeroPassiveSkillTableView" } },
            { "Prefab/Popup/GameServicesPopup", new[] { "CloudSaveMenu", "CloudSaveMenuAutoSave" } },
            { "Prefab/RewardButtons/", new[] { "Button" } },
            { "Prefab/Popup/GemShopPopup", new[] { "SimplePopup" } },
            { "Prefab/Popup/TripleDpsPopup", new[] { "SubdollarPopup" } },
            { "Prefab/Popup/AchievementPopup", new[] { "SimplePopup", "AchievementTableView" } },
            { "Prefab/Popup/CalendarPopupPreEvent", new[] { "WinterfestPrePopup" } },
            { "Prefab/Popup/CalendarPopup", new[] { "WinterfestCalendarPopup" } },
            { "Prefab/ShareSelfie", new[] { "ShareSelfieController", "RectTransform" } },
            { "Prefab/Popup/FriendCodePopup", new[] { "FriendCodeTableView" } },
            { "Prefab/Popup/FacebookSharePopup", new[] { "SimplePopup" } },
            { "Prefab/Popup/TournamentOptOutDonePopup", new[] { "SimplePopup" } },
            { "Prefab/Popup/TournamentPrestigePopup", new[] { "SimplePopup" } },
            { "Prefab/Popup/TournamentPrizesPopup", new[] { "SimplePopup" } },
            { "Prefab/Popup/TournamentResultNoDataPopup", new[] { "SimplePopup" } },
            { "Prefab/Popup/TournamentResultNoInternetPopup", new[] { "SimplePopup" } },
            { "Prefab/Popup/TournamentResultPopup", new[] { "SimplePopup" } },
        };

        /// <summary>What a reference holds where the field's type can't say: the concrete type (the cell prefab of a table
        /// view), or what the object a GameObject field refers to carries; then the object's other components.</summary>
        public static readonly Dictionary<string, string> References = new Dictionary<string, string>
        {
            { "CoinController.CoinPrefab", "CoinEffect Rigidbody2D CircleCollider2D PointToPointAnimator" },
            { "CoinEffect.icon", "SpriteRenderer Rigidbody2D" },
            { "FriendCodeTableView.mainRewardCell", "FriendRewardMainCell" },
            { "FriendCodeTableView.tableViewCell", "FriendRewardCell" },
            { "MainHeroTableView.mainHeroCell", "MainHeroCell" },
            { "MainHeroTableView.customizationCell", "CustomizationCell" },
            { "MainHeroTableView.pelreraCell", "PelreraCell" },
            { "MainHeroTableView.tableViewCell", "ActiveSkillCell" },
            { "HeroesTableView.tableViewCell", "HeroCell" },
            { "HeroesTableView.weaponCell", "ReturnCell" },
            { "StageBar.description", "UILocalize Text" },
            { "BarHandler.monsterName", "UILocalize Text" },
            { "MainUIController.leaveBattleButtonDescription", "UILocalize Text" },
            { "DailyRewardPopup.collectButton", "Button ImageSetter" },
            { "ShopTableView.tableViewCell", "ShopCell" },
            { "ShopTableView.shopIAPCell", "ShopNonConsumableCell" },
            { "ShopCell.price", "TextMeshProUGUI" },
            { "BundleCell.button", "Button TextMeshProUGUI" },
            { "TaskPopup.copyTarget", "UITweenFadeCrossAnimation" },
            { "MenuInfoUpdater.baseMenu", "UITweenFadeCrossAnimation" },
            { "DailyRewardCell.dayText", "TextMeshProUGUI TMProLocalize" },
            { "DailyRewardCell.quantityText", "TextMeshProUGUI TMProLocalize" },
            { "ActiveSkillButtonManager.activeSkillPrefab", "ActiveSkillTimer RectTransform" },
            { "ArtifactTableView.tableViewCell", "ArtifactCell" },
            { "CustomizationContentTableView.tableViewCell", "CustomizationContentCell" },
            { "HeroPassiveSkillTableView.tableViewCell", "PassiveSkillDetailCell" },
            { "AchievementTableView.tableViewCell", "AchievementCell" },
            { "SpinPopup.description", "TextMeshProUGUI" },
            { "WeaponListPopup.iconPrefab", "WeaponListIcon" },
            { "FairyEffectTimerHandler.fairyEffectTimers", "FairyTimer UITweenFadeCrossAnimation" },
            { "GameScene 2:MainHeroTableView.customizationCell", "ReturnCell" },
            { "SettingMenu.musicButton", "ImageSetter" },
            { "SettingMenu.sfxButton", "ImageSetter" },
            { "SettingMenu.voButton", "ImageSetter" },
            { "SettingMenu.notificationButton", "ImageSetter" },
        };

        /// <summary>How many elements the scene gives an array or list field.</summary>
        public static readonly Dictionary<string, int> Arrays = new Dictionary<string, int>
        {
            { "CoinController.currencyIcons", 7 },
            { "MenuController.menuButtons", 2 },
            { "MenuController.menuAnimations", 2 },
            { "MenuController.buttonStyleSetters", 2 },
            { "GameServicesPopup.pages", 2 },
            { "FuelSDKUIManager.eventTabs", 1 },
            { "PelreRaPopup.pages", 4 },
            { "MultiButton.buttons", 3 },
            { "StageProgress.stageIcons", 3 },
            { "TaskPopup.stepIcon", 2 },
            { "TaskPopup.stepDescription", 2 },
            { "TaskPopup.stepProgressBar", 2 },
            { "StageProgress.roundTexts", 3 },
            { "MainHeroUpgradeButton.priceTags", 3 },
            { "PrestigePopup.dataTexts", 5 },
            { "MathGatePopup.numberButtons", 10 },
            { "HeroUpgradeButton.priceTags", 3 },
            { "DailyRewardCellGroup.cellList", 7 },
            { "ActiveSkillButtonManager.skillBoxs", 10 },
            { "FairyEffectTimerHandler.fairyEffectTimers", 2 },
            { "WeaponSpinResultHandler.weaponIcons", 10 },
            { "WeaponListPopup.pageAnimation", 2 },
            { "MenuInfoUpdater.currencyIcons", 7 },
            { "MenuSwitcher.transitions", 2 },
            { "AchievementProgressBar.starProgress", 5 },
        };

        /// <summary>The values the scene and prefabs give plain fields.</summary>
        public static readonly Dictionary<string, string> Values = new Dictionary<string, string>
        {
            { "FloatInEffect.duration", "1" },
            { "MenuSwitcher.fadeInOnStart", "true" },
        };

        /// <summary>The event at the end of an animation clip: "object.state" to the method it calls; the state "Default" is
        /// the one an Animator plays when enabled (the prestige and journey switch scenes' on load, the gesture bar's opening).</summary>
        public static readonly Dictionary<string, string> AnimationEvents = new Dictionary<string, string>
        {
            { "stageTransition.Victory", "OnStageTransitionEnd" },
            { "stageTransition.fadeout", "OnStageTransitionEnd" },
            { "transitionAnimator.ZoomFade", "End" },
            { "PrestigeHandler.Default", "Prestige" },
            { "transition.Default", "Prestige" },
            { "animator.Default", "OnBarOpened" },
        };

        /// <summary>The listener a scene or prefab wires to a UnityEvent field: "Class.field" to "Component.Method",
        /// the component on the object or one of its parents.</summary>
        public static readonly Dictionary<string, string> Listeners = new Dictionary<string, string>
        {
            { "FloatingAnimator.onFinished", "GiftEffectHandler.Explosion" },
            { "MenuController.OnMenuSwitched", "MenuInfoUpdater.OnMenuSwitched" },
        };

        /// <summary>What the journey scenes hold besides scripts: the ground the dropped coins land on; the shop.</summary>
        static void PlaceObjects(string scene)
        {
            if (scene != "GameScene" && scene != "GameScene 2") return;
            var ground = new GameObject("CoinCollider");
            ground.AddComponent<BoxCollider2D>().size = new Vector2(20f, 1f);
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            PlaceShop(scene);
        }

        /// <summary>The effect shop at the path BundleNotificationPopup finds it by, with its bundle rows: the sub-dollar
        /// offer (22), after the two bundles of the second journey (20, 21).</summary>
        static void PlaceShop(string scene)
        {
            var shopMenu = new GameObject("ShopMenu");
            shopMenu.transform.SetParent(new GameObject("Menus").transform, false);
            var shop = new GameObject("ShopEffect");
            shop.transform.SetParent(shopMenu.transform, false);
            int[] bundles = scene == "GameScene 2" ? new[] { 20, 21, 22 } : new[] { 22 };
            Set(shop.AddComponent<ShopTableView>(), "bundleCells", bundles
                .Select(id => (GameTableViewCell)Set(Resources.Load<BundleCell>("Prefab/Shop/Bundle" + id), "bundleId", id)).ToArray());
        }

        static T Set<T>(T target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); break; }
            }
            return target;
        }

        static Dictionary<string, Type> types;

        /// <summary>What prefabs hold besides their fields' objects: the settings' switches carry their stop mark as first child;
        /// the news' "don't show again" box starts unticked.</summary>
        static void PlacePrefabObjects(string path, GameObject prefab)
        {
            if (path == "Prefab/Popup/SettingPopup")
            {
                foreach (string button in new[] { "musicButton", "sfxButton", "voButton", "notificationButton" })
                {
                    Engine.AddChild(prefab.transform.Find(button).gameObject, "stop", types["ImageSetter"]);
                }
            }
            if (path == "Prefab/Popup/WhatsNewPopup") prefab.transform.Find("check").GetComponent<UnityEngine.UI.Image>().enabled = false;
        }

        /// <summary>Hands the tables to the engine; a script not in the build is left out.</summary>
        public static void Install()
        {
            Engine.SceneBuilding -= PlaceObjects;
            Engine.SceneBuilding += PlaceObjects;
            Engine.PrefabBuilding -= PlacePrefabObjects;
            Engine.PrefabBuilding += PlacePrefabObjects;
            types = System.Reflection.Assembly.Load("Game").GetTypes().Concat(typeof(Spine.Unity.SkeletonAnimation).Assembly.GetTypes())
                .Where(t => typeof(Component).IsAssignableFrom(t)).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            Engine.SetSceneTable(Scenes.ToDictionary(e => e.Key, e => e.Value.Select(o => o.Split(' '))
                .Where(o => types.ContainsKey(o[0])).Select(Resolve).ToArray()));
            Engine.SetPrefabTable(Prefabs.ToDictionary(e => e.Key, e => Resolve(e.Value)));
            Engine.SetValueTable(Values);
            Engine.SetAnimationEventTable(AnimationEvents);
            Engine.SetListenerTable(Listeners.Where(e => types.ContainsKey(e.Value.Split('.')[0])).ToDictionary(e => e.Key,
                e => new KeyValuePair<Type, string>(types[e.Value.Split('.')[0]], e.Value.Split('.')[1])));
            Engine.SetReferenceTable(References.ToDictionary(e => e.Key, e => Resolve(e.Value.Split(' ')))
                .Where(e => e.Value.Length > 0).ToDictionary(e => e.Key, e => e.Value), Arrays);
        }

        /// <summary>The types the names give, those not in the build left out.</summary>
        static Type[] Resolve(IEnumerable<string> names)
        {
            return names.Where(types.ContainsKey).Select(n => types[n]).ToArray();
        }
    }
}
