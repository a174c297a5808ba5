using System.Runtime.CompilerServices;

// The tests reach the internal classes.
[assembly: InternalsVisibleTo ( "WindowsStartupUtility.Tests" )]
