// Replacement of ILOG.J2CsMapping, written for this project: the project's files import these
// namespaces but use nothing from them, so each holds one internal placeholder type.
namespace ILOG.J2CsMapping.Collections
{
    internal static class Placeholder
    {
    }
}

namespace ILOG.J2CsMapping.Collections.Generics
{
    internal static class Placeholder
    {
    }
}

namespace ILOG.J2CsMapping.Extensions
{
    internal static class Placeholder
    {
    }
}

namespace ILOG.J2CsMapping.NamingConventions
{
    internal static class Placeholder
    {
    }
}
