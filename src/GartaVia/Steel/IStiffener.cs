using C5;
using GartaVia.Geometry;
using GartaVia.Topology;
using Soldemex.Util.Measure;
namespace GartaVia.Steel {
    /// <summary>
    /// Which side of the plate the stiffener sits on.
    /// </summary>
    public enum StiffenerISide {
        INSIDE, OUTSIDE
    }

    /// <summary>
    /// The A-side as a signed global axis; NONE covers stiffeners with no axis-aligned A-side.
    /// </summary>
    public enum StiffenerASide {
        MINUS_X, MINUS_Y, MINUS_Z, X, Y, Z, NONE
    }

    ///<summary>Describes a Stiffener in Soldemex.
    ///</summary>
    public interface IStiffener : ISteelObject {

        ///<summary>Gets the <b>IProfile</b> of this <b>IStiffener</b>.
        ///</summary>
        ///<returns>The <b>IProfile</b> of this <b>IStiffener</b>.</returns>
        IProfile Profile { get; }

        /// <summary>Gets the traces <b>Axis</b>.         
        ///</summary>        
        /// <returns> This <b>IStiffeners</b> <b>Axis</b>.</returns>        
        Axis Axis { get; }

        /// <summary>Gets the <b>IMaterial</b> of this <b>IStiffener</b>.
        ///</summary>
        ///<returns>The <b>IMaterial</b> of this <b>IStiffener</b>.</returns>
        IMaterial Material { get; }

        /// <summary>Gets the weight of the <b>IStiffener</b>
        ///</summary>
        ///<returns>The weight(m_) of this <b>IStiffener</b></returns>
        IMeasurable Weight { get; }

        /// <summary>Gets the length of the <b>ICurve</b>.
        ///</summary>
        ///<returns>The length(m) of the <b>IStiffener</b></returns>
        IMeasurable Length { get; }

        /// <summary>Gets the <b> ISegmentList </b>.
        ///</summary>
        ///<returns> This object's <b> ISegmentList </b>. </returns>
        ISegmentList SegmentList { get; }

        /// <summary>Gets the <b> ITrace</b>.
        ///</summary>
        ///<returns> This object's <b> ITrace</b>. </returns>
        ITrace Trace { get; }

        /// <summary>
        /// Gets the CG of the <b>ICurve</b>
        /// </summary> 
        Point3D CG { get; }

        /// <summary>
        /// Gets the stiffener's I_side
        /// </summary>
        StiffenerISide ISide { get; }

        /// <summary>
        /// Gets the stiffeners' A-side.
        /// </summary>
        StiffenerASide ASide { get; }

        /// <summary>
        /// Gets the angle between the plate and the trace
        /// </summary>
        /// <returns> The angle (rad) </returns>
        IMeasurable AngleAtMidpoint { get; }

        /// <summary>
        /// Gets the angle between the intersecting plane and the trace in the intersection 
        /// </summary>
        /// <returns> The angle (rad) </returns>
        IMeasurable GetAngle(Plane plane);

        /// <summary>
        /// Calculates the direction of the Web in the point where the Stiffener
        /// intersects a plane.
        /// </summary>
        /// <param name="plane">the intersecting plane</param>
        /// <returns>
        /// the direction of the Web in the intersection point
        /// </returns>
        Vector3D GetDirectionOfWeb(Plane plane);

        /// <summary>
        /// Calculates the direction of the Flange in the point where the stiffener
        /// intersects a plane.
        /// </summary>
        /// <param name="plane">the intersecting plane</param>
        /// <returns>
        /// the direction of the Flange in the intersection point
        /// </returns>
        Vector3D GetDirectionOfFlange(Plane plane);

        /// <summary>
        /// The geometric curve of the trace, as opposed to the Trace object itself.
        /// </summary>
        ICurve TraceCurve { get; }

        /// <summary>
        /// Gets the start-point of the <b>IStiffener</b>.
        /// </summary>     
        Point3D StartPoint { get; }

        /// <summary>
        /// Gets the end-point of the <b>IStiffener</b>.
        /// </summary> 
        Point3D EndPoint { get; }

        /// <summary>
        /// Gets the middle-point of the <b>IStiffener</b>.
        /// </summary> 
        Point3D MiddlePoint { get; }

        /// <summary>
        /// Returns true if this stiffener is on Plate and has FacePlate
        /// </summary>
        bool FacePlate { get; }

        /// <summary>
        /// Curve where the stiffener cuts the given plane.
        /// </summary>
        ICurve GetSectionCurve(Plane plane);

        /// <summary>
        /// The panels on each side of the stiffener where it crosses the plane; left and right
        /// depend on the stiffener direction.
        /// </summary>
        IStiffenerBoundPanel GetStiffenerBoundPanelRight(Plane plane);
        IStiffenerBoundPanel GetStiffenerBoundPanelLeft(Plane plane);
        ISeamBoundPanel GetSeamBoundPanelRight(Plane plane);
        ISeamBoundPanel GetSeamBoundPanelLeft(Plane plane);
        /// <summary>
        /// Point where the stiffener attaches to its plate in the given plane.
        /// </summary>
        Point3D GetAttachedPoint(Plane plane);

        /// <summary>
        /// Gets the SteelObject representing the Connections on A-side of <b>IStiffener</b>.
        /// </summary> 
        ISteelObject ConnectionsLower { get; }

        /// <summary>
        /// Gets the SteelObject representing the Connections on B-side of <b>IStiffener</b>.
        /// </summary> 
        ISteelObject ConnectionsUpper { get; }

        /// <summary>
        /// Section properties with no corrosion arguments, against the overloads below that take
        /// corrosion allowances for stiffener and plate.
        /// </summary>
        CrossSectionProperties CrossSectionProperties { get; }

        /// <summary>
        /// Corrosion is given separately for the stiffener and for the attached plate.
        /// </summary>
        CrossSectionProperties GetCrossSectionProperties(double corrosion, double plateCorrosion);

        /// <summary>
        /// Plane form, for stiffeners whose section varies along the trace.
        /// </summary>
        CrossSectionProperties GetCrossSectionProperties(Plane plane, double corrosion, double plateCorrosion);


    }
}
