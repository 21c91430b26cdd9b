/*
 * Holds the program's shared state as statics: the board's LED id, the LEDCtrl object, the current
 * audio, colour and rear-panel modes, the rolling flag and interval index that Worker reads, the
 * log, and the loaded language texts. Three instance properties raise PropertyChanged on every
 * set, and that event is how ucRadioButton3 learns to repaint its swatch. GetMultiLangXmlFile
 * replaces the text table that GetMultiLangStr reads, so lookups give the caller's default until a
 * file has loaded.
 */
using AmbLED.LEDFunc;
using dmLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Xml;

namespace AmbLED
{
    public partial class App : Application, INotifyPropertyChanged
    {
        /// <summary>
        /// Passed as the last argument of each controller call that BeatObject and LEDCtrl make.
        /// </summary>
        public static uint LedId = 0;
        public static LEDCtrl LedObj;
        /// <summary>
        /// BeatObject checks this on each pass and sends levels only while it equals LedTempo.
        /// </summary>
        public static AudioLedMode iAudioLed = AudioLedMode.LedNotSupport;
        public static LEDColor iLedColor;
        public static LedColorMode iLedColorMode;
        public static RearPanelLedMode iRearLedVal = RearPanelLedMode.LedOff;
        /// <summary>
        /// Index into MainWindow.timeInterval2, read by Worker.DoWork on each wait, so it must stay
        /// within that array.
        /// </summary>
        public static int Intev_idx = 0;
        public static int skin_color = 0;
        public static int bg = 1;
        /// <summary>
        /// Worker.DoWork loops while this is true; clearing it ends the loop after the wait in
        /// progress.
        /// </summary>
        public static bool bRollingColor = false;
        public static string DefLangId = "eng";
        public static Dictionary<string, ushort> dicPatches = new Dictionary<string, ushort>();
        public static ELog eLog = new ELog("AmbLED.log");
        /// <summary>
        /// Replaced as a whole by GetMultiLangXmlFile rather than filled in place.
        /// </summary>
        private static Dictionary<int, string> dicLangStr = new Dictionary<int, string>();

        public string fgColor;
        public string bgColor;
        public string Lang;
        public string Rear_Panel_LED_Str;
        public string Color_ChgTm_Interval_Str;
        public int LedBarValue;

        private string aud_LED_Str;
        private string led_Color_Them_Str;
        private uint colorSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public string Aud_LED_Str
        {
            get { return aud_LED_Str; }
            set { aud_LED_Str = value; NotifyPropertyChanged("Aud_LED_Str"); }
        }

        public string LED_Color_Them_Str
        {
            get { return led_Color_Them_Str; }
            set { led_Color_Them_Str = value; NotifyPropertyChanged("LED_Color_Them_Str"); }
        }

        /// <summary>The chosen LED colour (ARGB) that the colour choice shows.</summary>
        public uint uColorSelected
        {
            get { return colorSelected; }
            // Raises the event even when the value is unchanged, so listeners repaint on every
            // set.
            set { colorSelected = value; NotifyPropertyChanged("uColorSelected"); }
        }

        /// <summary>
        /// Loads the texts of a language from Lang\{lang}.xml beside the program: one element
        /// &lt;text id="n"&gt; a text, n being its UiTextName. A missing file is logged and the
        /// defaults stay.
        /// </summary>
        public static void GetMultiLangXmlFile(string lang)
        {
            // Texts go into a fresh table that replaces the old one even after a failure: a
            // missing file leaves it empty, so every lookup gives its default, and a bad id keeps
            // only the texts read before it.
            Dictionary<int, string> dicStr = new Dictionary<int, string>();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang", lang + ".xml"));
                foreach (XmlElement element in doc.SelectNodes("lang/text"))
                {
                    // int.Parse throws on an id that is not a number, which ends the loop through
                    // the catch; a repeated id keeps its last text.
                    dicStr[int.Parse(element.GetAttribute("id"))] = element.InnerText;
                }
            }
            catch (Exception e)
            {
                eLog.wrLog("[ex36]: Load language file fail, " + e.Message, true);
            }
            dicLangStr = dicStr;
        }

        public static string GetMultiLangStr(int id, string defStr)
        {
            string str;
            return dicLangStr.TryGetValue(id, out str) ? str : defStr;
        }
    }
}
