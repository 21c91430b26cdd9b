// Stand-in for the vendor's styled message box: a WPF message box.
using System.Windows;

namespace Gigabyte.MetroControls
{
    public static class MetroMessageBox
    {
        public static MessageBoxResult Show(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }
    }
}
