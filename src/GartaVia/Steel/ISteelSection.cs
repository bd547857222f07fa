using System;
using C5;
using GartaVia.Geometry;
namespace GartaVia.Steel {

    /// <summary>
    /// A ISteelSection is a two dimensional plane sectioning the ISteelModel along a chosen axis.
    /// Such a section may contain a set of ISteelObjects.
    ///</summary>
    public interface ISteelSection {

        /// <summary> Gets the axis from which the section is taken as a lower case letter.</summary>
        String Axis_s { get; }

        /// <summary> Gets the axis from which the section is taken as an integer.</summary>
        int Axis_i { get; }

        /// <summary> Gets the Plane defining the section of the ISteelModel.</summary>
        Plane Plane { get; }

        /// <summary> Gets the coordinate of the section along the axis of reference.</summary>
        Double Coordinate { get; }

        /// <summary>Gets all ISteelObjects having a certain type inside the ISteelSection.
        /// <b>filters</b></summary>
        ISteelObject[] GetSteelObjects(int objectType);
    }
}
