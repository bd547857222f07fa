/*
 * Orders nodes by ascending Number and returns 0 for equal numbers; e.g. nodes 3 and 7 give −1.
 */
using System.Collections.Generic;

namespace GartaVia.Steel.Fem
{
    public class Node_Constants
    {
        public class NodeComparator : IComparer<INode>
        {
            public virtual int Compare(INode o1, INode o2)
            {
                if (o1.Number == o2.Number) return 0;
                return o1.Number < o2.Number ? -1 : +1;
            }
        }
    }
}
