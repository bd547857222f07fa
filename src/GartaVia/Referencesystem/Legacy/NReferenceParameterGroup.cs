/*
 * Categories of reference parameters, including an ANY value.
 */
namespace GartaVia.Referencesystem.Legacy
{
    public enum NReferenceParameterGroup
    {
        DIMENSIONS, STANDARD_NAMES, CONTROL_AND_CONVENTIONS, IDENTIFICATION_AND_BACKGROUND, VARIOUS, ANY
    }
}
