namespace GartaVia.Steel {
    /// <summary>
    /// Main object whose plates, stiffeners and panels are restricted to a box.
    /// </summary>
    public interface IMainObjectLimited : IMainObject {
    }
}
