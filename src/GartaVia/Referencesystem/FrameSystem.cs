/*
 * Frame systems convert between coordinates and frame numbers along one axis each; IFrameSystem
 * groups one simple system per FrameSystemType and also turns a string into a coordinate.
 */
using GartaVia.Referencesystem.Legacy;

namespace GartaVia.Referencesystem
{
    public enum FrameSystemType
    {
        FRAME, WEB, LONGITUDINAL, VERTICAL
    }

    public interface ISimpleFrameSystem
    {
        double ReferencePoint { set; }

        void SetSpacing(int from, double spacing);

        void RemoveSpacingChange(int frame);

        /// <summary>
        /// Frame numbers are doubles, so positions between frames can be expressed.
        /// </summary>
        double GetFrameNumber(double coordinate);

        double GetCoordinate(double frame);

        double GetSpacing(double frame);

        FrameSystemType Type { get; }
    }

    public interface IFrameSystem
    {
        ISimpleFrameSystem TransversalFrameSystem { get; }

        ISimpleFrameSystem WebFrameSystem { get; }

        ISimpleFrameSystem LongitudinalFrameSystem { get; }

        ISimpleFrameSystem VerticalFrameSystem { get; }

        double GetCoordinateFromString(string s);
    }
}
