using System;
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.Common.Interfaces;
using Microsoft.Win32;

namespace Dranetia.Phoenix.Common.Windows.Registry
{
    public class RegistryUtils : IRegistryUtils
    {
        public T GetValue<T>(RegistryHive hive, string subKey, string valueName)
        {
            var value = ReadValue(hive, subKey, valueName);
            if (value == null)
            {
                return default(T);
            }
            return value is T typed ? typed : (T)Convert.ChangeType(value, typeof(T));
        }

        public string GetValue(RegistryHive hive, string subKey, string valueName)
        {
            return ReadValue(hive, subKey, valueName)?.ToString();
        }

        public IDictionary<string, object> GetValues(RegistryHive hive, string subKey)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (var key = baseKey.OpenSubKey(subKey))
            {
                return key == null
                    ? new Dictionary<string, object>()
                    : key.GetValueNames().ToDictionary(name => name, name => key.GetValue(name));
            }
        }

        public void SetValue(RegistryHive hive, string subKey, string valueName, object value)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (var key = baseKey.CreateSubKey(subKey))
            {
                key.SetValue(valueName, value);
            }
        }

        public bool DeleteValue(RegistryHive hive, string subKey, string valueName)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (var key = baseKey.OpenSubKey(subKey, true))
            {
                if (key == null || key.GetValue(valueName) == null)
                {
                    return false;
                }
                key.DeleteValue(valueName);
                return true;
            }
        }

        private static object ReadValue(RegistryHive hive, string subKey, string valueName)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (var key = baseKey.OpenSubKey(subKey))
            {
                return key?.GetValue(valueName);
            }
        }
    }
}
