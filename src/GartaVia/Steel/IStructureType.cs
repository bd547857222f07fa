using System;
namespace GartaVia.Steel {
    /// <summary>
    /// The interface to NAPAs get_structure_type method family
    /// </summary>
    public interface IStructureType {

        /// <summary>
        /// Required reading of the structure type by name. 
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Required reading of the structure type description by name.
        /// </summary>
        String Description { get; }


        /// <summary>
        /// Description of the type of tightness (ie: Weltight, Slip, Butt, Lap)
        /// </summary>
        String Tightness { get; }

        /// <summary>
        /// Gets some of the properties about structure type.  Throws an 
        /// exception if the property is missing.  Use the quantity names as defined in 
        /// the data base directly as properties. 
        /// </summary>
        object GetProperty(String quantity);

        /// <summary>
        /// Names accepted by GetProperty; asking for any other name throws.
        /// </summary>
        String[] AvailableProperties { get; }
    }
}
