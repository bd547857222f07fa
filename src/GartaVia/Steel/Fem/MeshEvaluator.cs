/*
 * Scores the elements of a mesh with one metric and reduces those scores through settings, limit
 * checks or status groups. Values is the shared source: each read asks every element for its
 * quality again, so each public method recomputes the full list. Evaluate with a settings
 * collection also writes the raw values, one per line, when a file was given at construction.
 */
using System;
using System.IO;
using System.Text;
using GartaVia.Geometry;
using C5;

namespace GartaVia.Steel.Fem
{
    public class MeshEvaluator
    {
        private readonly IMetric _m;
        private readonly IMesh _mesh;
        private readonly FileInfo _file;

        public MeshEvaluator(MetricType mt, IMesh mesh) :
            this(MetricFactory.GetMetric(mt), mesh, null)
        {
        }

        public MeshEvaluator(IMetric m, IMesh mesh) : this(m, mesh, null)
        {
        }

        public MeshEvaluator(IMetric m, IMesh mesh, FileInfo file)
        {
            _m = m;
            _mesh = mesh;
            _file = file;
        }

        public IDictionary<IMeshEvaluatorSetting, double> Evaluate(IIndexed<IMeshEvaluatorSetting> settings)
        {
            IDictionary<IMeshEvaluatorSetting, double> res = new HashDictionary<IMeshEvaluatorSetting, double>();
            // Values is read once here, so every setting and the file output see the same list.
            IList<double> values = Values;
            foreach (var setting in settings)
            {
                res.Add(setting, setting.Evaluate(values));
            }
            if (_file != null) WriteToFile(values);
            return res;
        }

        public double Evaluate(IMeshEvaluatorSetting s)
        {
            return s.Evaluate(Values);
        }

        /// <param name="allowedRange">range where the value is thought to be allowed</param>
        /// <returns>number of the elements without a valid result</returns>
        public int GetFailed(Limits allowedRange)
        {
            // Counts values that the limits reject; elements skipped while building Values are not
            // counted, so the result can be lower than the number of unscored elements.
            int cnt = 0;
            foreach (double val in Values)
            {
                if (!allowedRange.IsIncluding(val)) cnt++;
            }
            return cnt;
        }

        /// <summary>
        /// Groups are created on first use; afterwards every MetricStatus value still missing a
        /// group gets an empty list, so a lookup by any status returns a list rather than null.
        /// </summary>
        public IDictionary<MetricStatus, IList<IElement>> GetElementByStatus(Limits allowable, Limits warning)
        {
            IList<IElement> elements = _mesh.Elements;
            IDictionary<MetricStatus, IList<IElement>> mapping = new HashDictionary<MetricStatus, IList<IElement>>();
            foreach (IElement e in elements)
            {
                MetricStatus status = _m.GetStatus(e, allowable, warning);
                IList<IElement> group = mapping.Get(status);
                if (group == null)
                {
                    group = new ArrayList<IElement>();
                    mapping.Add(status, group);
                }
                group.Add(e);
            }
            foreach (MetricStatus ms in (MetricStatus[]) Enum.GetValues(typeof (MetricStatus)))
                if (mapping.Get(ms) == null) mapping.Add(ms, EmptyList());
            return mapping;
        }

        public IList<double> Values
        {
            get
            {
                IList<IElement> elements = _mesh.Elements;
                IList<double> res = new ArrayList<double>(elements.Count);
                foreach (IElement e in elements)
                {
                    // An ArgumentException from GetQuality drops the element when the metric
                    // type's IsForType is false for the element type; otherwise it is wrapped and
                    // rethrown. Dropped elements make the list shorter than the mesh, so list
                    // positions need not match element positions.
                    try
                    {
                        res.Add(e.GetQuality(_m));
                    }
                    catch (ArgumentException ex)
                    {
                        if (_m.Type.IsForType(e.Type))
                            throw new SystemException("Cannot get Metric value", ex);
                    }
                }
                return res;
            }
        }

        private void WriteToFile(IList<double> values)
        {
            if (_file == null)
            {
                throw new ArgumentException("File should not be null.");
            }

            try
            {
                // File.Create creates or truncates the file before the checks below run. A
                // FileNotFoundException is an IOException and is swallowed with the others, while
                // the ArgumentExceptions escape to the caller.
                FileStream os = File.Create(_file.FullName, 1024);
                TextWriter writer = new StreamWriter(os);
                if (!File.Exists(_file.FullName))
                {
                    throw new FileNotFoundException("File does not exist: " + _file);
                }
                if (Directory.Exists(_file.FullName))
                {
                    throw new ArgumentException("Should not be a directory: " + _file);
                }
                if (!os.CanWrite)
                {
                    throw new ArgumentException("File cannot be written: " + _file);
                }
                StringBuilder all = new StringBuilder(values.Count*16);
                foreach (double d in values)
                {
                    all.Append(d).Append("\n");
                }
                try
                {
                    writer.Write(all.ToString());
                }
                finally
                {
                    writer.Close();
                    os.Close();
                }
            }
            catch (IOException)
            {
                // too bad that we cannot store the data... but that's life
            }
        }

        private IList<IElement> EmptyList()
        {
            return new ArrayList<IElement>();
        }
    }
}
