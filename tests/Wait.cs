using System;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace WindowsStartupUtility.Tests {
	/// <summary>
	/// Pumps this thread's messages, so the forms' timers and posted updates run, until a
	/// condition holds.
	/// </summary>
	static class Wait {
		public delegate bool Condition ( );

		public static void Until ( Condition done, string what ) {
			DateTime end = DateTime.Now.AddSeconds ( 20 );
			while ( ! done ( ) ) {
				if ( DateTime.Now > end )
					Assert.Fail ( "Timed out waiting for " + what );
				Application.DoEvents ( );
				Thread.Sleep ( 10 );
			}
		}
	}
}
