/*
 * Sets up a directory cleaner for the user's Cookies folder that deletes files there and in every
 * nested folder but removes no folder.
 */
using System;

namespace WindowsStartupUtility.Tasks {
	/// <summary>Cookies Cleaner class.</summary>
	internal class CookiesCleanerTask : DirectoryCleanerTask {
		/// <summary>Create an instance of CookiesCleanerTask.</summary>
		public CookiesCleanerTask ( ) {
			DeleteStartingDirectory = false;
			DeleteSubDirectories = false;
			StartingDirectory = Environment.GetFolderPath ( Environment.SpecialFolder.Cookies );
			taskname = "Cookies Cleaner";
		}
	}
}
