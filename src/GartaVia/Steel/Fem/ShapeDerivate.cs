namespace GartaVia.Steel.Fem
{
    /// <summary> Nodes of an element used for shape derivatives. </summary>
    internal enum ShapeDerivate {
        /// <summary>
        /// Names the four node positions; a TRI uses only the first three.
        /// </summary>
        NODE_1, NODE_2, NODE_3, NODE_4
    }
}
