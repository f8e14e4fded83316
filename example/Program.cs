// The start: loads the boot scene, runs frames and takes typed commands, one a line (see README).
using System;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Boot();
            var commands = new Commands(Console.Out);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                commands.Run(line);
            }
            if (!Engine.QuitRequested)
            {
                Application.Quit();
                Engine.Frame();
            }
            return 0;
        }

        /// <summary>Starts the time server stand-in (unless GAME_TIME_SERVER names another), hands the scene table to the
        /// engine, loads the boot scene and runs its first frame.</summary>
        public static void Boot()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_TIME_SERVER")))
            {
                Environment.SetEnvironmentVariable("GAME_TIME_SERVER", TimeServer.DaytimeServer.Start());
            }
            SceneTable.Install();
            Engine.LoadScene(SceneTable.BootScene);
            Engine.RunFrames(1);
        }
    }
}
