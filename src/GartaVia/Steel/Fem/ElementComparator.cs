/*
 * Orders mesh elements by ascending quality under one metric, using double.CompareTo, which sorts
 * NaN before all numbers.
 */
using System;
using System.Collections.Generic;


namespace GartaVia.Steel.Fem
{
    public class ElementComparator : IComparer<IElement>
    {
        public ElementComparator(IMetric m)
        {
            this._m = m;
        }

        public virtual int Compare(IElement o1, IElement o2)
        {
            return o1.GetQuality(_m).CompareTo(o2.GetQuality(_m));
        }

        internal IMetric _m;
    }
}
