namespace GartaVia.Steel
{
    /// <summary>
    /// Tripping bracket; it adds nothing to the bracket.
    /// </summary>
    public interface ITrippingBracket : IBracket
    {
    }

}
