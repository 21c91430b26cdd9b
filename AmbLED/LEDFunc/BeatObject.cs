using NAudio.CoreAudioApi;
using System;
using System.Threading;
using System.Windows;

namespace AmbLED.LEDFunc
{
    /// <summary>Beat mode's work: drives the LEDs from the playback device's peak level.</summary>
    public class BeatObject
    {
        private const int BEAT_PERIOD_MS = 50;
        private volatile bool beatWorking = false;
        private Thread beatThread;

        public bool bBeatWorking
        {
            get { return beatWorking; }
        }

        public void StartBeatWork(bool bStart)
        {
            beatWorking = bStart;
            if (bStart && (beatThread == null || !beatThread.IsAlive))
            {
                beatThread = new Thread(BeatWork);
                beatThread.IsBackground = true;
                beatThread.Start();
            }
        }

        /// <summary>Sends the chosen colour, each channel scaled by the peak level, in beat mode (4), while
        /// App.iAudioLed is beat mode.</summary>
        private void BeatWork()
        {
            try
            {
                using (MMDeviceEnumerator enumerator = new MMDeviceEnumerator())
                using (MMDevice device = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia))
                {
                    while (beatWorking)
                    {
                        // Only in beat mode: the switch or another mode may have set the LEDs since the work started.
                        if (App.iAudioLed == AudioLedMode.LedTempo)
                        {
                            float level = device.AudioMeterInformation.MasterPeakValue;
                            uint color = (Application.Current as App).uColorSelected;
                            uint beatColor = 0xFF000000;
                            for (int shift = 0; shift < 24; shift += 8)
                            {
                                beatColor |= (uint)(((color >> shift) & 0xFF) * level) << shift;
                            }
                            MainWindow.mncLedObj.SetLedMode_1(-1, 4, beatColor, App.LedId);
                        }
                        Thread.Sleep(BEAT_PERIOD_MS);
                    }
                }
            }
            catch (Exception e)
            {
                beatWorking = false;
                App.eLog.wrLog("[ex42]: Beat work fail, " + e.Message, true);
            }
        }
    }
}
