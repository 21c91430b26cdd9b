// Stand-in for the vendor library dmLib: its mailslots, as local one-way messaging on this machine.
// A slot named \\.\mailslot\X is a folder of its own under the temp folder; each message is one file in it.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace dmLib.MailSlot
{
    public class MsgNotifydEventArgs : EventArgs
    {
        public MsgNotifydEventArgs(string msg)
        {
            Msg = msg;
        }

        public string Msg { get; private set; }
    }

    public class MailslotClient
    {
        private static int iSeq = 0;
        private string slotFolder;

        public string MailslotName { get; set; }

        internal static string SlotFolder(string mailslotName)
        {
            return Path.Combine(Path.GetTempPath(), "mailslot", mailslotName.ToLowerInvariant().Replace(@"\\.\mailslot\", "").Replace('\\', '_'));
        }

        public void CreateSlot()
        {
            slotFolder = SlotFolder(MailslotName);
        }

        /// <summary>Reaches the server that has the slot open; with no server the message goes nowhere.</summary>
        public void WriteMailslot(string msg)
        {
            if (!Directory.Exists(slotFolder))
            {
                return;
            }
            // Names sort in the order of writing, so the server reads the messages in that order.
            string file = Path.Combine(slotFolder, string.Format("{0:D19}-{1:D10}-{2}", DateTime.UtcNow.Ticks, Interlocked.Increment(ref iSeq), Guid.NewGuid()));
            File.WriteAllText(file + ".tmp", msg);
            File.Move(file + ".tmp", file + ".msg");
        }

        public void CloseSlot()
        {
            slotFolder = null;
        }
    }

    public class MailslotServer
    {
        public string MailslotName { get; set; }

        /// <summary>Raised once per message, in order, on the server's own thread.</summary>
        public event EventHandler<MsgNotifydEventArgs> MsgNotifyd;

        /// <summary>Opens the slot; it closes when the process ends.</summary>
        public void CreateSlot()
        {
            string slotFolder = MailslotClient.SlotFolder(MailslotName);
            if (Directory.Exists(slotFolder))
            {
                Directory.Delete(slotFolder, true);
            }
            Directory.CreateDirectory(slotFolder);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(slotFolder, true);
            new Thread(() => ReadSlot(slotFolder)) { IsBackground = true }.Start();
        }

        private void ReadSlot(string slotFolder)
        {
            while (true)
            {
                foreach (string file in Directory.GetFiles(slotFolder, "*.msg").OrderBy(f => f, StringComparer.Ordinal))
                {
                    string msg = File.ReadAllText(file);
                    File.Delete(file);
                    MsgNotifyd?.Invoke(this, new MsgNotifydEventArgs(msg));
                }
                Thread.Sleep(100);
            }
        }
    }
}
