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
            "ActiveSkillButtonManager", "MenuController", "MainMenuInfoUpdater",
        };

        /// <summary>Scene name to its objects: each the name of its script, then the other components the object carries.</summary>
        public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
        {
            { BootScene, new[] { "InitGame", "VoiceOverController", "PopupContainer", "PopupManager" } },
            { "opening", new[] { "InitGame", "VoiceOverController", "PopupContainer", "PopupManager" } },
            { "opening 2", new[] { "InitGame", "VoiceOverController", "PopupContainer", "PopupManager" } },
            { "GameScene", journey },
            { "GameScene 2", journey },
            { "PrestigeScene", new[] { "PrestigeHandler", "VoiceOverController" } },
            { "SwitchJourneyScene", new[] { "SwitchJourneySceneHandler" } },
            { "SetCloudSaveScene", new[] { "SetCloudSave" } },
        };

        /// <summary>What the project's prefabs carry beyond the game class their name gives (a path, or a folder ending in '/').</summary>
        public static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
        {
            { "Prefab/Heroes/", new[] { "SkeletonAnimation" } },
            { "Prefab/Enemies/", new[] { "SkeletonAnimation" } },
            { "Prefab/BG/", new[] { "SpriteReference" } },
            { "Prefab/OrkoUI", new[] { "FairyAnimator" } },
            { "Prefab/Effect/DamageEffectObject", new[] { "FloatInEffect" } },
            { "Prefab/Popup/WhatsNewPopup", new[] { "PopupUIWebView" } },
            { "Prefab/Popup/TutorialPopup", new[] { "PopupUIWebView" } },
        };

        /// <summary>The concrete type a reference holds where the field's type can't say (the cell prefab of a table view).</summary>
        public static readonly Dictionary<string, string> References = new Dictionary<string, string>
        {
        };

        /// <summary>How many elements the scene gives an array or list field.</summary>
        public static readonly Dictionary<string, int> Arrays = new Dictionary<string, int>
        {
            { "MenuController.menuButtons", 2 },
            { "MenuController.menuAnimations", 2 },
            { "MenuController.buttonStyleSetters", 2 },
        };

        /// <summary>The values the scene and prefabs give plain fields.</summary>
        public static readonly Dictionary<string, string> Values = new Dictionary<string, string>
        {
            { "FloatInEffect.duration", "1" },
        };

        /// <summary>Hands the tables to the engine; a script not in the build is left out.</summary>
        public static void Install()
        {
            var types = System.Reflection.Assembly.Load("Game").GetTypes().Concat(typeof(Spine.Unity.SkeletonAnimation).Assembly.GetTypes())
                .Where(t => typeof(Component).IsAssignableFrom(t)).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            Engine.SetSceneTable(Scenes.ToDictionary(e => e.Key, e => e.Value.Select(o => o.Split(' '))
                .Where(o => types.ContainsKey(o[0])).Select(o => o.Where(types.ContainsKey).Select(n => types[n]).ToArray()).ToArray()));
            Engine.SetPrefabTable(Resolve(Prefabs, types));
            Engine.SetValueTable(Values);
            Engine.SetReferenceTable(References.Where(e => types.ContainsKey(e.Value)).ToDictionary(e => e.Key, e => types[e.Value]), Arrays);
        }

        static Dictionary<string, Type[]> Resolve(Dictionary<string, string[]> names, Dictionary<string, Type> types)
        {
            return names.ToDictionary(e => e.Key, e => e.Value.Where(types.ContainsKey).Select(n => types[n]).ToArray());
        }
    }
}
