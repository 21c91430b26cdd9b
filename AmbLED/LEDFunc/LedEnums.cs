namespace AmbLED.LEDFunc
{
    public enum AudioLedMode
    {
        LedOff,
        LedOn,
        LedBreath,
        LedTempo,
        LedColorCycle,
        LedFlash,
        LedDoubleFlash,
        LedRanDom,
        LedNotSupport
    }

    public enum LedColorMode
    {
        COLOR_DEFAULT = 0,
        COLOR_CHOOSE = 1,
        /// <summary>LaunchApp reads 2 as automatic mode.</summary>
        COLOR_AUTO = 2
    }

    /// <summary>Codes 1 to 7 are the colours software rolling shows; Auto (8) starts rolling.</summary>
    public enum LEDColor
    {
        Blue = 1,
        Green,
        Light_Green,
        Red,
        Pink,
        Yellow,
        White,
        Auto = 8,
        Orange
    }

    public enum RearPanelLedMode
    {
        LedOff,
        LedOn
    }

    public enum LedType
    {
        AudioLed,
        RearPanelLed,
        ThreeColorLed,
        TrueColorLed,
        TrueColorLed1,
        ColorLedMode
    }

    public enum LedColorTrueMode
    {
        WAVE_MODE,
        RANDOM_MODE
    }

    /// <summary>One bit of the v4 LED id a mode; bits 12 and up hold the id's other fields.</summary>
    public enum MODE_BitMask : uint
    {
        BREATH_MODE = 0x01,
        BEAT_MODE = 0x02,
        COLORCYCLE_MODE = 0x04,
        FLASH_MODE = 0x08,
        EVENT_MODE = 0x10
    }
}
