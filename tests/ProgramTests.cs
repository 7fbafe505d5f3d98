using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace EZAppInstaller.Tests
{
    public class ProgramTests
    {
        const string Echo = "<command><executable>sh</executable><arguments>-c \"echo {0} >> out.txt\"</arguments>{1}</command>";

        // Starts the built program in a new empty folder and returns what it printed
        static string Run(bool commands, bool fileAtLog, out string folder)
        {
            folder = Directory.CreateTempSubdirectory().FullName;
            if (commands)
                File.WriteAllText(folder + "/commands.xml", "<commands>" + string.Format(Echo, "one", "<delayInSeconds>1</delayInSeconds>") + string.Format(Echo, "two", "") + "</commands>");
            if (fileAtLog)
                File.WriteAllText(folder + @"/C:\AppDeploymentLogs", "");
            var start = new ProcessStartInfo("dotnet", AppContext.BaseDirectory + "EZAppInstaller.dll") { WorkingDirectory = folder, RedirectStandardOutput = true };
            using (var process = Process.Start(start))
                return process.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void RunsCommandsInOrderWithTheirDelays()
        {
            string output = Run(true, false, out string folder);
            Assert.Equal("one\ntwo\n", File.ReadAllText(folder + "/out.txt"));
            Assert.Single(output.Split('\n'), line => line == "Waiting for 1 seconds...");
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
            Assert.False(File.Exists(folder + "/out.txt"));
        }
    }
}
