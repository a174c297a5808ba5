/*
 * Checks that the settings dialog shows the stored choices of Program.Config, that Save stores the
 * edited choices and the Run entry and disposes the dialog, and that Close disposes it and changes
 * nothing in memory or in storage. ShowAndFlipAll records what the dialog shows as a 0/1 string
 * and inverts every box, and Choices turns a WSUConfig into the matching eight-character string,
 * so each assertion compares the two encodings.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace WindowsStartupUtility.Tests {
	[TestFixture]
	public class FormSettingsTests {
		const string Run = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";

		/// <summary>The six cleaners in the dialog's order, then StartWithWindows and FirstUse, as 0/1.</summary>
		static string Choices ( WSUConfig c ) {
			bool[] flags = { c.Cookies, c.InternetCache, c.MicMRU, c.Recent, c.Temp, c.WinMRU, c.StartWithWindows, c.FirstUse };
			string s = "";
			foreach ( bool f in flags )
				s += f ? "1" : "0";
			return s;
		}

		/// <summary>Shows the dialog, tells what it shows, then flips every cleaner and "Start With Windows".</summary>
		static FormSettings ShowAndFlipAll ( out string shown ) {
			FormSettings form = new FormSettings ( );
			form.Show ( );
			CheckedListBox list = (CheckedListBox)form.Controls[ "taskList" ];
			CheckBox start = (CheckBox)form.Controls[ "chkStart" ];
			shown = "";
			for ( int i = 0; i < list.Items.Count; i++ ) {
				shown += list.GetItemChecked ( i ) ? "1" : "0";
				list.SetItemChecked ( i, ! list.GetItemChecked ( i ) );
			}
			shown += start.Checked ? "1" : "0";
			start.Checked = ! start.Checked;
			return form;
		}

		/// <summary>Windows always has the Run key that Save writes to; Mono's file registry needs it made.</summary>
		[TestFixtureSetUp]
		public void MakeRunKey ( ) {
			Registry.LocalMachine.CreateSubKey ( Run ).Close ( );
		}

		static object RunEntry ( ) {
			return Registry.LocalMachine.OpenSubKey ( Run ).GetValue ( "WindowsStartupUtility" );
		}

		[Test]
		public void SaveStoresTheChoicesAndTheRunEntry ( ) {
			string app = Application.CommonAppDataRegistry.Name;
			// RegistryKey.Name starts with the hive name, so cutting through the first backslash
			// leaves the path under LocalMachine; deleting that tree lets the next WSUConfig start
			// with nothing stored.
			Registry.LocalMachine.DeleteSubKeyTree ( app.Substring ( app.IndexOf ( '\\' ) + 1 ) );
			Program.Config = new WSUConfig ( );
			// With nothing stored, only StartWithWindows and FirstUse come out true.
			Assert.AreEqual ( "00000011", Choices ( Program.Config ), "nothing stored" );

			Program.Config.Cookies = Program.Config.InternetCache = Program.Config.Temp = true;
			string shown;
			FormSettings form = ShowAndFlipAll ( out shown );
			// Cookies, InternetCache and Temp are the first, second and fifth list items, so the
			// list shows 110010, and "Start With Windows" still shows checked, adding 1.
			Assert.AreEqual ( "1100101", shown );
			( (Button)form.Controls[ "bSave" ] ).PerformClick ( );
			Assert.IsTrue ( form.IsDisposed );
			Program.Config = new WSUConfig ( );
			// The flipped boxes come back as 001101 with StartWithWindows off, and FirstUse reads
			// false once Save has run.
			Assert.AreEqual ( "00110100", Choices ( Program.Config ) );
			// GetValue would give null for a missing value, so this shows that Save keeps the
			// entry as an empty string while "Start With Windows" is off.
			Assert.AreEqual ( "", RunEntry ( ) );

			form = ShowAndFlipAll ( out shown );
			Assert.AreEqual ( "0011010", shown, "not shown as stored" );
			( (Button)form.Controls[ "bSave" ] ).PerformClick ( );
			Assert.AreEqual ( "11001010", Choices ( new WSUConfig ( ) ) );
			// Turned back on, the entry holds the executable path wrapped in double quotes.
			Assert.AreEqual ( "\"" + Application.ExecutablePath + "\"", RunEntry ( ) );
		}

		[Test]
		public void CloseDropsTheChanges ( ) {
			Program.Config = new WSUConfig ( );
			string stored = Choices ( Program.Config ), shown;
			FormSettings form = ShowAndFlipAll ( out shown );
			( (Button)form.Controls[ "bClose" ] ).PerformClick ( );
			Assert.IsTrue ( form.IsDisposed );
			// Close leaves both the in-memory Config and what a fresh WSUConfig reads equal to the
			// choices from before the flips.
			Assert.AreEqual ( stored, Choices ( Program.Config ) );
			Assert.AreEqual ( stored, Choices ( new WSUConfig ( ) ) );
		}
	}
}
