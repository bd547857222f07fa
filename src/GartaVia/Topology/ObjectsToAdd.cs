/*
 * Chooses which seams and stiffeners, alone or combined, get added.
 */
namespace GartaVia.Topology {
    /// <summary>
    /// ObjectsToAdd
    /// </summary>
    public enum ObjectsToAdd {
        NONE, SEAMS, STIFFENERS, STIFFENERSECTIONS, SEAMS_STIFFENERS, SEAMS_STIFFENERSECTIONS, NULL
    }
}
