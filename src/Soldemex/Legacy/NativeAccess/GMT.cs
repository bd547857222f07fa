/*
 * Passes an object name and a native pointer to the EXTRACT service function, using this class's
 * subsystem ID.
 */
namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Geometry module graphics.
    /// </summary>
    public abstract class GMT
    {
        /// <summary>
        /// The constructor is private and the class is abstract, so only the static members are
        /// usable.
        /// </summary>
        private GMT() { }
        /// <summary>
        /// </summary>
        public static void Extract(string name, long soldemexPointer)
        {
            ServiceFunctionUtil.InvokePlain(GMT.SUBSYSTEM_ID, "EXTRACT", name, soldemexPointer);
        }

        public const int SUBSYSTEM_ID = 60;
    }
}
