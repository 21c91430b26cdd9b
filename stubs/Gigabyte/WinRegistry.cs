// Stand-in for the vendor registry library: a registry key handle and a watcher of one value,
// through Microsoft.Win32's registry and WMI's RegistryValueChangeEvent (System.Management).
using Microsoft.Win32;
using System;
using System.Management;

namespace Gigabyte.WinRegistry
{
    public class RegistryKeyHandle
    {
        public bool IsSubkeyExist(RegistryHive hive, string subkey)
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(hive, RegistryView.Default).OpenSubKey(subkey))
            {
                return key != null;
            }
        }

        public void CreateSubKey(RegistryHive hive, string subkey)
        {
            RegistryKey.OpenBaseKey(hive, RegistryView.Default).CreateSubKey(subkey).Close();
        }

        /// <summary>Gives 0 when the key or the value is missing.</summary>
        public void ReadDwordValue(RegistryHive hive, string subkey, string name, out uint value)
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(hive, RegistryView.Default).OpenSubKey(subkey))
            {
                value = unchecked((uint)(int)((key == null) ? 0 : key.GetValue(name, 0)));
            }
        }

        public void WriteDwordValue(RegistryHive hive, string subkey, string name, uint value)
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(hive, RegistryView.Default).CreateSubKey(subkey))
            {
                key.SetValue(name, unchecked((int)value), RegistryValueKind.DWord);
            }
        }
    }

    public class RegistryValueChangeData
    {
        public string ValueName { get; set; }
    }

    public class RegistryValueChangedEventArgs : EventArgs
    {
        public RegistryValueChangeData RegistryValueChangeData { get; set; }
    }

    public class RegistryValueChange
    {
        private ManagementEventWatcher watcher;

        public event EventHandler<RegistryValueChangedEventArgs> RegistryValueChanged;

        /// <summary>Watches one value; the subkey comes already escaped for WQL.</summary>
        public RegistryValueChange(RegistryKey hive, string subkey, string valueName)
        {
            watcher = new ManagementEventWatcher(new WqlEventQuery(string.Format(
                "SELECT * FROM RegistryValueChangeEvent WHERE Hive = '{0}' AND KeyPath = '{1}' AND ValueName = '{2}'", hive.Name, subkey, valueName)));
            watcher.EventArrived += (sender, e) => RegistryValueChanged?.Invoke(this, new RegistryValueChangedEventArgs
            {
                RegistryValueChangeData = new RegistryValueChangeData { ValueName = (string)e.NewEvent["ValueName"] }
            });
        }

        public void Start()
        {
            watcher.Start();
        }
    }
}
