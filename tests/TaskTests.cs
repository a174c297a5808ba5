/*
 * Runs each cleaning task on real registry keys and on throwaway folder trees, then checks what
 * was deleted and what was kept. A random folder under the temp path is made before each test and
 * removed after it, and Tree fills a folder with a read-only file and files two levels down. Run
 * feeds tasks through a TaskDirector and blocks on its Finish event, counting TaskError events
 * along the way. The director test logs the order of events and tries to start a second run from
 * inside the first, to show that a run happens only once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using NUnit.Framework;
using WindowsStartupUtility.Tasks;

namespace WindowsStartupUtility.Tests {
	[TestFixture]
	public class TaskTests {
		const string Explorer = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\";
		static readonly RegistryKey[] Hives = { Registry.CurrentUser, Registry.LocalMachine };
		/// <summary>
		/// Full path of the folder made for the current test; each test gets a new random name.
		/// </summary>
		string scratch;

		[SetUp]
		public void MakeScratch ( ) {
			scratch = Directory.CreateDirectory ( Path.Combine ( Path.GetTempPath ( ), Path.GetRandomFileName ( ) ) ).FullName;
		}

		[TearDown]
		public void RemoveScratch ( ) {
			// Recursive delete, so whatever the cleaners leave behind is removed as well.
			Directory.Delete ( scratch, true );
		}

		/// <summary>Runs the tasks through a TaskDirector, as the form does; returns the errors raised.</summary>
		static int Run ( params ITask[] tasks ) {
			TaskDirector director = new TaskDirector ( );
			foreach ( ITask task in tasks )
				director.AddTask ( task );
			int errors = 0;
			// Finish is awaited through an event rather than by polling, and a run gets 20 seconds
			// before the test fails.
			ManualResetEvent finished = new ManualResetEvent ( false );
			director.TaskError += delegate { errors++; };
			director.Finish += delegate { finished.Set ( ); };
			director.Execute ( );
			Assert.IsTrue ( finished.WaitOne ( 20000 ), "the run did not finish" );
			// The count is read only after Finish has been signalled.
			return errors;
		}

		/// <summary>A folder with a read-only file, and files in a subfolder and a sub-subfolder.</summary>
		static string Tree ( string root ) {
			Directory.CreateDirectory ( Path.Combine ( root, Path.Combine ( "sub", "deeper" ) ) );
			File.WriteAllText ( Path.Combine ( root, "a.txt" ), "a" );
			// The read-only file checks that the cleaners can delete files carrying that
			// attribute.
			File.SetAttributes ( Path.Combine ( root, "a.txt" ), FileAttributes.ReadOnly );
			File.WriteAllText ( Path.Combine ( root, Path.Combine ( "sub", "b.txt" ) ), "b" );
			File.WriteAllText ( Path.Combine ( root, Path.Combine ( "sub", Path.Combine ( "deeper", "c.txt" ) ) ), "c" );
			return root;
		}

		static void AssertEmptied ( string dir ) {
			Assert.IsTrue ( Directory.Exists ( dir ) );
			Assert.IsEmpty ( Directory.GetFileSystemEntries ( dir ) );
		}

		[Test]
		public void MicrosoftMRUCleanerDeletesListedKeysAndRecentDocsSubkeys ( ) {
			// The same keys are seeded in both hives, since the cleaner is expected to clean each
			// of them.
			foreach ( RegistryKey hive in Hives ) {
				hive.CreateSubKey ( Explorer + "RunMRU" ).SetValue ( "a", "notepad" );
				hive.CreateSubKey ( "Software\\Microsoft\\Search Assistant\\ACMru\\5001" ).SetValue ( "0", "word" );
				hive.CreateSubKey ( Explorer + "ComDlg32\\Kept" ).SetValue ( "a", "b" );
				RegistryKey docs = hive.CreateSubKey ( Explorer + "RecentDocs" );
				docs.SetValue ( "MRUListEx", "0" );
				docs.CreateSubKey ( ".txt" ).SetValue ( "0", "a.txt" );
			}
			Run ( new MicrosoftMRUCleanerTask ( ) );
			foreach ( RegistryKey hive in Hives ) {
				Assert.IsNull ( hive.OpenSubKey ( Explorer + "RunMRU" ) );
				// The whole ACMru key goes, not only the numbered subkey seeded under it.
				Assert.IsNull ( hive.OpenSubKey ( "Software\\Microsoft\\Search Assistant\\ACMru" ) );
				// ComDlg32 keys are outside what this cleaner removes.
				Assert.IsNotNull ( hive.OpenSubKey ( Explorer + "ComDlg32\\Kept" ) );
				RegistryKey docs = hive.OpenSubKey ( Explorer + "RecentDocs" );
				// RecentDocs keeps its own values and loses only its subkeys.
				Assert.AreEqual ( "0", docs.GetValue ( "MRUListEx" ) );
				Assert.AreEqual ( 0, docs.SubKeyCount );
				// RecentDocs is removed here so the next run meets the case where it is missing.
				hive.DeleteSubKeyTree ( Explorer + "RecentDocs" );
			}
			// With no RecentDocs at all the task still ends.
			Run ( new MicrosoftMRUCleanerTask ( ) );
		}

		[Test]
		public void WindowsMRUCleanerDeletesOfficeFrontPageAndMediaPlayerListsAndEmptiesOfficeRecent ( ) {
			string[] listed = {
				"Software\\Microsoft\\Office\\11.0\\Common\\Open Find",
				"Software\\Microsoft\\FrontPage\\Explorer\\FrontPage Explorer\\Recent File List",
				"Software\\Microsoft\\MediaPlayer\\Player"
			};
			const string Kept = "Software\\Microsoft\\Office\\11.0\\Common\\General";
			foreach ( RegistryKey hive in Hives ) {
				foreach ( string key in listed )
					hive.CreateSubKey ( key ).SetValue ( "a", "b" );
				hive.CreateSubKey ( Kept ).SetValue ( "a", "b" );
			}
			// The Office Recent folder sits under the real ApplicationData folder, so the finally
			// removes the Office folder even when an assertion fails.
			string office = Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.ApplicationData ), Path.Combine ( "Microsoft", "Office" ) );
			string recent = Tree ( Path.Combine ( office, "Recent" ) );
			try {
				Run ( new WindowsMRUCleanerTask ( ) );
				foreach ( RegistryKey hive in Hives ) {
					foreach ( string key in listed )
						Assert.IsNull ( hive.OpenSubKey ( key ), key );
					// Sibling keys under the same Office version are left alone.
					Assert.IsNotNull ( hive.OpenSubKey ( Kept ) );
				}
				AssertEmptied ( recent );
			} finally {
				Directory.Delete ( office, true );
			}
		}

		[Test]
		public void CookiesAndInternetCacheCleanersDeleteFilesAtEveryDepthAndKeepFolders ( ) {
			CookiesCleanerTask cookies = new CookiesCleanerTask ( );
			cookies.StartingDirectory = Tree ( Path.Combine ( scratch, "cookies" ) );
			InternetCacheCleanerTask cache = new InternetCacheCleanerTask ( );
			cache.StartingDirectory = Tree ( Path.Combine ( scratch, "cache" ) );
			CookiesCleanerTask missing = new CookiesCleanerTask ( );
			missing.StartingDirectory = Path.Combine ( scratch, "missing" );
			// The missing starting folder must raise no TaskError, so all three tasks together
			// give zero errors.
			Assert.AreEqual ( 0, Run ( cookies, cache, missing ) );
			foreach ( string dir in new string[] { cookies.StartingDirectory, cache.StartingDirectory } ) {
				Assert.IsEmpty ( Directory.GetFiles ( dir, "*", SearchOption.AllDirectories ) );
				// Two folders remain in each tree: sub and sub\deeper, now with no files in them.
				Assert.AreEqual ( 2, Directory.GetDirectories ( dir, "*", SearchOption.AllDirectories ).Length );
			}
		}

		[Test]
		public void RecentFileCleanerDeletesFilesAndSubfoldersButKeepsTheFolder ( ) {
			RecentCleanerTask recent = new RecentCleanerTask ( );
			recent.StartingDirectory = Tree ( Path.Combine ( scratch, "recent" ) );
			Run ( recent );
			// Unlike the cookie and cache cleaners, this one removes the subfolders too, leaving
			// the top folder empty.
			AssertEmptied ( recent.StartingDirectory );
		}

		[Test]
		public void TempFoldersCleanerEmptiesListedFoldersAndSkipsMissingOnes ( ) {
			TempCleanerTask temp = new TempCleanerTask ( );
			// TempsDirs is private, so reflection reaches the list to add one folder that is
			// missing and one that holds the tree.
			List<string> dirs = (List<string>)typeof ( TempCleanerTask ).GetField ( "TempsDirs", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue ( temp );
			dirs.Add ( Path.Combine ( scratch, "missing" ) );
			dirs.Add ( Tree ( Path.Combine ( scratch, "temp" ) ) );
			// Zero errors shows that the missing folder is skipped without a TaskError.
			Assert.AreEqual ( 0, Run ( temp ) );
			AssertEmptied ( Path.Combine ( scratch, "temp" ) );
		}

		[Test]
		public void DirectorRunsTasksInOrderOnceAndPassesTheirEventsOn ( ) {
			CookiesCleanerTask first = new CookiesCleanerTask ( );
			first.StartingDirectory = Directory.CreateDirectory ( Path.Combine ( scratch, "first" ) ).FullName;
			RecentCleanerTask second = new RecentCleanerTask ( );
			second.StartingDirectory = Directory.CreateDirectory ( Path.Combine ( scratch, "second" ) ).FullName;
			TaskDirector director = new TaskDirector ( );
			director.AddTask ( first );
			director.AddTask ( second );

			List<string> log = new List<string> ( );
			ManualResetEvent finished = new ManualResetEvent ( false );
			// Execute is called again from within the run: both calls must be ignored.
			director.TaskBeginExecute += delegate ( object sender, ITaskEventArgs e ) { log.Add ( "begin " + e.Message ); director.Execute ( ); };
			director.TaskStep += delegate ( object sender, ITaskEventArgs e ) { log.Add ( "step " + ( (ITask)sender ).Name + " " + e.Message ); };
			director.TaskEnd += delegate ( object sender, ITaskEventArgs e ) { log.Add ( "end " + ( (ITask)sender ).Name ); };
			director.Finish += delegate { log.Add ( "finish" ); director.Execute ( ); finished.Set ( ); };
			director.Execute ( );
			Assert.IsTrue ( finished.WaitOne ( 20000 ) );
			// Gives any wrongly started second run time to write to the log before the comparison.
			Thread.Sleep ( 300 );

			// Begin carries the task name, and each empty folder gives one step carrying its path;
			// a second set of entries or a second finish would show that a nested Execute had run.
			Assert.AreEqual ( new string[] {
				"begin Cookies Cleaner", "step Cookies Cleaner " + first.StartingDirectory, "end Cookies Cleaner",
				"begin Recent Files Cleaner", "step Recent Files Cleaner " + second.StartingDirectory, "end Recent Files Cleaner",
				"finish" }, log );
		}
	}
}
