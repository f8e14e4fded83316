using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>A new start of the engine on a save of its own in a temporary folder, deleted at the end; the network on, no country set;
    /// the news already seen (their version 1 ticked "don't show again"), so that they don't come before the popups a test opens.</summary>
    public class FreshSave : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));

        public FreshSave()
        {
            Environment.SetEnvironmentVariable(Application.DataPathVariable, Folder);
            Environment.SetEnvironmentVariable(Application.NetworkVariable, null);
            Environment.SetEnvironmentVariable(GeoIp.GeoIpLookup.CountryVariable, null);
            Engine.Reset();
            GameSave.NewsVersion = 1;
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }
    }
}
