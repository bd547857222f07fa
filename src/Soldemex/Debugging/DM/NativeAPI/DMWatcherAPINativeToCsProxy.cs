/*
 * Lets native code drive the C# watcher API, keyed by SoldemexPointer values. Registration hands
 * the native library one delegate per operation, each kept alive in a static field. Each native
 * call lands in a proxy that copies its arguments and calls the matching DMWatcherAPI method
 * inside a try block. Any exception is recorded through ERExt.SetSoldemexErrorState and not
 * rethrown, so no managed exception reaches native code, and the two query proxies then return
 * false.
 */
using System;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Legacy;

namespace Soldemex.Debugging.DM.NativeAPI {
	static class DMWatcherAPINativeToCsProxy {
		static readonly System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding ();



		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDMWatcherAPI_Add")]
		private static extern void RegisterDMWatcherAPI_Add (
			AddProxyDelegate d
		);
		/// <summary>
		/// The delegate is kept in a static field so it outlives registration; native code holds
		/// only its function pointer, which does not keep the delegate alive.
		/// </summary>
		static readonly AddProxyDelegate g_ReferenceToAddProxyDelegateToKeepItFromBeingGarbageCollected = AddProxy;
		/// <summary>
		/// SoldemexPointer is passed by value across the boundary, so its layout must match what
		/// native code sends.
		/// </summary>
		delegate void AddProxyDelegate (
			SoldemexPointer referenceNumber_proxy,
			int accessType_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDMWatcherAPI_Remove")]
		private static extern void RegisterDMWatcherAPI_Remove (
			RemoveProxyDelegate d
		);
		static readonly RemoveProxyDelegate g_ReferenceToRemoveProxyDelegateToKeepItFromBeingGarbageCollected = RemoveProxy;
		/// <summary>
		/// Remove, ClearAccessRights and IsWatched take only the reference, with no access type.
		/// </summary>
		delegate void RemoveProxyDelegate (
			SoldemexPointer referenceNumber_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDMWatcherAPI_CheckAccessRight")]
		private static extern void RegisterDMWatcherAPI_CheckAccessRight (
			CheckAccessRightProxyDelegate d
		);
		static readonly CheckAccessRightProxyDelegate g_ReferenceToCheckAccessRightProxyDelegateToKeepItFromBeingGarbageCollected = CheckAccessRightProxy;
		/// <summary>
		/// Default marshaling hands a managed bool return to native code as a 4-byte Win32 BOOL, so
		/// the native declaration must use a matching 4-byte type.
		/// </summary>
		delegate bool CheckAccessRightProxyDelegate (
			SoldemexPointer referenceNumber_proxy,
			int accessType_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDMWatcherAPI_AddAccessRight")]
		private static extern void RegisterDMWatcherAPI_AddAccessRight (
			AddAccessRightProxyDelegate d
		);
		static readonly AddAccessRightProxyDelegate g_ReferenceToAddAccessRightProxyDelegateToKeepItFromBeingGarbageCollected = AddAccessRightProxy;
		/// <summary>
		/// AddAccessRight, RemoveAccessRight and SetAccessRight share this shape but use separate
		/// delegate types, so each registration call is typed to its own delegate.
		/// </summary>
		delegate void AddAccessRightProxyDelegate (
			SoldemexPointer referenceNumber_proxy,
			int accessType_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDMWatcherAPI_RemoveAccessRight")]
		private static extern void RegisterDMWatcherAPI_RemoveAccessRight (
			RemoveAccessRightProxyDelegate d
		);
		static readonly RemoveAccessRightProxyDelegate g_ReferenceToRemoveAccessRightProxyDelegateToKeepItFromBeingGarbageCollected = RemoveAccessRightProxy;
		delegate void RemoveAccessRightProxyDelegate (
			SoldemexPointer referenceNumber_proxy,
			int accessType_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDMWatcherAPI_SetAccessRight")]
		private static extern void RegisterDMWatcherAPI_SetAccessRight (
			SetAccessRightProxyDelegate d
		);
		static readonly SetAccessRightProxyDelegate g_ReferenceToSetAccessRightProxyDelegateToKeepItFromBeingGarbageCollected = SetAccessRightProxy;
		delegate void SetAccessRightProxyDelegate (
			SoldemexPointer referenceNumber_proxy,
			int accessType_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDMWatcherAPI_ClearAccessRights")]
		private static extern void RegisterDMWatcherAPI_ClearAccessRights (
			ClearAccessRightsProxyDelegate d
		);
		static readonly ClearAccessRightsProxyDelegate g_ReferenceToClearAccessRightsProxyDelegateToKeepItFromBeingGarbageCollected = ClearAccessRightsProxy;
		delegate void ClearAccessRightsProxyDelegate (
			SoldemexPointer referenceNumber_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDMWatcherAPI_IsWatched")]
		private static extern void RegisterDMWatcherAPI_IsWatched (
			IsWatchedProxyDelegate d
		);
		static readonly IsWatchedProxyDelegate g_ReferenceToIsWatchedProxyDelegateToKeepItFromBeingGarbageCollected = IsWatchedProxy;
		/// <summary>
		/// This returns bool like CheckAccessRightProxyDelegate, so the same 4-byte BOOL marshaling
		/// applies.
		/// </summary>
		delegate bool IsWatchedProxyDelegate (
			SoldemexPointer referenceNumber_proxy);
		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDMWatcherAPI_Reset")]
		private static extern void RegisterDMWatcherAPI_Reset (
			ResetProxyDelegate d
		);
		static readonly ResetProxyDelegate g_ReferenceToResetProxyDelegateToKeepItFromBeingGarbageCollected = ResetProxy;
		delegate void ResetProxyDelegate (
			);


 


		/// <summary>
		/// Registers all nine entry points in the order their fields are declared. Each call only
		/// passes a delegate to native code, and all of them must finish before native code invokes
		/// any entry point.
		/// </summary>
		internal static void RegisterDelegatesToEnableCSCallsFromNativeCode () {
			RegisterDMWatcherAPI_Add (g_ReferenceToAddProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDMWatcherAPI_Remove (g_ReferenceToRemoveProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDMWatcherAPI_CheckAccessRight (g_ReferenceToCheckAccessRightProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDMWatcherAPI_AddAccessRight (g_ReferenceToAddAccessRightProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDMWatcherAPI_RemoveAccessRight (g_ReferenceToRemoveAccessRightProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDMWatcherAPI_SetAccessRight (g_ReferenceToSetAccessRightProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDMWatcherAPI_ClearAccessRights (g_ReferenceToClearAccessRightsProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDMWatcherAPI_IsWatched (g_ReferenceToIsWatchedProxyDelegateToKeepItFromBeingGarbageCollected);
			RegisterDMWatcherAPI_Reset (g_ReferenceToResetProxyDelegateToKeepItFromBeingGarbageCollected);
		}
		// 
		// CS proxy code for each method
		// 
		internal static void AddProxy (
			SoldemexPointer referenceNumber_proxy, // Soldemex.Legacy.SoldemexPointer SoldemexPointer<ValueType>
			int accessType_proxy // int int
		) {
			SoldemexPointer referenceNumber = referenceNumber_proxy;
			int accessType = accessType_proxy;

			// The try block stops a managed exception from unwinding into the native caller. The
			// exception is recorded through ERExt.SetSoldemexErrorState and the proxy returns
			// normally, so a failed add shows up on the native side through that error state.
			try {
				DMWatcherAPI.Add (referenceNumber, accessType);
			}
			catch (Exception e) {
				ERExt.SetSoldemexErrorState (e);
			}
		}
		internal static void RemoveProxy (
			SoldemexPointer referenceNumber_proxy // Soldemex.Legacy.SoldemexPointer SoldemexPointer<ValueType>
		) {
			SoldemexPointer referenceNumber = referenceNumber_proxy;

			try {
				// A failed removal is handled as in AddProxy: it is recorded, not rethrown.
				DMWatcherAPI.Remove (referenceNumber);
			}
			catch (Exception e) {
				ERExt.SetSoldemexErrorState (e);
			}
		}
		internal static bool CheckAccessRightProxy (
			SoldemexPointer referenceNumber_proxy, // Soldemex.Legacy.SoldemexPointer SoldemexPointer<ValueType>
			int accessType_proxy // int int
		) {
			SoldemexPointer referenceNumber = referenceNumber_proxy;
			int accessType = accessType_proxy;
			// The result is preset to false so that a failed check reports no access right. A
			// caller cannot tell a real false from a failure without reading the error state.
			bool result = false;

			try {
				// For example, if CheckAccessRight throws, result stays false, the exception goes
				// to ERExt, and native code receives false.
				result = DMWatcherAPI.CheckAccessRight (referenceNumber, accessType);
			}
			catch (Exception e) {
				ERExt.SetSoldemexErrorState (e);
			}
			return result;
		}
		internal static void AddAccessRightProxy (
			SoldemexPointer referenceNumber_proxy, // Soldemex.Legacy.SoldemexPointer SoldemexPointer<ValueType>
			int accessType_proxy // int int
		) {
			SoldemexPointer referenceNumber = referenceNumber_proxy;
			int accessType = accessType_proxy;

			try {
				DMWatcherAPI.AddAccessRight (referenceNumber, accessType);
			}
			catch (Exception e) {
				ERExt.SetSoldemexErrorState (e);
			}
		}
		internal static void RemoveAccessRightProxy (
			SoldemexPointer referenceNumber_proxy, // Soldemex.Legacy.SoldemexPointer SoldemexPointer<ValueType>
			int accessType_proxy // int int
		) {
			SoldemexPointer referenceNumber = referenceNumber_proxy;
			int accessType = accessType_proxy;

			try {
				DMWatcherAPI.RemoveAccessRight (referenceNumber, accessType);
			}
			catch (Exception e) {
				ERExt.SetSoldemexErrorState (e);
			}
		}
		internal static void SetAccessRightProxy (
			SoldemexPointer referenceNumber_proxy, // Soldemex.Legacy.SoldemexPointer SoldemexPointer<ValueType>
			int accessType_proxy // int int
		) {
			SoldemexPointer referenceNumber = referenceNumber_proxy;
			int accessType = accessType_proxy;

			try {
				// The access type is forwarded unchanged and is not range-checked here, so any int
				// that native code sends reaches DMWatcherAPI.
				DMWatcherAPI.SetAccessRight (referenceNumber, accessType);
			}
			catch (Exception e) {
				ERExt.SetSoldemexErrorState (e);
			}
		}
		internal static void ClearAccessRightsProxy (
			SoldemexPointer referenceNumber_proxy // Soldemex.Legacy.SoldemexPointer SoldemexPointer<ValueType>
		) {
			SoldemexPointer referenceNumber = referenceNumber_proxy;

			try {
				DMWatcherAPI.ClearAccessRights (referenceNumber);
			}
			catch (Exception e) {
				ERExt.SetSoldemexErrorState (e);
			}
		}
		internal static bool IsWatchedProxy (
			SoldemexPointer referenceNumber_proxy // Soldemex.Legacy.SoldemexPointer SoldemexPointer<ValueType>
		) {
			SoldemexPointer referenceNumber = referenceNumber_proxy;
			// Uses the same default as CheckAccessRightProxy, so an exception makes the reference
			// read as not watched.
			bool result = false;

			try {
				result = DMWatcherAPI.IsWatched (referenceNumber);
			}
			catch (Exception e) {
				ERExt.SetSoldemexErrorState (e);
			}
			return result;
		}
		/// <summary>
		/// Runs DMWatcherAPI.Reset with the same error handling as the other proxies; this class
		/// holds no watcher state of its own, so there is nothing here to clear.
		/// </summary>
		internal static void ResetProxy (
			) {
			try {
				DMWatcherAPI.Reset ();
			}
			catch (Exception e) {
				ERExt.SetSoldemexErrorState (e);
			}
		}
	}
}
