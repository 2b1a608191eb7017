// Stand-in for the host's EwCsUtility library: only the registry read that ECPDownloader calls.
using Microsoft.Win32;

namespace EwCsUtility
{
    public static class EwUtilsRegistry
    {
        /// <summary>
        /// Read a registry value as a string; null when the key or the value is missing
        /// </summary>
        public static string getValue(RegistryKey root, string subKey, string name)
        {
            using (RegistryKey key = root.OpenSubKey(subKey))
            {
                return key?.GetValue(name)?.ToString();
            }
        }
    }
}
