namespace GartaVia.Steel {
    /// <summary>
    /// Panel of a main object bounded by its neighbour objects.
    /// </summary>
    public interface INeighbourBoundPanel : IPanel {
    }
}
