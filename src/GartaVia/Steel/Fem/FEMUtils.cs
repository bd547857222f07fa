/*
 * Splits an element list into one list per element type, keeping the input order within each list.
 */
using System.Collections.Generic;

namespace GartaVia.Steel.Fem
{
	using C5;

    public sealed class FEMUtils
    {
        private FEMUtils()
        {
        }

        public static IDictionary<TypeofElement, IList<IElement>> GetElementsByTypes(IList<IElement> elist)
        {
            IDictionary<TypeofElement, IList<IElement>>
                tElements = new HashDictionary<TypeofElement, IList<IElement>>();
            // Every TypeofElement value gets a list up front, so a type with no elements maps to
            // an empty list instead of being absent.
            foreach (TypeofElement t in EnumSet<TypeofElement>.AllOf<TypeofElement>(typeof(TypeofElement)))
            {
                tElements.Add(t, new ArrayList<IElement>());
            }

            foreach (IElement element in elist)
            {
                IList<IElement> ellist = tElements.Get(element.Type);
                ellist.Add(element);
            }
            return tElements;
        }
    }
}
