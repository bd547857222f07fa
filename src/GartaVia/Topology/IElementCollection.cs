using System.Collections.Generic;
using GartaVia.Geometry;
namespace GartaVia.Topology {
    /// <summary>
    /// A collection of IElements
    /// </summary>
    public interface IElementCollection : IEnumerable<IElement> {
	
        /// <summary>
        /// Gets the number of IElements in this IElementCollection.
        /// <returns>A Number.</returns>
        /// </summary>
        int Count();

        /// <summary>
        /// Gets a IElement with a certain index.
        /// </summary>
        /// <returns> A IElement.</returns> 
        IElement Get(int index);
        /// <summary>
        /// Elements met by the plane; the overloads below limit them further to one plate and a
        /// plane or box.
        /// </summary>
        C5.IList<IElement> GetElements(GartaVia.Geometry.Plane plane);        
        C5.IList<IElement> GetElements(GartaVia.Steel.IPlate plate, GartaVia.Geometry.Plane plane);
        C5.IList<IElement> GetElements(GartaVia.Steel.IPlate plate, GartaVia.Geometry.Box box);

        /// <summary>
        /// Frees the collection; do not use it afterwards.
        /// </summary>
        void Remove();
        /// <summary>
        /// The element containing the point.
        /// </summary>
        IElement FindElement(Point3D p);
    }
}
