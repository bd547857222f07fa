namespace GartaVia.Loadingconditions
{
    /// <summary>
    /// Mass load of a loading condition.
    /// </summary>
    public interface IMassLoad
    {
    }
}
