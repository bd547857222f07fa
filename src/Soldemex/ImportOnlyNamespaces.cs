// Namespaces that files of the project import but use nothing from; each holds one placeholder
// type so that the import resolves.
namespace Soldemex.Util.Assertion
{
	internal static class Placeholder
	{
	}
}

namespace Soldemex.Utils.Convert
{
	internal static class Placeholder
	{
	}
}

namespace Soldemex.Utils.Ole
{
	internal static class Placeholder
	{
	}
}

namespace Soldemex.ErrorHandling
{
	internal static class Placeholder
	{
	}
}
