using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Start;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The game as the README's start runs it: the start's scene table, the boot scene, frames and typed input,
    /// on a save of its own in a temporary folder. Restart() quits and starts again on the same save.
    /// </summary>
    public sealed class GameRun : FreshSave
    {
        public readonly StringWriter Log = new StringWriter();
        public readonly Commands Commands;

        public GameRun(Action<GameRun> beforeStart = null)
        {
            Debug.Output = Log;
            Commands = new Commands(Log);
            if (beforeStart != null) beforeStart(this);
            Program.Boot();
        }

        /// <summary>A new game: from the boot scene through the opening into the journey scene; beforeStart may seed the save.</summary>
        public static GameRun InJourney(Action<GameRun> beforeStart = null)
        {
            var run = new GameRun(beforeStart);
            run.WaitInJourney();
            return run;
        }

        /// <summary>Quits (OnApplicationQuit, the save written) and starts again on the same save; quit false: the app is
        /// killed, only what was already written stays.</summary>
        public void Restart(bool quit = true)
        {
            if (quit)
            {
                Application.Quit();
                Engine.Frame();
            }
            Engine.Reset();
            Program.Boot();
        }

        /// <summary>Restart, then waits in the journey scene as InJourney does.</summary>
        public void RestartInJourney(bool quit = true)
        {
            Restart(quit);
            WaitInJourney();
        }

        void WaitInJourney()
        {
            WaitForScene(GameSave.CurrentJourneySceneName);
            Wait(1f);
        }

        public void Wait(float seconds) { Engine.RunSeconds(seconds); }

        public void WaitForScene(string scene, float maxSeconds = 30f)
        {
            for (float t = 0; t < maxSeconds && Engine.ActiveSceneName != scene; t += Engine.FrameStep) Engine.Frame();
            if (Engine.ActiveSceneName != scene) throw new TimeoutException("scene " + scene + " not reached; log:\n" + Log);
        }

        /// <summary>Taps once a frame until the current enemy falls (30 taps at most), then waits that long for the next one.</summary>
        public void Kill(float wait = 1.5f)
        {
            for (int i = 0; i < 30 && DataCenter.Instance.CurrentEnemy.Status != EnemyStatus.Dead; i++) Run("tap InputHandler");
            Wait(wait);
        }

        /// <summary>Whether the object (path as for `tap`) is there and active.</summary>
        public bool Active(string path)
        {
            GameObject go = Commands.Find(path);
            return go != null && go.activeInHierarchy;
        }

        /// <summary>The time server's answer, which a machine without network never gets; then waits that long for the game to take it.</summary>
        public void TimeServerAnswers(int time, float wait = 1.2f)
        {
            var answer = (CalviNor.MethodInt)typeof(Encryption).GetField("OnServerTimeRequested", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Encryption.Instance);
            answer(time);
            Wait(wait);
        }

        public void Run(params string[] commands)
        {
            foreach (string command in commands) Commands.Run(command);
        }

        public List<string> Texts() { return Commands.Texts(); }

        /// <summary>The text an object shows (path as for `show`), or null.</summary>
        public string Text(string path)
        {
            string line = Texts().FirstOrDefault(l => l.StartsWith(path + ": ") || l.Contains("/" + path + ": "));
            return line == null ? null : line.Substring(line.IndexOf(": ", StringComparison.Ordinal) + 2);
        }

        /// <summary>The exceptions the game logged, which a test can require to be none.</summary>
        public string[] Exceptions() { return Log.ToString().Split('\n').Where(l => l.StartsWith("Exception:")).ToArray(); }

        public override void Dispose()
        {
            base.Dispose();
            Debug.Output = Console.Out;
        }
    }
}
