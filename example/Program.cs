// The start: loads the boot scene, runs frames and takes typed commands, one a line (see README).
using System;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            SceneTable.Install();
            Engine.LoadScene(SceneTable.BootScene);
            Engine.RunFrames(1);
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
    }
}
