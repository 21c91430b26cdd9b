// Stand-in for the vendor library dmLib: ExpFunc and GVar, the members LaunchApp calls.
using System;

namespace dmLib
{
    public static class GVar
    {
        /// <summary>The running program's folder, with a trailing separator.</summary>
        public static string CurrentPath = "";
    }

    public class ExpFunc
    {
        public void Initial()
        {
            GVar.CurrentPath = AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
