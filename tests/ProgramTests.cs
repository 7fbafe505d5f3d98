using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace EZAppInstaller.Tests
{
    public class ProgramTests
    {
        const string LogDirectory = @"C:\AppDeploymentLogs";

        // Two commands that leave a mark in out.txt, the first with a delay and the second with none
        const string Commands =
            "<commands>" +
            "<command><executable>sh</executable><arguments>-c \"echo one >> out.txt\"</arguments><delayInSeconds>1</delayInSeconds></command>" +
            "<command><executable>sh</executable><arguments>-c \"echo two >> out.txt\"</arguments></command>" +
            "</commands>";

        // Starts the built program in a new empty folder holding the given commands.xml, and returns what it printed
        static string Run(string commands, bool fileAtLogDirectory, out string folder)
        {
            folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            if (commands != null)
                File.WriteAllText(Path.Combine(folder, "commands.xml"), commands);
            if (fileAtLogDirectory)
                File.WriteAllText(Path.Combine(folder, LogDirectory), "");

            var startInfo = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "EZAppInstaller.dll"))
            {
                WorkingDirectory = folder,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void RunsEachCommandInOrderAndWaitsItsDelay()
        {
            string output = Run(Commands, false, out string folder);

            Assert.Equal("one\ntwo\n", File.ReadAllText(Path.Combine(folder, "out.txt")));
            Assert.Single(output.Split('\n'), line => line.StartsWith("Waiting for 1 seconds..."));
            Assert.True(Directory.Exists(Path.Combine(folder, LogDirectory)));
        }

        [Fact]
        public void SaysWhenCommandsFileIsMissing()
        {
            Assert.Contains("Configuration file not found.", Run(null, false, out _));
        }

        [Fact]
        public void StopsWhenLogDirectoryCannotBeMade()
        {
            string output = Run(Commands, true, out string folder);

            Assert.Contains("Error creating directory", output);
            Assert.False(File.Exists(Path.Combine(folder, "out.txt")));
        }
    }
}
