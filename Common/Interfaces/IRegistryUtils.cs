using System.Collections.Generic;
using Microsoft.Win32;

namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// Reads and writes values of the registry.
    /// </summary>
    public interface IRegistryUtils
    {
        /// <summary>
        /// The value as a T, or default(T) when the key or the value is missing.
        /// </summary>
        T GetValue<T>(RegistryHive hive, string subKey, string valueName);

        /// <summary>
        /// The value as text, or null when the key or the value is missing.
        /// </summary>
        string GetValue(RegistryHive hive, string subKey, string valueName);

        /// <summary>
        /// Every value of the key by name; empty when the key is missing.
        /// </summary>
        IDictionary<string, object> GetValues(RegistryHive hive, string subKey);

        /// <summary>
        /// Writes the value, creating the key when it is missing; its kind follows the value's type.
        /// </summary>
        void SetValue(RegistryHive hive, string subKey, string valueName, object value);

        /// <summary>
        /// Deletes the value; false when the key or the value was missing.
        /// </summary>
        bool DeleteValue(RegistryHive hive, string subKey, string valueName);
    }
}
