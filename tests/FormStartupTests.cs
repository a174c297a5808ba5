/*
 * Drives the tray window through a full run: it fades in, runs the chosen cleaners while its
 * labels report progress, then fades out and stays open. Each test builds a config with only the
 * Microsoft MRU cleaner on and a seeded RunMRU key, so a finished run is proved by that key being
 * gone. Wait.Until pumps messages so the form's timers advance, and private fields are read by
 * reflection to reach the tray menu items, the fade timers and the tray icon. Together the tests
 * show that Execute and Quit act differently while the window is visible and once it has faded
 * out.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace WindowsStartupUtility.Tests {
	[TestFixture]
	public class FormStartupTests {
		const string RunMRU = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RunMRU";

		/// <summary>
		/// FirstUse is turned off and only MicMRU is on, so a run does one cleaner, and the RunMRU
		/// value gives it something to delete.
		/// </summary>
		[SetUp]
		public void ChooseMicrosoftMRUCleaner ( ) {
			Program.Config = new WSUConfig ( );
			Program.Config.Cookies = Program.Config.InternetCache = Program.Config.Recent = false;
			Program.Config.Temp = Program.Config.WinMRU = false;
			Program.Config.MicMRU = true;
			Program.Config.FirstUse = false;
			Registry.CurrentUser.CreateSubKey ( RunMRU ).SetValue ( "a", "notepad" );
		}

		[Test]
		public void StartupRunFadesInCleansAndFadesOut ( ) {
			using ( FormStartup form = new FormStartup ( ) ) {
				form.Show ( );
				Control label = form.Controls[ "label" ];
				Wait.Until ( delegate { return label.Text == "Have a nice day!"; }, "the run to finish" );
				// The cleaner removes the whole RunMRU key, not just the value seeded into it.
				Assert.IsNull ( Registry.CurrentUser.OpenSubKey ( RunMRU ) );
				Wait.Until ( delegate { return form.Opacity == 0; }, "the fade-out" );
				// After fading to zero opacity the form is still shown and alive, waiting in the
				// tray.
				Assert.IsTrue ( form.Visible );
				Assert.IsFalse ( form.IsDisposed );
			}
		}

		/// <summary>The tray menu and icon are reached only through the tray, so through the fields.</summary>
		static object Field ( FormStartup form, string name ) {
			return typeof ( FormStartup ).GetField ( name, BindingFlags.NonPublic | BindingFlags.Instance ).GetValue ( form );
		}

		static void Click ( FormStartup form, string item ) {
			( (ToolStripMenuItem)Field ( form, item ) ).PerformClick ( );
		}

		/// <summary>Runs the action, closing the settings dialog if it opens; tells whether it did.</summary>
		static bool OpensSettings ( MethodInvoker action ) {
			// A Windows Forms timer ticks only while this thread pumps messages, so it sees the
			// dialog only if the action runs a message loop while the dialog is open.
			bool opened = false;
			using ( Timer timer = new Timer ( ) ) {
				timer.Tick += delegate {
					foreach ( Form f in Application.OpenForms ) {
						if ( f is FormSettings ) {
							opened = true;
							// The Close is posted, so it runs after this loop over OpenForms has
							// finished rather than during it.
							f.BeginInvoke ( new MethodInvoker ( f.Close ) );
						}
					}
				};
				timer.Start ( );
				action ( );
			}
			return opened;
		}

		[Test]
		public void ExecuteTasksRunsAgainOnlyOnceFadedOut ( ) {
			using ( FormStartup form = new FormStartup ( ) ) {
				form.Show ( );
				Control label = form.Controls[ "label" ];
				Control labelTask = form.Controls[ "labelTask" ];
				// A non-empty task label means the run is under way, so the window is still
				// visible.
				Wait.Until ( delegate { return labelTask.Text != ""; }, "the first run to start" );
				Click ( form, "smiExecute" );
				Application.DoEvents ( );
				// Execute during a visible run must not restart the fade-in timer.
				Assert.IsFalse ( ( (Timer)Field ( form, "timerOpen" ) ).Enabled, "a run started while the window was visible" );

				Wait.Until ( delegate { return label.Text == "Have a nice day!"; }, "the first run to finish" );
				Timer timerClose = (Timer)Field ( form, "timerClose" );
				// Opacity alone is not enough: the fade-out timer must also have stopped before
				// the form counts as faded out.
				Wait.Until ( delegate { return form.Opacity == 0 && ! timerClose.Enabled; }, "the fade-out" );
				// The seeded key is put back so that the second run has work to do, and its
				// removal proves that the run really happened.
				Registry.CurrentUser.CreateSubKey ( RunMRU ).SetValue ( "a", "notepad" );
				Click ( form, "smiExecute" );
				Wait.Until ( delegate { return label.Text == "Initializing..."; }, "the second run to start" );
				Wait.Until ( delegate { return label.Text == "Have a nice day!"; }, "the second run to finish" );
				Assert.IsNull ( Registry.CurrentUser.OpenSubKey ( RunMRU ) );
			}
		}

		[Test]
		public void SettingsItemAndLeftDoubleClickOpenTheSettingsDialog ( ) {
			using ( FormStartup form = new FormStartup ( ) ) {
				object notify = Field ( form, "notify" );
				// NotifyIcon raises its double-click event from this non-public method, so
				// invoking it stands in for a click on the tray icon.
				MethodInfo doubleClick = typeof ( NotifyIcon ).GetMethod ( "OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance );
				Assert.IsTrue ( OpensSettings ( delegate { Click ( form, "smiSettings" ); } ) );
				Assert.IsTrue ( OpensSettings ( delegate { doubleClick.Invoke ( notify, new object[] { new MouseEventArgs ( MouseButtons.Left, 2, 0, 0, 0 ) } ); } ) );
				// A right-button double-click must not open the dialog.
				Assert.IsFalse ( OpensSettings ( delegate { doubleClick.Invoke ( notify, new object[] { new MouseEventArgs ( MouseButtons.Right, 2, 0, 0, 0 ) } ); } ) );
			}
		}

		[Test]
		public void QuitFadesOutWhileVisibleAndClosesOnceFadedOut ( ) {
			using ( FormStartup form = new FormStartup ( ) ) {
				form.Show ( );
				Control label = form.Controls[ "label" ];
				Control labelTask = form.Controls[ "labelTask" ];
				Wait.Until ( delegate { return labelTask.Text != ""; }, "the run to start" );
				Click ( form, "smiClose" );
				Assert.IsFalse ( form.IsDisposed );
				// Quit while the window is visible starts the fade-out instead of closing the
				// form.
				Assert.IsTrue ( ( (Timer)Field ( form, "timerClose" ) ).Enabled, "Quit while visible did not fade out" );

				Wait.Until ( delegate { return label.Text == "Have a nice day!" && form.Opacity == 0; }, "the run and the fade-out" );
				Assert.IsFalse ( form.IsDisposed );
				// Once faded out, Quit disposes the form at once.
				Click ( form, "smiClose" );
				Assert.IsTrue ( form.IsDisposed );
			}
			using ( FormStartup form = new FormStartup ( ) ) {
				form.Show ( );
				// Opacity above zero means the fade-in has started, so Quit arrives partway
				// through it.
				Wait.Until ( delegate { return form.Opacity > 0; }, "the fade-in" );
				Click ( form, "smiClose" );
				Timer timerClose = (Timer)Field ( form, "timerClose" );
				Wait.Until ( delegate { return form.Opacity == 0 && ! timerClose.Enabled; }, "the fade-out that Quit starts during the fade-in" );
				Click ( form, "smiClose" );
				Assert.IsTrue ( form.IsDisposed );
			}
		}
	}
}
