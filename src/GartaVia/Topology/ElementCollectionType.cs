namespace GartaVia.Topology {
    /// <summary>
    /// Kinds of element collections
    /// </summary>
    public enum ElementCollectionType {
        /// <summary>
        /// Which kind of panel a collection holds, from neighbour objects down to subplates.
        /// </summary>
        NEIGHBOUR_OBJECT, STIFFENER_BOUNDPANEL, SEAM_BOUNDPANEL, SUBPLATE
    }
}
