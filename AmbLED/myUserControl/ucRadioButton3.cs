/*
 * Extends ucRadioButton with a colour swatch beside the radio button. The swatch repaints whenever
 * App raises PropertyChanged for uColorSelected. A click on it opens the Windows Forms colour
 * dialog, and a confirmed pick is stored in LedObj and App, sent to the board and written to the
 * registry, in that order, before the click is reported.
 */
using AmbLED.LEDFunc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AmbLED.myUserControl
{
    /// <summary>
    /// The colour choice: the radio button with a swatch of App.uColorSelected beside it. A click on
    /// the swatch lets the user pick the LED colour, which is sent, shown and saved before
    /// NotifyClickEvent.
    /// </summary>
    public class ucRadioButton3 : ucRadioButton
    {
        /// <summary>
        /// Its Background stays unset until uColorSelected first changes.
        /// </summary>
        private Border swatch = new Border { Width = 40, Height = 20, BorderBrush = Brushes.White, BorderThickness = new Thickness(1), Cursor = Cursors.Hand };

        public ucRadioButton3()
        {
            // The base control's content is replaced by a horizontal panel holding the same radio
            // button and the swatch.
            Content = null;
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(rdoBtn);
            panel.Children.Add(swatch);
            Content = panel;
            swatch.MouseLeftButtonUp += swatch_MouseLeftButtonUp;

            App app = Application.Current as App;
            if (app != null)
            {
                app.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "uColorSelected")
                    {
                        uint c = app.uColorSelected;
                        // Splits the ARGB value by bytes; for example 0xFF80FF80 gives alpha 255,
                        // red 128, green 255, blue 128.
                        swatch.Background = new SolidColorBrush(Color.FromArgb((byte)(c >> 24), (byte)(c >> 16), (byte)(c >> 8), (byte)c));
                    }
                };
            }
        }

        private void swatch_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            App app = Application.Current as App;
            using (System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog())
            {
                // The cast keeps the bit pattern, so an opaque colour becomes a negative int.
                colorDialog.Color = System.Drawing.Color.FromArgb((int)app.uColorSelected);
                // A cancelled dialog changes nothing and raises no NotifyClickEvent.
                if (colorDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                // Forces full opacity on whatever the dialog returns.
                uint color = (uint)colorDialog.Color.ToArgb() | 0xFF000000;
                App.LedObj.iTrueColorSetting = App.LedObj.iTrueColorSetting1 = color;
                app.uColorSelected = color;
                MainWindow mainWindow = (MainWindow)Window.GetWindow(this);
                mainWindow.SetLedColor(color);
                mainWindow.WrReg(LedType.TrueColorLed);
            }
            OnNotifyClick();
        }
    }
}
