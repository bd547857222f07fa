/*
 * Lets native code feed the C# crash dump log. Registration passes one delegate for adding an item
 * and one for writing the dump, and the add proxy decodes a native UTF-8 byte buffer into a string
 * before forwarding it.
 */
using Soldemex.Legacy.NativeAccess;

namespace Soldemex {
	static class CrashDumpLogNativeToCsProxy {
		/// <summary>
		/// The parameterless UTF8Encoding replaces malformed byte sequences with U+FFFD instead of
		/// throwing.
		/// </summary>
		static readonly System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding ();



		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterCrashDumpLog_AddItem")]
		private static extern void RegisterCrashDumpLog_AddItem (
			AddItemProxyDelegate d
		);
		static readonly unsafe AddItemProxyDelegate g_ReferenceToAddItemProxyDelegateToKeepItFromBeingGarbageCollected = AddItemProxy;
		unsafe delegate void AddItemProxyDelegate (
			byte* s_proxy,
			int s_length_proxy);

		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterCrashDumpLog_WriteCrashDump")]
		private static extern void RegisterCrashDumpLog_WriteCrashDump (
			WriteCrashDumpProxyDelegate d
		);
		static readonly WriteCrashDumpProxyDelegate g_ReferenceToWriteCrashDumpProxyDelegateToKeepItFromBeingGarbageCollected = WriteCrashDumpProxy;
		delegate void WriteCrashDumpProxyDelegate (
			);


 


		internal static void RegisterDelegatesToEnableCSCallsFromNativeCode () {
			RegisterCrashDumpLog_AddItem (g_ReferenceToAddItemProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterCrashDumpLog_WriteCrashDump (g_ReferenceToWriteCrashDumpProxyDelegateToKeepItFromBeingGarbageCollected);
		}
		// 
		// CS proxy code for each method
		// 
		internal static unsafe void AddItemProxy (
			byte* s_proxy, // c# string
			int s_length_proxy // c# string
		) {
			// The length is a count of bytes, not characters, and no terminator is read; for
			// example, the six bytes of "héllo" decode to five characters.
			string s = new string ((sbyte *)s_proxy, 0, s_length_proxy, UTF8);

			CrashDumpLog.AddItem (s);
		}
		internal static void WriteCrashDumpProxy (
			) {
			CrashDumpLog.WriteCrashDump ();
		}
	}
}
