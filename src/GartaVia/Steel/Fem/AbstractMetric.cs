/*
 * Base for element shape-quality metrics. Value first checks that the metric applies to the
 * element's type, then delegates to the subclass's Evaluate, and GetStatus grades that value
 * against two limit ranges.
 */
namespace GartaVia.Steel.Fem
{
    using C5;
    using GartaVia.Geometry;

    public abstract class AbstractMetric : IMetric
    {
        /// <summary>
        /// Ready-made element-type sets: all values of TypeofElement, only QUAD, or only TRI.
        /// </summary>
        internal static readonly EnumSet<TypeofElement> ALL_TYPES = EnumSet<TypeofElement>.AllOf<TypeofElement>(typeof (TypeofElement));
        internal static readonly EnumSet<TypeofElement> QUAD_ONLY = EnumSet<TypeofElement>.Of(TypeofElement.QUAD);
        internal static readonly EnumSet<TypeofElement> TRI_ONLY = EnumSet<TypeofElement>.Of(TypeofElement.TRI);
        private readonly MetricType _type;

        protected internal AbstractMetric(MetricType type)
        {
            _type = type;
        }

        public virtual double Value(IElement e)
        {
            if ( !Type.IsForType(e.Type) )
                throw new System.ArgumentException("Cannot calculate Element shape quality metric of Type: " +
                                                   Type + " for Element.Type " + e.Type);
            try
            {
                // An InvalidOperationException from Evaluate becomes -1 instead of propagating, so
                // -1 marks a value that could not be computed.
                return Evaluate(e);
            }
            catch (System.InvalidOperationException)
            {
                return -1;
            }
        }

        protected internal abstract double Evaluate(IElement e);

        public virtual MetricType Type
        {
            get { return _type; }
        }

        public virtual System.Collections.Generic.IComparer<IElement> Comparator
        {
            get { return new ElementComparator(this); }
        }

        /// <summary>
        /// The allowable range is checked first, so a value inside both ranges is OK. A value in
        /// neither range, including -1 unless a range includes it, is FAILED.
        /// </summary>
        public virtual MetricStatus GetStatus(IElement e, Limits allowable, Limits warning)
        {
            var v = Value(e);
            if ( allowable.IsIncluding(v) )
                return MetricStatus.OK;
            if ( warning.IsIncluding(v) )
                return MetricStatus.WARNING;
            return MetricStatus.FAILED;
        }
    }
}
