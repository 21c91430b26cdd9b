// Stand-in for the vendor environment-control libraries: command line options, the product's
// registry key path and the ids of the UI texts.
using System;
using System.Linq;

namespace Gigabyte.EnvironmentControl.Agent.Helper
{
    public static class CommandLineOptions
    {
        /// <summary>False when the command line holds /hide or /sa, the sign-in options LaunchApp passes.</summary>
        public static bool IsShowAmbientLed()
        {
            return !Environment.GetCommandLineArgs().Skip(1).Any(arg => arg == "/hide" || arg == "/sa");
        }
    }
}

namespace Gigabyte.EnvironmentControl.Service.AppCenter
{
    public static class RegistryGigabyteKeyPath
    {
        public static void Get(string product, bool bLocalMachine, out string basekey, out string subkey)
        {
            basekey = @"Software\Gigabyte\AppCenter\ApInfo";
            subkey = basekey + @"\" + product;
        }
    }
}

namespace Gigabyte.EnvironmentControl.EnvironmentUIParameter
{
    /// <summary>The ids of the texts in a language file.</summary>
    public enum UiTextName
    {
        AMBIENT_LED,
        REAR_PANEL_LED,
        LED_COLOR_THEME,
        COLOR_CHANGING_TIME_INTERVAL_INTERVAL,
        STILL_MODE,
        PULSE_MODE,
        BEAT_MODE,
        COLOR_CYCLE_MODE,
        FLASH_MODE,
        EVENT_MODE,
        THISPLATFORM_NOT_SUPPORT
    }
}
