/*
 * Cargo surface states that a grain load reports through its Trimming property.
 */
namespace GartaVia.Grain
{
    public enum TrimmingMode
    {
        TRIMMED, UNTRIMMED, UNTRIMMED_ENDS
    }
}
