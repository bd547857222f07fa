/*
 * Main reference dimensions of the ship: reference length and perpendiculars, ends, breadths,
 * draughts, main deck and maximum heights, and shell and keel plate thicknesses.
 */
namespace GartaVia.Referencesystem
{
    public interface IReferenceDimensionSet
    {
        double ReferenceLength { get; }
        double AftPerpendicular { get; }
        double ForwardPerpendicular { get; }
        double LengthOverAll { get; }
        double AftEnd { get; }
        double ForwardEnd { get; }
        double ReferenceBreadth { get; }
        double MaximumBreadth { get; }
        double DesignDraught { get; }
        double MaxDraught { get; }
        double HeightOfMaindeck { get; }
        double MaximumHeight { get; }
        double ShellThickness { get; }
        double KeelPlateThickness { get; }
    }

}
