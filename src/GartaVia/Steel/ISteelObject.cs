using System;
using C5;
using GartaVia.Geometry;

namespace GartaVia.Steel
{

    /// <summary>
    /// Type of Steel Object
    /// </summary>
    public enum SteelObjectType {
        /// <summary>
        /// NULL is a real member, distinct from a null reference, so switches over this enum must
        /// handle it.
        /// </summary>
        MAIN_OBJECT, STIFFENER, SEAM, PLATE, OPENING, HOLE, BRACKET, CUTOUT, NOTCH, BLOCK, NULL
    }

    /// <summary>
    /// Common base for everything in the steel model; ID is persistent and can be fed back to fetch
    /// the object again.
    /// </summary>
    public interface ISteelObject {

        /// <summary>
        /// Gets the mainobject that the ISteelObject is a part of.    
        /// </summary>
        IMainObject MainObject { get; }

        /// <summary>
        /// Gets the properties defined for this ISteelObject as array.
        /// </summary>
        /// <returns>Properties defined for this ISteelObject in an array.</returns>
        IQuantity[] AvailableQuantities { get; }

        /// <summary>
        /// Gets the properties defined for this ISteelObject as map.
        /// </summary>
        /// <returns>Properties defined for this ISteelObject in a map.</returns>
        IDictionary<string, IQuantity> AvailableQuantitiesMap { get; }

        /// <summary> Gets a persistent id for this ISteelObject.
        /// This persistent id can be used to fetch the ISteelObject from the steel model 
        /// by using <b>ISteelManager.GetSteelObject(this_id)</b>.</summary>
        String ID { get; }

        /// <summary>
        /// Gets the object type for this ISteelObject.
        /// </summary>
        SteelObjectType ObjectType { get; }

        /// <summary>
        /// Gets the Axis Aligned Bounding Box enclosing this ISteelObject
        /// </summary>
        Box BoundingBox { get; }

        /// <summary>
        /// Gets the containing ISteelModel.
        /// </summary>
        ISteelModel SteelModel { get; }

        /// <summary>
        /// Returns object, so callers must cast; the quantity names are presumably those in
        /// AvailableQuantities.
        /// </summary>
        object GetQuantity(String quantity);
    }

}
