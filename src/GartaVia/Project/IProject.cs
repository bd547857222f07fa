/*
 * Project container: its named versions including a default one, plus file name, name, open flag
 * and a Close operation.
 */
using C5;

namespace GartaVia.Project
{
    public interface IProject
    {
        IProjectVersion DefaultVersion { get; }
        IProjectVersion GetVersion(string name);
        ICollection<IProjectVersion> Versions { get; }
        ICollection<string> VersionNames { get; }
        string FileName { get; }
        string Name { get; }
        bool Open { get; }
        void Close();
    }
}
