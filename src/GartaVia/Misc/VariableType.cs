namespace GartaVia.Misc
{
    /// <summary>
    /// Type codes of reference system variables, as the host reports them.
    /// </summary>
    public enum VariableType
    {
        STRING = 1,
        NUMBER = 2
    }
}
