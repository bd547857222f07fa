using GartaVia;
using GartaVia.Geometry;
using C5;

namespace GartaVia.Steel.Fem.Impl
{
    /// <summary>
    /// The '<code>NNode</code>' class represents a nurbs mesh node.
    /// A node has a physical location in 3d-space and a unique
    /// number. In NURBS space the node is usually located outside the
    /// NURBS surface.
    /// 
    /// </summary>
    public class NNode : INode
    {
        private readonly Point3D _coord;

        /// <summary>
        /// Equality and hashing depend only on this number, not on the coordinates.
        /// </summary>
        private int _n;

        private HashedArrayList<IElement> _elements;

        /// <summary> Constructs a node at a defined location.
        /// 
        /// </summary>
        /// <param name="x">the x-coordinate
        /// </param>
        /// <param name="y">the y-coordinate
        /// </param>
        /// <param name="z">the z-coordinate
        /// </param>
        /// <param name="n">the order number
        /// </param>
        public NNode(double x, double y, double z, int n)
        {
            _coord = new Point3D(x, y, z);
            this._n = n;
        }

        /// <summary> Constructs a node at a defined location.
        /// 
        /// </summary>
        /// <param name="p">the coordinates of the node
        /// </param>
        /// <param name="n">an unique identifier for this node
        /// 
        /// </param>
        public NNode(Point3D p, int n)
        {
            _coord = p;
            this._n = n;
        }

        /// <summary> The '<code>registerElement</code>' method marks the
        /// element as one of the elements for which this node is a common point.
        /// Elements are stored in a HashedArrayList and thus only one instance of an element
        /// is registered.
        /// 
        /// </summary>
        /// <param name="e">the element on which this node is natural
        /// 
        /// </param>
        public virtual void RegisterElement(IElement e)
        {
            // The list is created on first registration. Duplicate registrations are dropped by
            // the hashed list.
            if (_elements == null)
                _elements = new HashedArrayList<IElement>();
            _elements.Add(e);
        }

        /// <summary> The '<code>getElements</code>' method returns elements that include this node.
        /// 
        /// </summary>
        /// <returns> the elements for which this point is a vertex
        /// </returns>
        public virtual HashedArrayList<IElement> Elements
        {
            get
            {
                // A node with no elements returns a fresh empty list, so adding to that list is
                // not stored on the node.
                return (_elements == null ? new HashedArrayList<IElement>() : _elements);
            }
        }

        /// <summary>
        /// Returns the numeric id assigned for this node number.
        /// 
        /// </summary>
        /// <returns>
        /// the node number
        /// </returns>
        public virtual int Number
        {
            get
            {
                return _n;
            }
        }

        /// <summary>
        /// The '<code>getCoordinates</code>' method returns the coordinates
        /// of the point. 
        /// </summary>
        public virtual Point3D Location()
        {
            return _coord;
        }

        /// <returns>
        /// the string representation of this node
        /// </returns>
        public override string ToString()
        {
            return _coord.ToString();
        }

        /// <summary>
        /// Two nodes with the same number are equal even if their locations differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            else if (obj is NNode)
            {
                NNode obj2 = (NNode) obj;
                return Number == obj2.Number;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, since the hash uses only the number.
            return 17 * Number;
        }
    }
}
