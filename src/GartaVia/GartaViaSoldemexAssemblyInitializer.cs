using Soldemex;
using Soldemex.Debugging.DM.NativeAPI;
using Soldemex.Legacy.Jservicefunctions.Invoker;
using Soldemex.Legacy.NativeAccess.NativeAPI;

namespace GartaVia
{
	/// <summary>
	/// Ensures that all .NET-to-C# proxies associated with this assembly
	/// are properly set up.
	/// </summary>
	public static class GartaViaSoldemexAssemblyInitializer
	{
		/// <summary>
		/// Registers the native-to-C# delegates for each proxy of this assembly; call once before
		/// any native code calls back into C#.
		/// </summary>
		public static void Initialize()
		{
			//
			// All proxies associated with this assembly which must be set up
			// once before use.
			//
			DotSoldemexInitializerNativeToCsProxy.RegisterDelegatesToEnableCSCallsFromNativeCode();
			DMWatcherAPINativeToCsProxy.RegisterDelegatesToEnableCSCallsFromNativeCode();
			HelpersNativeToCsProxy.RegisterDelegatesToEnableCSCallsFromNativeCode();
			FortranGartaViaNativeToCsProxy.RegisterDelegatesToEnableCSCallsFromNativeCode();
			DebugLogNativeToCsProxy. RegisterDelegatesToEnableCSCallsFromNativeCode();
			CrashDumpLogNativeToCsProxy.RegisterDelegatesToEnableCSCallsFromNativeCode();
			JSFInvokerNativeToCsProxy.RegisterDelegatesToEnableCSCallsFromNativeCode();
		}
	}
}
