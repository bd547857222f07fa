using System.Collections.Generic;
using Soldemex.Legacy.NativeAccess.NativeAPI;

namespace Soldemex
{
	/// <summary>
	/// Logs messages from the log writer in a FIFO buffer. On demand or on crash, it can take the recorded
	/// log messages and save them to a file which is then prompted to the user as a crash dump.
	/// Thatway, we can track down crash dumps directly from the user's session, which is much more
	/// representative of the overall application state than logs alone.
	/// </summary>
	public static class CrashDumpLog
	{
		[NativeAccessible(SetFortranError = false)]
		public static void AddItem(string s)
		{
			// Oldest entries are dropped once the buffer exceeds 100, so only the most recent 100
			// messages survive into a dump.
			_crashDumpBuffer.Enqueue(s);
			if (_crashDumpBuffer.Count > CRASH_DUMP_BUFFER_SIZE)
				_crashDumpBuffer.Dequeue();
		}

		[NativeAccessible(SetFortranError = false)]
		public static void WriteCrashDump()
		{
			// Overwrites any earlier dump; the buffer is not cleared, so a later dump repeats
			// these messages.
			System.IO.File.WriteAllText(DebugFileName, string.Join("\n", _crashDumpBuffer.ToArray()));
			System.Windows.Forms.MessageBox.Show("Crash Dump Log written to\n" + DebugFileName + "\nPlease include it in your error report", 
																						"RunTime Error");
		}

		/// <summary>
		/// Upper bound on buffered messages; AddItem trims to this after every enqueue.
		/// </summary>
		private const int CRASH_DUMP_BUFFER_SIZE = 100;
		
		public static string DebugFileName
		{
			get
			{
				return System.IO.Path.Combine(DebugLog.LogDir, "crash-dump.txt");
			}
		}

		private static Queue<string> _crashDumpBuffer = new Queue<string>();
	}
}
