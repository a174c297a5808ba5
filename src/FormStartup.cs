/*
 * Drives a borderless, topmost notice window that fades in at the bottom-right of the primary
 * screen, runs the cleaning tasks chosen in Program.Config through a TaskDirector, and fades out
 * again. The end of the fade-in calls OnFinishShown, which rebuilds the director's task list and
 * starts it. The director and its tasks raise events on worker threads, so each handler re-posts
 * itself to the UI thread with BeginInvoke before it touches a label. Finish, or an empty task
 * list, starts the fade-out. The form then stays open at opacity 0, and the tray icon's menu can
 * rerun the tasks, open settings or quit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WindowsStartupUtility.Tasks;

namespace WindowsStartupUtility {
	public class FormStartup : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label;
		/// <summary>
		/// Runs its task list on its own worker thread, so Execute returns at once and its Finish
		/// and TaskBeginExecute events are raised on that thread.
		/// </summary>
		private TaskDirector Director = new TaskDirector ( );
		private System.Windows.Forms.Timer timerOpen;
		private System.Windows.Forms.Timer timerClose;
		private System.Windows.Forms.Label labelError;
		private System.Windows.Forms.Label labelTask;
		private System.Windows.Forms.NotifyIcon notify;
		private System.Windows.Forms.ContextMenuStrip popupNotify;
		private System.Windows.Forms.ToolStripMenuItem smiClose;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem smiSettings;
		private System.Windows.Forms.ToolStripMenuItem smiExecute;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		/// <summary>
		/// Form Construction.
		/// </summary>
		public FormStartup ( ) {
			InitializeComponent ( );
			// Subscribed once per form; reruns keep these handlers because OnFinishShown only
			// clears the director's task list.
			Director.Finish += new TaskEventHandler ( this.Director_Finish );
			Director.TaskAbort += new TaskEventHandler ( this.Director_TaskAbort );
			Director.TaskEnd += new TaskEventHandler ( this.Director_TaskEnd );
			Director.TaskError += new TaskEventHandler ( this.Director_TaskError );
			Director.TaskStep += new TaskEventHandler ( this.Director_TaskStep );
			Director.TaskBeginExecute += new TaskEventHandler ( this.Director_TaskBeginExecute );
		}

		/// <summary>
		/// Raised with Threaded true from a worker thread. The handler clears the flag on the same
		/// args object and posts itself to the UI thread, where the second call sees false and
		/// updates the label. Every Director_ handler below works this way.
		/// </summary>
		private void Director_TaskBeginExecute ( object sender, ITaskEventArgs e ) {
			if ( e.Threaded ) {
				e.Threaded = false;
				this.BeginInvoke ( new TaskEventHandler ( this.Director_TaskBeginExecute ), new object[] { sender, e } );
				return;
			}
			// The top label holds the name of the task about to run; TaskEnd or TaskAbort later
			// append a suffix to it.
			labelTask.Text = e.Message;
		}

		private void Director_TaskStep ( object sender, ITaskEventArgs e ) {
			if ( e.Threaded ) {
				e.Threaded = false;
				this.BeginInvoke ( new TaskEventHandler ( this.Director_TaskStep ), new object[] { sender, e } );
				return;
			}
			// The middle label shows each step message; the directory cleaners send the path of
			// each folder they enter.
			label.Text = e.Message;
		}

		private void Director_TaskError ( object sender, ITaskEventArgs e ) {
			if ( e.Threaded ) {
				e.Threaded = false;
				this.BeginInvoke ( new TaskEventHandler ( this.Director_TaskError ), new object[] { sender, e } );
				return;
			}
			// Each new error overwrites the one shown before.
			labelError.Text = e.Message;
		}

		private void Director_TaskEnd ( object sender, ITaskEventArgs e ) {
			if ( e.Threaded ) {
				e.Threaded = false;
				this.BeginInvoke ( new TaskEventHandler ( this.Director_TaskEnd ), new object[] { sender, e } );
				return;
			}
			// Already on the UI thread here, yet the suffix is posted once more and appended on a
			// later pass of the message loop, e.g. "Cookies Cleaner" becomes "Cookies Cleaner task
			// end!".
			this.BeginInvoke ( new MethodInvoker ( this.TaskEnd ) );
		}

		private void TaskEnd ( ) {
			labelTask.Text += " task end!";
		}

		private void Director_TaskAbort ( object sender, ITaskEventArgs e ) {
			if ( e.Threaded ) {
				e.Threaded = false;
				this.BeginInvoke ( new TaskEventHandler ( this.Director_TaskAbort ), new object[] { sender, e } );
				return;
			}
			// Appends to the task name set by Director_TaskBeginExecute, e.g. "Recent Files
			// Cleaner task abort!".
			labelTask.Text += " task abort!";
		}

		private void Director_Finish ( object sender, ITaskEventArgs e ) {
			if ( e.Threaded ) {
				e.Threaded = false;
				this.BeginInvoke ( new TaskEventHandler ( this.Director_Finish ), new object[] { sender, e } );
				return;
			}
			// Raised after the director has waited for every task in its list; this text stays on
			// screen during the fade-out that BeginClose starts.
			label.Text = "Have a nice day!";
			BeginClose ( );
		}

		protected override void OnShown ( EventArgs e ) {
			// WorkingArea leaves out the taskbar, so the bottom-right corner used here is not
			// covered by it.
			Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
			// Kept at 0 while the settings dialog may be open, so the window appears only through
			// the fade-in.
			Opacity = 0;
			this.Left = rect.Right - this.Width;
			this.Top = rect.Bottom - this.Height;
			// The modal dialog finishes before the fade-in starts, and so before OnFinishShown
			// reads Program.Config.
			if ( Program.Config.FirstUse ) {
				FormSettings fs = new FormSettings ( );
				fs.ShowDialog ( );
				fs.Dispose ( );
			}
			timerOpen.Enabled = true;

			base.OnShown ( e );
		}

		/// <summary>
		/// While visible, closing is cancelled and replaced by a fade-out, which also stops a
		/// fade-in; a second close at opacity 0 goes through.
		/// </summary>
		protected override void OnClosing ( System.ComponentModel.CancelEventArgs e ) {
			// A close during a fade-in stops it, so OnFinishShown never runs for that showing.
			if ( Opacity > 0 ) {
				timerOpen.Enabled = false;
				timerClose.Enabled = true;
				e.Cancel = true;
			}
			base.OnClosing ( e );
		}

		private void timerOpen_Tick ( object sender, EventArgs e ) {
			// Each tick adds 0.05: from 0, 19 ticks reach about 0.95 and the 20th tick stops the
			// timer and starts the tasks. A threshold below 0.95 still stops if the sum lands
			// slightly under it.
			if ( Opacity >= 0.94 ) {
				timerOpen.Enabled = false;
				OnFinishShown ( );
				return;
			}
			Opacity += 0.05;
		}

		private void timerClose_Tick ( object sender, EventArgs e ) {
			// Stops only at exactly 0. The timer never closes the form, so the app stays in the
			// tray, and OnClosing and smiExecute_Click both treat opacity 0 as hidden.
			if ( Opacity == 0 ) {
				timerClose.Enabled = false;
				return;
			}
			Opacity -= 0.05;
		}

		private void BeginClose ( ) {
			// DoEvents processes messages already queued, including label updates posted with
			// BeginInvoke, before the fade-out begins.
			System.Windows.Forms.Application.DoEvents (); // before Start timerClose
			timerClose.Enabled = true;
		}

		protected void OnFinishShown ( ) {
			// Cleared first so a rerun from the tray menu does not add the same tasks twice; the
			// director runs tasks one after another in the order added below.
			Director.Clear ();
			// Program.Config is read on every run rather than once at startup.
			if ( Program.Config.Cookies ) {
				Director.AddTask ( new CookiesCleanerTask () );
			}
			if ( Program.Config.InternetCache ) {
				Director.AddTask ( new InternetCacheCleanerTask () );
			}
			if ( Program.Config.MicMRU ) {
				Director.AddTask ( new MicrosoftMRUCleanerTask ( ) );
			}
			if ( Program.Config.Recent ) {
				Director.AddTask ( new RecentCleanerTask () );
			}
			if ( Program.Config.Temp ) {
				Director.AddTask ( new TempCleanerTask () );
			}
			if ( Program.Config.WinMRU ) {
				Director.AddTask ( new WindowsMRUCleanerTask () );
			}
			// With nothing selected no director event will come, so the fade-out starts here
			// instead of in Director_Finish.
			if ( Director.Count == 0 ) {
				BeginClose ();
				return;
			}
			// Returns at once, and Director_Finish later starts the fade-out; the director ignores
			// a call while it is still running.
			Director.Execute ();
		}

		private void smiClose_Click ( object sender, EventArgs e ) {
			Close ();
		}

		private void smiSettings_Click ( object sender, EventArgs e ) {
			FormSettings fs = new FormSettings ( );
			fs.ShowDialog ( );
			fs.Dispose ( );
		}

		private void smiExecute_Click ( object sender, EventArgs e ) {
			// Acts only when the window is fully faded out and no fade is running, so a click
			// during a run does nothing.
			if ( Opacity == 0 && ! timerClose.Enabled && ! timerOpen.Enabled ) {
				// Posted rather than called, so the fade-in starts after the menu click has been
				// handled.
				this.BeginInvoke ( new MethodInvoker ( MyBeginShow ) );
			}
		}

		private void MyBeginShow ( ) {
			// Replaces the farewell text left by the last run; the fade-in then ends in
			// OnFinishShown, which runs the tasks again.
			label.Text = "Initializing...";
			timerOpen.Enabled = true;
		}

		private void notify_MouseDoubleClick ( object sender, System.Windows.Forms.MouseEventArgs e ) {
			// Only a left-button double-click opens settings, and ShowDialog blocks until the
			// dialog closes.
			if ( e.Button == MouseButtons.Left ) {
				FormSettings fs = new FormSettings ();
				fs.ShowDialog ();
				fs.Dispose ();
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose ( bool disposing ) {
			// Hides the tray icon first; otherwise Mono's NotifyIcon may fail or hang on exit.
			notify.Visible = false;
			// The timers, tray icon and menu were created with components as their container, so
			// disposing it releases them.
			if ( disposing && components != null ) {
				components.Dispose ();
			}
			base.Dispose ( disposing );
		}

		private void InitializeComponent ( ) {
			components = new System.ComponentModel.Container ( );
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager ( typeof ( FormStartup ) );
			label = new System.Windows.Forms.Label ( );
			// No Interval is set on either timer, so the fade speed follows the timer's default
			// interval.
			timerOpen = new System.Windows.Forms.Timer ( components );
			timerClose = new System.Windows.Forms.Timer ( components );
			labelError = new System.Windows.Forms.Label ( );
			labelTask = new System.Windows.Forms.Label ( );
			notify = new System.Windows.Forms.NotifyIcon ( components );
			popupNotify = new System.Windows.Forms.ContextMenuStrip ( components );
			smiSettings = new System.Windows.Forms.ToolStripMenuItem ( );
			toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator ( );
			smiExecute = new System.Windows.Forms.ToolStripMenuItem ( );
			toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator ( );
			smiClose = new System.Windows.Forms.ToolStripMenuItem ( );
			popupNotify.SuspendLayout ( );
			this.SuspendLayout ( );
			// 
			// label
			// 
			label.AutoEllipsis = true;
			label.BackColor = System.Drawing.Color.Transparent;
			label.ForeColor = System.Drawing.Color.AliceBlue;
			label.Location = new System.Drawing.Point ( 1, 27 );
			label.Name = "label";
			label.Size = new System.Drawing.Size ( 292, 30 );
			label.TabIndex = 0;
			label.Text = "Initializing...";
			label.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// timerOpen
			// 
			timerOpen.Tick += new System.EventHandler ( this.timerOpen_Tick );
			// 
			// timerClose
			// 
			timerClose.Tick += new System.EventHandler ( this.timerClose_Tick );
			// 
			// labelError
			// 
			labelError.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) );
			labelError.BackColor = System.Drawing.Color.Transparent;
			labelError.ForeColor = System.Drawing.Color.AliceBlue;
			labelError.Location = new System.Drawing.Point ( 1, 60 );
			labelError.Name = "labelError";
			labelError.Size = new System.Drawing.Size ( 290, 13 );
			labelError.TabIndex = 1;
			// 
			// labelTask
			// 
			labelTask.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) );
			labelTask.BackColor = System.Drawing.Color.Transparent;
			labelTask.Font = new System.Drawing.Font ( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			labelTask.ForeColor = System.Drawing.Color.White;
			labelTask.Location = new System.Drawing.Point ( 1, 1 );
			labelTask.Name = "labelTask";
			labelTask.Size = new System.Drawing.Size ( 290, 18 );
			labelTask.TabIndex = 2;
			labelTask.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// notify
			// 
			notify.ContextMenuStrip = popupNotify;
			notify.Icon = ( (System.Drawing.Icon)( resources.GetObject ( "notify.Icon" ) ) );
			notify.Text = "Windows Startup Utility";
			// Visible from construction, so the tray menu stays reachable after the form has faded
			// to opacity 0.
			notify.Visible = true;
			notify.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler ( this.notify_MouseDoubleClick );
			// 
			// popupNotify
			// 
			popupNotify.Items.AddRange ( new System.Windows.Forms.ToolStripItem[] {
            this.smiSettings,
            this.toolStripMenuItem1,
            this.smiExecute,
            this.toolStripMenuItem2,
            this.smiClose} );
			popupNotify.Name = "popupNotify";
			popupNotify.Size = new System.Drawing.Size ( 221, 104 );
			// 
			// smiSettings
			// 
			smiSettings.Font = new System.Drawing.Font ( "Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			smiSettings.Name = "smiSettings";
			smiSettings.Size = new System.Drawing.Size ( 220, 22 );
			smiSettings.Text = "Settings...";
			smiSettings.Click += new System.EventHandler ( this.smiSettings_Click );
			// 
			// toolStripMenuItem1
			// 
			toolStripMenuItem1.Name = "toolStripMenuItem1";
			toolStripMenuItem1.Size = new System.Drawing.Size ( 217, 6 );
			// 
			// smiExecute
			// 
			smiExecute.Name = "smiExecute";
			smiExecute.Size = new System.Drawing.Size ( 220, 22 );
			smiExecute.Text = "Execute Tasks...";
			smiExecute.Click += new System.EventHandler ( this.smiExecute_Click );
			// 
			// toolStripMenuItem2
			// 
			toolStripMenuItem2.Name = "toolStripMenuItem2";
			toolStripMenuItem2.Size = new System.Drawing.Size ( 217, 6 );
			// 
			// smiClose
			// 
			smiClose.Name = "smiClose";
			smiClose.Size = new System.Drawing.Size ( 220, 22 );
			smiClose.Text = "Quit Windows Startup Utility";
			smiClose.Click += new System.EventHandler ( this.smiClose_Click );
			// 
			// FormStartup
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF ( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Azure;
			this.BackgroundImage = global::WindowsStartupUtility.Properties.Resources.back1;
			this.ClientSize = new System.Drawing.Size ( 292, 75 );
			this.Controls.Add ( this.labelTask );
			this.Controls.Add ( this.labelError );
			this.Controls.Add ( this.label );
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FormStartup";
			// Starts fully transparent; the form becomes visible only through timerOpen.
			this.Opacity = 0D;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "FormStartup";
			this.TopMost = true;
			popupNotify.ResumeLayout ( false );
			this.ResumeLayout ( false );

		}
	}
}
