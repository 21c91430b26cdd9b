/*
 * Starts a helper executable, or, if a process with that name is already running, sends it
 * "1,show" through a mailslot instead of starting a second copy. A first argument of "1" marks a
 * pre-run launch, and a registry mode then chooses the "/sa" or "/hide" switch. Any other call
 * starts the program with no arguments.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Timers;
using System.Diagnostics;
using dmLib;

namespace LaunchApp
{
    static class Program
    {
        /// <summary>
        /// Set only when the first argument is exactly "1"; any other or extra arguments are
        /// ignored.
        /// </summary>
        static bool bLaunchByPreRun = false;
        static string AmbLED_exe = @"AmbLED.exe";
        static ExpFunc expFunc = new dmLib.ExpFunc();
        
        [STAThread]
        static void Main(string[] args)
        {
            expFunc.Initial();          

            // Prepends GVar.CurrentPath with no separator added, so that value must already end
            // with one.
            AmbLED_exe = AmbLED_exe.Insert(0, GVar.CurrentPath);

            if (args.Length > 0)
            {
                if (args[0] == "1")
                {
                    bLaunchByPreRun = true;
                }
            }

            // Any running process with this name counts as an existing instance, so only the
            // message is sent.
            Process[] process = Process.GetProcessesByName("AmbLED");
            if (process.Length > 0)
            {
                const string msAppName = "\\\\.\\mailslot\\msAmbLed";
                dmLib.MailSlot.MailslotClient msc = new dmLib.MailSlot.MailslotClient();
                msc.MailslotName = msAppName;
                msc.CreateSlot();
                msc.WriteMailslot("1,show");
                msc.CloseSlot();
            }
            else
            {
                if (bLaunchByPreRun)
                {
                    if (IsLedAutoMode())
                    {
                        Launch(AmbLED_exe, "/sa", false);

                    }
                    else
                    {
                        Launch(AmbLED_exe, "/hide", false);
                    }
                }
                else
                {
                    Launch(AmbLED_exe, "", false);
                }
            }
        }
        
        /// <summary>
        /// Returns 0 once started, or the exit code when bWait is true, and 1 if Start returns
        /// false. If an exception is caught, a message box is shown and 0 is still returned.
        /// </summary>
        static int Launch(string Exe, string strCmd, bool bWait = false)
        {
            int iRet = 0;
            bool bStart = true;
            Process pro = new Process();

            ProcessStartInfo proInfo = new ProcessStartInfo();
            proInfo.FileName = Exe;
            proInfo.Arguments = strCmd;
            proInfo.CreateNoWindow = false;
            proInfo.UseShellExecute = true;
            proInfo.WindowStyle = ProcessWindowStyle.Normal;
            pro.StartInfo = proInfo;

            try
            {
                bStart = pro.Start();
                if (bWait)
                {
                    pro.WaitForExit();
                    iRet = pro.ExitCode;
                }
                else
                {
                    iRet = (bStart) ? 0 : 1;
                }

            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message, "LaunchApp.exe", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Close frees only this Process object; the started program keeps running.
            pro.Close();

            return iRet;
        }

        static bool IsLedAutoMode()
        {
            bool bRet = false;
            RegistryKey rgKey = Registry.LocalMachine;
            string subkey = @"Software\Gigabyte\AppCenter\ApInfo\AmbientLED";

            try
            {
                rgKey = rgKey.OpenSubKey(subkey);
                if (rgKey != null)
                {
                    // A missing value defaults to 0 and only 2 means auto mode; a value of
                    // non-integer type makes the cast throw, which the handler below catches.
                    int iVal = (int)rgKey.GetValue("LedColorMode", 0);
                    if (iVal == 2)
                    {
                        bRet = true;
                    }
                }                
            }
            catch (Exception e1)
            {
                MessageBox.Show("[ex594]: " + e1.Message, "LaunchApp.exe", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // When the subkey is absent, rgKey is null here and nothing is closed.
                if (rgKey != null)
                {
                    rgKey.Close();
                }
            }

            return bRet;
        }
    }
}
