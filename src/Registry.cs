/*
 * Reads and writes add-in settings as values under HKCU\Software\Normevia. WriteKey passes values
 * through PasswordHash.Encrypt and ReadKey through PasswordHash.Decrypt with the same passphrase,
 * so ReadKey suits values written by WriteKey, while the unencrypted readers return stored text as
 * is. Errors are swallowed, so the readers return "" for a missing key, a missing value or a
 * failed decrypt alike.
 */
using Microsoft.Win32;

namespace Normevia
{
    /// <summary>
    /// Settings live under HKCU\Software\Normevia, encrypted except those read with the unencrypted
    /// methods.
    /// </summary>
    class Registry
    {

        /// <summary>
        /// CreateSubKey opens or creates the key, so the first write creates it.
        /// Microsoft.Win32.Registry is spelled out in full because this class's own name would
        /// otherwise hide it.
        /// </summary>
        public static void WriteKey(string KeyName, string KeyValue)
        {

            try
            {
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Normevia"))
                    rk.SetValue(KeyName, PasswordHash.Encrypt(KeyValue, "<ENCRYPTION_PASSPHRASE>"));
            }
            catch
            {
            }

        }

        /// <summary>
        /// A missing subkey makes OpenSubKey return null and a missing value makes GetValue return
        /// null; either dereference throws and lands in the catch.
        /// </summary>
        public static string ReadKey(string KeyName)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Normevia"))
                    return PasswordHash.Decrypt(rk.GetValue(KeyName).ToString(), "<ENCRYPTION_PASSPHRASE>");


            }
            catch
            {
                return "";
            }

        }

        public static string ReadUnencryptedKey(string KeyName)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Normevia"))
                    return rk.GetValue(KeyName).ToString();
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// The WOW6432Node location is tried whenever the first lookup fails or returns "", so a
        /// value stored there as an empty string also triggers the fallback.
        /// </summary>
        public static string ReadUnencryptedKeyHKLM(string KeyName)
        {
            string key = "";
            try
            {
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Normevia"))
                    key = rk.GetValue(KeyName).ToString();
            }
            catch
            {
                key = "";
            }

            if (key == "")
            {
                try
                {
                    using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Normevia"))
                        key = rk.GetValue(KeyName).ToString();
                }
                catch
                {
                    key = "";
                }
            }

            return key;
        }

        
    }
}
