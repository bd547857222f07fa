/*
 * Adds a RefLength property that reads the LREF value through the inherited GetDoubleValue.
 */
namespace GartaVia.Referencesystem.Legacy
{
    public class NReferenceDimensionSetMockup : NReferenceDimensionSet
    {
        public double RefLength
        {
            get
            {
                return GetDoubleValue("LREF");
            }
        }
    }
}
