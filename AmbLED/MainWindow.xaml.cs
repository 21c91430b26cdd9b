/*
 * Main window of an ambient LED utility. At construction it reads the board and LED ids through
 * InvkSMBCtrl and unpacks the 32-bit LedIdv4 into function-type, chip and default-color fields. It
 * exits unless Initial_v4 accepts the board, then loads the skin, language and model settings from
 * HKLM. Once the window has loaded, InitAmbientLed restores the saved mode and colors, fills the
 * radio buttons and sends them to the controller through mncLedObj or App.LedObj. A click stores
 * the chosen mode in iAudLedNewVal, and SetAudioLEDRadioBtnState undoes the old mode, applies the
 * new one through SetLedMode, and only then commits it to App.iAudioLed and the registry. WMI
 * registry watchers, a mailslot and a MainWindowStatus watcher let other processes change the
 * skin, the language and whether the window is visible.
 */
using AmbLED.LEDFunc;
using AmbLED.myUserControl;
using dmLib.MailSlot;
using Gigabyte.EnvironmentControl.Agent.Helper;
using Gigabyte.EnvironmentControl.EnvironmentUIParameter;
using Gigabyte.EnvironmentControl.Service.AppCenter;
using Gigabyte.WinRegistry;
using Microsoft.Win32;
using System;
using System.Management;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace AmbLED
{
    public partial class MainWindow : Window
    {
        #region 
        /// <summary>
        /// Default colors indexed by defColorIdx. GetRegValue("Type") sets that index to 0 for NRM,
        /// 1 for OC and 3 for GM, and copies the entry into defBaseBoardColor.
        /// </summary>
        private uint[] defColor = new uint[4] { 0xff0000ff, 0xffaf0f00, 0xff00c800, 0xffff0000 };
        /// <summary>
        /// Replaced with defColor[defColorIdx] when the Type value is read.
        /// </summary>
        private uint defBaseBoardColor = 0xff0000FF;      //Default color is blue.
        private int defColorIdx = 0;
        private bool bClosePressed = false;
        private bool bMinPressed = false;
        /// <summary>
        /// One-shot guard for the interval slider. Code sets it before changing Value, so
        /// colorChgIntev_slider_ValueChanged clears it and returns without writing the registry or
        /// restarting the cycle.
        /// </summary>
        private bool bFromSetSliderValueProperty = false;
        /// <summary>
        /// One-shot guard for ckbx_audLedMode. Code raises it just before changing IsChecked, so
        /// Switch_CheckStateChanged swallows that one event and does not treat it as a user toggle
        /// that would call EnableLedCtrl.
        /// </summary>
        private bool bFromSetIsCheckedProperty = false;
        /// <summary>
        /// Holds the LedBarValue while ledColor_slider is disabled, for restoring when it is
        /// enabled again. It is -1 until the first disable.
        /// </summary>
        private int iSliderVal = -1;
        /// <summary>
        /// Order of color codes used when cycling. iSeqIdx points at the next entry to send, and
        /// stepping past the seventh entry wraps back to index 0.
        /// </summary>
        private int[] iColorSeqAry = { 2, 3, 1, 5, 4, 6, 7 };
        /// <summary>
        /// Cycle intervals in milliseconds, indexed by App.Intev_idx, so the index must be 0 to 7.
        /// Example: index 3 gives 10000 ms; hardware cycling turns this into
        /// TimeSpan.FromSeconds(10000 / 1000) = 10 s.
        /// </summary>
        internal static int[] timeInterval2 = { 1000, 3000, 5000, 10000, 60000, 180000, 300000, 600000 };
        /// <summary>
        /// Index of the next color in iColorSeqAry, shared by t2_handler, RollingColor and
        /// GetColorSeqIdx.
        /// </summary>
        private int iSeqIdx = 0;
        /// <summary>
        /// Family number from the top four bits of LedIdv3 (LedIdv3 &gt;&gt; 28); for example
        /// 0x60000000 gives 6. Initial_v4, LedFuncSupported and GetLedCtrlBy branch on it.
        /// </summary>
        public UInt32 siv_Pid = 0;
        /// <summary>
        /// Packed LED id from GetLEDId. A value of zero ends the process in the constructor. Its
        /// bit fields are unpacked in the constructor and in LedFuncSupported.
        /// </summary>
        public UInt32 LedIdv4 = 0;
        public UInt32 LedIdv3 = 0;
        public int LedVer = -1;
        /// <summary>
        /// Three-bit default-color code, (LedIdv4 &gt;&gt; 12) &amp; 0x7. IsFirstRun uses it to
        /// pick first-run colors on I_B460 and I_H410 boards.
        /// </summary>
        private uint led_def_color = 0;

        private string ERR_CAPTION = "Error";
        private string ERR_NOT_SUPPORT = "The utility does not support this platform.";

        /// <summary>
        /// Bits 20 to 23 of LedIdv4, set by LedFuncSupported. This static field is separate from
        /// App.LedObj.LedFuncType, which the power, slider and cycle handlers test. A value of 4
        /// makes SetLedMode and EnableLedCtrl use the first-argument-1 form, preceded by
        /// App.LedObj.SetAudioLed.
        /// </summary>
        public static uint LedFuncType = 0x00;
        public uint ModelType = 0;
        /// <summary>
        /// Set only for I_B460 with LedFuncType 1. InitAmbientLed and EnableLedCtrl then switch the
        /// LED through Pch_D22_Ctrl instead of sending colors or modes.
        /// </summary>
        bool bOnOffOnly = false;
        /// <summary>
        /// Set once LedIdv4 is non-zero; InitAmbientLed ends the process when it is false.
        /// </summary>
        private bool newLedID = false;
        /// <summary>
        /// A relative path, so GetPatchesData resolves it against the process's current working
        /// directory.
        /// </summary>
        string patchXml = "patch.xml";

        /// <summary>
        /// Serializes the stop, interval change and restart in StartTimer2.
        /// </summary>
        private object thisLock = new object();
        /// <summary>
        /// Mode picked by the latest load or click and not yet applied. SetAudioLEDRadioBtnState
        /// applies it and then copies it into App.iAudioLed.
        /// </summary>
        private AudioLedMode iAudLedNewVal = AudioLedMode.LedNotSupport;
        /// <summary>
        /// Color mode picked by the latest load or click; LedColorMode_RadioBtn_Click commits it to
        /// App.iLedColorMode and the registry.
        /// </summary>
        private LedColorMode iLedColorModeNewVal = LedColorMode.COLOR_AUTO;
        /// <summary>
        /// Software color-cycle timer for controllers that are cycled from here. Its interval is
        /// timeInterval2[App.Intev_idx], set in StartTimer2.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer t2 = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Its NotifyChgIntevEvent is wired to RollingColor in the constructor, and StartTimer1
        /// runs its DoWork on a fresh thread.
        /// </summary>
        private Worker wk = new Worker();
        /// <summary>
        /// Listener for the local mailslot opened in the constructor; each message reaches
        /// MsgReached.
        /// </summary>
        private MailslotServer msSrv = new MailslotServer();
        /// <summary>
        /// Started when beat mode is selected and stopped when leaving beat mode, both in
        /// SetAudioLEDRadioBtnState.
        /// </summary>
        private BeatObject beatObj;
        private Brush gbrush;
        private Thread workerThread;
        /// <summary>
        /// Set when the process starts without the show option. InitAmbientLed then exits unless
        /// the saved mode is LedTempo, so a hidden start only stays alive for beat mode.
        /// </summary>
        private bool bIsCheckBeatMode = false;

        /// <summary>
        /// Values of the MainWindowStatus DWORD. STOP is written when the window hides itself; when
        /// another writer sets RUNNING, RegistryValueChange_RegistryValueChanged shows the window
        /// again.
        /// </summary>
        private const uint VAL_STATUS_STOP = 1;
        private const uint VAL_STATUS_RUNNING = 0;
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "AmbientLED";
        private const string REG_MAIN_WINDOW_STATUS = "MainWindowStatus";

        /// <summary>
        /// Return codes of GetPlatform.
        /// </summary>
        internal const uint ERROR_SUCCESS = 0;
        internal const uint ERROR_INVALID_OPERATION = 4317;

        internal const byte LED1FE1R = 3;
        internal const byte LED1PD1R = 12;
        internal const byte LED1PD2R = 13;
        internal const byte LED2FE1R = 19;
        internal const byte LED2PD1R = 28;
        internal const byte LED2PD2R = 29;

		/// <summary>
		/// Registry key manager
		/// </summary>
		private RegistryKeyHandle m_registryKeyManager;
		/// <summary>
		/// Watches MainWindowStatus under Subkey; InitWatcher creates it once.
		/// </summary>
		private RegistryValueChange m_registryValueChange;
        #endregion

        /// <summary>
        /// Assigned in LedFuncSupported; only I_Z390_Mono_IT8688 and A_X570_Mono_IT8688 are stored
        /// by this class.
        /// </summary>
        private MonocPlatform monoPlatform;
        /// <summary>
        /// Controller chosen by GetLedCtrlBy inside Initial_v4; Unknown makes Initial_v4 reject the
        /// board.
        /// </summary>
        private LED_CTRL_BY LedCtrlBy = LED_CTRL_BY.Unknown;

        /// <summary>
        /// Created by Initial_v4 on every path that returns true, because each accepting branch
        /// requires LED_CTRL_BY.IT8688. The mode and color calls here rely on it. It is static, so
        /// it is shared by all instances.
        /// </summary>
        public static monocled.MncLedCtrl mncLedObj = null;

        /// <summary>
        /// Set by GetPlatform from the CPU name and copied into mncLedObj.iManufacter. It stays
        /// Unknown when neither word matches.
        /// </summary>
        private PLATFORM m_Platform = PLATFORM.Unknown;
        /// <summary>
        /// Bits 16 to 19 of LedIdv4, passed to mncLedObj as GpioPinConfigType.
        /// </summary>
        private uint ioPinConfigType = 0;

        private uint hwmColorNow;

        /// <summary>
        /// Top five bits of LedIdv4 (&gt;&gt; 27), passed to mncLedObj.
        /// </summary>
        private uint uChipId = 0;

		/// <summary>
		/// Raw board id from GetMBId, cast to MBIdentify. Most hardware calls pick their form by
		/// this value.
		/// </summary>
		public MBIdentify MB_Id
		{
			get;
			private set;
		}

		/// <summary>
		/// Mode capability flags filled by LedFuncSupported through ModeSupport. They enable the
		/// matching radio buttons, and stay false whenever the family, board or function-type check
		/// does not match.
		/// </summary>
		public bool bBreathSupport
		{
			get;
			private set;
		}
		public bool bBeatSupport
		{
			get;
			private set;
		}
		public bool bAutoSupport
		{
			get;
			private set;
		}
		public bool bFlashSupport
		{
			get;
			private set;
		}
		public bool bRandomSupport
		{
			get;
			private set;
		}
		public bool bWaveSupport
		{
			get;
			private set;
		}
		public bool bDFlashSupport
		{
			get;
			private set;
		}
		public enum MonocPlatform
		{
			Unknow = 0,
			I_B360_Mono,
			I_Z370_Mono,
			I_H370_Mono,
			I_H310_Mono,
			A_AM4_Mono,
			A_B450_Mono,
            I_Z390_Mono_PCH,
            I_Z390_Mono_IT8688,
            A_X570_Mono_IT8688,
            I_Z490_Mono_IT8688
		};

		public enum PLATFORM
		{
			Unknown = 0,
			Intel,
			AMD
		};


        /// <summary>
        /// GetLedCtrlBy returns only Unknown, CannonLake_PCH, IT8688 or IT8297.
        /// </summary>
        public enum LED_CTRL_BY
        {
            Unknown = 0,
            CannonLake_PCH = 1,
            IT8686,
            IT8688,
            IT8295,
            IT8297
        };

		/// <summary>
		/// Guards Window_Loaded so that startup runs only on the first Loaded event.
		/// </summary>
		public bool HasLoaded { get; protected set; }
		public string ProductName { get; protected set; } //The product name corrsponding to the base key :Subkey

		public RegistryHive BaseKey { get; protected set; } //Registry basekey

		/// <summary>
		/// Filled by InitObjects; MainWindowStatus is read and written under this subkey.
		/// </summary>
		public string Subkey { get; protected set; } //Registry subkey under base key

		/// <summary>
		/// The order of steps matters. GetPlatform runs before Initial_v4 because m_Platform goes
		/// into mncLedObj, and LibInitial runs before any id query. Lang is read before the support
		/// check, so ChgTextLang has already localized ERR_NOT_SUPPORT when it is shown.
		/// InitObjects must precede InitWatcher, which needs Subkey. An unsupported board ends the
		/// process here, before the window loads.
		/// </summary>
		public MainWindow()
        {
            InitializeComponent();
            GetPlatform();
            HasLoaded = false;
            LedFuncType = 0;
			// get/set led id from/to control layer(hardware layer)
            AmbLED.LED_V4.InvkSMBCtrl.LibInitial();
            // The v3 id is used only for its top nibble, which becomes siv_Pid below.
            LedIdv3 = AmbLED.LED_V4.InvkSMBCtrl.GetSIVId();
            LedIdv4 = AmbLED.LED_V4.InvkSMBCtrl.GetLEDId();

            // The v4 id is shared through App.LedId for code outside this window.
            App.LedId = LedIdv4;
            MB_Id = (MBIdentify)AmbLED.LED_V4.InvkSMBCtrl.GetMBId();

			// get/set color index from/to registry    
			GetRegValue("fgColor");
            GetRegValue("Lang");
            GetRegValue("bgColor");
            GetRegValue("Type");

            // A zero v4 id means the hardware layer reports no LED support.
            if (LedIdv4 != 0)
            {
                newLedID = true;
                siv_Pid = LedIdv3 >> 28;

                // Example: LedIdv4 = 0x00452000 gives (0x00452000 >> 12) & 0x7 = 2.
                led_def_color = (LedIdv4 >> 12) & 0x7;

                LedVer = 4;
                bool bRet = Initial_v4();
                if (!bRet)
                {
                    MessageBox.Show(ERR_NOT_SUPPORT, ERR_CAPTION);
                    System.Environment.Exit(Environment.ExitCode);
                }
            }
            else
            {
                Gigabyte.MetroControls.MetroMessageBox.Show(ERR_NOT_SUPPORT, ERR_CAPTION);
                System.Environment.Exit(Environment.ExitCode);
            }

			// Only the first argument is checked. /hide makes the window transparent and removes
			// it from the taskbar; /sa or any other value changes nothing here.
			string[] arguments = Environment.GetCommandLineArgs();
            if (arguments.Length > 1)
            {
                switch (arguments[1])
                {
					case "/hide":
						HideUI();
						break;
					case "/sa":
						break;
					default:
                        break;
                }
            }

			SetIco();
            DisableUI();

            // Gray brush built from 0xff7d7d7d, which GetColorBrush parses as "#ff7d7d7d".
            gbrush = GetColorBrush(0xff7d7d7d);
            // The interval index is 3 when the value is absent and 6 when the key is absent.
            App.Intev_idx = GetIntervalValue();
            // Each interval event from the worker advances the color cycle through RollingColor.
            wk.NotifyChgIntevEvent += new ChgIntervalDelegate(this.RollingColor);

            // App.LedObj must exist before InitAmbientLed and the power and cycle handlers use it.
            App.LedObj = new LEDCtrl();
            beatObj = new BeatObject();

            // Creates the MainWindowStatus key path if missing; this sets Subkey, which
            // InitWatcher then needs.
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
            InitWatcher();

            // Other processes post to this mailslot name; MsgReached runs for each message.
            msSrv.MailslotName = "\\\\.\\mailslot\\msAmbLed";
            msSrv.MsgNotifyd += MsgReached;
            msSrv.CreateSlot();
            // On resume the saved LED state is sent again; on suspend it is saved.
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
		}

		#region "Event handle"
		/// <summary>
		/// When the command line lacks the show option, the window writes STOP and hides, so
		/// another process can show it later by writing RUNNING. InitAmbientLed is queued with
		/// BeginInvoke so that it runs after this handler returns, with the controls already
		/// loaded.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (HasLoaded == false)
            {
                HasLoaded = true;

				if (!CommandLineOptions.IsShowAmbientLed())
				{
					bIsCheckBeatMode = true;
					m_registryKeyManager.WriteDwordValue(RegistryHive.LocalMachine, Subkey, REG_MAIN_WINDOW_STATUS, VAL_STATUS_STOP);
					Hide();
				}

				Application.Current.Dispatcher.BeginInvoke
                (
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        InitAmbientLed();
                    })
                );
            }
        }

        /// <summary>
        /// Restores state at startup. It takes saved or first-run values, forces the top byte of
        /// both true colors to 0xFF, and picks uColorSelected by board. It then fills the radio
        /// buttons and sends the mode and color to the controller. It ends with
        /// SetAudioLEDRadioBtnState, which applies iAudLedNewVal and writes AudioLedMode back.
        /// </summary>
        private void InitAmbientLed()
        {
            mntColorChange();
			mntLangChange();
            if (newLedID)
            {
                
                // IsFirstRun is true after each reboot and on the very first start. In that case
                // the true colors are not read here; whatever App.LedObj holds is written back,
                // which on a very first start is IsFirstRun's defaults.
                if (IsFirstRun())
                {
                    iAudLedNewVal = App.iAudioLed = (AudioLedMode)GetSetting(LedType.AudioLed);
                    // A stored mode other than LedTempo gives way to App.LedObj.iAudLedSetting
                    // when the controller reports one. Example: the registry says LedBreath and
                    // the controller says LedOn, so LedOn is used; a stored LedTempo is always
                    // kept.
                    if (App.iAudioLed != AudioLedMode.LedTempo && App.LedObj.iAudLedSetting != AudioLedMode.LedNotSupport)
                    {
                        iAudLedNewVal = App.LedObj.iAudLedSetting;
                        App.iAudioLed = iAudLedNewVal;

                    }
                    WrReg(LedType.AudioLed);
                    WrReg(LedType.TrueColorLed);
                }
                else
                {
                    // On a later start within the same boot, every setting comes from the
                    // AmbientLED key, or GetSetting's defaults.
                    iAudLedNewVal = App.iAudioLed = (AudioLedMode)GetSetting(LedType.AudioLed);
                    App.iLedColor = (LEDColor)GetSetting(LedType.ThreeColorLed);
                    App.LedObj.iTrueColorSetting = (uint)GetSetting(LedType.TrueColorLed);
                    App.LedObj.iTrueColorSetting1 = (uint)GetSetting(LedType.TrueColorLed1);
                }

                iLedColorModeNewVal = App.iLedColorMode = (LedColorMode)GetSetting(LedType.ColorLedMode);
                // Example: a first-run default 0x000000FF becomes 0xFF0000FF, while a registry
                // value that already has the top byte set is unchanged.
                App.LedObj.iTrueColorSetting = App.LedObj.iTrueColorSetting | 0xFF000000;
                App.LedObj.iTrueColorSetting1 = App.LedObj.iTrueColorSetting1 | 0xFF000000;

                // I_Z490, I_B460 and I_H410 boards show the second true color; other boards show
                // the first.
                switch (MB_Id)
                {
                    case MBIdentify.I_Z490:
                    case MBIdentify.I_B460:
                    case MBIdentify.I_H410:
                        (System.Windows.Application.Current as App).uColorSelected = App.LedObj.iTrueColorSetting1;
                        break;
                    default:
                        (System.Windows.Application.Current as App).uColorSelected = App.LedObj.iTrueColorSetting;
                        break;
                }

                ckbx_audLedMode.IsEnabled = true;

                // Hidden start: any saved mode other than beat ends the process here, after the
                // registry has already been refreshed above.
                if (bIsCheckBeatMode && (App.iAudioLed != AudioLedMode.LedTempo))
                {
                    System.Environment.Exit(0);
                }
                InitLedColorModeRdoBtnClickHandler();
                InitRadioBtnClickHandler();

                // For any mode except off, the switch is checked with the guard raised so
                // EnableLedCtrl does not run. Each supported radio is then enabled and the saved
                // mode's radio checked; LedRanDom checks none.
                if (App.iAudioLed != AudioLedMode.LedOff)
                {
                    bFromSetIsCheckedProperty = true;
                    ckbx_audLedMode.IsChecked = true;

                    rStill.bIsEnable = true;
                    rPulse.bIsEnable = bBreathSupport;
                    rBeat.bIsEnable = bBeatSupport;
                    rColorCycle.bIsEnable = bAutoSupport;
                    rFlash.bIsEnable = bFlashSupport;
                    rDoubleFlash.bIsEnable = bDFlashSupport;
                    switch (App.iAudioLed)
                    {
                        case AudioLedMode.LedOn:
                            rStill.bIsChecked = true;
                            break;
                        case AudioLedMode.LedBreath:
                            rPulse.bIsChecked = true;
                            break;
                        case AudioLedMode.LedTempo:
                            rBeat.bIsChecked = true;
                            break;
                        case AudioLedMode.LedColorCycle:
                            rColorCycle.bIsChecked = true;
                            break;
                        case AudioLedMode.LedFlash:
                            rFlash.bIsChecked = true;
                            break;
                        case AudioLedMode.LedDoubleFlash:
                            rDoubleFlash.bIsChecked = true;
                            break;
                        case AudioLedMode.LedRanDom:
                            break;
                    }

                    SetLedColorModeRdoBtnState(true);
                    CheckLedColorRdoBtn(iLedColorModeNewVal, true);

                    // The colors are sent here. bOnOffOnly boards are only switched on through
                    // Pch_D22_Ctrl(1). Other boards get the first argument 1 when LedFuncType is
                    // 4, otherwise -1.
                    switch (MB_Id)
                    {
                        case MBIdentify.I_Z490:
                        case MBIdentify.I_B460:
                        case MBIdentify.I_H410:
                            if (bOnOffOnly)
                            {
                                AmbLED.LED_V4.InvkSMBCtrl.Pch_D22_Ctrl(1);
                            }
                            else
                            {
                                mncLedObj.SetLedColor(-1, App.LedObj.iTrueColorSetting, App.LedObj.iTrueColorSetting1, LedIdv4);
                            }
                            break;
                        default:
                            if (LedFuncType == 04)
                            {
                                mncLedObj.SetLedColor(1, App.LedObj.iTrueColorSetting, App.LedObj.iTrueColorSetting1, LedIdv4);
                            }
                            else
                            {
                                mncLedObj.SetLedColor(-1, App.LedObj.iTrueColorSetting, App.LedObj.iTrueColorSetting1, LedIdv4);
                            }
                            break;
                    }
                }
                // Each unsupported mode's radio ends with bIsChecked true, whatever was set above;
                // EnableLedMode and EnableLedCtrl follow the same pattern.
                rPulse.bIsChecked = !bBreathSupport;
                rBeat.bIsChecked = !bBeatSupport;
                rColorCycle.bIsChecked = !bAutoSupport;
                rFlash.bIsChecked = !bFlashSupport;
                rDoubleFlash.bIsChecked = !bDFlashSupport;
                // Applies iAudLedNewVal to the hardware and writes it back, including when the
                // mode is off.
                SetAudioLEDRadioBtnState();
            }
            else
            {
                MessageBox.Show(ERR_NOT_SUPPORT);
                System.Environment.Exit(0);
            }
        }

        /// <summary>
        /// Reads model and patch-id pairs from html/patches in patch.xml into App.dicPatches. The
        /// id attribute is hex, so id="1A" becomes 26. Any exception, such as a missing file or
        /// node, a bad hex string or a child that is not an element, is logged and ends the loop,
        /// keeping the pairs added so far.
        /// </summary>
        private void GetPatchesData()
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(patchXml);
                XmlNode nodes = doc.SelectSingleNode("html/patches");

                foreach (XmlElement element in nodes.ChildNodes)
                {
                    string ModelName = element.GetAttribute("model");
                    ushort PatchId = Convert.ToUInt16(element.GetAttribute("id"), 16);
                    App.dicPatches.Add(ModelName, PatchId);
                }
            }
            catch (Exception e)
            {
                App.eLog.wrLog("[ex229]: Load patch.xml fail, " + e.Message, true);
            }
        }

        /// <summary>
        /// Showing sets Opacity to 1, returns the window to the taskbar and keeps it topmost for
        /// two seconds. The sleep blocks the calling thread, which is the UI thread when called
        /// through MsgReached. Hiding leaves the window open but fully transparent and off the
        /// taskbar.
        /// </summary>
        void mainUI(bool bShow)
        {
            if (bShow)
            {
                this.Opacity = 1;
                ShowInTaskbar = true;
                Show();
                Topmost = true;
                Thread.Sleep(2000);
                Topmost = false;
            }
            else
            {
                this.Opacity = 0;
                ShowInTaskbar = false;
            }
        }
        void ShowUI()
        {
            mainUI(true);
        }
        void HideUI()
        {
            mainUI(false);
        }
        void SetIco()
        {
            string backgroundImageUri = "";
            string assemblyName = Assembly.GetEntryAssembly().GetName().Name;
            try
            {
                backgroundImageUri = string.Format("pack://application:,,,/{0};component/Images/c{1}/icon.ico", assemblyName, App.skin_color);
                this.Icon = new BitmapImage(new Uri(backgroundImageUri));
            }
            catch (Exception e)
            {
                App.eLog.wrLog("[ex80]: Init ico fail, " + e.Message, true);
            }
        }

        /// <summary>
        /// Returns the value for ledType from the AmbientLED key under HKLM, or the listed default
        /// when the value is absent. It returns -1 when the key is missing, the ledType has no
        /// case, or reading throws, for example when a stored value is not a DWORD and fails the
        /// int cast.
        /// </summary>
        int GetSetting(LedType ledType)
        {
            RegistryKey microsoftKey = Registry.LocalMachine;
            string instKey = @"SOFTWARE\GIGABYTE\AppCenter\ApInfo\AmbientLED";
            int result = -1;
            try
            {
                microsoftKey = microsoftKey.OpenSubKey(instKey);
                if (microsoftKey != null)
                {
                    switch (ledType)
                    {
                        case LedType.AudioLed:
                            result = (int)microsoftKey.GetValue("AudioLedMode", (int)AudioLedMode.LedOn);
                            break;
                        case LedType.RearPanelLed:
                            result = (int)microsoftKey.GetValue("RearPanelLedMode", (int)RearPanelLedMode.LedOff);
                            break;
                        case LedType.ThreeColorLed:
                            result = (int)microsoftKey.GetValue("LedColor", (int)LEDColor.Green);
                            break;
                        case LedType.TrueColorLed:
                            // unchecked is needed because 0xFFFF0000 exceeds int.MaxValue; callers
                            // cast the result back to uint, which restores 0xFFFF0000.
                            result = (int)microsoftKey.GetValue("TrueColor", unchecked((int)0xFFFF0000));
                            break;
                        case LedType.TrueColorLed1:
                            result = (int)microsoftKey.GetValue("TrueColor1", unchecked((int)0xFFFF0000));
                            break;
                        case LedType.ColorLedMode:
                            result = (int)microsoftKey.GetValue("LedColorMode", (int)LedColorMode.COLOR_DEFAULT);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex245]: Read registry value fail, " + ex.Message, true);
            }
            finally
            {
                if (microsoftKey != null)
                {
                    microsoftKey.Close();
                    microsoftKey = null;
                }
            }
            return result;
        }
		#endregion



		/// <summary>
		/// Formats the color as lowercase hex behind a '#' so BrushConverter reads it as #AARRGGBB;
		/// for example 0xff7d7d7d gives "#ff7d7d7d". Because the "x" format drops leading zeros,
		/// the input needs a non-zero top byte to keep all eight digits.
		/// </summary>
		private Brush GetColorBrush(uint iColor)
        {
            string colorValString = iColor.ToString("x");
            BrushConverter converter = new BrushConverter();

            colorValString = colorValString.Insert(0, "#");
            return (Brush)converter.ConvertFrom(colorValString);
        }

        /// <summary>
        /// Reads one shared setting from HKLM and applies it. fgColor changes the skin and
        /// refreshes the icon and banner, but only when the value differs from App.fgColor. Lang
        /// loads the language file and retitles the controls, bgColor stores the background index,
        /// and Type picks defBaseBoardColor. It is called from the constructor and from WMI watcher
        /// threads, so UI work goes through the Dispatcher when off the UI thread. A missing key
        /// applies fixed defaults instead.
        /// </summary>
        private void GetRegValue(string vName)
        {
            RegistryKey microsoftKey = Registry.LocalMachine;
            string instKey = @"Software\Gigabyte\AppCenter";
            int iVal = 0;
            try
            {
                microsoftKey = microsoftKey.OpenSubKey(instKey);
                if (microsoftKey != null)
                {
                    switch (vName)
                    {
                        case "fgColor":
                            iVal = (int)microsoftKey.GetValue("Color", 0);
                            // Comparing with the cached string skips the redraw when the watcher
                            // fires without a real change.
                            if ((((System.Windows.Application.Current as App).fgColor) != iVal.ToString()))
                            {
                                App.skin_color = iVal;
                                (System.Windows.Application.Current as App).fgColor = iVal.ToString();

                                // CheckAccess is true at startup; the watcher threads take the
                                // Invoke path and wait until the UI thread has run UpdateUI.
                                if (this.Dispatcher.CheckAccess()) //in main thread
                                {
                                    UpdateUI();
                                }
                                else
                                {
                                    this.Dispatcher.Invoke(new Action(UpdateUI));
                                }
                            }
                            break;
                        case "Lang":
                            (System.Windows.Application.Current as App).Lang = (string)microsoftKey.GetValue("Lang", "eng");
                            App.GetMultiLangXmlFile((System.Windows.Application.Current as App).Lang);

                            if (this.Dispatcher.CheckAccess()) //in main thread
                            {
                                ChgTextLang();
                            }
                            else
                            {
                                this.Dispatcher.Invoke(new Action(ChgTextLang));
                            }
                            break;
                        case "bgColor":
                            App.bg = (int)microsoftKey.GetValue("Bg", 1);
                            if ((((System.Windows.Application.Current as App).bgColor) != App.bg.ToString()))
                            {
                                (System.Windows.Application.Current as App).bgColor = App.bg.ToString();
                            }
                            break;
                        case "Type":
                            // An unrecognized Type leaves defColorIdx unchanged, so it stays 0 at
                            // startup.
                            string modelType = (string)microsoftKey.GetValue("Type", "NRM");
                            switch (modelType)
                            {
                                case "NRM": //Normal
                                    defColorIdx = 0;
                                    break;
                                case "OC":  //Overclock
                                    defColorIdx = 1;
                                    break;
                                case "GM":  //Gaming
                                    defColorIdx = 3;
                                    break;
                            }
                            defBaseBoardColor = defColor[defColorIdx];
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // In the missing-key branch, fgColor only resets the cached string;
                    // App.skin_color is left unchanged.
                    switch (vName)
                    {
                        case "fgColor":
                            (System.Windows.Application.Current as App).fgColor = "0";
                            break;
                        case "Lang":
                            (System.Windows.Application.Current as App).Lang = App.DefLangId;
                            break;
                        case "bgColor":
                            (System.Windows.Application.Current as App).bgColor = "1";
                            break;
                        case "Type":
                            defColorIdx = 0;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex50]: Read Color or Lang fail, " + ex.Message, true);
            }
            finally
            {
                if (microsoftKey != null)
                {
                    microsoftKey.Close();
                }
            }
        }

        /// <summary>
        /// Aborts any live worker thread and starts wk.DoWork on a new background thread, which
        /// does not keep the process alive. App.bRollingColor is set before Start, so it is already
        /// true when DoWork begins.
        /// </summary>
        private void StartTimer1()
        {
            if (workerThread != null)
            {
                if (workerThread.IsAlive)
                    workerThread.Abort();
            }

            workerThread = new Thread(wk.DoWork);
            workerThread.IsBackground = true;

            App.bRollingColor = true;

            workerThread.Start();
        }

        /// <summary>
        /// Restarts the software cycle timer at the current interval. Stopping it first lets a
        /// changed App.Intev_idx take effect. Example: index 0 gives a 1000 ms tick.
        /// </summary>
        private void StartTimer2()
        {
            lock (thisLock)
            {
                if (t2.IsEnabled)
                {
                    t2.Stop();
                }

                t2.Interval = new TimeSpan(0, 0, 0, 0, timeInterval2[App.Intev_idx]);
                t2.Start();
            }
        }

        private void StopTimer2()
        {
            if (t2.IsEnabled)
            {
                t2.Stop();
            }
        }

        /// <summary>
        /// Sends the color at iSeqIdx and then advances, wrapping once the index reaches 7.
        /// Example: iSeqIdx 6 sends iColorSeqAry[6], which is 7, and leaves the index at 7, so the
        /// next tick resets to 0 and sends 2.
        /// </summary>
        private void t2_handler(object sender, EventArgs e)
        {
            if (iSeqIdx < 7)
            {
                App.LedObj.SetLedColor((uint)iColorSeqAry[iSeqIdx]);
                iSeqIdx++;
            }
            else
            {
                iSeqIdx = 0;
                App.LedObj.SetLedColor((uint)iColorSeqAry[iSeqIdx]);
                iSeqIdx++;
            }
        }

        /// <summary>
        /// Returns 6 when the key is missing or reading throws, and 3 when the key exists but
        /// IntervalIdx does not. Callers index timeInterval2 with the result, so it must be 0 to 7.
        /// </summary>
        private int GetIntervalValue()
        {
            int iVal = 6;
            RegistryKey microsoftKey = Registry.LocalMachine;
            string instKey = @"Software\Gigabyte\AppCenter\ApInfo\AmbientLED";
            try
            {
                microsoftKey = microsoftKey.OpenSubKey(instKey);
                if (microsoftKey != null)
                {
                    iVal = (int)microsoftKey.GetValue("IntervalIdx", 3);
                }
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex528]: Read Interval value fail, " + ex.Message, true);
            }
            finally
            {
                if (microsoftKey != null)
                {
                    microsoftKey.Close();
                }
            }
            return iVal;
        }

        /// <summary>
        /// A load failure leaves img_Title unchanged, because LoadImg returns null.
        /// </summary>
        private void GetTitlePic()
        {
            BitmapImage img = null;
            img = LoadImg(new Uri(String.Format("pack://application:,,/Images/c{0}/Banner.png", App.skin_color)));
            if (img != null)
            {
                this.img_Title.Source = img;
            }
        }

        private void UpdateUI()
        {
            SetIco();
            GetTitlePic();
        }

        /// <summary>
        /// Each lookup passes an English default. ERR_NOT_SUPPORT is updated too, so later error
        /// boxes use the current language.
        /// </summary>
        private void ChgTextLang()
        {
            (System.Windows.Application.Current as App).Aud_LED_Str = App.GetMultiLangStr((int)UiTextName.AMBIENT_LED, "Ambient LED");
            (System.Windows.Application.Current as App).Rear_Panel_LED_Str = App.GetMultiLangStr((int)UiTextName.REAR_PANEL_LED, "Rear Panel LED");
            (System.Windows.Application.Current as App).LED_Color_Them_Str = App.GetMultiLangStr((int)UiTextName.LED_COLOR_THEME, "LED Color Theme");
            (System.Windows.Application.Current as App).Color_ChgTm_Interval_Str = App.GetMultiLangStr((int)UiTextName.COLOR_CHANGING_TIME_INTERVAL_INTERVAL, "Color Changing Time Interval");
            rStill.RadioText = App.GetMultiLangStr((int)UiTextName.STILL_MODE, "Still Mode");
            rPulse.RadioText = App.GetMultiLangStr((int)UiTextName.PULSE_MODE, "Pulse Mode");
            rBeat.RadioText = App.GetMultiLangStr((int)UiTextName.BEAT_MODE, "Beat Mode");
            rColorCycle.RadioText = App.GetMultiLangStr((int)UiTextName.COLOR_CYCLE_MODE, "Color Cycle Mode");
            rFlash.RadioText = App.GetMultiLangStr((int)UiTextName.FLASH_MODE, "Flash Mode");
            rDoubleFlash.RadioText = App.GetMultiLangStr((int)UiTextName.EVENT_MODE, "Double Flash Mode");
            ERR_NOT_SUPPORT = App.GetMultiLangStr((int)UiTextName.THISPLATFORM_NOT_SUPPORT, "The utility does not support this platform.");
        }

        private void EnableRearLedCtrl(bool bEnable)
        {
        }

        /// <summary>
        /// Initial locked state before InitAmbientLed: the switch, the still, beat and pulse
        /// radios, and the color-mode radio are disabled. InitAmbientLed enables what the board
        /// supports.
        /// </summary>
        private void DisableUI()
        {
            ckbx_audLedMode.IsEnabled = false;
            rStill.bIsChecked = false;
            rStill.bIsEnable = false;
            rBeat.bIsEnable = false;
            rPulse.bIsEnable = false;
            SetLedColorModeRdoBtnState(false);
        }

        /// <summary>
        /// Registered once, from InitAmbientLed. Calling it a second time would add each handler
        /// again, and every click would then run RadioBtn_Click twice.
        /// </summary>
        private void InitRadioBtnClickHandler()
        {
            rStill.NotifyClickEvent += new EventHandler(RadioBtn_Click);
            rBeat.NotifyClickEvent += new EventHandler(RadioBtn_Click);
            rPulse.NotifyClickEvent += new EventHandler(RadioBtn_Click);
            rColorCycle.NotifyClickEvent += new EventHandler(RadioBtn_Click);
            rDoubleFlash.NotifyClickEvent += new EventHandler(RadioBtn_Click);
            rFlash.NotifyClickEvent += new EventHandler(RadioBtn_Click);
        }

        private void InitLedColorModeRdoBtnClickHandler()
        {
            rdoColorChoose.NotifyClickEvent += new EventHandler(LedColorMode_RadioBtn_Click);
        }

        /// <summary>
        /// Points iSeqIdx at the entry after iCurVal, so cycling continues from the next color.
        /// Example: 5 is found at index 3, so iSeqIdx becomes 4 and the next color sent is 4; 7 at
        /// index 6 wraps to 0. A value not in the array leaves iSeqIdx unchanged.
        /// </summary>
        private void GetColorSeqIdx(int iCurVal)
        {
            for (int i = 0; i < 7; i++)
            {
                if (iColorSeqAry[i] == iCurVal)
                {
                    if (i < 6)
                    {
                        iSeqIdx = i + 1;
                    }
                    else
                    {
                        iSeqIdx = 0;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Returns null when the image cannot be created; the error is logged.
        /// </summary>
        private BitmapImage LoadImg(Uri uri)
        {
            BitmapImage img = null;
            try
            {
                img = new BitmapImage(uri);
            }
            catch (Exception e)
            {
                App.eLog.wrLog("[ex118]: LoadImg() fail, " + e.Message, true);
            }
            return img;
        }

        /// <summary>
        /// Subscribes to the WMI RegistryValueChangeEvent for the Color value.
        /// ColorChangedHandleEvent runs on a WMI thread, which is why GetRegValue marshals its UI
        /// work. If the watcher fails to start, the error is logged and the skin updates only at
        /// startup.
        /// </summary>
        void mntColorChange()
        {
            try
            {
                WqlEventQuery Query = new WqlEventQuery(
                @"SELECT * FROM RegistryValueChangeEvent WHERE Hive = 'HKEY_LOCAL_MACHINE'" +
                @"AND KeyPath = 'SOFTWARE\\GIGABYTE\\AppCenter' AND ValueName='Color'");

                ManagementEventWatcher Watcher = new ManagementEventWatcher(Query);

                Watcher.EventArrived += new EventArrivedEventHandler(ColorChangedHandleEvent);

                Watcher.Start();
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex14]: Monitor (Color) key fail." + ex.Message, true);
            }
        }

        void mntBgColorChange()
        {
            try
            {
                WqlEventQuery Query = new WqlEventQuery(
                @"SELECT * FROM RegistryValueChangeEvent WHERE Hive = 'HKEY_LOCAL_MACHINE'" +
                @"AND KeyPath = 'SOFTWARE\\GIGABYTE\\AppCenter' AND ValueName='Bg'");

                ManagementEventWatcher Watcher = new ManagementEventWatcher(Query);

                Watcher.EventArrived += new EventArrivedEventHandler(bgColorChangedHandleEvent);

                Watcher.Start();
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex174]: Monitor (Bg) key fail." + ex.Message, true);
            }
        }

        /// <summary>
        /// Same pattern for the Lang value; the handler re-reads the language and retitles the
        /// controls.
        /// </summary>
        void mntLangChange()
        {
            try
            {
                WqlEventQuery Query = new WqlEventQuery(
                @"SELECT * FROM RegistryValueChangeEvent WHERE Hive = 'HKEY_LOCAL_MACHINE'" +
                @"AND KeyPath = 'SOFTWARE\\GIGABYTE\\AppCenter' AND ValueName='Lang'");

                ManagementEventWatcher Watcher = new ManagementEventWatcher(Query);

                Watcher.EventArrived += new EventArrivedEventHandler(LangChangedHandleEvent);

                Watcher.Start();
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex1]: Monitor (Lang) key fail." + ex.Message, true);
            }
        }

        /// <summary>
        /// Converts the WMI DMTF time string to a DateTime. With no matching row it returns
        /// default(DateTime).
        /// </summary>
        DateTime GetLastBootTime()
        {
            DateTime bootupTime = new DateTime();

            ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery("SELECT LastBootUpTime FROM Win32_OperatingSystem WHERE Primary='true'"));
            foreach (ManagementObject mo in searcher.Get())
            {
                bootupTime = ManagementDateTimeConverter.ToDateTime(mo.Properties["LastBootUpTime"].Value.ToString());
            }

            return bootupTime;
        }

        private void LangChangedHandleEvent(object sender, EventArrivedEventArgs e)
        {
            GetRegValue("Lang");
        }

        private void ColorChangedHandleEvent(object sender, EventArrivedEventArgs e)
        {
            GetRegValue("fgColor");
        }

        private void bgColorChangedHandleEvent(object sender, EventArrivedEventArgs e)
        {
            GetRegValue("bgColor");
        }

        /// <summary>
        /// Auto starts the software cycle; any other value goes straight to App.LedObj as a color
        /// code.
        /// </summary>
        private void SetLedColor(int iVal)
        {
            CheckedLedColorRdioBtn((LEDColor)iVal, true);

            if ((LEDColor)iVal == LEDColor.Auto)
            {
                StartTimer2();
            }
            else
            {
                App.LedObj.SetLedColor((uint)iVal);
            }
        }

        private void CheckedLedColorRdioBtn(LEDColor lSel, bool bChecked)
        {
        }

        /// <summary>
        /// Only COLOR_CHOOSE maps to a control (rdoColorChoose); the other modes change nothing.
        /// </summary>
        private void CheckLedColorRdoBtn(LedColorMode lColorM, bool bChecked)
        {
            switch (lColorM)
            {
                case LedColorMode.COLOR_CHOOSE:
                    rdoColorChoose.bIsChecked = bChecked;
                    break;

                case LedColorMode.COLOR_AUTO:
                    break;
                case LedColorMode.COLOR_DEFAULT:
                    break;
            }
        }

        private void SetLedColorModeRdoBtnState(bool bEnable)
        {
            if (bEnable)
            {
                rdoColorChoose.bIsEnable = true;
            }
            else
            {
                rdoColorChoose.bIsEnable = false;
            }

        }

        /// <summary>
        /// Works in two phases. The first switch undoes the old mode in App.iAudioLed: it unchecks
        /// that mode's radio, stops beat work, and re-enables color mode for cycle and random. The
        /// second switch applies iAudLedNewVal: it checks the switch and the radio, sends the mode
        /// through SetLedMode, and starts beat work or disables color mode. App.iAudioLed is
        /// overwritten only at the end, because the first switch needs the old value.
        /// </summary>
        private void SetAudioLEDRadioBtnState()
        {
            switch(App.iAudioLed)
            {
                // When the old mode was off, the switch is checked up front, with the guard raised
                // so EnableLedCtrl does not run.
                case AudioLedMode.LedOff: //on to off
                    if (ckbx_audLedMode.IsChecked == false)
                    {
                        bFromSetIsCheckedProperty = true;
                        ckbx_audLedMode.IsChecked = true;
                    }
                    break;

                case AudioLedMode.LedOn: //still
                    rStill.bIsChecked = false;
                    break;

                case AudioLedMode.LedBreath: //pulse
                    rPulse.bIsChecked = false;
                    break;

                // Leaving beat mode stops the beat worker if it is running.
                case AudioLedMode.LedTempo:  //beat
                    rBeat.bIsChecked = false;
                    if (beatObj != null)
                    {
                        if (beatObj.bBeatWorking)
                        {
                            beatObj.StartBeatWork(false);
                        }
                    }
                    break;

                case AudioLedMode.LedColorCycle: //auto color cycle
                    rColorCycle.bIsChecked = false;
                    SetLedColorModeRdoBtnState(true);
                    CheckLedColorRdoBtn(iLedColorModeNewVal, true);
                    break;
                case AudioLedMode.LedFlash:
                    rFlash.bIsChecked = false;
                    break;
                case AudioLedMode.LedDoubleFlash:
                    rDoubleFlash.bIsChecked = false;
                    break;

                case AudioLedMode.LedRanDom:
                    SetLedColorModeRdoBtnState(true);
                    CheckLedColorRdoBtn(iLedColorModeNewVal, true);
                    break;

                case AudioLedMode.LedNotSupport:
                    break;
            }

            // Choosing a mode checks the switch if it is off. The guard is raised only when
            // IsChecked will actually change, because an unchanged value raises no event and the
            // guard would then swallow the next real toggle.
            switch (iAudLedNewVal)
            {
                case AudioLedMode.LedOff: //on to off
                    if (ckbx_audLedMode.IsChecked == true)
                    {
                        bFromSetIsCheckedProperty = true;
                        ckbx_audLedMode.IsChecked = false;
                    }
                    // Off first disables every mode radio, then sends mode 0.
                    EnableLedMode(false);
                    SetLedMode();
                    break;

                case AudioLedMode.LedOn: //still
                    if (ckbx_audLedMode.IsChecked == false)
                    {
                        bFromSetIsCheckedProperty = true;
                        ckbx_audLedMode.IsChecked = true;
                    }
                    rStill.bIsChecked = true;
                    SetLedMode();
                    break;

                case AudioLedMode.LedBreath: //pulse
                    if (ckbx_audLedMode.IsChecked == false)
                    {
                        bFromSetIsCheckedProperty = true;
                        ckbx_audLedMode.IsChecked = true;
                    }

                    rPulse.bIsChecked = true;
                    SetLedMode();
                    break;

                case AudioLedMode.LedTempo:  //beat
                    if (ckbx_audLedMode.IsChecked == false)
                    {
                        bFromSetIsCheckedProperty = true;
                        ckbx_audLedMode.IsChecked = true;
                    }
                    // The radio and hardware mode are set before beat work starts.
                    rBeat.bIsChecked = true;
                    SetLedMode();
                    if (beatObj != null)
                    {
                        beatObj.StartBeatWork(true);
                    }
                    break;

                case AudioLedMode.LedColorCycle: //auto color cycle
                    if (ckbx_audLedMode.IsChecked == false)
                    {
                        bFromSetIsCheckedProperty = true;
                        ckbx_audLedMode.IsChecked = true;
                    }
                    rColorCycle.bIsChecked = true;
                    SetLedMode();
                    SetLedColorModeRdoBtnState(false);
                    CheckLedColorRdoBtn(iLedColorModeNewVal, false);
                    break;
                case AudioLedMode.LedFlash:
                    if (ckbx_audLedMode.IsChecked == false)
                    {
                        bFromSetIsCheckedProperty = true;
                        ckbx_audLedMode.IsChecked = true;
                    }
                    rFlash.bIsChecked = true;
                    SetLedMode();
                    break;
                case AudioLedMode.LedDoubleFlash:
                    if (ckbx_audLedMode.IsChecked == false)
                    {
                        bFromSetIsCheckedProperty = true;
                        ckbx_audLedMode.IsChecked = true;
                    }
                    rDoubleFlash.bIsChecked = true;
                    SetLedMode();
                    break;

                case AudioLedMode.LedRanDom:
                    if (ckbx_audLedMode.IsChecked == false)
                    {
                        bFromSetIsCheckedProperty = true;
                        ckbx_audLedMode.IsChecked = true;
                    }
                    SetLedMode();
                    SetLedColorModeRdoBtnState(false);
                    CheckLedColorRdoBtn(iLedColorModeNewVal, false);
                    break;
            }

            App.iAudioLed = iAudLedNewVal;
            WrReg(LedType.AudioLed);
        }

        /// <summary>
        /// Disabling also sets rStill's bIsChecked to false and each unsupported mode's bIsChecked
        /// to true.
        /// </summary>
        private void EnableLedMode(bool bEnable)
        {
            rStill.bIsEnable = bEnable;
            rPulse.bIsEnable = bEnable;
            rBeat.bIsEnable = bEnable;
            rColorCycle.bIsEnable = bEnable;
            rFlash.bIsEnable = bEnable;
            rDoubleFlash.bIsEnable = bEnable;
            if (!bEnable)
            {
                rStill.bIsChecked = false;
                rPulse.bIsChecked = !bBreathSupport;
                rBeat.bIsChecked = !bBeatSupport;
                rColorCycle.bIsChecked = !bAutoSupport;
                rFlash.bIsChecked = !bFlashSupport;
                rDoubleFlash.bIsChecked = !bDFlashSupport;
            }
        }


        void SetAudioLEDFunc()
        {
            SetAudioLEDRadioBtnState();
        }
        /// <summary>
        /// Sends iAudLedNewVal to the controller through SetLedMode_2 as a number: off 0, on 2,
        /// breath 3, tempo 4, flash 6, random 7, double flash 11, color cycle 12. The I_Z490,
        /// I_B460, I_H410 and I_H510 group uses first argument -1. Other boards use 1, preceded by
        /// App.LedObj.SetAudioLed, when LedFuncType is 4, and -1 otherwise. This group includes
        /// I_H510, unlike the on/off and color switches elsewhere here.
        /// </summary>
        private void SetLedMode()
        {
            switch (iAudLedNewVal)
            {
                case AudioLedMode.LedOff: //on to off
                    switch (MB_Id)
                    {
                        case MBIdentify.I_Z490:
                        case MBIdentify.I_B460:
                        case MBIdentify.I_H410:
                        case MBIdentify.I_H510:
                            mncLedObj.SetLedMode_2(-1, 0, LedIdv4);
                            break;
                        default:
                            // LedFuncType 4 boards first set App.LedObj's audio LED, then use the
                            // first-argument-1 form.
                            if (LedFuncType == 04)
                            {
                                App.LedObj.SetAudioLed(AudioLedMode.LedOff);
                                mncLedObj.SetLedMode_2(1, 0, LedIdv4);
                            }
                            else
                            {
                                mncLedObj.SetLedMode_2(-1, 0, LedIdv4);
                            }
                            break;
                    }
                    break;
                case AudioLedMode.LedOn:
                    switch (MB_Id)
                    {
                        case MBIdentify.I_Z490:
                        case MBIdentify.I_B460:
                        case MBIdentify.I_H410:
                        case MBIdentify.I_H510:
                            mncLedObj.SetLedMode_2(-1, 2, LedIdv4);
                            break;
                        default:
                            if (LedFuncType == 04)
                            {
                                App.LedObj.SetAudioLed(AudioLedMode.LedOn);
                                mncLedObj.SetLedMode_2(1, 2, LedIdv4);
                            }
                            else
                            {
                                mncLedObj.SetLedMode_2(-1, 2, LedIdv4);
                            }
                            break;
                    }
                    break;
                case AudioLedMode.LedBreath: //pulse
                    switch (MB_Id)
                    {
                        case MBIdentify.I_Z490:
                        case MBIdentify.I_B460:
                        case MBIdentify.I_H410:
                        case MBIdentify.I_H510:
                            mncLedObj.SetLedMode_2(-1, 3, LedIdv4);
                            break;
                        default:
                            if (LedFuncType == 04)
                            {
                                App.LedObj.SetAudioLed(AudioLedMode.LedOn);
                                mncLedObj.SetLedMode_2(1, 3, LedIdv4);
                            }
                            else
                            {
                                mncLedObj.SetLedMode_2(-1, 3, LedIdv4);
                            }
                            break;
                    }
                    break;

                case AudioLedMode.LedFlash:
                    switch (MB_Id)
                    {
                        case MBIdentify.I_Z490:
                        case MBIdentify.I_B460:
                        case MBIdentify.I_H410:
                        case MBIdentify.I_H510:
                            mncLedObj.SetLedMode_2(-1, 6, LedIdv4);
                            break;
                        default:
                            if (LedFuncType == 04)
                            {
                                App.LedObj.SetAudioLed(AudioLedMode.LedOn);
                                mncLedObj.SetLedMode_2(1, 6, LedIdv4);
                            }
                            else
                            {
                                mncLedObj.SetLedMode_2(-1, 6, LedIdv4);
                            }
                            break;
                    }
                    break;
                case AudioLedMode.LedDoubleFlash:
                    switch (MB_Id)
                    {
                        case MBIdentify.I_Z490:
                        case MBIdentify.I_B460:
                        case MBIdentify.I_H410:
                        case MBIdentify.I_H510:
                            mncLedObj.SetLedMode_2(-1, 11, LedIdv4);
                            break;
                        default:
                            if (LedFuncType == 04)
                            {
                                App.LedObj.SetAudioLed(AudioLedMode.LedOn);
                                mncLedObj.SetLedMode_2(1, 11, LedIdv4);
                            }
                            else
                            {
                                mncLedObj.SetLedMode_2(-1, 11, LedIdv4);
                            }
                            break;
                    }
                    break;
                case AudioLedMode.LedColorCycle: //auto color cycle
                    switch (MB_Id)
                    {
                        case MBIdentify.I_Z490:
                        case MBIdentify.I_B460:
                        case MBIdentify.I_H410:
                        case MBIdentify.I_H510:
                            // On this board group, color cycle takes two calls: mode 2 with first
                            // argument 0, then mode 12 with first argument 1.
                            mncLedObj.SetLedMode_2(0, 2, LedIdv4);
                            mncLedObj.SetLedMode_2(1, 12, LedIdv4);
                            break;
                        default:
                            if (LedFuncType == 04)
                            {
                                App.LedObj.SetAudioLed(AudioLedMode.LedOn);
                                mncLedObj.SetLedMode_2(1, 12, LedIdv4);
                            }
                            else
                            {
                                mncLedObj.SetLedMode_2(-1, 12, LedIdv4);
                            }
                            break;
                    }
                    break;

                case AudioLedMode.LedTempo:  //beat
                    switch (MB_Id)
                    {
                        case MBIdentify.I_Z490:
                        case MBIdentify.I_B460:
                        case MBIdentify.I_H410:
                        case MBIdentify.I_H510:
                            mncLedObj.SetLedMode_2(-1, 4, LedIdv4);
                            break;
                        default:
                            if (LedFuncType == 04)
                            {
                                App.LedObj.SetAudioLed(AudioLedMode.LedOn);
                                mncLedObj.SetLedMode_2(1, 4, LedIdv4);
                            }
                            else
                            {
                                mncLedObj.SetLedMode_2(-1, 4, LedIdv4);
                            }
                            break;
                    }
                    break;

                case AudioLedMode.LedRanDom:
                    switch (MB_Id)
                    {
                        case MBIdentify.I_Z490:
                        case MBIdentify.I_B460:
                        case MBIdentify.I_H410:
                        case MBIdentify.I_H510:
                            mncLedObj.SetLedMode_2(-1, 7, LedIdv4);
                            break;
                        default:
                            if (LedFuncType == 04)
                            {
                                App.LedObj.SetAudioLed(AudioLedMode.LedOn);
                                mncLedObj.SetLedMode_2(1, 7, LedIdv4);
                            }
                            else
                            {
                                mncLedObj.SetLedMode_2(-1, 7, LedIdv4);
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the user's switch toggle. Turning it on resets the mode to LedOn with rStill
        /// checked, enables the supported radios and color controls, and sends mode 2 with the
        /// first true color, or Pch_D22_Ctrl(1) on bOnOffOnly boards. Turning it off disables and
        /// clears them and sends mode 0, or Pch_D22_Ctrl(0). Both directions write AudioLedMode.
        /// </summary>
        private void EnableLedCtrl(bool _bEnable)
        {
            if (_bEnable)
            {
                rStill.bIsEnable = true;
                rPulse.bIsEnable = bBreathSupport;
                rBeat.bIsEnable = bBeatSupport;
                rColorCycle.bIsEnable = bAutoSupport;
                rFlash.bIsEnable = bFlashSupport;
                rDoubleFlash.bIsEnable = bDFlashSupport;
                rStill.bIsChecked = true;
                rPulse.bIsChecked = !bBreathSupport;
                rBeat.bIsChecked = !bBeatSupport;
                rColorCycle.bIsChecked = !bAutoSupport;
                rFlash.bIsChecked = !bFlashSupport;
                rDoubleFlash.bIsChecked = !bDFlashSupport;
                SetTrueColorCtrlState(true);
                App.iAudioLed = AudioLedMode.LedOn;
				
				switch (MB_Id)
                {
                    case MBIdentify.I_Z490:
                    case MBIdentify.I_B460:
                    case MBIdentify.I_H410:
                        if (bOnOffOnly)
                        {
                            AmbLED.LED_V4.InvkSMBCtrl.Pch_D22_Ctrl(1);
                        }
                        else
                        {
                            mncLedObj.SetLedMode_1(-1, 2, App.LedObj.iTrueColorSetting, LedIdv4);
                        }
                        break;
                    default:
                        if (LedFuncType == 04)
                        {
                            App.LedObj.SetAudioLed(AudioLedMode.LedOn);
                            mncLedObj.SetLedMode_1(1, 2, App.LedObj.iTrueColorSetting, LedIdv4);
                        }
                        else
                        {
                            mncLedObj.SetLedMode_1(-1, 2, App.LedObj.iTrueColorSetting, LedIdv4);
                        }
                        break;
                }
                WrReg(LedType.AudioLed);
            }
            else
            {
                // Only the supported radios are disabled here; unsupported ones keep their current
                // enabled state.
                rStill.bIsEnable = false;
                if (bBreathSupport)
                    rPulse.bIsEnable = false;
                if (bBeatSupport)
                    rBeat.bIsEnable = false;
                if (bAutoSupport)
                    rColorCycle.bIsEnable = false;
                if (bFlashSupport)
                    rFlash.bIsEnable = false;
                if (bDFlashSupport)
                    rDoubleFlash.bIsEnable = false;
                rStill.bIsChecked = false;
                rBeat.bIsChecked = !bBeatSupport;
                rPulse.bIsChecked = !bBreathSupport;
                rColorCycle.bIsChecked = !bAutoSupport;
                rFlash.bIsChecked = !bFlashSupport;
                rDoubleFlash.bIsChecked = !bDFlashSupport;
                SetTrueColorCtrlState(false);
				
				switch (MB_Id)
                {
                    case MBIdentify.I_Z490:
                    case MBIdentify.I_B460:
                    case MBIdentify.I_H410:
                        if (bOnOffOnly)
                        {
                            AmbLED.LED_V4.InvkSMBCtrl.Pch_D22_Ctrl(0);
                        }
                        else
                        {
                            mncLedObj.SetLedMode_2(-1, 0, LedIdv4);
                        }
                        break;
                    default:
                        if (LedFuncType == 04)
                        {
                            App.LedObj.SetAudioLed(AudioLedMode.LedOff);
                            mncLedObj.SetLedMode_2(1, 0, LedIdv4);
                        }
                        else
                        {
                            mncLedObj.SetLedMode_2(-1, 0, LedIdv4);
                        }
                        break;
                }

                App.iAudioLed = AudioLedMode.LedOff;
                WrReg(LedType.AudioLed);
            }
        }

        /// <summary>
        /// Returns true when no boot time is stored, when the stored one differs from this boot's,
        /// or when the FirstRun flag is 1, which is also its value when absent. It returns false
        /// only on a later start within the same boot with FirstRun already 0. A missing key gives
        /// true without writing anything, and an exception keeps the result reached so far.
        /// </summary>
        private bool IsFirstRun()
        {
            RegistryKey microsoftKey = Registry.LocalMachine;
            string instKey = @"Software\Gigabyte\AppCenter\ApInfo\AmbientLED";
            bool bRet = true;
            DateTime bootUpTime;
            int iFirstRun = 0;


            try
            {
                bootUpTime = GetLastBootTime();
                microsoftKey = microsoftKey.OpenSubKey(instKey, true);
                if (microsoftKey != null)
                {
                    // Both values default when absent: "none" for the boot time and 1 for
                    // FirstRun.
                    string bootUpTimeStr = (string)microsoftKey.GetValue("LastBootTime", "none");
                    iFirstRun = (int)microsoftKey.GetValue("FirstRun", 1);

                    if (bootUpTimeStr == "none")
                    {
                        bRet = true;
                        microsoftKey.SetValue("LastBootTime", bootUpTime, RegistryValueKind.String);
                    }
                    else if (bootUpTimeStr != bootUpTime.ToString())
                    {
                        bRet = true;
                        microsoftKey.SetValue("LastBootTime", bootUpTime.ToString(), RegistryValueKind.String);
                    }
                    else
                    {
                        bRet = false;
                    }


                    // First start ever: the mode becomes LedOn and default colors are chosen from
                    // the LED id. Both are saved, then FirstRun is cleared so this block runs
                    // once.
                    if (iFirstRun == 1)
                    {
                        iAudLedNewVal = App.iAudioLed = AudioLedMode.LedOn;
                        switch (MB_Id)
                        {
                            case MBIdentify.I_B460:
                            case MBIdentify.I_H410:
                                // led_def_color holds bits 12 to 14 of LedIdv4. The values 2, 3
                                // and 4 select Blue, Red and Orange; anything else selects Yellow.
                                switch (led_def_color)
                                {
                                    case 2:
                                        App.LedObj.iTrueColorSetting = 0x000000FF;
                                        App.LedObj.iTrueColorSetting1 = 0x000000FF;
                                        App.iLedColor = LEDColor.Blue;
                                        break;
                                    case 3:
                                        App.LedObj.iTrueColorSetting = 0x00ff0000;
                                        App.LedObj.iTrueColorSetting1 = 0x00ff0000;
                                        App.iLedColor = LEDColor.Red;
                                        break;
                                    case 4:
                                        App.LedObj.iTrueColorSetting = 0x00ff2100;
                                        App.LedObj.iTrueColorSetting1 = 0x00ff2100;
                                        App.iLedColor = LEDColor.Orange;
                                        break;
                                    default:
                                        App.LedObj.iTrueColorSetting = 0x00ffff00;
                                        App.LedObj.iTrueColorSetting1 = 0x00ffff00;
                                        App.iLedColor = LEDColor.Yellow;
                                        break;
                                }
                                break;
                            default:
                                // The same three bits, left in place, so led_def_color 2 equals
                                // 0x2000 here and selects Blue. 0x3000 is the only case where the
                                // first and second colors differ.
                                uint uPlatformLedIdx = (LedIdv4 & 0x7000);
                                if (uPlatformLedIdx == 0)
                                {
                                    App.LedObj.iTrueColorSetting = 0x00ff0000;
                                    App.LedObj.iTrueColorSetting1 = 0x00ff0000;
                                    App.iLedColor = LEDColor.Red;
                                }
                                else if (uPlatformLedIdx == 0x1000)
                                {
                                    App.LedObj.iTrueColorSetting = 0x00ffff00;
                                    App.LedObj.iTrueColorSetting1 = 0x00ffff00;
                                    App.iLedColor = LEDColor.Yellow;
                                }
                                else if (uPlatformLedIdx == 0x2000)
                                {
                                    App.LedObj.iTrueColorSetting = 0x000000ff;
                                    App.LedObj.iTrueColorSetting1 = 0x000000ff;
                                    App.iLedColor = LEDColor.Blue;
                                }
                                else if (uPlatformLedIdx == 0x3000)
                                {
                                    App.LedObj.iTrueColorSetting = 0x00ff0000;
                                    App.LedObj.iTrueColorSetting1 = 0x00ffffff;
                                    App.iLedColor = LEDColor.Red;
                                }
                                else
                                {
                                    App.LedObj.iTrueColorSetting = 0x0000ff00;
                                    App.LedObj.iTrueColorSetting1 = 0x0000ff00;
                                    App.iLedColor = LEDColor.Green;
                                }
                                break;
                        }
                        WrReg(LedType.AudioLed);
                        WrReg(LedType.TrueColorLed);
                        // Cleared only after the defaults are written, so an exception before this
                        // point repeats the first-run setup on the next start.
                        microsoftKey.SetValue("FirstRun", 0x00, RegistryValueKind.DWord);
                        bRet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex131]: Get FirstRun flag fail, " + ex.Message, true);
            }
            finally
            {
                if (microsoftKey != null)
                {
                    microsoftKey.Close();
                }
            }
            return bRet;
        }

        private void SetRearLedFunc()
        {
        }

        /// <summary>
        /// Stores the rear panel state but writes it to the registry only while the audio LED is
        /// not off.
        /// </summary>
        private void SetRearLedFunc(bool bEnable)
        {
            if (bEnable)
            {
                App.iRearLedVal = RearPanelLedMode.LedOn;
            }
            else
            {
                App.iRearLedVal = RearPanelLedMode.LedOff;
            }
            if (App.iAudioLed != AudioLedMode.LedOff)
            {
                WrReg(LedType.RearPanelLed);
            }
        }

        private void SetTrueColorCtrlState(bool bEnable)
        {
            if (bEnable)
            {
                SetLedColorModeRdoBtnState(true);
                SetTrueColorMode();
            }
            else
            {
                SetLedColorModeRdoBtnState(false);
            }
        }

        /// <summary>
        /// Only COLOR_CHOOSE has a control to check.
        /// </summary>
        private void SetTrueColorMode()
        {
            switch (App.iLedColorMode)
            {
                case LedColorMode.COLOR_CHOOSE:
                    rdoColorChoose.bIsChecked = true;
                    break;
                case LedColorMode.COLOR_AUTO:
                    break;
                case LedColorMode.COLOR_DEFAULT:
                    break;
            }
        }

        /// <summary>
        /// Writes one named value to the AmbientLED key. Only the String and DWord kinds are
        /// written; other kinds write nothing. A null key or an exception is logged.
        /// </summary>
        private void WrReg(string Name, object val, RegistryValueKind valKind)
        {
            RegistryKey microsoftKey = Registry.LocalMachine;
            string instKey = @"Software\Gigabyte\AppCenter\ApInfo\AmbientLED";
            try
            {
                microsoftKey = microsoftKey.OpenSubKey(instKey, true);
                if (microsoftKey != null)
                {
                    switch (valKind)
                    {
                        case RegistryValueKind.String:
                            microsoftKey.SetValue(Name, val, RegistryValueKind.String);
                            break;
                        case RegistryValueKind.DWord:
                            microsoftKey.SetValue(Name, val, RegistryValueKind.DWord);
                            break;
                    }

                }
                else
                {
                    App.eLog.wrLog("[err73]: OpenSubKey for Ambient return null.", true);
                }
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex150]: Write Ambient key value fail, " + ex.Message, true);
            }
            finally
            {
                if (microsoftKey != null)
                {
                    microsoftKey.Close();
                    microsoftKey = null;
                }
            }
        }

        /// <summary>
        /// Saves the App field for lType under the names GetSetting reads back. The true colors are
        /// cast to int, so values above int.MaxValue are stored with the same bit pattern.
        /// </summary>
        internal void WrReg(LedType lType)
        {
            RegistryKey microsoftKey = Registry.LocalMachine;
            string instKey = @"Software\Gigabyte\AppCenter\ApInfo\AmbientLED";
            try
            {
                microsoftKey = microsoftKey.OpenSubKey(instKey, true);

                if (microsoftKey != null)
                {
                    switch (lType)
                    {
                        case LedType.AudioLed:
                            microsoftKey.SetValue("AudioLedMode", App.iAudioLed, RegistryValueKind.DWord);
                            break;
                        case LedType.RearPanelLed:
                            microsoftKey.SetValue("RearPanelLedMode", App.iRearLedVal, RegistryValueKind.DWord);
                            break;
                        case LedType.ThreeColorLed:
                            microsoftKey.SetValue("LedColor", App.iLedColor, RegistryValueKind.DWord);
                            break;
                        case LedType.TrueColorLed:
                            microsoftKey.SetValue("TrueColor", (int)App.LedObj.iTrueColorSetting, RegistryValueKind.DWord);
                            microsoftKey.SetValue("TrueColor1", (int)App.LedObj.iTrueColorSetting1, RegistryValueKind.DWord);
                            break;
                        case LedType.ColorLedMode:
                            microsoftKey.SetValue("LedColorMode", App.iLedColorMode, RegistryValueKind.DWord);
                            break;
						default:
							break;
                    }
                }
                else
                {
                    App.eLog.wrLog("[err71]: OpenSubKey for Ambient return null.", true);
                }
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex149]: Write Ambient key value fail, " + ex.Message, true);
            }
            finally
            {
                if (microsoftKey != null)
                {
                    microsoftKey.Close();
                    microsoftKey = null;
                }
            }
        }


        /// <summary>
        /// On resume the audio LED mode is sent again. Controllers with LedFuncType 6 or more also
        /// get random true-color mode and the interval back when the color mode is COLOR_AUTO.
        /// Older ones get the three-color code and, from type 3 up, the rear panel state. On
        /// suspend the current settings are saved.
        /// </summary>
        void OnPowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                case Microsoft.Win32.PowerModes.Resume:
                    App.LedObj.SetAudioLed(App.iAudioLed);
                    if (App.LedObj.LedFuncType >= 6)
                    {
                        if (App.iLedColorMode == LedColorMode.COLOR_AUTO)
                        {
                            App.LedObj.SetTrueColorMode((int)LedColorTrueMode.RANDOM_MODE);
                            // Integer division: 5000 / 1000 gives 5 s. Every table entry is a
                            // whole number of seconds.
                            App.LedObj.SetTrueColorMode(TimeSpan.FromSeconds((timeInterval2[App.Intev_idx] / 1000)));
                        }
                    }
                    else
                    {
                        App.LedObj.SetLedColor((uint)App.iLedColor);
                        if (App.LedObj.LedFuncType >= 3)
                        {
                            if (App.iRearLedVal == RearPanelLedMode.LedOn)
                            {
                                App.LedObj.SetRearPanelLed(true);
                            }
                            else
                            {
                                App.LedObj.SetRearPanelLed(false);
                            }
                        }
                    }
					break;

                case Microsoft.Win32.PowerModes.Suspend:
                    if (App.LedObj != null)
                    {
                        App.LedObj.SaveLedSetting(App.iAudioLed, App.iRearLedVal, App.iLedColor);
                    }
                    break;
            }
        }
		#region mouse event
		/// <summary>
		/// Hover feedback: a hand cursor and the "on" image for the close and minimize images.
		/// </summary>
		private void img_MouseEnter(object sender, MouseEventArgs e)
        {
            Image img = sender as Image;
            if (img == null)
                return;
            switch (img.Name)
            {
                case "img_Close":
                    this.Cursor = Cursors.Hand;

                    // set image's source
                    img.Source = new BitmapImage(new Uri("pack://application:,,/Images/close_on.png"));
                    break;
                case "img_Min":
                    this.Cursor = Cursors.Hand;

                    // set image's source
                    img.Source = new BitmapImage(new Uri("pack://application:,,/Images/min_on.png"));
                    break;
                default:
                    break;
            }
        }

        private void img_MouseLeave(object sender, MouseEventArgs e)
        {
            Image img = sender as Image;
            if (img == null)
                return;

            this.Cursor = Cursors.Arrow;

            switch (img.Name)
            {
                case "img_Close":
                    // set image's source
                    img.Source = new BitmapImage(new Uri("pack://application:,,/Images/close_nor.png"));
                    break;
                case "img_Min":
                    // set image's source
                    img.Source = new BitmapImage(new Uri("pack://application:,,/Images/min_nor.png"));
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Marks the press handled and records which image was pressed, so the release acts only
        /// when the press started on that image.
        /// </summary>
        private void img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            if (img == null)
                return;

            switch (img.Name)
            {
                case "img_Close":
                    // set image's source
                    img.Source = new BitmapImage(new Uri("pack://application:,,/Images/close_dwn.png"));
                    bClosePressed = true;
                    break;
                case "img_Min":
                    // set image's source
                    img.Source = new BitmapImage(new Uri("pack://application:,,/Images/min_dwn.png"));
                    bMinPressed = true;
                    break;
                default:
                    break;
            }
            e.Handled = true;
        }


        private void img_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            if (img == null)
                return;

            switch (img.Name)
            {
                case "img_Close":
                    if (bClosePressed)
                    {
                        // This reduces to: close unless the mode is neither LedNotSupport nor
                        // LedOff and the color is LEDColor.Auto. Example: LedOn with Auto only
                        // makes the window invisible, keeping the process and its color timer
                        // alive; LedOn with Red closes it.
                        if ((App.iAudioLed == AudioLedMode.LedNotSupport) ||
                            (App.iAudioLed == AudioLedMode.LedOff) ||
                            ((App.iAudioLed != AudioLedMode.LedOff) && (App.iLedColor != LEDColor.Auto)))
                        {
                            this.Close();
                        }
                        else
                        {
                            this.Opacity = 0;
                            ShowInTaskbar = false;
                        }
                    }
                    break;
                case "img_Min":
                    // set image's source
                    img.Source = new BitmapImage(new Uri("pack://application:,,/Images/min_on.png"));
                    // Minimizes only if the press started on this image; the flag is cleared for
                    // the next click.
                    if (bMinPressed == true)
                    {
                        bMinPressed = false;
                        this.WindowState = WindowState.Minimized;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Lets the borderless window be dragged by pressing anywhere on it.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion

        private void Switch_Handler(CheckBox checkBox)
        {
            bool bEnable = checkBox.IsChecked.Value;
            switch (checkBox.Name)
            {
                case "ckbx_audLedMode":
                    EnableLedCtrl(bEnable);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A guard raised by code is consumed here, so only real user toggles reach Switch_Handler.
        /// </summary>
        private void Switch_CheckStateChanged(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null)
                return;
            if (bFromSetIsCheckedProperty)
            {
                bFromSetIsCheckedProperty = false;
                return;
            }
            Switch_Handler(checkBox);
        }

        /// <summary>
        /// Keeps the previous color so that choosing Auto resumes the cycle after it through
        /// GetColorSeqIdx. It then either starts the cycle timer, or stops it and sends the fixed
        /// color, and saves LedColor. An unknown control name leaves App.iLedColor unchanged, but
        /// the color is still sent again and saved.
        /// </summary>
        private void NotifyLedColorRdoBtnChecked(object sender, EventArgs e)
        {
            ucRadioButton2 ucLedColorRadioBtn = sender as ucRadioButton2;
            int value = 0;
            if (ucLedColorRadioBtn == null)
                return;
            value = (int)App.iLedColor;
            CheckedLedColorRdioBtn(App.iLedColor, false);
            switch (ucLedColorRadioBtn.Name)
            {
                case "rdoBlue":
                    CheckedLedColorRdioBtn(LEDColor.Blue, true);
                    App.iLedColor = LEDColor.Blue;
                    break;
                case "rdoGreen":
                    CheckedLedColorRdioBtn(LEDColor.Green, true);
                    App.iLedColor = LEDColor.Green;
                    break;
                case "rdoLightGreen":
                    CheckedLedColorRdioBtn(LEDColor.Light_Green, true);
                    App.iLedColor = LEDColor.Light_Green;
                    break;
                case "rdoRed":
                    CheckedLedColorRdioBtn(LEDColor.Red, true);
                    App.iLedColor = LEDColor.Red;
                    break;
                case "rdoPink":
                    CheckedLedColorRdioBtn(LEDColor.Pink, true);
                    App.iLedColor = LEDColor.Pink;
                    break;
                case "rdoYellow":
                    CheckedLedColorRdioBtn(LEDColor.Yellow, true);
                    App.iLedColor = LEDColor.Yellow;
                    break;
                case "rdoWhite":
                    CheckedLedColorRdioBtn(LEDColor.White, true);
                    App.iLedColor = LEDColor.White;
                    break;
                case "rdoAuto":
                    CheckedLedColorRdioBtn(LEDColor.Auto, true);
                    App.iLedColor = LEDColor.Auto;
                    break;
            }
            if (App.iLedColor == LEDColor.Auto)
            {
                GetColorSeqIdx(value);
                StartTimer2();
            }
            else
            {
                StopTimer2();
                App.LedObj.SetLedColor((uint)App.iLedColor);
            }

            WrReg(LedType.ThreeColorLed);
        }

        /// <summary>
        /// One worker-driven step of the color cycle, run only for controllers below LedFuncType 6;
        /// those at 6 or above are cycled through SetTrueColorMode instead. It wraps after index 6.
        /// </summary>
        private void RollingColor(object sender)
        {
            if (App.LedObj.LedFuncType < 6)
            {
                App.LedObj.SetLedColor((uint)iColorSeqAry[iSeqIdx]);
                if (iSeqIdx < 6)
                {
                    iSeqIdx++;
                }
                else
                {
                    iSeqIdx = 0;
                }
            }
        }

        /// <summary>
        /// Maps the clicked radio's name to a pending mode and applies it. A name with no case
        /// changes nothing.
        /// </summary>
        private void RadioBtn_Click(object sender, EventArgs e)
        {
            ucRadioButton ucRdoBtn = sender as ucRadioButton;
            bool bTimerControl = false;

            if (ucRdoBtn != null)
            {
                switch (ucRdoBtn.Name)
                {
                    case "rStill":
                        iAudLedNewVal = AudioLedMode.LedOn;
                        bTimerControl = true;
                        break;
                    case "rPulse":
                        iAudLedNewVal = AudioLedMode.LedBreath;
                        bTimerControl = true;
                        break;
                    case "rBeat":
                        iAudLedNewVal = AudioLedMode.LedTempo;
                        bTimerControl = true;
                        break;
                    case "rColorCycle":
                        iAudLedNewVal = AudioLedMode.LedColorCycle;
                        bTimerControl = true;
                        break;
                    case "rFlash":
                        iAudLedNewVal = AudioLedMode.LedFlash;
                        bTimerControl = true;
                        break;
                    case "rDoubleFlash":
                        iAudLedNewVal = AudioLedMode.LedDoubleFlash;
                        bTimerControl = true;
                        break;
                    case "rRandom":
                        iAudLedNewVal = AudioLedMode.LedRanDom;
                        bTimerControl = true;
                        break;
					default:
						break;
                }

                if (bTimerControl)
                {
                    SetAudioLEDFunc();
                }
            }
        }

        /// <summary>
        /// Unchecks the current color-mode radio, checks the new one, then commits and saves the
        /// mode. An unknown name keeps the previous iLedColorModeNewVal.
        /// </summary>
        private void LedColorMode_RadioBtn_Click(object sender, EventArgs e)
        {
            string rName = "";

			UserControl ucRdoBtn = sender as UserControl;
            if (ucRdoBtn == null)
                return;
            rName = ucRdoBtn.Name;
            CheckLedColorRdoBtn(App.iLedColorMode, false);
            switch (rName)
            {
                case "rdoColorChoose":
                    iLedColorModeNewVal = LedColorMode.COLOR_CHOOSE;
                    break;

                case "rdoColorAuto":
                    iLedColorModeNewVal = LedColorMode.COLOR_AUTO;
                    break;
                case "rdoColorDef":
                    iLedColorModeNewVal = LedColorMode.COLOR_DEFAULT;
                    break;
            }
            CheckLedColorRdoBtn(iLedColorModeNewVal, true);
            App.iLedColorMode = iLedColorModeNewVal;
            WrReg(LedType.ColorLedMode);
        }
        #region func event handle.
        /// <summary>
        /// The slider value is the index into timeInterval2. It is saved, then sent to the hardware
        /// cycle for LedFuncType 6 or more, or used to restart the software timer otherwise.
        /// Example: value 1 gives 3000 ms, which is 3 s.
        /// </summary>
        private void colorChgIntev_slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider sld = sender as Slider;
            if (sld == null)
                return;
            if (bFromSetSliderValueProperty)
            {
                bFromSetSliderValueProperty = false;
                return;
            }
            App.Intev_idx = (int)sld.Value;
            WrReg("IntervalIdx", sld.Value, RegistryValueKind.DWord);

            if (App.LedObj.LedFuncType >= 6)
            {
                App.LedObj.SetTrueColorMode(TimeSpan.FromSeconds((timeInterval2[App.Intev_idx] / 1000)));
            }
            else
            {
                StartTimer2();
            }
        }

        private void onDragCompleted(object sender, DragCompletedEventArgs e)
        {
            Slider sld = sender as Slider;
            int k = (int)sld.Value;
        }
        #endregion

        /// <summary>
        /// Disabling saves LedBarValue and shows Auto; enabling restores the saved value, which is
        /// -1 if the slider was never disabled.
        /// </summary>
        private void ledColor_slider_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Slider sld = sender as Slider;
            if (sld == null)
                return;

            if (sld.IsEnabled == true)
            {
                (System.Windows.Application.Current as App).LedBarValue = iSliderVal;
            }
            else
            {
                iSliderVal = (System.Windows.Application.Current as App).LedBarValue;
                (System.Windows.Application.Current as App).LedBarValue = (int)LEDColor.Auto;
            }
        }

        /// <summary>
        /// Always saves the LED settings. In beat mode the close is cancelled and the window only
        /// hides with STOP written, so the process keeps running and can be shown again when
        /// RUNNING is written.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            App.LedObj.SaveLedSetting(App.iAudioLed, App.iRearLedVal, App.iLedColor);

			if (App.iAudioLed == AudioLedMode.LedTempo)
			{
				m_registryKeyManager.WriteDwordValue(RegistryHive.LocalMachine, Subkey, REG_MAIN_WINDOW_STATUS, VAL_STATUS_STOP);
				e.Cancel = true;
				Hide();
			}
		}

        /// <summary>
        /// Runs off the UI thread, so ShowUI is marshalled with Dispatcher.Invoke. Only messages
        /// whose first character is '1' show the window; the rest are only logged.
        /// </summary>
        private void MsgReached(object sender, MsgNotifydEventArgs e)
        {
			App.eLog.wrLog("Received mailslot msg: " + e.Msg, true);
			
			if (e.Msg.Substring(0, 1) == "1")
            {
                this.Dispatcher.Invoke(ShowUI);
            }
        }

        /// <summary>
        /// The tcs1 radio selects wave mode; any other sender selects random mode.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as RadioButton).Name == "tcs1")
            {
                //rainbo color
                App.LedObj.SetTrueColorMode((int)LedColorTrueMode.WAVE_MODE);
            }
            else
            {
                App.LedObj.SetTrueColorMode((int)LedColorTrueMode.RANDOM_MODE);
                //flash
            }
        }

        private void _colorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
        }

        /// <summary>
        /// LedFuncSupported must run first, because it fills LedFuncType, uChipId, ioPinConfigType
        /// and the mode flags used here. It also rejects boards it does not list for families 4 and
        /// 6.
        /// </summary>
        private bool Initial_v4()
        {
            if (LedFuncSupported() == 0)
            {
                return false;
            }
            // Only families 4, 6, 7 and 8 are accepted, and only with an IT8688 controller, the one
            // mncLedObj drives.
            if (siv_Pid== 0x04)
            {
                LedCtrlBy = GetLedCtrlBy();
                if (LedCtrlBy != LED_CTRL_BY.IT8688)
                {
                    return false;
                }
                if (LedCtrlBy == LED_CTRL_BY.IT8688)
                {
                    mncLedObj = new monocled.MncLedCtrl();
                    mncLedObj.iManufacter = (int)m_Platform;
                    mncLedObj.uPid = siv_Pid;
                    mncLedObj.uChipId = uChipId;
                    mncLedObj.GpioPinConfigType = ioPinConfigType;
                }
                return true;
            }
            else if (siv_Pid== 0x06)
            {
                LedCtrlBy = GetLedCtrlBy();
                // For family 6, GetLedCtrlBy yields only IT8688 or Unknown, so mncLedObj is built
                // whenever this branch accepts.
                if (LedCtrlBy == LED_CTRL_BY.Unknown)
                {
                    return false;
                }
                if (LedCtrlBy == LED_CTRL_BY.IT8688)
                {
                    mncLedObj = new monocled.MncLedCtrl();
                    mncLedObj.iManufacter = (int)m_Platform;
                    mncLedObj.uPid = siv_Pid;
                    mncLedObj.uChipId = uChipId;
                    mncLedObj.GpioPinConfigType = ioPinConfigType;
                }
                return true;
            }
            else if (siv_Pid== 0x07)
            {
                // Families 7 and 8 always get IT8688 from GetLedCtrlBy's default branch.
                LedCtrlBy = GetLedCtrlBy();
                if (LedCtrlBy == LED_CTRL_BY.Unknown)
                {
                    return false;
                }
                if (LedCtrlBy == LED_CTRL_BY.IT8688)
                {
                    mncLedObj = new monocled.MncLedCtrl();
                    mncLedObj.iManufacter = (int)m_Platform;
                    mncLedObj.uPid = siv_Pid;
                    mncLedObj.uChipId = uChipId;
                    mncLedObj.GpioPinConfigType = ioPinConfigType;
                }
                return true;
            }
            else if (siv_Pid == 0x08)
            {
                LedCtrlBy = GetLedCtrlBy();
                if (LedCtrlBy == LED_CTRL_BY.Unknown)
                {
                    return false;
                }
                if (LedCtrlBy == LED_CTRL_BY.IT8688)
                {
                    mncLedObj = new monocled.MncLedCtrl();
                    mncLedObj.iManufacter = (int)m_Platform;
                    mncLedObj.uPid = siv_Pid;
                    mncLedObj.uChipId = uChipId;
                    mncLedObj.GpioPinConfigType = ioPinConfigType;
                }
                return true;
            }
            // Any other family is rejected.
            return false;
        }

        /// <summary>
        /// Unpacks LedIdv4 into fields, then sets the mode flags and monoPlatform when the family,
        /// board and function type match. Example: 0x00452000 gives uChipId 0, ModelType 0,
        /// LedFuncType 4 and ioPinConfigType 5. It returns 0 for a family-4 or family-6 board not
        /// listed; otherwise it returns LedFuncType even when the type check fails, and
        /// GetLedCtrlBy then rejects those cases.
        /// </summary>
        private uint LedFuncSupported()
        {
            uChipId = LedIdv4 >> 27;
            LedFuncType = (LedIdv4 >> 20) & 0x0F;
            ModelType = (LedIdv4 >> 24) & 0x07;
            ioPinConfigType = (LedIdv4 >> 16) & 0x0F;
            if (siv_Pid == 0x04)
            {
				switch (MB_Id)
                {
                    case MBIdentify.I_Z370:
                    case MBIdentify.I_Z390:
                        // Types 4 to 6 only, the same range GetLedCtrlBy maps to IT8688 for boards
                        // other than X570.
                        if ((LedFuncType > 0x03) && (LedFuncType < 0x07))
                        {
                            monoPlatform = MonocPlatform.I_Z390_Mono_IT8688;
                            bBreathSupport = ModeSupport((uint)MODE_BitMask.BREATH_MODE);
                            bBeatSupport = ModeSupport((uint)MODE_BitMask.BEAT_MODE);
                            bAutoSupport = ModeSupport((uint)MODE_BitMask.COLORCYCLE_MODE);
                            bFlashSupport = ModeSupport((uint)MODE_BitMask.FLASH_MODE);
                            bDFlashSupport = ModeSupport((uint)MODE_BitMask.EVENT_MODE);
                        }
                        break;
                    case MBIdentify.A_X570:
                        if (LedFuncType == 0x0B)
                        {
                            monoPlatform = MonocPlatform.A_X570_Mono_IT8688;
                            bBreathSupport = ModeSupport((uint)MODE_BitMask.BREATH_MODE);
                            bBeatSupport = ModeSupport((uint)MODE_BitMask.BEAT_MODE);
                            bAutoSupport = ModeSupport((uint)MODE_BitMask.COLORCYCLE_MODE);
                            bFlashSupport = ModeSupport((uint)MODE_BitMask.FLASH_MODE);
                            bDFlashSupport = ModeSupport((uint)MODE_BitMask.EVENT_MODE);
                        }
                        break;
                    default:
                        return 0;
                } 
            }
            else if (siv_Pid == 0x06)
            {
				switch (MB_Id)
                {
                    case MBIdentify.I_Z490:
                        if (LedFuncType == 0x01)
                        {
                            monoPlatform = MonocPlatform.I_Z390_Mono_IT8688;
                            bBreathSupport = ModeSupport((uint)MODE_BitMask.BREATH_MODE);
                            bBeatSupport = ModeSupport((uint)MODE_BitMask.BEAT_MODE);
                            bAutoSupport = ModeSupport((uint)MODE_BitMask.COLORCYCLE_MODE);
                            bFlashSupport = ModeSupport((uint)MODE_BitMask.FLASH_MODE);
                            bDFlashSupport = ModeSupport((uint)MODE_BitMask.EVENT_MODE);
                        }
                        break;
                    case MBIdentify.I_B460:
                        // Type 1 on I_B460 means on/off only with no mode flags, so every mode
                        // radio except rStill stays disabled.
                        if(LedFuncType == 0x01)
                        {
                            monoPlatform = MonocPlatform.I_Z390_Mono_IT8688;
                            bOnOffOnly = true;
                        }
                        else if (0x01 < LedFuncType && LedFuncType < 0x06)
                        {
                            monoPlatform = MonocPlatform.I_Z390_Mono_IT8688;
                            bBreathSupport = ModeSupport((uint)MODE_BitMask.BREATH_MODE);
                            bBeatSupport = ModeSupport((uint)MODE_BitMask.BEAT_MODE);
                            bAutoSupport = ModeSupport((uint)MODE_BitMask.COLORCYCLE_MODE);
                            bFlashSupport = ModeSupport((uint)MODE_BitMask.FLASH_MODE);
                            bDFlashSupport = ModeSupport((uint)MODE_BitMask.EVENT_MODE);
                        }
                        break;
                    case MBIdentify.I_H410:
                        if (LedFuncType == 0x03)
                        {
                            monoPlatform = MonocPlatform.I_Z390_Mono_IT8688;
                            bBreathSupport = ModeSupport((uint)MODE_BitMask.BREATH_MODE);
                            bBeatSupport = ModeSupport((uint)MODE_BitMask.BEAT_MODE);
                            bAutoSupport = ModeSupport((uint)MODE_BitMask.COLORCYCLE_MODE);
                            bFlashSupport = ModeSupport((uint)MODE_BitMask.FLASH_MODE);
                            bDFlashSupport = ModeSupport((uint)MODE_BitMask.EVENT_MODE);
                            break;
                        }
                        else if (LedFuncType == 0x01)
                        {
                            monoPlatform = MonocPlatform.I_Z390_Mono_IT8688;
                            bBreathSupport = ModeSupport((uint)MODE_BitMask.BREATH_MODE);
                            bBeatSupport = ModeSupport((uint)MODE_BitMask.BEAT_MODE);
                            bAutoSupport = ModeSupport((uint)MODE_BitMask.COLORCYCLE_MODE);
                            bFlashSupport = ModeSupport((uint)MODE_BitMask.FLASH_MODE);
                            bDFlashSupport = ModeSupport((uint)MODE_BitMask.EVENT_MODE);
                            break;
                        }
                        else if (LedFuncType == 0x04)
                        {
                            monoPlatform = MonocPlatform.I_Z390_Mono_IT8688;
                            bBreathSupport = ModeSupport((uint)MODE_BitMask.BREATH_MODE);
                            bBeatSupport = ModeSupport((uint)MODE_BitMask.BEAT_MODE);
                            bAutoSupport = ModeSupport((uint)MODE_BitMask.COLORCYCLE_MODE);
                            bFlashSupport = ModeSupport((uint)MODE_BitMask.FLASH_MODE);
                            bDFlashSupport = ModeSupport((uint)MODE_BitMask.EVENT_MODE);
                            break;
                        }
                        break;
                    default:
                        return 0;
                }
            }
            else if (siv_Pid== 0x07)
            {
                // Families 7 and 8 skip the board checks and take the flags straight from the id
                // bits.
                bBreathSupport = ModeSupport((uint)MODE_BitMask.BREATH_MODE);
                bBeatSupport = ModeSupport((uint)MODE_BitMask.BEAT_MODE);
                bAutoSupport = ModeSupport((uint)MODE_BitMask.COLORCYCLE_MODE);
                bFlashSupport = ModeSupport((uint)MODE_BitMask.FLASH_MODE);
                bDFlashSupport = ModeSupport((uint)MODE_BitMask.EVENT_MODE);
                monoPlatform = MonocPlatform.I_Z390_Mono_IT8688;
            }
            else if (siv_Pid== 0x08)
            {
                bBreathSupport = ModeSupport((uint)MODE_BitMask.BREATH_MODE);
                bBeatSupport = ModeSupport((uint)MODE_BitMask.BEAT_MODE);
                bAutoSupport = ModeSupport((uint)MODE_BitMask.COLORCYCLE_MODE);
                bFlashSupport = ModeSupport((uint)MODE_BitMask.FLASH_MODE);
                bDFlashSupport = ModeSupport((uint)MODE_BitMask.EVENT_MODE);
                monoPlatform = MonocPlatform.I_Z390_Mono_IT8688;
            }
            return LedFuncType;
        }

        /// <summary>
        /// A mode is supported when its mask bit is set in LedIdv4, and never when LedFuncType is
        /// 0.
        /// </summary>
        private bool ModeSupport(uint bitmask)
        {
            if (LedFuncType == 0)
            {
               return false;
            }
            return ((LedIdv4 & bitmask) != 0);
        }

        /// <summary>
        /// Example for family 4 on a board other than X570: type 8 gives IT8297, 5 gives IT8688, 2
        /// gives CannonLake_PCH and 0 gives Unknown. Family 6 accepts only the listed board and
        /// type pairs. Any other family falls through to IT8688.
        /// </summary>
        private LED_CTRL_BY GetLedCtrlBy()
        {
            LED_CTRL_BY _ledCtrlBy = LED_CTRL_BY.Unknown;
            switch (siv_Pid)
            {
                case 0x04:
                    if (MB_Id == MBIdentify.A_X570)
                    {
                        if (LedFuncType == 0x0B)
                            _ledCtrlBy = LED_CTRL_BY.IT8688;
                    }
                    else
                    {
                        if (LedFuncType > 0x06)
                        {
                            _ledCtrlBy = LED_CTRL_BY.IT8297;
                        }
                        else if ((LedFuncType > 0x03) && (LedFuncType < 0x07))
                        {
                            _ledCtrlBy = LED_CTRL_BY.IT8688;
                        }
                        else if ((LedFuncType > 0x00) && (LedFuncType < 0x04))
                        {
                            _ledCtrlBy = LED_CTRL_BY.CannonLake_PCH;
                        }
                    }
                    break;
                case 0x06:
                    if (MB_Id == MBIdentify.I_Z490)
                    {
                        if (LedFuncType == 0x01)
                            _ledCtrlBy = LED_CTRL_BY.IT8688;
                    }
                    else if (MB_Id == MBIdentify.I_B460)
                    {
                        if (0x01 <= LedFuncType && LedFuncType < 0x06)
                            _ledCtrlBy = LED_CTRL_BY.IT8688;
                    }
                    else if (MB_Id == MBIdentify.I_H410)
                    {
                        if (LedFuncType == 0x03)
                        {
                            _ledCtrlBy = LED_CTRL_BY.IT8688;
                            break;
                        }
                        else if (LedFuncType == 0x01)
                        {
                            _ledCtrlBy = LED_CTRL_BY.IT8688;
                            break;
                        }
                        else if (LedFuncType == 0x04)
                        {
                            _ledCtrlBy = LED_CTRL_BY.IT8688;
                            break;
                        }
                    }
                    break;
                default:
                    _ledCtrlBy = LED_CTRL_BY.IT8688;
                    break;
            }
            return _ledCtrlBy;
        }

        /// <summary>
        /// The numbers match the raw board id from GetMBId, which the constructor casts directly.
        /// An unlisted number still casts but matches no case.
        /// </summary>
        public enum MBIdentify
        {
            UnknownMB = 0x00,
            I_200Ser = 0x01,
            I_X299 = 0x02,
            I_B360 = 0x03,
            I_Z370 = 0x04,
            I_H370 = 0x05,
            I_Z390 = 0x06,
            I_H310 = 0x07,
            I_Z490 = 0x08,
            I_B460 = 0x09,
            I_H410 = 0x0A,
            I_H470 = 0x0B,
            I_H510 = 0x0C,
            A_AM4 = 0x65,
            A_AX370 = 0x66,
            A_X399 = 0x67,
            A_AX470 = 0x68,
            A_B450 = 0x69,
            A_X570 = 0x6A,
        };

		/// <summary>
		/// Reads the first CPU's ProcessorNameString and sets m_Platform by a case-insensitive
		/// substring test, checking "intel" before "amd". It returns ERROR_INVALID_OPERATION when
		/// the key or name is missing or reading throws. A name containing neither word leaves
		/// m_Platform Unknown but still returns ERROR_SUCCESS.
		/// </summary>
		private uint GetPlatform()
		{
			uint uRet = ERROR_SUCCESS;
			RegistryKey microsoftKey = Registry.LocalMachine;
			string instKey = @"HARDWARE\DESCRIPTION\System\CentralProcessor\0";
			try
			{
				microsoftKey = microsoftKey.OpenSubKey(instKey);
				if (microsoftKey != null)
				{
					string cpuName = (string)microsoftKey.GetValue("ProcessorNameString", "");
					if (!String.IsNullOrEmpty(cpuName))
					{
						if (cpuName.ToLower().Contains("intel") == true)
						{
							m_Platform = PLATFORM.Intel;
						}
						else if (cpuName.ToLower().Contains("amd") == true)
						{
							m_Platform = PLATFORM.AMD;
						}
					}
					else
					{
						uRet = ERROR_INVALID_OPERATION;   //can't the cpu brand string, return not support.
					}
				}
				else
				{
					uRet = ERROR_INVALID_OPERATION;
				}
			}
			catch (Exception ex)
			{
				uRet = ERROR_INVALID_OPERATION;
				App.eLog.wrLog("[ex391]: GetPlatform(), " + ex.Message, true);
			}
			finally
			{
				if (microsoftKey != null)
				{
					microsoftKey.Close();
				}
			}
			return uRet;
		}


        /// <summary>
        /// Sends one color through mncLedObj, passing -1 for the first two arguments.
        /// </summary>
        public void SetLedColor(uint led_color)
        {
            mncLedObj.SetLedMode_1(-1, -1, led_color, LedIdv4);
        }


		/// <summary>
		/// Resolves the base and sub key paths for productName and creates either one when missing.
		/// Errors are rethrown, so a failure here leaves the constructor with an exception.
		/// </summary>
		private void InitObjects(string productName)
		{
			try
			{
				if (m_registryKeyManager == null)
				{
					m_registryKeyManager = new RegistryKeyHandle();
				}

				BaseKey = RegistryHive.LocalMachine;
				
				string basekey, subKey;
				ProductName = productName;
				// Returns both paths; only the subkey is kept, as Subkey.
				RegistryGigabyteKeyPath.Get(productName, true, out basekey, out subKey);
				Subkey = subKey;
				//Create temp Subkey, low privilege for current login user
				if (!m_registryKeyManager.IsSubkeyExist(BaseKey, basekey))
				{
					m_registryKeyManager.CreateSubKey(BaseKey, basekey);
				}
				if (!m_registryKeyManager.IsSubkeyExist(BaseKey, subKey))
				{
					m_registryKeyManager.CreateSubKey(BaseKey, subKey);
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Runs only once, and watches only when BaseKey is LocalMachine. Backslashes are doubled,
		/// so A\B becomes A\\B, the same form the WQL queries in mntColorChange use for KeyPath.
		/// </summary>
		private void InitWatcher()
		{
			RegistryKey localMachine = Registry.LocalMachine;
			bool inited = false;
			if (this.m_registryValueChange != null)
			{
				return;
			}
			if (this.BaseKey == RegistryHive.LocalMachine)
			{
				localMachine = Registry.LocalMachine;
				inited = true;
			}
			else
			{
				inited = false;
			}

			if (inited)
			{
				string subkey = Subkey.Replace("\\", "\\\\");
				m_registryValueChange = new RegistryValueChange(localMachine, subkey, REG_MAIN_WINDOW_STATUS);
				m_registryValueChange.RegistryValueChanged += RegistryValueChange_RegistryValueChanged;
				m_registryValueChange.Start();
			}
		}

		/// <summary>
		/// Ignores notifications without a value name, then reads MainWindowStatus again. When it
		/// is RUNNING, the window is shown on the UI thread, and the brief Topmost brings it to the
		/// front.
		/// </summary>
		private void RegistryValueChange_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
		{
			UInt32 mainWindowStatus = 0;

			if (String.IsNullOrEmpty(e.RegistryValueChangeData.ValueName)) 
				return;
			if (String.IsNullOrWhiteSpace(e.RegistryValueChangeData.ValueName))
				return;

			m_registryKeyManager.ReadDwordValue(RegistryHive.LocalMachine, Subkey, REG_MAIN_WINDOW_STATUS, out mainWindowStatus);
			if (mainWindowStatus == VAL_STATUS_RUNNING)
			{
				Application.Current.Dispatcher.BeginInvoke
				(
					System.Windows.Threading.DispatcherPriority.Normal,
					new Action(() =>
					{
                        Topmost = true;
                        Show();
                        Topmost = false;
					})
				);
			}
		}
    }
}
