namespace GartaVia.Grain
{
    /// <summary>
    /// One volume of a calculation section.
    /// </summary>
    public interface IPart
    {
    }
}
