/*
 * Derives an angle quality from an element's minimum and maximum angle metrics, both taken from
 * MetricFactory at construction. Evaluate returns the minimum unless |180 − maximum| is smaller,
 * in which case it returns the maximum. GetStatus grades OK when both angles are within the
 * allowable limits, WARNING when both are within the warning limits, and otherwise FAILED.
 */
#region Imports

using System;
using GartaVia;
using GartaVia.Geometry;

#endregion

namespace GartaVia.Steel.Fem.Impl
{
    public class AngleMetric : AbstractMetric
    {
        public AngleMetric() : base(MetricType.ANGLE)
        {
            _max = MetricFactory.GetMetric(MetricType.MAX_ANGLE);
            _min = MetricFactory.GetMetric(MetricType.MIN_ANGLE);
        }

        protected internal override double Evaluate(IElement e)
        {
            double maxa = e.GetQuality(_max);
            double mina = e.GetQuality(_min);
            // For example, min 30 and max 120 give 30, while min 80 and max 170 give 170.
            return mina < System.Math.Abs(180.0 - maxa) ? mina : maxa;
        }

        public override MetricStatus GetStatus(IElement e, Limits allowable, Limits warning)
        {
            double maxa = e.GetQuality(_max);
            double mina = e.GetQuality(_min);
            if (allowable.IsIncluding(maxa) && allowable.IsIncluding(mina))
                return MetricStatus.OK;
            if (warning.IsIncluding(maxa) && warning.IsIncluding(mina))
                return MetricStatus.WARNING;
            return MetricStatus.FAILED;
        }

        private readonly IMetric _max;
        private readonly IMetric _min;
    }
}
