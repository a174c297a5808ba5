/*
 * Deletes recent-file and history registry keys for several Office versions, FrontPage and Media
 * Player under both HKLM and HKCU, then empties the Office Recent folder in the user's roaming
 * application data. Execute runs ThreadLoop on a new thread; TaskStep reports each key or folder
 * before it is handled, TaskError reports folder failures, and TaskEnd fires when finished.
 * Missing keys and undeletable files are skipped without an event.
 */
namespace WindowsStartupUtility.Tasks {
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using System.Threading;
    using System.IO;

    class WindowsMRUCleanerTask: ITask {
        protected string taskname = "Windows System Most Recent Cleaner";

        private Thread t;
        protected bool Executing;

        protected virtual void ThreadLoop() {
            RegistryKey hklm = Registry.LocalMachine;
            RegistryKey hkcu = Registry.CurrentUser;

            String[] keys, Versions;

            keys = new String[] { 
                "Software\\Microsoft\\Office\\#\\Common\\Open Find",
                "Software\\Microsoft\\Office\\#\\Publisher\\Recent File List",
                "Software\\Microsoft\\Office\\#\\SharePoint Designer\\Recent File List",
                "Software\\Microsoft\\Office\\#\\SharePoint Designer\\Recent Page List",
                "Software\\Microsoft\\Office\\#\\SharePoint Designer\\Recent Web List"
            };
            Versions = new String[] { "8.0", "8.5", "9.0", "10.0", "11.0", "12.0" };
            foreach (String v in Versions) {
                foreach (String k in keys) {
                    // "#" is replaced by each version, e.g.
                    // "Software\\Microsoft\\Office\\#\\Common\\Open Find" with "11.0" becomes
                    // "Software\\Microsoft\\Office\\11.0\\Common\\Open Find"; 6 versions times 5
                    // keys give 30 paths, each tried under both hives.
                    String fullkey = k.Replace("#", v);
                    OnStep("HKLM\\" + fullkey);
                    DeleteKey(hklm, fullkey);
                    OnStep("HKCU\\" + fullkey);
                    DeleteKey(hkcu, fullkey);
                }
            }

            keys = new String[] { 
                "Software\\Microsoft\\FrontPage\\Explorer\\FrontPage Explorer\\Recent File List",
                "Software\\Microsoft\\FrontPage\\Explorer\\FrontPage Explorer\\Recent Page List",
                "Software\\Microsoft\\FrontPage\\Explorer\\FrontPage Explorer\\Recent Web List",
                "Software\\Microsoft\\FrontPad\\FrontPage Editor\\Recent File List",
                "Software\\Microsoft\\MediaPlayer\\Player",
                "Software\\Microsoft\\MediaPlayer\\Radio"
            };

            foreach (String key in keys) {
                OnStep("HKLM\\" + key);
                DeleteKey(hklm, key);
                OnStep("HKCU\\" + key);
                DeleteKey(hkcu, key);
            }

            String AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // TrimEnd avoids a doubled separator if the folder path ends in a backslash. The
            // Recent folder itself is kept (false) while its subfolders are removed (true).
            String dir = AppData.TrimEnd('\\') + "\\Microsoft\\Office\\Recent";
            if (Directory.Exists(dir)) {
                CleanDir(dir, false, true);
            }

            OnEnd();
            Executing = false;
        }

        /// <summary>
        /// Deletes every file after clearing read-only and other attributes, ignoring files that
        /// still fail, then recurses with _delsubdir as both flags so every nested level follows
        /// the subfolder setting. Directory.Delete is not recursive, so a folder that still holds
        /// anything throws; that exception, like one from listing, goes to OnError and ends work on
        /// that folder, while the parent call continues. Example: CleanDir(dir, false, true)
        /// removes dir's files and subfolders but keeps dir.
        /// </summary>
        protected void CleanDir(String dir, bool _deldir, bool _delsubdir) {
            try {
                OnStep(dir);

                foreach (String file in Directory.GetFiles(dir)) {
                    try {
                        File.SetAttributes(file, FileAttributes.Normal);
                        File.Delete(file);
                    } catch {
                    }
                }

                foreach (String subdir in Directory.GetDirectories(dir)) {
                    CleanDir(subdir, _delsubdir, _delsubdir);
                }

                if (_deldir) {
                    Directory.Delete(dir);
                }
            } catch (Exception ex) {
                OnError(ex.Message);
            }
        }


        #region ITask Members

        public string Name {
            get { return taskname; }
        }

        public bool Threaded {
            get { return true; }
        }

        public bool StillExecute {
            get { return Executing; }
        }

        public event TaskEventHandler TaskStep;

        public event TaskEventHandler TaskEnd;

        public event TaskEventHandler TaskError;

        public event TaskEventHandler TaskAbort;

        private void DeleteKey(RegistryKey key, String subkeyname) {
            try {
                key.DeleteSubKeyTree(subkeyname);
            } catch {
            }
        }

        /// <summary>
        /// A second call while running is ignored; OnEnd runs before Executing is cleared, so
        /// TaskEnd handlers still see StillExecute as true.
        /// </summary>
        public void Execute() {
            if (!Executing) {
                Executing = true;
                t = new Thread(ThreadLoop);
                t.Start();
            }
        }
        #endregion

        protected void OnStep(string directory) {
            if (TaskStep != null) {
                TaskStep(this, new TaskEventArgs(directory, Threaded));
            }
        }
        protected void OnError(string error) {
            if (TaskError != null) {
                TaskError(this, new TaskEventArgs(error, Threaded));
            }
        }
        protected void OnEnd() {
            if (TaskEnd != null) {
                TaskEnd(this, new TaskEventArgs(Threaded));
            }
        }
    }
}
