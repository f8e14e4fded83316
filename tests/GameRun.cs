using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CalviNor;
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
            WaitForServerTime();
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

        /// <summary>Waits, in real time and without running frames, until the request for the server's time that this game's
        /// InGameTimer has in flight (made as the journey starts or as the player comes back) has its answer on the request's own
        /// thread (5 s at most; at once when the network is off): the game takes it on its next second, so a test's frames stay the
        /// same from one run to the next. An answer to a request of an earlier game doesn't count.</summary>
        public void WaitForServerTime()
        {
            InGameTimer timer = InGameTimer.Instance;
            var verifying = typeof(InGameTimer).GetField("isVerifingServerTime", BindingFlags.NonPublic | BindingFlags.Instance);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (Application.internetReachability != NetworkReachability.NotReachable && (bool)verifying.GetValue(timer)
                && clock.Elapsed.TotalSeconds < 5)
            {
                Thread.Sleep(1);
            }
            Thread.Sleep(20);
        }

        /// <summary>The player leaves and comes back (the start's `pause`), then a second for the time server's answer to the return.</summary>
        public void Pause()
        {
            Run("pause");
            WaitForServerTime();
            Wait(1f);
        }

        /// <summary>Answers the open math gate right, as a grown-up would.</summary>
        public void PassMathGate()
        {
            int sum = Text("MathGatePopup(Clone)/formulaString").Split(' ').Where(w => char.IsDigit(w[0])).Sum(int.Parse);
            foreach (char digit in sum.ToString()) Run("tap \"MathGatePopup(Clone)/numberButtons (" + digit + ")\"");
            Run("press MathGatePopup(Clone) Enter", "wait 1");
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
