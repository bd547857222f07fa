/*
 * Builds a histogram of metric values over a mesh: the span from the smallest to the largest value
 * is split into equal-width bins. Each bin reports its midpoint and the percentage of values that
 * fall in it. Values come from a MeshEvaluator built at construction, so each call re-scores the
 * mesh.
 */
using System;
using C5;
using GartaVia.Geometry;

namespace GartaVia.Steel.Fem
{
    public class MeshStatistics
    {
        private const int DIVISION = 20;
        private readonly MeshEvaluator _me;

        public MeshStatistics(IMesh mesh, IMetric metric)
        {
            _me = new MeshEvaluator(metric, mesh);
        }

        public MeshStatistics(IMesh mesh, MetricType metric)
        {
            _me = new MeshEvaluator(metric, mesh);
        }

        public IList<double[]> Values
        {
            get { return GetValues(DIVISION); }
        }

        public IList<double[]> GetValues(int division)
        {
            // An empty value list returns an empty result, which also keeps the final percentage
            // step from dividing by zero.
            if (division < 1) throw new SoldemexRuntimeException("Given division is less than 1");

            IList<double> values = new ArrayList<double>(_me.Values);
            if (values.IsEmpty) return EmptyList();
            double min = C5.Collections.Min(values);
            double max = C5.Collections.Max(values);

            IList<Limits> limitss = GetLimitsList(min, max, division);
            IList<double[]> res = new ArrayList<double[]>(limitss.Count);
            foreach (Limits l in limitss)
            {
                res.Add(new double[] {l.Middle, 0});
            }
            double i;
            int n;
            foreach (double d in values)
            {
                i = d;
                n = limitss.Count - 1;
                // Example: min 0, max 10, 20 bins, value 2.5 gives 0.25*20 = bin 5. The maximum
                // skips the formula and goes to the last bin, which also covers the case where all
                // values are equal and max-min is zero.
                if (i < max)
                {
                    double val = (i - min)/(max - min);
                    if (val < 0) val = 0;
                    n = (int) (val*limitss.Count);
                    if (!(n < limitss.Count)) n = limitss.Count - 1;
                }
                double[] toEnhance = res[n];
                toEnhance[1] = toEnhance[1] + 1;
            }

            foreach (var d in res) d[1] = (d[1]/values.Count)*100;
            return res;
        }

        private IList<Limits> GetLimitsList(double min, double max, int division)
        {
            IList<Limits> res = new ArrayList<Limits>(division);
            double stepSize = (max-min)/division;
            double start = min;
            for (int j = 0; j < division; j++)
            {
                double end = start+stepSize;
                res.Add(new Limits(start, end));
                start = end;
            }
            return res;
        }

        private IList<double[]> EmptyList()
        {
            return new ArrayList<double[]>(0);
        }
    }
}
