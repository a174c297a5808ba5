/*
 * Removes recent-use history for Explorer dialogs, the Run box, search, Regedit, Paint and WordPad
 * by deleting fixed registry keys under both HKLM and HKCU, plus each subkey of Explorer's
 * RecentDocs. Execute starts ThreadLoop on a new thread, which raises TaskStep before each
 * deletion and TaskEnd when done. The Executing flag backs StillExecute and blocks a second run
 * while one is in progress. Absent or protected keys are skipped silently.
 */
namespace WindowsStartupUtility.Tasks {
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using System.Threading;

    class MicrosoftMRUCleanerTask : ITask {
        protected string taskname = "Microsoft Products Most Recent Used Cleaner";

        private Thread t;
        protected bool Executing;

        protected virtual void ThreadLoop() {
            RegistryKey hklm = Registry.LocalMachine;
            RegistryKey hkcu = Registry.CurrentUser;
            
            String[] keys = { 
                "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\ComDlg32\\LastVisitedMRU",
                "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\ComDlg32\\LastVisitedMRU",
                "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\ComDlg32\\OpenSaveMRU",
                "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RunMRU",
                "Software\\Microsoft\\Search Assistant\\ACMru",
                "Software\\Microsoft\\Windows\\CurrentVersion\\Applets\\Regedit",
                "Software\\Microsoft\\Windows\\CurrentVersion\\Applets\\Paint\\Recent File List",
                "Software\\Microsoft\\Windows\\CurrentVersion\\Applets\\Wordpad\\Recent File List"
            };

            // Every path is tried under both hives, and a step is reported for each even when the
            // key does not exist.
            foreach (String key in keys) {
                OnStep("HKLM\\" + key);
                DeleteKey(hklm, key);
                OnStep("HKCU\\" + key);
                DeleteKey(hkcu, key);
            }

            // Only the subkeys of RecentDocs are deleted; the key itself and its own values stay.
            // If the key is missing, OpenSubKey yields null, the call on it throws, and the catch
            // skips this hive.
            try {
                RegistryKey docs = hklm.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RecentDocs", true);
                foreach (String s in docs.GetSubKeyNames()) {
                    OnStep("HKLM\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RecentDocs\\" + s);
                    DeleteKey(hklm, "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RecentDocs\\" + s);
                }
                docs.Close();
            } catch (Exception) {
            }

            try {
                RegistryKey docs = hkcu.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RecentDocs", true);
                foreach (String s in docs.GetSubKeyNames()) {
                    OnStep("HKCU\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RecentDocs\\" + s);
                    DeleteKey(hkcu, "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RecentDocs\\" + s);
                }
                docs.Close();
            } catch (Exception) {
            }

            // TaskEnd fires before Executing is cleared, so a TaskEnd handler still sees
            // StillExecute as true.
            OnEnd();
            Executing = false;
        }

        /// <summary>
        /// DeleteSubKeyTree throws when the subkey is absent or access is denied (HKLM usually
        /// needs administrator rights); swallowing the exception lets the caller go on to the next
        /// key.
        /// </summary>
        private void DeleteKey(RegistryKey key, String subkeyname) {
            try {
                key.DeleteSubKeyTree(subkeyname);
            } catch (Exception) {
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

        /// <summary>
        /// Calls made while a run is in progress are ignored; once ThreadLoop clears Executing, the
        /// task can run again.
        /// </summary>
        public void Execute() {
            if (!Executing) {
                Executing = true;
                t = new Thread(ThreadLoop);
                t.Start();
            }
        }
        #endregion

        /// <summary>
        /// Handlers run on the worker thread; Threaded (always true here) in the event arguments
        /// tells them so, since WinForms UI updates must be marshalled to the UI thread.
        /// </summary>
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
