namespace GartaVia.Grain
{
    /// <summary>
    /// Basis of the vertical center of gravity used in grain stability calculations.
    /// </summary>
    public enum CenterOfGravity
    {
        HOLD, CARGO, CARGO_EXCLUDING_VOIDS
    }
}
