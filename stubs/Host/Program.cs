// Stand-in for ScriptHookVDotNet's host in the game: run from a game folder, it loads the scripts
// and reads console commands from standard input until quit or the end of input.
using System;
using System.IO;

namespace Host
{
    static class Program
    {
        static void Main()
        {
            GTA.Engine.RealTime = true;
            ScriptHost host = new ScriptHost(Console.Out);
            host.LoadScripts(Directory.GetCurrentDirectory());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected) Console.WriteLine("$ " + line);
                if (!host.Execute(line)) break;
            }
            // Requests still on their way are dropped with the game.
            Environment.Exit(0);
        }
    }
}
