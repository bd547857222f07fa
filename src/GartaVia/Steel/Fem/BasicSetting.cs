/*
 * Wraps one BasicSettingValues member as a mesh evaluator setting that reduces a list of doubles
 * to the statistic that member selects. All builds one instance per enum member on first use, in
 * Enum.GetValues order, and keeps the list in a static field. Name is the member's name.
 */
using System;

using C5;
using Soldemex.Mathematical;

namespace GartaVia.Steel.Fem
{
    public class BasicSetting : IMeshEvaluatorSetting
    {
        public BasicSetting(BasicSettingValues value_ren)
        {
            _value = value_ren; 
        }

        public static IIndexed<BasicSetting> All { 
            get {
                if (_allValues == null)
                {
                    _allValues = new HashedArrayList<BasicSetting>();
                    foreach (BasicSettingValues bs in Enum.GetValues(typeof(BasicSettingValues)))
                    {
                        _allValues.Add(new BasicSetting(bs));
                    }
                }
                return _allValues;
            }
        }

        public virtual double Evaluate(IList<double> values)
        {
            // An empty list gives NaN for every setting, ITEMCOUNT included, so Max and Min never
            // receive an empty list from here.
            if (values.IsEmpty) return double.NaN;
            switch (_value)
            {
                case BasicSettingValues.ITEMCOUNT :

                    return values.Count;

                case BasicSettingValues.AVERAGE :

                    return MathUtils.Average(values);

                case BasicSettingValues.MAXIMUM :

                    return Max(values);

                case BasicSettingValues.MINIMUM :

                    return Min(values);

                case BasicSettingValues.STD_DEV :
                    return MathUtils.StandardDeviation(values);

                case BasicSettingValues.VARIANCE :
                    return MathUtils.Variance(values);
            }
            // Reached only for an enum value that has no case above.
            return double.NaN;
        }

        /// <returns>the name of the metric</returns>
        public virtual string Name
        {
            get { return _value.ToString(); }
        }

        private double Max(IList<double> values)
        {
            if (values.Count == 0)
            {
                throw new InvalidOperationException("Empty list");
            }
            double max = values[0];
            // The loop starts at 0 and compares the first item with itself; [3, 7, 5] gives 7.
            for (int i = 0; i < values.Count; i++)
            {
                double value_renamed = values[i];
                // Comparisons with NaN are false, so a NaN after the first item is ignored, while
                // a NaN first item remains the result.
                if (max < value_renamed)
                    max = value_renamed;
            }
            return max;
        }

        private double Min(IList<double> values)
        {
            if (values.Count == 0)
            {
                throw new InvalidOperationException("Empty list");
            }
            double min = values[0];
            for (int i = 0; i < values.Count; i++)
            {
                double value_renamed = values[i];
                // Same NaN behaviour as Max; [3, 7, 5] gives 3.
                if (min > value_renamed)
                    min = value_renamed;
            }
            return min;
        }

        private BasicSettingValues _value;

        /// <summary>
        /// Static cache behind All, shared by every instance.
        /// </summary>
        private static IIndexed<BasicSetting> _allValues;
    }
}
