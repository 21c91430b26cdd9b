using System.Windows.Controls;

namespace AmbLED.myUserControl
{
    /// <summary>The LED colour button that NotifyLedColorRdoBtnChecked casts to; no window holds one.</summary>
    public class ucRadioButton2 : UserControl
    {
    }
}
