/*
 * Routes native debug-log calls to the C# DebugLog class.
 * RegisterDelegatesToEnableCSCallsFromNativeCode hands the native library one delegate per entry
 * point, each held in a static field. When native code calls an entry point, its proxy decodes
 * each pointer-and-length pair from UTF-8 into a string, copies the integer detail level unchanged
 * and forwards the call. The proxies keep no state of their own, so things such as starting and
 * ending sections happen in whatever order native code sends them.
 */
using Soldemex.Legacy.NativeAccess;

namespace Soldemex {
	static class DebugLogNativeToCsProxy {
		/// <summary>
		/// Every proxy in this class shares this encoder; the parameterless constructor emits no
		/// byte order mark and substitutes U+FFFD for invalid bytes instead of throwing.
		/// </summary>
		static readonly System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding ();



		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDebugLog_LogSetDetailLevel")]
		private static extern void RegisterDebugLog_LogSetDetailLevel (
			LogSetDetailLevelProxyDelegate d
		);
		/// <summary>
		/// A static readonly field is assigned when the class initializes and stays reachable for
		/// the life of the process, so the function pointer given to native code keeps pointing at
		/// a live delegate. A delegate created inline at the registration call could be collected
		/// once that call returned.
		/// </summary>
		static readonly LogSetDetailLevelProxyDelegate g_ReferenceToLogSetDetailLevelProxyDelegateToKeepItFromBeingGarbageCollected = LogSetDetailLevelProxy;
		/// <summary>
		/// The level arrives as a plain 32-bit integer and needs no conversion.
		/// </summary>
		delegate void LogSetDetailLevelProxyDelegate (
			int level_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDebugLog_LogPrint")]
		private static extern void RegisterDebugLog_LogPrint (
			LogPrintProxyDelegate d
		);
		static readonly unsafe LogPrintProxyDelegate g_ReferenceToLogPrintProxyDelegateToKeepItFromBeingGarbageCollected = LogPrintProxy;
		/// <summary>
		/// Each string crosses as a byte pointer plus a byte length rather than as a terminated
		/// string, so any zero bytes inside that length are decoded too.
		/// </summary>
		unsafe delegate void LogPrintProxyDelegate (
			byte* s_proxy,
			int s_length_proxy,
			int detailLevel_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDebugLog_LogPrintTitled")]
		private static extern void RegisterDebugLog_LogPrintTitled (
			LogPrintTitledProxyDelegate d
		);
		static readonly unsafe LogPrintTitledProxyDelegate g_ReferenceToLogPrintTitledProxyDelegateToKeepItFromBeingGarbageCollected = LogPrintTitledProxy;
		/// <summary>
		/// There are three independent pointer-and-length pairs, each decoded separately, so an
		/// attrs length of 0 simply becomes an empty string.
		/// </summary>
		unsafe delegate void LogPrintTitledProxyDelegate (
			byte* title_proxy,
			int title_length_proxy,
			byte* content_proxy,
			int content_length_proxy,
			byte* attrs_proxy,
			int attrs_length_proxy,
			int detailLevel_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDebugLog_LogPrintXmlElement")]
		private static extern void RegisterDebugLog_LogPrintXmlElement (
			LogPrintXmlElementProxyDelegate d
		);
		static readonly unsafe LogPrintXmlElementProxyDelegate g_ReferenceToLogPrintXmlElementProxyDelegateToKeepItFromBeingGarbageCollected = LogPrintXmlElementProxy;
		unsafe delegate void LogPrintXmlElementProxyDelegate (
			byte* s_proxy,
			int s_length_proxy,
			int detailLevel_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDebugLog_LogStartSection")]
		private static extern void RegisterDebugLog_LogStartSection (
			LogStartSectionProxyDelegate d
		);
		static readonly unsafe LogStartSectionProxyDelegate g_ReferenceToLogStartSectionProxyDelegateToKeepItFromBeingGarbageCollected = LogStartSectionProxy;
		unsafe delegate void LogStartSectionProxyDelegate (
			byte* name_proxy,
			int name_length_proxy,
			int detailLevel_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDebugLog_LogWriteAttribute")]
		private static extern void RegisterDebugLog_LogWriteAttribute (
			LogWriteAttributeProxyDelegate d
		);
		static readonly unsafe LogWriteAttributeProxyDelegate g_ReferenceToLogWriteAttributeProxyDelegateToKeepItFromBeingGarbageCollected = LogWriteAttributeProxy;
		unsafe delegate void LogWriteAttributeProxyDelegate (
			byte* name_proxy,
			int name_length_proxy,
			byte* value_proxy,
			int value_length_proxy,
			int detailLevel_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDebugLog_LogEndSection")]
		private static extern void RegisterDebugLog_LogEndSection (
			LogEndSectionProxyDelegate d
		);
		static readonly unsafe LogEndSectionProxyDelegate g_ReferenceToLogEndSectionProxyDelegateToKeepItFromBeingGarbageCollected = LogEndSectionProxy;
		unsafe delegate void LogEndSectionProxyDelegate (
			byte* name_proxy,
			int name_length_proxy,
			int detailLevel_proxy);


 


		/// <summary>
		/// This must run before native code calls any of these entry points; each call only passes
		/// a delegate and invokes nothing in DebugLog.
		/// </summary>
		internal static void RegisterDelegatesToEnableCSCallsFromNativeCode () {
			RegisterDebugLog_LogSetDetailLevel (g_ReferenceToLogSetDetailLevelProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDebugLog_LogPrint (g_ReferenceToLogPrintProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDebugLog_LogPrintTitled (g_ReferenceToLogPrintTitledProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDebugLog_LogPrintXmlElement (g_ReferenceToLogPrintXmlElementProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDebugLog_LogStartSection (g_ReferenceToLogStartSectionProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDebugLog_LogWriteAttribute (g_ReferenceToLogWriteAttributeProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDebugLog_LogEndSection (g_ReferenceToLogEndSectionProxyDelegateToKeepItFromBeingGarbageCollected);
		}
		// 
		// CS proxy code for each method
		// 
		internal static void LogSetDetailLevelProxy (
			int level_proxy // int int
		) {
			int level = level_proxy;

			DebugLog.LogSetDetailLevel (level);
		}
		internal static unsafe void LogPrintProxy (
			byte* s_proxy, // c# string
			int s_length_proxy, // c# string
			int detailLevel_proxy // int int
		) {
			// Decodes exactly s_length_proxy bytes starting at the pointer; a negative length
			// makes the string constructor throw ArgumentOutOfRangeException, which propagates out
			// of the proxy.
			string s = new string ((sbyte *)s_proxy, 0, s_length_proxy, UTF8);
			int detailLevel = detailLevel_proxy;

			DebugLog.LogPrint (s, detailLevel);
		}
		internal static unsafe void LogPrintTitledProxy (
			byte* title_proxy, // c# string
			int title_length_proxy, // c# string
			byte* content_proxy, // c# string
			int content_length_proxy, // c# string
			byte* attrs_proxy, // c# string
			int attrs_length_proxy, // c# string
			int detailLevel_proxy // int int
		) {
			// The buffers are decoded in the order title, content, attrs; if any decode throws,
			// DebugLog is not called at all.
			string title = new string ((sbyte *)title_proxy, 0, title_length_proxy, UTF8);
			string content = new string ((sbyte *)content_proxy, 0, content_length_proxy, UTF8);
			string attrs = new string ((sbyte *)attrs_proxy, 0, attrs_length_proxy, UTF8);
			int detailLevel = detailLevel_proxy;

			DebugLog.LogPrintTitled (title, content, attrs, detailLevel);
		}
		internal static unsafe void LogPrintXmlElementProxy (
			byte* s_proxy, // c# string
			int s_length_proxy, // c# string
			int detailLevel_proxy // int int
		) {
			// Decoding is the same as in LogPrintProxy; the text is passed on as a plain string
			// and is not parsed as XML here.
			string s = new string ((sbyte *)s_proxy, 0, s_length_proxy, UTF8);
			int detailLevel = detailLevel_proxy;

			DebugLog.LogPrintXmlElement (s, detailLevel);
		}
		internal static unsafe void LogStartSectionProxy (
			byte* name_proxy, // c# string
			int name_length_proxy, // c# string
			int detailLevel_proxy // int int
		) {
			// The start and end proxies each decode their own copy of the name, and this class
			// neither tracks open sections nor checks that an end matches a start.
			string name = new string ((sbyte *)name_proxy, 0, name_length_proxy, UTF8);
			int detailLevel = detailLevel_proxy;

			DebugLog.LogStartSection (name, detailLevel);
		}
		internal static unsafe void LogWriteAttributeProxy (
			byte* name_proxy, // c# string
			int name_length_proxy, // c# string
			byte* value_proxy, // c# string
			int value_length_proxy, // c# string
			int detailLevel_proxy // int int
		) {
			// The name and value have separate buffers and lengths; for example, a 4-byte name
			// with a 0-byte value yields an attribute whose value is an empty string.
			string name = new string ((sbyte *)name_proxy, 0, name_length_proxy, UTF8);
			string value = new string ((sbyte *)value_proxy, 0, value_length_proxy, UTF8);
			int detailLevel = detailLevel_proxy;

			DebugLog.LogWriteAttribute (name, value, detailLevel);
		}
		internal static unsafe void LogEndSectionProxy (
			byte* name_proxy, // c# string
			int name_length_proxy, // c# string
			int detailLevel_proxy // int int
		) {
			// The name is decoded as in LogStartSectionProxy, and the detail level is passed
			// through without being compared to the level the section was started with.
			string name = new string ((sbyte *)name_proxy, 0, name_length_proxy, UTF8);
			int detailLevel = detailLevel_proxy;

			DebugLog.LogEndSection (name, detailLevel);
		}
	}
}
