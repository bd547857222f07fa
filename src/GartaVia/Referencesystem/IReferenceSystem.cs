/*
 * Groups the ship's reference dimensions, frame system, reference variables and background
 * information in one place.
 */
namespace GartaVia.Referencesystem
{
    public interface IReferenceSystem
    {
        IReferenceDimensionSet ReferenceDimensionSet { get; }
        IFrameSystem FrameSystem { get; }
        IVariableSet ReferenceVariables { get; }
        IBackgroundInformationSet BackgroundInfo { get; }
    }

}
