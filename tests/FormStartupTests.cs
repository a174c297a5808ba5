using System;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace WindowsStartupUtility.Tests {
	[TestFixture]
	public class FormStartupTests {
		const string RunMRU = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RunMRU";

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
				Assert.IsNull ( Registry.CurrentUser.OpenSubKey ( RunMRU ) );
				Wait.Until ( delegate { return form.Opacity == 0; }, "the fade-out" );
				Assert.IsTrue ( form.Visible );
				Assert.IsFalse ( form.IsDisposed );
			}
		}
	}
}
