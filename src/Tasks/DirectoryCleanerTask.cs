using System;
using System.IO;
using System.Threading;

namespace WindowsStartupUtility.Tasks {
	/// <summary>Directory Cleaner class.</summary>
	internal class DirectoryCleanerTask : ITask {
		private Thread t;
		protected string directory = "";
		protected string taskname = "";
		protected bool Executing;
		protected bool delsubdir;
		protected bool deldir;

		/// <summary>Create an instance of DirectoryCleanerTask.</summary>
		public DirectoryCleanerTask ( ) {
			taskname = "Directory Cleaner";
		}
		/// <summary>Get or set starting directory for task to remove files.</summary>
		public string StartingDirectory {
			get { return directory; }
			set { directory = value; }
		}

		/// <summary>Get or set value for deleting subdirectories.</summary>
		public bool DeleteSubDirectories {
			get { return delsubdir; }
			set { delsubdir = value; }
		}

		/// <summary>Get or set value for delete starting directory.</summary>
		public bool DeleteStartingDirectory {
			get { return deldir; }
			set { deldir = value; }
		}

		/// <summary>
		/// Subclasses may override this to clean more than the starting directory; they must call
		/// OnEnd and then clear Executing the same way. Execute sets Executing before this starts.
		/// </summary>
		protected virtual void ThreadLoop ( ) {
			// A missing directory is not an error; the task just ends.
			if ( Directory.Exists ( directory ) ) {
				CleanDir ( directory, deldir, delsubdir );
			}
			OnEnd ( );
			// Cleared after OnEnd so the director's polling cannot move on before the end event is
			// raised.
			Executing = false;
		}

		/// <summary>
		/// For subdirectories, _delsubdir is used for both flags, so the starting directory alone
		/// follows deldir.
		/// </summary>
		protected void CleanDir ( string dir, bool _deldir, bool _delsubdir ) {
			try {
				OnStep ( dir );
				foreach ( string file in Directory.GetFiles ( dir ) ) {
					try {
						// Clears read-only and other attributes that would make File.Delete fail.
						File.SetAttributes ( file, FileAttributes.Normal );
						File.Delete ( file );
					}
					catch { }
				}
				foreach ( string onedir in Directory.GetDirectories ( dir ) ) {
					CleanDir ( onedir, _delsubdir, _delsubdir );
				}
				// Throws if anything inside survived, which is reported through OnError.
				if ( _deldir )
					Directory.Delete ( dir );
			}
			catch ( System.Exception ex ) {
				// An error stops cleaning the rest of this directory but not its siblings or the
				// task.
				OnError ( ex.Message );
			}
		}

		#region ITask Members

		/// <summary>Get task name.</summary>
		public string Name {
			get { return taskname; }
		}

		/// <summary>Get Threaded flag.</summary>
		public bool Threaded {
			get { return true; }
		}

		/// <summary>Get StillExecute flag.</summary>
		public bool StillExecute {
			get { return Executing; }
		}
		/// <summary>Task Step event.</summary>
		public event TaskEventHandler TaskStep;
		/// <summary>Task End event.</summary>
		public event TaskEventHandler TaskEnd;
		/// <summary>Task Error event.</summary>
		public event TaskEventHandler TaskError;
		/// <summary>Task Abort event.</summary>
		public event TaskEventHandler TaskAbort;

		/// <summary>Execute task.</summary>
		public void Execute ( ) {
			// A second call while running is ignored.
			if ( ! Executing ) {
				Executing = true;
				t = new Thread ( new ThreadStart ( ThreadLoop ) );
				t.Start ();
			}
		}

		protected void OnStep ( string directory ) {
			if ( TaskStep != null )
				TaskStep ( this, new TaskEventArgs ( directory, this.Threaded ) );
		}

		protected void OnError ( string error ) {
			if ( TaskError != null )
				TaskError ( this, new TaskEventArgs ( error, this.Threaded ) );
		}

		protected void OnEnd ( ) {
			if ( TaskEnd != null )
				TaskEnd ( this, new TaskEventArgs ( this.Threaded ) );
		}

		#endregion
	}
}
