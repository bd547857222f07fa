/*
 * Maps reference parameter groups to fixed numbers: DIMENSIONS 1, STANDARD_NAMES 3,
 * CONTROL_AND_CONVENTIONS 4, IDENTIFICATION_AND_BACKGROUND 5, VARIOUS 6 and ANY 999. Unlisted
 * values give -1, and no group maps to 2.
 */
namespace GartaVia.Referencesystem.Legacy
{
    public static class NReferenceParameterGroupExtension
    {
        public static int GetGroupNumber(this NReferenceParameterGroup extensionParam)
        {
            switch (extensionParam)
            {
                case NReferenceParameterGroup.DIMENSIONS:
                    return 1;
                case NReferenceParameterGroup.STANDARD_NAMES:
                    return 3;
                case NReferenceParameterGroup.CONTROL_AND_CONVENTIONS:
                    return 4;
                case NReferenceParameterGroup.IDENTIFICATION_AND_BACKGROUND:
                    return 5;
                case NReferenceParameterGroup.VARIOUS:
                    return 6;
                case NReferenceParameterGroup.ANY:
                    // ANY is numbered far above the other groups, so it cannot be confused with
                    // any single one.
                    return 999;
                default:
                    return -1;
            }
        }
    }
}
