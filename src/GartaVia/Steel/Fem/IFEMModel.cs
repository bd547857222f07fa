using System;
using C5;

namespace GartaVia.Steel.Fem
{
    /// <summary>
    /// Describes an IFEMModel.
    /// </summary>
    public interface IFEMModel:IMesh
    {
        /// <summary>  Gets the IList of IFEMObjects </summary>
        IList<IFEMObject> FEMObjects{get;}

        /// <summary> Gets a TreeDictionary from IFEMObject by it's Name String </summary>
        IDictionary<string, IFEMObject> FEMObjectMap { get; }

       /// <summary> Gets a TreeDictionary from an ArrayList of IElements by their Type  </summary>
       IDictionary<TypeofElement, IList<IElement>> ElementsByTypes { get; }

       /// <summary> Gets the next Element number </summary>
       int NextElementNumber{ get; }

       /// <summary> Gets a TreeDictionary from IElements by their number.  </summary>
       IDictionary<int, IElement> ElementMap { get; }
    }
}
