/*
 * Enumerates how a grain load's height input is measured, or by volume.
 */
namespace GartaVia.Grain
{
    public enum LoadHeightDefinition
    {
        ULLAGE, HEIGHT_FROM_BASELINE, HEIGHT_FROM_HOLD_BOTTOM, BY_VOLUME
    }
}
