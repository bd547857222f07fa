using System;
using System.Linq;
using System.Reflection;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Script;
using System.Windows.Forms;
using Soldemex.Legacy.NativeAccess.NativeAPI;

namespace GartaVia
{
  public static class DotSoldemexInitializer
  {
    [NativeAccessible]
    public static void OnReset()
    {
      if (Reset != null)
      {
        Reset();
      }
    }

    public static event Action Reset;

    #region Initialization

    static bool g_initializeCalled = false;

    internal static void Initialize()
    {
      // Repeat calls return at once, which prevents module initializers from running twice and the
      // AssemblyLoad handler from being added twice.
      if (g_initializeCalled)
      {
        //Initialization is a once only event.
        return;
      }
      SoldemexDotNetWrapper.TellNativeSoldemexDotNetIsInBusiness();
      // Set before the module initializers run, so a re-entrant call from one of them returns
      // early.
      g_initializeCalled = true;
      // Initialize all currently loaded Soldemex modules (native assemblies)
      foreach (var assembl in AppDomain.CurrentDomain.GetAssemblies())
      {
        CallAssemblyInitializer(assembl);
      }
      // initialize each new native assembly when it is loaded later
      AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;
      try
      {
        //only initialize Script Manager outside the unit test.
        //The unit test will take care of it.
        if (Environment.GetEnvironmentVariable("NAPAWORK") != null)
        {
          // Script startup runs only when the NAPAWORK variable is set; any failure is shown to
          // the user instead of aborting startup.
          Initializer.Initialize();
        }
      }
      catch (Exception e)
      {

        MessageBox.Show(
          e.ToString(),
          "SoldemexScript initialization failed");
      }
    }

    static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
    {
      CallAssemblyInitializer(args.LoadedAssembly);
    }

    static void CallAssemblyInitializer(Assembly assembl)
    {
      if (!IsSoldemexAssembly(assembl))
      {
        return;
      }

      // Only the first type whose name ends with SoldemexAssemblyInitializer is used; it must have
      // a public static parameterless Initialize.
      Type assemblyInitializer = assembl
        .GetTypes()
        .FirstOrDefault(type => type.Name.EndsWith("SoldemexAssemblyInitializer"));
      if (assemblyInitializer != null)
      {
        MethodInfo initializer = assemblyInitializer.GetMethod("Initialize");
        if (initializer == null)
        {
          throw new ApplicationException("Initialize() missing from " + assemblyInitializer.FullName);
        }
        initializer.Invoke(null, null);
      }
    }

    static bool IsSoldemexAssembly(Assembly assembl)
    {
      var attrs = assembl.GetCustomAttributes(false);

      var company = attrs.FirstOrDefault(attr =>
        attr is AssemblyCompanyAttribute) as AssemblyCompanyAttribute;
      if (company == null)
      {
        return false;
      }
      // Modules are recognised solely by this exact company string in the assembly attributes.
      return company.Company == "Soldemex Ltd";
    }

    #endregion Initialization
  }
}
