/*
 * Wraps the XAML radio button rdoBtn: its text, checked state and enabled state pass straight
 * through, and its Click becomes NotifyClickEvent, with this control as the sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace AmbLED.myUserControl
{
    /// <summary>A radio button whose checked state the window sets itself; a click while enabled raises NotifyClickEvent.</summary>
    public partial class ucRadioButton : UserControl
    {
        public event EventHandler NotifyClickEvent;

        public ucRadioButton()
        {
            InitializeComponent();
        }

        public string RadioText
        {
            get { return rdoBtn.Content as string; }
            set { rdoBtn.Content = value; }
        }

        public bool bIsChecked
        {
            // An indeterminate (null) state reads as false.
            get { return rdoBtn.IsChecked == true; }
            set { rdoBtn.IsChecked = value; }
        }

        public bool bIsEnable
        {
            get { return IsEnabled; }
            set { IsEnabled = value; }
        }

        private void rdoBtn_Click(object sender, RoutedEventArgs e)
        {
            OnNotifyClick();
        }

        /// <summary>
        /// Protected so that a derived control can finish its own work before raising the event, as
        /// ucRadioButton3 does after a colour pick.
        /// </summary>
        protected void OnNotifyClick()
        {
            NotifyClickEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
