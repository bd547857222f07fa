using GartaVia.Geometry;

namespace GartaVia.Shipmodel
{
    /// <summary>
    /// Converts between a sounding reading and a volume at a given heel and trim.
    /// </summary>
    public interface ISoundingDevice
    {
        /// <summary>
        /// The device reading refers to the fluid level at the device location in the compartment.
        /// </summary>
        /// <param name="reading">Sounding value.</param>
        /// <param name="heel">Heel angle in degrees.</param>
        /// <param name="trim">Trim of the ship.</param>
        double GetVolume(double reading, double heel, double trim);

        /// <summary>
        /// Corresponding the volume to the sounding reading at that location under appointed
        /// conditions of the heel and the trim.
        /// </summary>
        /// <param name="volume">Fluid volume levevel.</param>
        /// <param name="heel">Heel angle in degrees.</param>
        /// <param name="trim">Trim of the ship.</param>
        double GetReading(double volume, double heel, double trim);

        /// <summary>
        /// Gets the location of the sounding device.
        /// </summary>
        Point3D Location { get; }
    }
}
