using System;

namespace WindowsStartupUtility.Tasks {
	/// <summary>Internet Cache Cleaner class.</summary>
	internal class InternetCacheCleanerTask : DirectoryCleanerTask {
		/// <summary>Create an instance of InternetCacheCleanerTask.</summary>
		public InternetCacheCleanerTask ( ) {
			// Only top-level files are removed; subfolders are left in place.
			DeleteStartingDirectory = false;
			DeleteSubDirectories = false;
			StartingDirectory = Environment.GetFolderPath ( Environment.SpecialFolder.InternetCache );
			taskname = "Internet Cache Cleaner";
		}
	}
}
