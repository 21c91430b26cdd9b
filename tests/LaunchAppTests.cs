/*
 * Tests LaunchApp.exe from outside. Each test gets a private folder holding a copy of the program
 * and a shell recorder named AmbLED.exe. The test starts LaunchApp through mono with its own
 * registry folder, then reads what the recorder wrote, closes any message box with xdotool, or
 * listens on the msAmbLed mailslot. Registry values are seeded by writing Mono's values.xml files
 * directly. RecordedStart must run after the recorder has had its chance to run, and
 * CloseMessageBox must run before waiting on a LaunchApp that shows a box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using dmLib.MailSlot;
using Xunit;

namespace LaunchApp.Tests
{
    /// <summary>
    /// Runs the real LaunchApp.exe under Mono from a copy of the output folder, in which a recorder
    /// script stands in for AmbLED.exe (a WPF program, which does not run here) and writes the path
    /// and the arguments it was started with. Message boxes need an X display (xvfb-run) and xdotool.
    /// </summary>
    public class LaunchAppTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and
        /// registry, which Dispose deletes.
        /// </summary>
        private readonly string appFolder = Path.Combine(Path.GetTempPath(), "LaunchAppTests-" + Guid.NewGuid().ToString("N"));
        private readonly string ambLedExe;
        private readonly string argsFile;

        public LaunchAppTests()
        {
            Directory.CreateDirectory(appFolder);
            // The programs under test sit one folder above the test assembly's own folder.
            string outputFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            foreach (string file in new[] { "LaunchApp.exe", "dmLib.dll" })
            {
                File.Copy(Path.Combine(outputFolder, file), Path.Combine(appFolder, file));
            }
            ambLedExe = Path.Combine(appFolder, "AmbLED.exe");
            argsFile = Path.Combine(appFolder, "args.txt");
            // The recorder ends as "true": Mono would take its unreaped remains for a running AmbLED.
            File.WriteAllText(ambLedExe, "#!/bin/sh\ncd \"$(dirname \"$0\")\" && echo \"$0|$*\" > args.tmp && mv args.tmp args.txt\nexec true\n");
            Run("chmod", "+x " + ambLedExe);
        }

        public void Dispose()
        {
            Directory.Delete(appFolder, true);
        }

        private static string Run(string file, string args)
        {
            // All output is read before WaitForExit so that a full pipe cannot stall the child;
            // the result is trimmed, so no output gives "".
            ProcessStartInfo info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        /// <summary>Starts LaunchApp.exe from another working folder, with the tests' own registry.</summary>
        private Process StartLaunchApp(string args)
        {
            // Runs from "/" so that a found AmbLED.exe proves LaunchApp looks in its own folder,
            // not the working one; the quotes keep a path with spaces whole.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(appFolder, "LaunchApp.exe") + "\" " + args) { UseShellExecute = false, WorkingDirectory = "/" };
            // Points Mono's file-based registry into the test folder, so each test starts with no
            // values and the machine's registry is untouched.
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(appFolder, "registry");
            return Process.Start(info);
        }

        /// <summary>What the recorder wrote ("path|arguments"), or null when it was not started within the wait.</summary>
        private string RecordedStart(int waitMs)
        {
            // Polls every 100 ms until waitMs has passed.
            for (Stopwatch sw = Stopwatch.StartNew(); sw.ElapsedMilliseconds < waitMs; Thread.Sleep(100))
            {
                if (File.Exists(argsFile))
                {
                    // The recorder writes args.tmp and then renames it, so args.txt exists only
                    // once it is complete.
                    return File.ReadAllText(argsFile).Trim();
                }
            }
            return null;
        }

        private string RunLaunchApp(string args)
        {
            using (Process launchApp = StartLaunchApp(args))
            {
                Assert.True(launchApp.WaitForExit(30000));
            }
            // The recorder may finish after LaunchApp exits, hence the extra wait of up to 10 s.
            return RecordedStart(10000);
        }

        /// <summary>Closes the message box titled LaunchApp.exe with the Enter key; false when none shows.</summary>
        private static bool CloseMessageBox()
        {
            for (Stopwatch sw = Stopwatch.StartNew(); sw.ElapsedMilliseconds < 60000; Thread.Sleep(200))
            {
                // The anchored pattern matches the exact title; xdotool prints one window id per
                // line, and nothing when none matches.
                string window = Run("xdotool", "search --name ^LaunchApp.exe$");
                if (window != "")
                {
                    window = window.Split('\n')[0];
                    // Focus is waited for before Return is sent, so the key reaches the box.
                    Run("xdotool", "windowfocus --sync " + window);
                    Run("xdotool", "key --window " + window + " Return");
                    return true;
                }
            }
            return false;
        }

        /// <summary>Writes LedColorMode under the key IsLedAutoMode opens, as Mono keeps Registry.LocalMachine.</summary>
        private void SetLedColorMode(string type, string value)
        {
            // The folders mirror Software\Gigabyte\AppCenter\ApInfo plus the product, the key that
            // RegistryGigabyteKeyPath builds.
            string key = Path.Combine(appFolder, "registry", "LocalMachine", "software", "gigabyte", "appcenter", "apinfo", "ambientled");
            Directory.CreateDirectory(key);
            // The type attribute sets the stored kind: "int" for the DWORD case and "string" for
            // the warning case.
            File.WriteAllText(Path.Combine(key, "values.xml"), "<values>\n<value name=\"LedColorMode\" type=\"" + type + "\">" + value + "</value>\n</values>\n");
        }

        [Fact]
        public void NoArgumentStartsAmbLedFromOwnFolderWithNoArgument()
        {
            // No arguments: AmbLED.exe is started by its full path in LaunchApp's folder with an
            // empty argument list, recorded as "path|".
            Assert.Equal(ambLedExe + "|", RunLaunchApp(""));
        }

        /// <summary>
        /// Argument 1 is the sign-in start: LedColorMode 2 (COLOR_AUTO) gives /sa, while 0 or no
        /// value at all gives /hide.
        /// </summary>
        [Theory]
        [InlineData("2", "/sa")]
        [InlineData("0", "/hide")]
        [InlineData(null, "/hide")]
        public void SignInStartsAutomaticOrHiddenByLedColorMode(string ledColorMode, string expected)
        {
            if (ledColorMode != null)
            {
                SetLedColorMode("int", ledColorMode);
            }
            Assert.Equal(ambLedExe + "|" + expected, RunLaunchApp("1"));
        }

        [Fact]
        public void SignInWithNonDwordLedColorModeWarnsThenStartsHidden()
        {
            // The right number stored as a string must still count as not automatic.
            SetLedColorMode("string", "2");
            using (Process launchApp = StartLaunchApp("1"))
            {
                // The box is closed first, because LaunchApp cannot exit while it shows.
                Assert.True(CloseMessageBox());
                Assert.True(launchApp.WaitForExit(30000));
            }
            Assert.Equal(ambLedExe + "|/hide", RecordedStart(10000));
        }

        [Fact]
        public void RunningAmbLedIsAskedToShowInsteadOfStarted()
        {
            List<string> messages = new List<string>();
            // The slot is open before LaunchApp starts, so its message is caught; the escaped name
            // reads \\.\mailslot\msAmbLed.
            MailslotServer server = new MailslotServer { MailslotName = "\\\\.\\mailslot\\msAmbLed" };
            server.MsgNotifyd += (sender, e) => { lock (messages) messages.Add(e.Msg); };
            server.CreateSlot();
            string running = Path.Combine(appFolder, "AmbLED");
            // A copy of sleep named AmbLED runs for 60 s, so a process of that name exists while
            // LaunchApp looks for one.
            File.Copy("/bin/sleep", running);
            Run("chmod", "+x " + running);
            using (Process ambLed = Process.Start(running, "60"))
            {
                try
                {
                    using (Process launchApp = StartLaunchApp("1"))
                    {
                        Assert.True(launchApp.WaitForExit(30000));
                    }
                    // Waits up to 5 s for the first message to arrive.
                    for (Stopwatch sw = Stopwatch.StartNew(); sw.ElapsedMilliseconds < 5000 && messages.Count == 0; Thread.Sleep(100))
                    {
                    }
                    lock (messages)
                    {
                        // Exactly one message, "1,show", carrying the sign-in argument and the
                        // request to show.
                        Assert.Equal(new[] { "1,show" }, messages);
                    }
                    // No new AmbLED was started, judged after a short 1 s wait.
                    Assert.Null(RecordedStart(1000));
                }
                finally
                {
                    // Runs even after a failed assertion, so the sleeping process never outlives
                    // the test.
                    ambLed.Kill();
                    ambLed.WaitForExit();
                }
            }
        }

        [Fact]
        public void AmbLedThatCannotStartShowsErrorBox()
        {
            // With no AmbLED.exe, starting it fails, and the test passes only if LaunchApp shows a
            // box and then exits.
            File.Delete(ambLedExe);
            using (Process launchApp = StartLaunchApp(""))
            {
                Assert.True(CloseMessageBox());
                Assert.True(launchApp.WaitForExit(30000));
            }
        }
    }
}
