/*
 * Holds two static readonly string fields, both initialised to null.
 */
namespace GartaVia
{
    public class NOMObject_Constants
    {
        public static readonly string _name = null;

        public static readonly string _definition = null;
    }
}
