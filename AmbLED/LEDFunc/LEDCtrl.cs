using System;
using System.Collections.Generic;
using System.Windows;

namespace AmbLED.LEDFunc
{
    /// <summary>The LED settings kept for the board, and the calls that reach its controller.</summary>
    public class LEDCtrl
    {
        private static readonly Dictionary<AudioLedMode, int> modeCodes = new Dictionary<AudioLedMode, int>
        {
            { AudioLedMode.LedOff, 0 }, { AudioLedMode.LedOn, 2 }, { AudioLedMode.LedBreath, 3 }, { AudioLedMode.LedTempo, 4 },
            { AudioLedMode.LedFlash, 6 }, { AudioLedMode.LedRanDom, 7 }, { AudioLedMode.LedDoubleFlash, 11 }, { AudioLedMode.LedColorCycle, 12 }
        };
        private static readonly Dictionary<LEDColor, uint> colors = new Dictionary<LEDColor, uint>
        {
            { LEDColor.Blue, 0xFF0000FF }, { LEDColor.Green, 0xFF00FF00 }, { LEDColor.Light_Green, 0xFF80FF80 }, { LEDColor.Red, 0xFFFF0000 },
            { LEDColor.Pink, 0xFFFF80C0 }, { LEDColor.Yellow, 0xFFFFFF00 }, { LEDColor.White, 0xFFFFFFFF }, { LEDColor.Orange, 0xFFFF2100 }
        };

        public AudioLedMode iAudLedSetting = AudioLedMode.LedNotSupport;
        public RearPanelLedMode iRearLedSetting = RearPanelLedMode.LedOff;
        public LEDColor iLedColorSetting;
        public uint iTrueColorSetting;
        public uint iTrueColorSetting1;

        /// <summary>Takes the mode and the two colours the controller holds now; a controller that holds
        /// none, or a mode with no code here, leaves them as they are.</summary>
        public LEDCtrl()
        {
            int code;
            uint color, color1;
            if (MainWindow.mncLedObj.GetLedSetting(-1, out code, out color, out color1, App.LedId))
            {
                foreach (KeyValuePair<AudioLedMode, int> mode in modeCodes)
                {
                    if (mode.Value == code)
                    {
                        iAudLedSetting = mode.Key;
                    }
                }
                iTrueColorSetting = color;
                iTrueColorSetting1 = color1;
            }
        }

        /// <summary>The board's function type, read from its LED id by MainWindow.</summary>
        public uint LedFuncType
        {
            get { return MainWindow.LedFuncType; }
        }

        public void SaveLedSetting(AudioLedMode audioLed, RearPanelLedMode rearLed, LEDColor ledColor)
        {
            iAudLedSetting = audioLed;
            iRearLedSetting = rearLed;
            iLedColorSetting = ledColor;
        }

        /// <summary>Sends the mode's controller code to every LED; a mode with no code is not sent.</summary>
        public void SetAudioLed(AudioLedMode mode)
        {
            int code;
            if (modeCodes.TryGetValue(mode, out code))
            {
                MainWindow.mncLedObj.SetLedMode_2(-1, code, App.LedId);
            }
        }

        /// <summary>Sends the colour of a LEDColor code; a code with no colour of its own sends the chosen colour.</summary>
        public void SetLedColor(uint ledColor)
        {
            uint color;
            if (!colors.TryGetValue((LEDColor)ledColor, out color))
            {
                color = iTrueColorSetting;
            }
            ((MainWindow)Application.Current.MainWindow).SetLedColor(color);
        }

        public void SetTrueColorMode(int trueColorMode)
        {
            SetAudioLed(trueColorMode == (int)LedColorTrueMode.WAVE_MODE ? AudioLedMode.LedColorCycle : AudioLedMode.LedRanDom);
        }

        /// <summary>Sets the interval of the controller's own colour changes.</summary>
        public void SetTrueColorMode(TimeSpan interval)
        {
            MainWindow.mncLedObj.SetLedInterval(-1, (uint)interval.TotalSeconds, App.LedId);
        }

        public void SetRearPanelLed(bool bOn)
        {
            AmbLED.LED_V4.InvkSMBCtrl.RearLed_Ctrl(bOn ? 1 : 0);
        }
    }
}
