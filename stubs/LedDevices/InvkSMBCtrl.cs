// Plain stand-in for the mainboard's SMBus access (a device). Each call writes one trace line and
// does nothing else; the three ids come from the hex environment variables AMBLED_SIV_ID,
// AMBLED_LED_ID and AMBLED_MB_ID, 0 when unset (a board without the controller).
using System;
using System.Diagnostics;

namespace AmbLED.LED_V4
{
    public static class InvkSMBCtrl
    {
        private static uint Id(string call, string variable)
        {
            Trace.WriteLine("InvkSMBCtrl." + call + "()");
            return Convert.ToUInt32(Environment.GetEnvironmentVariable(variable) ?? "0", 16);
        }

        public static void LibInitial()
        {
            Trace.WriteLine("InvkSMBCtrl.LibInitial()");
        }

        public static uint GetSIVId()
        {
            return Id("GetSIVId", "AMBLED_SIV_ID");
        }

        public static uint GetLEDId()
        {
            return Id("GetLEDId", "AMBLED_LED_ID");
        }

        public static uint GetMBId()
        {
            return Id("GetMBId", "AMBLED_MB_ID");
        }

        public static void Pch_D22_Ctrl(int iVal)
        {
            Trace.WriteLine(string.Format("InvkSMBCtrl.Pch_D22_Ctrl({0})", iVal));
        }

        public static void RearLed_Ctrl(int iVal)
        {
            Trace.WriteLine(string.Format("InvkSMBCtrl.RearLed_Ctrl({0})", iVal));
        }
    }
}
