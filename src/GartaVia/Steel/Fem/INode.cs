using C5;
using GartaVia.Geometry;

namespace GartaVia.Steel.Fem
{
    /// <summary> Describes an INode.  </summary>
	public interface INode {

        /// <summary> Gets the nodes number.  </summary>
        int Number { get; }

        /// <summary> Gets the <seealso cref="Position"/> of the node.  </summary>        
        GartaVia.Geometry.Point3D Location();

        /// <summary> Gets the <seealso cref="IElement"/> elements connected to this node.  </summary>
        /// <returns>An array list of elements.</returns>
        HashedArrayList<IElement> Elements { get; }

        /// <summary> Register an element as connected to this node. 
        ///   <p> Note! This method only adds the element to the list of those for this node, but
        ///   not vice versa as well. </p> </summary>
        ///
        ///  <param name="e"> The element to register.  </param>
        ///
        ///  <seealso cref="Elements"/>
        void RegisterElement(IElement e);
	}
}
