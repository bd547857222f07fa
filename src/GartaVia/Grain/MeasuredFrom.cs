/*
 * Two origins a measurement can be taken from: the baseline or a deck.
 */
namespace GartaVia.Grain
{
    public enum MeasuredFrom
    {
        BASELINE, DECK
    }
}
