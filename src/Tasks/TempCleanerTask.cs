/*
 * Empties the TMP and TEMP folders named in the user and machine environment by calling the
 * inherited CleanDir for each existing folder, then raising TaskEnd.
 */
namespace WindowsStartupUtility.Tasks {
    using System;
    using System.Collections.Generic;
    using System.IO;

    class TempCleanerTask : DirectoryCleanerTask {
        private List<string> TempsDirs = new List<string>();

        public TempCleanerTask() {
            DeleteStartingDirectory = false;
            DeleteSubDirectories = true;

            // Variable names match case-insensitively, and each path is added once, so a user and
            // a machine TEMP naming the same path are cleaned once; the duplicate check itself is
            // case-sensitive.
            System.Collections.IDictionary ht = Environment.GetEnvironmentVariables(EnvironmentVariableTarget.User);

            foreach (String s in ht.Keys) {
                if (s.Equals("TMP", StringComparison.CurrentCultureIgnoreCase) || s.Equals("TEMP", StringComparison.CurrentCultureIgnoreCase)) {
                    if (!TempsDirs.Contains(ht[s] as string)) {
                        TempsDirs.Add(ht[s] as string);
                    }
                }
            }

            ht = Environment.GetEnvironmentVariables(EnvironmentVariableTarget.Machine);

            foreach (String s in ht.Keys) {
                if (s.Equals("TMP", StringComparison.CurrentCultureIgnoreCase) || s.Equals("TEMP", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!TempsDirs.Contains(ht[s] as string))
                    {
                        TempsDirs.Add(ht[s] as string);
                    }
                }
            }

            taskname = "Temp Folders Cleaner";
        }

        /// <summary>
        /// Entries that are not existing directories, including any null value, are skipped;
        /// TaskEnd fires before Executing is cleared.
        /// </summary>
        protected override void ThreadLoop() {
            foreach (String dir in TempsDirs) {
                if (Directory.Exists(dir)) {
                    CleanDir(dir, deldir, delsubdir);
                }
            }

            OnEnd();

            Executing = false;
        }
    }
}
