/*
 * Exposes the four directional frame systems as NSimpleFrameSystem wrappers, each holding only its
 * FrameSystemType, and parses coordinate strings through GMExt. Each property read returns a new
 * wrapper, so instances are neither cached nor shared.
 */
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Referencesystem.Legacy
{
    public class NFrameSystem : IFrameSystem
    {
        public virtual ISimpleFrameSystem TransversalFrameSystem
        {
            get
            {
                return new NSimpleFrameSystem(FrameSystemType.FRAME);
            }
        }

        public virtual ISimpleFrameSystem WebFrameSystem
        {
            get
            {
                return new NSimpleFrameSystem(FrameSystemType.WEB);
            }
        }

        public virtual ISimpleFrameSystem LongitudinalFrameSystem
        {
            get
            {
                return new NSimpleFrameSystem(FrameSystemType.LONGITUDINAL);
            }
        }

        public virtual ISimpleFrameSystem VerticalFrameSystem
        {
            get
            {
                return new NSimpleFrameSystem(FrameSystemType.VERTICAL);
            }
        }

        public virtual double GetCoordinateFromString(string s)
        {
            // The string is passed to GMExt unchanged, with no parsing or validation on this side.
            return GMExt.GetCoordinate(s);
        }
    }
}
