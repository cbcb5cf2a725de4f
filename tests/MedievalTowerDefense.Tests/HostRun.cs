/*
 * Runs the game or the path builder as a child dotnet process under Host.dll from the test output
 * folder. It writes one command per line to that process and returns everything it printed to
 * standard output. Game and PathBuilder only pick the assembly, and NewGame first adds the clicks
 * that choose a map and difficulty and press Start. Run fails the calling test if the process is
 * still running after two minutes, exits nonzero or prints "Unhandled Error".
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace MedievalTowerDefense.Tests
{
    /// <summary>
    /// Starts an application on the host stand-in, as the README does, feeds it commands and returns what it printed.
    /// </summary>
    internal static class HostRun
    {
        public static string Game(params string[] commands)
        {
            return Run("MedievalTowerDefense.dll", commands);
        }

        public static string PathBuilder(params string[] commands)
        {
            return Run("PathBuilder.dll", commands);
        }

        /// <summary>The game on a new game: the given map (0 to 5) and difficulty started, Level 1 on the Start button.</summary>
        public static string NewGame(int map, string difficulty, params string[] commands)
        {
            // Map counts presses of nextButton. With map 2 and "Hard", the caller's commands
            // follow two nextButton clicks, then "click HardButton", then the Start click.
            var start = new string[map + 2];
            for (int i = 0; i < map; i++) start[i] = "click nextButton";
            start[map] = "click " + difficulty + "Button";
            start[map + 1] = "click NewGameControl/StartButton";
            var all = new string[start.Length + commands.Length];
            start.CopyTo(all, 0);
            commands.CopyTo(all, start.Length);
            return Game(all);
        }

        private static string Run(string application, string[] commands)
        {
            var folder = AppContext.BaseDirectory;
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                WorkingDirectory = folder,
            };
            info.ArgumentList.Add(Path.Combine(folder, "Host.dll"));
            info.ArgumentList.Add(Path.Combine(folder, application));
            using (var process = Process.Start(info))
            {
                // Reading starts before any command is written, so a full output pipe cannot block
                // the child while the test is still writing to it.
                var output = process.StandardOutput.ReadToEndAsync();
                foreach (var command in commands)
                    process.StandardInput.WriteLine(command);
                // Closing standard input ends the command stream, and the wait below asserts that
                // the host has exited by then.
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(120000), "the host did not end");
                var text = output.Result;
                // The printed output is the failure message, so a nonzero exit shows what the host
                // wrote.
                Assert.True(process.ExitCode == 0, text);
                Assert.DoesNotContain("Unhandled Error", text);
                return text;
            }
        }
    }
}
