/*
 * Settings dialog that shows the stored options from Program.Config and lets the user choose which
 * cleaning tasks run and whether the program starts with Windows. Load fills the checklist from
 * the config, and bSave_Click reads the ticks back by item text and calls Config.Save; the config
 * is changed only when Save is pressed.
 */
namespace WindowsStartupUtility {
    using System;
    using System.Windows.Forms;
    using System.Diagnostics;

    public partial class FormSettings : Form {

        public FormSettings() {
            InitializeComponent();
            labelVersion.Text = "Version " + Application.ProductVersion;
            Text = Application.ProductName;
        }

        /// <summary>
        /// Each item's text is also the key that bSave_Click looks up, so these strings must match
        /// the ones used there exactly. The initial checked state comes from the stored config.
        /// </summary>
        private void FormSettings_Load(object sender, EventArgs e) {
            taskList.Items.Add("Cookies Cleaner", Program.Config.Cookies);
            taskList.Items.Add("Internet Cache Cleaner", Program.Config.InternetCache);
            taskList.Items.Add("Microsoft Products MRU Cleaner", Program.Config.MicMRU);
            taskList.Items.Add("Recent File Cleaner", Program.Config.Recent);
            taskList.Items.Add("Temp Folders Cleaner", Program.Config.Temp);
            taskList.Items.Add("Windows MRU Cleaner", Program.Config.WinMRU);

            chkStart.Checked = Program.Config.StartWithWindows;
        }

        /// <summary>
        /// Each flag is true only if an item with exactly that text is checked;
        /// CheckedItems.Contains compares strings by value, so the order of these assignments need
        /// not match the list order.
        /// </summary>
        private void bSave_Click(object sender, EventArgs e) {
            Program.Config.StartWithWindows = chkStart.Checked;
            Program.Config.Cookies = taskList.CheckedItems.Contains("Cookies Cleaner");
            Program.Config.InternetCache = taskList.CheckedItems.Contains("Internet Cache Cleaner");
            Program.Config.Recent = taskList.CheckedItems.Contains("Recent File Cleaner");
            Program.Config.Temp = taskList.CheckedItems.Contains("Temp Folders Cleaner");
            Program.Config.WinMRU = taskList.CheckedItems.Contains("Windows MRU Cleaner");
            Program.Config.MicMRU = taskList.CheckedItems.Contains("Microsoft Products MRU Cleaner");

            Program.Config.Save();
            Close();
        }

        /// <summary>
        /// Closing here discards any ticks, since Program.Config is changed only in bSave_Click.
        /// </summary>
        private void bClose_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Handles both the version label's Click and the link label's LinkClicked event. It opens
        /// the product web address through the shell's default handler, and any failure to launch
        /// is ignored.
        /// </summary>
        private void labelVersion_Click(object sender, EventArgs e) {
            try {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = "http://www.product-site.example/";
                psi.UseShellExecute = true;
                Process.Start(psi);
            } catch {
            }
        }
    }
}
