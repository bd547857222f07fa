/*
 * A named profile section with extra properties looked up by name.
 */
using GartaVia.Project;
using Soldemex.Util.Measure;

namespace GartaVia.Steel
{
    public interface IProfile : IProfileSection
    {
        string ProfileName { get; }

        object GetProperty(string property);
    }

}
