using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DradaLio.Tests
{
    /// <summary>
    /// Runs the phone stand-in as its own process with a data folder, feeds it the user's lines and
    /// returns what it printed.
    /// </summary>
    public sealed class PhoneRun : IDisposable
    {
        /// <param name="apiBaseUrl">Where the app's settings point the API (the test's own server).</param>
        public PhoneRun(string apiBaseUrl)
        {
            var settings = File.ReadAllText(Path.Combine(RepositoryRoot, "002_DradaLioDroid", "Assets", "appsettings.json"));
            Directory.CreateDirectory(AssetsDirectory);
            File.WriteAllText(Path.Combine(AssetsDirectory, "appsettings.json"), Regex.Replace(settings, "\"ApiBaseUrl\": \"[^\"]*\"", $"\"ApiBaseUrl\": \"{apiBaseUrl}\""));
        }

        public static string RepositoryRoot
        {
            get
            {
                var root = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(root, "DradaLio.sln")))
                {
                    root = Path.GetDirectoryName(root);
                }

                return root;
            }
        }

        /// <summary>The lines that log the single-member household in.</summary>
        public static readonly string[] LogInSingle = { "type UserNameInput single@example.com", "type PasswordInput password1", "tap LoginButton" };

        /// <summary>The lines that log the two-member household in.</summary>
        public static readonly string[] LogInFamily = { "type UserNameInput family@example.com", "type PasswordInput password2", "tap LoginButton" };

        /// <summary>
        /// The app's SQLite database in the phone's data folder, for reading what the app stored.
        /// </summary>
        public SQLite.SQLiteConnection OpenDatabase() => new SQLite.SQLiteConnection(Path.Combine(DataDirectory, "LocalDatabase.db3"));

        public string DataDirectory { get; } = Path.Combine(Path.GetTempPath(), "dradalio-test-" + Guid.NewGuid().ToString("N"));

        private string AssetsDirectory => DataDirectory + "-assets";

        public string Output { get; private set; }

        /// <summary>
        /// The screens printed after each line, the start screen first.
        /// </summary>
        public string[] Screens => ("\n" + Output).Split("\n> ").Where(screen => !screen.StartsWith("quit")).ToArray();

        public string LastScreen => Screens.Last();

        public string Run(params IEnumerable<string>[] lineGroups) => Run(lineGroups.SelectMany(group => group).ToArray());

        public string Run(params string[] lines) => Run(lines, null, Array.Empty<string>());

        /// <summary>
        /// Runs the lines; once the phone shows the screen after the last of them, makes the change (on the
        /// server, say) and runs the rest.
        /// </summary>
        public string Run(string[] lines, Action change, string[] rest)
        {
            var configuration = AppContext.BaseDirectory.Contains($"{Path.DirectorySeparatorChar}Release{Path.DirectorySeparatorChar}") ? "Release" : "Debug";
            var phone = Path.Combine(RepositoryRoot, "stubs", "Phone", "bin", configuration, "net10.0", "Phone.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{phone}\" --data \"{DataDirectory}\" --assets \"{AssetsDirectory}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            var output = new StringBuilder();
            var screens = 0;
            using (var process = Process.Start(start))
            {
                process.OutputDataReceived += (sender, e) =>
                {
                    lock (output)
                    {
                        output.AppendLine(e.Data);
                        screens += e.Data?.Length == 0 ? 1 : 0;
                        Monitor.PulseAll(output);
                    }
                };
                process.BeginOutputReadLine();
                var error = process.StandardError.ReadToEndAsync();
                lines.ToList().ForEach(process.StandardInput.WriteLine);
                if (change != null)
                {
                    process.StandardInput.Flush();
                    lock (output)
                    {
                        while (screens <= lines.Length)
                        {
                            Assert.True(Monitor.Wait(output, 180000), "The phone did not show the screen.");
                        }
                    }

                    change();
                }

                rest.Append("quit").ToList().ForEach(process.StandardInput.WriteLine);
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(180000), "The phone did not quit.");
                process.WaitForExit();
                Output = output + (error.Result.Length == 0 ? string.Empty : "\n[stderr]\n" + error.Result);
            }

            return Output;
        }

        public void Dispose()
        {
            foreach (var directory in new[] { DataDirectory, AssetsDirectory }.Where(Directory.Exists))
            {
                Directory.Delete(directory, true);
            }
        }
    }
}
