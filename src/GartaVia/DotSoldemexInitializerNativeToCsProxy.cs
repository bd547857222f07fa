/*
 * Lets native code call the C# reset handler. Registration hands the native library a delegate,
 * and each native call runs DotSoldemexInitializer.OnReset, recording any exception as a Soldemex
 * error state.
 */
using System;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia {
	static class DotSoldemexInitializerNativeToCsProxy {
		static readonly System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding ();



		[System.Runtime.InteropServices.DllImport ("napaapi", EntryPoint = "RegisterDotSoldemexInitializer_OnReset")]
		private static extern void RegisterDotSoldemexInitializer_OnReset (
			OnResetProxyDelegate d
		);
		/// <summary>
		/// The static field keeps the delegate reachable, so the garbage collector cannot free it
		/// while native code holds its function pointer.
		/// </summary>
		static readonly OnResetProxyDelegate g_ReferenceToOnResetProxyDelegateToKeepItFromBeingGarbageCollected = OnResetProxy;
		delegate void OnResetProxyDelegate (
			);


 


		internal static void RegisterDelegatesToEnableCSCallsFromNativeCode () {
			RegisterDotSoldemexInitializer_OnReset (g_ReferenceToOnResetProxyDelegateToKeepItFromBeingGarbageCollected);
		}
		// 
		// CS proxy code for each method
		// 
		internal static void OnResetProxy (
			) {
			try {
				DotSoldemexInitializer.OnReset ();
			}
			catch (Exception e) {
				ERExt.SetSoldemexErrorState (e);
			}
		}
	}
}
