/*
 * Runs a list of external programs read from commands.xml in the working directory, one at a time
 * in document order, with no visible window. First it makes sure the log directory exists and
 * stops if it cannot be created. Each program's standard output is read to the end and discarded,
 * then an optional pause follows. A program that fails to start is reported and the loop
 * continues.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;

namespace EZAppInstaller
{
    class Program
    {
        static void Main(string[] args)
        {
            // Define the log directory
            string logDirectory = @"C:\AppDeploymentLogs";

            // Check if the log directory exists, if not, create it
            if (!Directory.Exists(logDirectory))
            {
                try
                {
                    Directory.CreateDirectory(logDirectory);
                    Console.WriteLine($"Created directory: {logDirectory}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error creating directory: {logDirectory}\n{ex.Message}");
                    return;
                }
            }

            // The commands.xml file is looked up relative to the current working directory
            string commandsFilePath = "commands.xml";

            if (File.Exists(commandsFilePath))
            {
                XmlDocument doc = new XmlDocument();
                // Malformed XML makes Load throw outside any try block, which ends the program.
                doc.Load(commandsFilePath);
                // If the root element is not commands, the list is empty and nothing runs.
                XmlNodeList commandNodes = doc.SelectNodes("/commands/command");

                foreach (XmlNode commandNode in commandNodes)
                {
                    // A missing executable element leaves FileName null, so Start throws and the
                    // catch below reports it.
                    string executable = commandNode.SelectSingleNode("executable")?.InnerText;
                    string arguments = commandNode.SelectSingleNode("arguments")?.InnerText;
                    // A missing delayInSeconds element counts as zero, but non-numeric text makes
                    // int.Parse throw uncaught.
                    int delay = int.Parse(commandNode.SelectSingleNode("delayInSeconds")?.InnerText ?? "0");

                    // Execute the command silently (hide the window)
                    var processStartInfo = new ProcessStartInfo
                    {
                        FileName = executable,
                        Arguments = arguments,
                        RedirectStandardOutput = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    };

                    using (var process = new Process())
                    {
                        process.StartInfo = processStartInfo;
                        try
                        {
                            process.Start();
                            // Draining output before WaitForExit keeps the child from blocking on
                            // a full output pipe.
                            process.StandardOutput.ReadToEnd();
                            process.WaitForExit();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine($"Error running command: {executable}\n{ex.Message}");
                        }
                    }

                    // Add delay after each command
                    if (delay > 0)
                    {
                        Console.WriteLine($"Waiting for {delay} seconds...");
                        // For delayInSeconds 5 this sleeps five seconds even if the command
                        // failed; zero or negative values skip the wait.
                        Thread.Sleep(TimeSpan.FromSeconds(delay));  // Wait for the delay
                    }
                }
            }
            else
            {
                Console.WriteLine("Configuration file not found.");
            }
        }
    }
}
