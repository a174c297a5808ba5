using System;

namespace WindowsStartupUtility.Tasks {
	/// <summary>Recent Files Cleaner class.</summary>
	internal class RecentCleanerTask : DirectoryCleanerTask {
		/// <summary>Create an instance of RecentCleanerTask.</summary>
		public RecentCleanerTask ( ) {
			// Subfolders are emptied and removed, but the Recent folder itself is kept.
			DeleteStartingDirectory = false;
			DeleteSubDirectories = true;
			StartingDirectory = Environment.GetFolderPath ( Environment.SpecialFolder.Recent );
			taskname = "Recent Files Cleaner";
		}
	}
}
