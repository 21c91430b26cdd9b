// Stand-in for the vendor library dmLib: the log class behind AmbLED's App.eLog.
using System;
using System.IO;

namespace dmLib
{
    public class ELog
    {
        private string logFile;

        /// <summary>Logs to the named file in the running program's folder.</summary>
        public ELog(string fileName)
        {
            logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        /// <summary>Appends one line, with a time stamp in front when bTime is true.</summary>
        public void wrLog(string msg, bool bTime)
        {
            lock (this)
            {
                File.AppendAllText(logFile, (bTime ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") : "") + msg + Environment.NewLine);
            }
        }
    }
}
