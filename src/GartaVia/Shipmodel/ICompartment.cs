using C5;
using GartaVia.Geometry;
using Soldemex.Util.Measure;

namespace GartaVia.Shipmodel
{
    /// <summary>
    /// Single compartment. It has volumes, a centre of gravity and sounding devices.
    /// </summary>
    public interface ICompartment
    {
        /// <summary>
        /// Returns the 3d representation of the compartment.
        /// </summary>
        IRoom Room { get; }

        /// <summary>
        /// Gets the arrangement of this compartment.
        /// </summary>
        IArrangement Arrangement { get; }

        /// <summary>
        /// Get the unique name of this compartment.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Free-text purpose of the compartment.
        /// </summary>
        string Purpose { get; }

        /// <summary>
        /// Gets the compartment's area on the XY-plane (latitudinal area).
        /// </summary>
        double Area { get; }

        /// <summary>
        /// Returns the gross or total volume of this compartment.
        /// </summary>
        double GrossVolume { get; }

        /// <summary>
        /// Returns the net volume of this compartment.
        /// </summary>
        double NetVolume { get; }

        /// <summary>
        /// Gets the net volume at the given height.
        /// </summary>
        /// <param name="z">the height from base line</param>
        double GetNetVolume(double z);

        /// <summary>
        /// Returns the center of gravity of the compartment.
        /// </summary>
        Point3D CenterOfGravity { get; }

        /// <summary>
        /// Returns the steel weight reduction of this compartment.
        /// </summary>
        double SteelReduction { get; }

        /// <summary>
        /// Returns the maxium loading capacity of this tank.
        /// </summary>
        double MaxLoadingCapacity { get; }

        /// <summary>
        /// Returns a string representation of the type of this compartment - used primarily for tanks.
        /// </summary>
        string CompartmentType { get; }

        /// <summary>
        /// Returns an untyped value. Use GetDoubleQuantity when a number is expected.
        /// </summary>
        object GetQuantity(string symbol);

        /// <summary>
        /// Returns the highest point in this compartment when given heel and trim values.
        /// </summary>
        Point3D GetHighestPoint(double heel, double trim);

        /// <summary>
        /// Returns the lowest point in this compartment when given heel and trim values.
        /// </summary>
        Point3D GetLowestPoint(double heel, double trim);

        /// <summary>
        /// Sounding devices are tools for the loadmaster to measure the amount of loaded fluid in his compartment.
        /// This function returns the attached soundingdevices, if there is any, if not then returns an empty list.
        /// </summary>
        IList<ISoundingDevice> SoundingDevices { get; }

        /// <summary>
        /// Get permeability of the compartment.
        /// </summary>
        double Permeability { get; }

        /// <summary>
        /// Returns double type quantity with given variable name.
        /// </summary>
        /// <param name="id">Name of the variable.</param>
        /// <returns>Double type number from the database.</returns>
        double GetDoubleQuantity(string id);
    }
}
