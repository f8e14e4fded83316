// The start's scene table: for each scene the game loads, the first-commit scripts that stand in it, each on a GameObject named after its class.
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
            "MainUIController", "InputHandler", "CoinController", "WeakPointGenerator", "FairyController",
            "DailyRewardHandler", "StatisticsHandler", "TaskHandler", "TransitionHandler", "CameraShaker",
        };

        /// <summary>Scene name to the names of its scripts.</summary>
        public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
        {
            { BootScene, new[] { "InitGame" } },
            { "opening", new[] { "TransitionHandler" } },
            { "opening 2", new[] { "TransitionHandler" } },
            { "GameScene", journey },
            { "GameScene 2", journey },
            { "PrestigeScene", new[] { "PrestigeHandler" } },
            { "SwitchJourneyScene", new[] { "SwitchJourneySceneHandler" } },
        };

        /// <summary>What the project's prefabs carry beyond the game class their name gives (a path, or a folder ending in '/').</summary>
        public static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
        {
            { "Prefab/Heroes/", new[] { "SkeletonAnimation" } },
            { "Prefab/Enemies/", new[] { "SkeletonAnimation" } },
            { "Prefab/BG/", new[] { "SpriteReference" } },
        };

        /// <summary>The cell prefab each table view's reference holds, where the field's type is the abstract cell.</summary>
        public static readonly Dictionary<string, string> References = new Dictionary<string, string>
        {
        };

        /// <summary>Hands the tables to the engine; a script not in the build is left out.</summary>
        public static void Install()
        {
            var types = System.Reflection.Assembly.Load("Game").GetTypes().Concat(typeof(Spine.Unity.SkeletonAnimation).Assembly.GetTypes())
                .Where(t => typeof(Component).IsAssignableFrom(t)).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            Engine.SetSceneTable(Resolve(Scenes, types));
            Engine.SetPrefabTable(Resolve(Prefabs, types));
            Engine.SetReferenceTable(References.Where(e => types.ContainsKey(e.Value)).ToDictionary(e => e.Key, e => types[e.Value]));
        }

        static Dictionary<string, Type[]> Resolve(Dictionary<string, string[]> names, Dictionary<string, Type> types)
        {
            return names.ToDictionary(e => e.Key, e => e.Value.Where(types.ContainsKey).Select(n => types[n]).ToArray());
        }
    }
}
