/*
 * Holds the program's settings as public flags, loaded from the registry on construction and
 * written back by Save. Task flags live in a "Startup" subkey of the application's common HKLM
 * data key, the start-up and first-use flags in that key itself, each as a DWORD 1 or 0; Save also
 * writes or blanks the Run entry.
 */
namespace WindowsStartupUtility {
    using System;
    using System.Windows.Forms;
    using Microsoft.Win32;

    class WSUConfig {
        public bool Cookies;
        public bool InternetCache;
        public bool Recent;
        public bool Temp;
        public bool WinMRU;
        public bool MicMRU;

        private RegistryKey key;
        private RegistryKey StartKey;

        public bool StartWithWindows = true;

        public bool FirstUse = true;

        public WSUConfig() {
            key = Application.CommonAppDataRegistry;

            StartKey = key.CreateSubKey("Startup");

            Cookies = GetBool(StartKey, "cookies", false);
            InternetCache = GetBool(StartKey, "icache", false);
            Recent = GetBool(StartKey, "recents", false);
            Temp = GetBool(StartKey, "temps", false);
            WinMRU = GetBool(StartKey, "winmru", false);
            MicMRU = GetBool(StartKey, "micmru", false);

            // On first run "startup" and "firstUse" are absent, so both read as true through their
            // defaults.
            StartWithWindows = GetBool(key, "startup", true);
            FirstUse = GetBool(key, "firstUse", true);
        }

        public void Save() {
            SetBool(StartKey, "cookies", Cookies);
            SetBool(StartKey, "icache", InternetCache);
            SetBool(StartKey, "recents", Recent);
            SetBool(StartKey, "temps", Temp);
            SetBool(StartKey, "winmru", WinMRU);
            SetBool(StartKey, "micmru", MicMRU);
            SetBool(key, "startup", StartWithWindows);
            // firstUse is always stored as false, so FirstUse reads false on every later
            // construction.
            SetBool(key, "firstUse", false);

            try
            {
                // Writing the Run entry needs write access to HKLM. A failure is shown to the user
                // after the settings above have already been stored. The path is quoted, so Windows
                // does not stop at a space in it.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                // When start-up is turned off the entry is set to an empty string rather than
                // removed.
                rk.SetValue("WindowsStartupUtility", StartWithWindows ? "\"" + Application.ExecutablePath + "\"" : "");
                rk.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The stored value must be a DWORD: a missing one yields the default as 1 or 0, another
        /// type makes the cast throw, and any non-zero number counts as true.
        /// </summary>
        private bool GetBool(RegistryKey key, string valname, bool def) {
            return (int)key.GetValue(valname, def ? 1 : 0) != 0;
        }

        private void SetBool(RegistryKey key, string valname, bool val) {
            key.SetValue(valname, val ? 1 : 0);
        }
    }
}
