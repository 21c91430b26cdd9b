// Plain stand-in for the IT8688 LED controller (a device). Each call writes one trace line and
// does nothing else; the setting it holds comes from the hex environment variables AMBLED_LED_MODE
// (the mode code), AMBLED_LED_COLOR and AMBLED_LED_COLOR1, none when AMBLED_LED_MODE is unset.
using System;
using System.Diagnostics;

namespace monocled
{
    public class MncLedCtrl
    {
        public int iManufacter;
        public uint uPid;
        public uint uChipId;
        public uint GpioPinConfigType;

        public void SetLedColor(int iLed, uint uColor, uint uColor1, uint uLedId)
        {
            Trace.WriteLine(string.Format("MncLedCtrl.SetLedColor({0}, 0x{1:X8}, 0x{2:X8}, 0x{3:X8})", iLed, uColor, uColor1, uLedId));
        }

        public void SetLedMode_1(int iLed, int iMode, uint uColor, uint uLedId)
        {
            Trace.WriteLine(string.Format("MncLedCtrl.SetLedMode_1({0}, {1}, 0x{2:X8}, 0x{3:X8})", iLed, iMode, uColor, uLedId));
        }

        public void SetLedMode_2(int iLed, int iMode, uint uLedId)
        {
            Trace.WriteLine(string.Format("MncLedCtrl.SetLedMode_2({0}, {1}, 0x{2:X8})", iLed, iMode, uLedId));
        }

        public void SetLedInterval(int iLed, uint uSeconds, uint uLedId)
        {
            Trace.WriteLine(string.Format("MncLedCtrl.SetLedInterval({0}, {1}, 0x{2:X8})", iLed, uSeconds, uLedId));
        }

        /// <summary>Reads the mode code and the two colours the controller holds; false when it holds none.</summary>
        public bool GetLedSetting(int iLed, out int iMode, out uint uColor, out uint uColor1, uint uLedId)
        {
            Trace.WriteLine(string.Format("MncLedCtrl.GetLedSetting({0}, 0x{1:X8})", iLed, uLedId));
            string mode = Environment.GetEnvironmentVariable("AMBLED_LED_MODE");
            iMode = Convert.ToInt32(mode ?? "0", 16);
            uColor = Convert.ToUInt32(Environment.GetEnvironmentVariable("AMBLED_LED_COLOR") ?? "0", 16);
            uColor1 = Convert.ToUInt32(Environment.GetEnvironmentVariable("AMBLED_LED_COLOR1") ?? "0", 16);
            return mode != null;
        }
    }
}
