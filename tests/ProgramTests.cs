/*
 * Runs the built installer as a child process in a fresh temporary folder, optionally seeded with
 * commands.xml and a file blocking the log directory path, then checks what it prints and leaves
 * behind. Each test goes through Run, which reads all output before waiting for exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace EZAppInstaller.Tests
{
    public class ProgramTests
    {
        // A program that does not exist, then two commands that leave a mark in out.txt, the first with a delay and the second with none
        const string Commands =
            "<commands>" +
            "<command><executable>no-such-program</executable></command>" +
            "<command><executable>sh</executable><arguments>-c \"echo one >> out.txt\"</arguments><delayInSeconds>1</delayInSeconds></command>" +
            "<command><executable>sh</executable><arguments>-c \"echo two >> out.txt\"</arguments></command>" +
            "</commands>";

        // Starts the built program in a new empty folder and returns what it printed
        static string Run(bool withCommands, bool fileAtLogDirectory, out string folder)
        {
            folder = Directory.CreateTempSubdirectory().FullName;
            if (withCommands)
            {
                File.WriteAllText(folder + "/commands.xml", Commands);
            }
            if (fileAtLogDirectory)
            {
                // On Linux a colon and backslash are ordinary filename characters, so this is one
                // file occupying the exact path the program should create as a directory.
                File.WriteAllText(folder + @"/C:\AppDeploymentLogs", "");
            }

            var processStartInfo = new ProcessStartInfo("dotnet", AppContext.BaseDirectory + "EZAppInstaller.dll")
            {
                WorkingDirectory = folder,
                RedirectStandardOutput = true
            };

            using (var process = Process.Start(processStartInfo))
            {
                // Reading to the end before WaitForExit keeps the child from stalling on a full
                // output pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void RunsCommandsInOrderWithTheirDelays()
        {
            string output = Run(true, false, out string folder);
            // Both lines in order show the failing first command did not halt the rest.
            Assert.Equal("one\ntwo\n", File.ReadAllText(folder + "/out.txt"));
            // Exactly one wait message, since only one command sets delayInSeconds.
            Assert.Single(output.Split('\n'), line => line == "Waiting for 1 seconds...");
            Assert.Contains("Error running command: no-such-program", output);
            Assert.True(Directory.Exists(folder + @"/C:\AppDeploymentLogs"));
        }

        [Fact]
        public void SaysWhenCommandsFileIsMissing()
        {
            Assert.Contains("Configuration file not found.", Run(false, false, out _));
        }

        [Fact]
        public void StopsWhenLogDirectoryCannotBeMade()
        {
            Assert.Contains("Error creating directory", Run(true, true, out string folder));
            // A missing out.txt shows no command ran after the directory error.
            Assert.False(File.Exists(folder + "/out.txt"));
        }
    }
}
