using System;
using C5;

namespace GartaVia.Steel.Fem
{
    /// <summary> Describes an IFEMObject. </summary>
    public interface IFEMObject:IMesh
    {
        /// <summary> Gets the IFEMObject's name. </summary>
        new string Name { get; }

        /// <summary> Gets the IElements of this IFEMObject grouped by their Type </summary>
        IDictionary<TypeofElement, IList<IElement>> ElementsByType { get; }
    }
}
