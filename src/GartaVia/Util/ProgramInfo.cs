/*
 * Derives product and version details from the program identification string returned by the
 * native service call for PROGID. The ID regex splits that string into product, status, build
 * number and release. The version regex then splits the release into major, minor and patch
 * numbers. Every accessor queries the native service again.
 */
using System.Text.RegularExpressions;
using Soldemex.Legacy;
using NativeAccess = Soldemex.Legacy.NativeAccess;

namespace GartaVia.Util
{
    class ProgramInfo
    {
	private static readonly Regex ProgramIdRegex = new Regex(@"^(?<product>\w+)\s+(?<status>\w+)\s+(?<build_number>B\d+)\s+(?<release>\d+\.\d+-*\d*)", 
	                                               (RegexOptions.Compiled | RegexOptions.IgnoreCase) );
	
	private static readonly Regex ProgramVersionRegex = new Regex(@"^(?<major_version>\d+)\.(?<minor_version>\d+)-*(?<patch_version>\d+)*", 
	                                                (RegexOptions.Compiled | RegexOptions.IgnoreCase) );
	
	public string ProductName()
	{
	    return ComponentOfProgramId("product");
	}
	
	public string Release()
	{
	    return ComponentOfProgramId("release");
	}
	
	public bool IsXSoldemex()
	{
	    return ProductName().Equals("XNAPA");
	}
	
	public bool IsTestProgram()
	{
	    return ProductName().Equals( "Test");
	}
	
	public bool IsReleaseProgram()
	{
	    return ProductName().Equals("SOLDEMEX");
	}
	
	public int MajorVersion()
	{
	    return IntFromVersionString(ComponentOfVersionNumber("major_version"));
	}
	
	public int MinorVersion()
	{
	    return IntFromVersionString(ComponentOfVersionNumber("minor_version"));
	}
	
	public int PatchVersion()
	{
	    return IntFromVersionString(ComponentOfVersionNumber("patch_version"));
	}
	
	
	private int IntFromVersionString(string text)
	{
	    int value = 0;
	    // Empty or non-numeric text leaves 0: a release of 4.2 has no patch digits, so
	    // PatchVersion returns 0.
	    int.TryParse(text, out value);
	    return value;
	}
	
	public string BuildNumber()
	{
	    return ComponentOfProgramId("build_number");
	}
	
	private string ComponentOfVersionNumber(string component)
	{
		Match resultMatch = ProgramVersionRegex.Match(Release());
		if (!resultMatch.Success)
			return "";
		
		string value = resultMatch.Groups[component].Value;
		
		return value;
	}
	
	private string ComponentOfProgramId(string component)
	{
		Match resultMatch = ProgramIdRegex.Match(ProgramId());
		// An ID that does not match gives Unknown for every component; Unknown then fails the
		// version regex, so every version number becomes 0.
		if (!resultMatch.Success)
			return "Unknown";
		
		string value = resultMatch.Groups[component].Value;
		
		return value;
		
	}
	
	private string ProgramId()
	{
	    return (string) NativeAccess.ServiceFunctionUtil.Invoke(NativeAccess.MN.ID, "PROGID");
	}
    }
}
