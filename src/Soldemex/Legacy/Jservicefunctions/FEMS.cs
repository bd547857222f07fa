/*
 * Exposes mesh quality measurement on the active project's FEM model to native callers. Most entry
 * points resolve the model through the FEMModel property, which reads the current project version
 * from the default factory on each call and throws when no project or model is active. Metrics are
 * chosen by name, parsed into MetricType, or by position through GetMetric. Quality is computed
 * with MetricFactory metrics or a MeshEvaluator, and lists of results are appended to native
 * records created from the given pointers. Several methods signal problems with negative return
 * values rather than exceptions.
 */
using System;
using System.Linq;
using C5;
using Soldemex.Util;
using GartaVia.Project;
using GartaVia.Steel;
using GartaVia.Steel.Fem.Impl;
using GartaVia.Steel.Fem;
using Soldemex.Legacy.NativeAccess;
using GartaVia.Geometry;

namespace Soldemex.Legacy.Jservicefunctions
{
    /// <summary>
    /// Holds no fields, so every call works on whichever model is active at that moment.
    /// </summary>
    public sealed class FEMS
    {
        internal static double Settolerance(double tolerance)
        {
            return Numerical.SetTolerance(tolerance);
        }

        /// <summary>
        /// Prints one line per metric in the chosen group: the enum value plus one, a colon, then
        /// the name. A metric with underlying value 0 prints as "1: " followed by its name. These
        /// 1-based numbers match the type - 1 shift that the integer overloads of Measureelement
        /// and Measureelementbyenr apply, when the enum values start at 0 without gaps.
        /// </summary>
        internal static void Getavailablemetrics(int sw)
        {
            EnumSet<MetricType> set = GetMetrics(sw);
            IList<string> str = new ArrayList<string>(set.Count);

            foreach (MetricType m in set)
            {
                str.Add((int)(m + 1) + ": " + m.ToString());
            }
            APExt.PrintString(str, 3, 4);
        }

        /// <summary>
        /// Appends metric names, not numbers, to the native string record, in the set's enumeration
        /// order.
        /// </summary>
        internal static void Getavailablemetrics(int sw, long arrptr)
        {
            NStringRecord rec = (NStringRecord)NRecord.Create(arrptr );            
            EnumSet<MetricType> set = GetMetrics(sw);
           
            foreach (MetricType m in set)
            {
                rec.Add(m.ToString());
            }
        }

        /// <summary>
        /// sw 0 gives a fixed set of four metrics and sw 1 gives every metric valid for both
        /// triangles and quads. Any other value gives all metrics.
        /// </summary>
        private static EnumSet<MetricType> GetMetrics(int sw)
        {
            // This function returns a list of the available metrics
            // (for arbitrary elements)
            switch (sw)
            {
                case 0://SMXL
                    return EnumSet<MetricType>.Of(MetricType.ANGLE,
                        MetricType.ASPECT_RATIO, MetricType.SHAPE,
                        MetricType.AREA);
                case 1://SMTR
                    EnumSet<MetricType> trimetrics = EnumSet<MetricType>.NoneOf(typeof(MetricType));
                    {
                        foreach (MetricType m in (MetricType[])Enum.GetValues(typeof(MetricType)))
                        {
                            // A metric enters this set only if it supports both triangles and
                            // quads, not just triangles.
                            if (m.IsForType(TypeofElement.TRI) && m.IsForType(TypeofElement.QUAD))
                                trimetrics.Add(m);
                        }
                    }
                    return trimetrics;
                default:
                    return EnumSet<MetricType>.AllOf(typeof(MetricType));
            }

        }

        /// <summary>
        /// Lists every BasicSetting name; these are the strings Evaluatemesh matches in its
        /// settings record.
        /// </summary>
        internal static void Getavailablesettings(long arrptr)
        {
            NStringRecord rec = (NStringRecord)NRecord.Create(arrptr);
            BasicSetting[] v = BasicSetting.All.ToArray();

            foreach (IMeshEvaluatorSetting s in v)
            {
                rec.Add(s.Name);
            }
        }

        /// <summary>
        /// Evaluates one named mesh object, once per requested setting, with the metric at position
        /// metricType. That position is 0-based, unlike the integer overloads of Measureelement. It
        /// appends one double per matched setting, and an unknown object name returns without
        /// touching either record.
        /// </summary>
        internal static void Evaluatemesh(string objectname, int metricType, long settingptr, long resultptr)
        {

            IFEMModel m = FEMModel;
            IMesh o =  m.FEMObjectMap.Get(objectname);
            
            if (o==null)
            {
                return;
            }
            NStringRecord rstr = (NStringRecord)NRecord.Create(settingptr);
            MetricType mType = GetMetric(metricType);
            MeshEvaluator eval = new MeshEvaluator(MetricFactory.GetMetric(mType), o);
            // Map settings to the japi settings
            IIndexed<IMeshEvaluatorSetting> settings = MapSettings (rstr.GetValues().ToArray());
            
            // Results follow the order of names in the settings record. A name that matches no
            // BasicSetting produces no entry, and a repeated name produces one because the setting
            // collection holds each setting only once.
            NDoubleRecord rdob = (NDoubleRecord)NRecord.Create(resultptr);
            foreach (IMeshEvaluatorSetting ims in settings)
            {
                rdob.Add(eval.Evaluate(ims));
            }
        }

        /// <summary>
        /// Copies the coordinates out of three native double records and measures them like the
        /// array overload. The metric name in s is case-sensitive.
        /// </summary>
        internal static double Measureelement(string s, long xPtr, long yPtr, long zPtr)
        {
            NDoubleRecord recx = (NDoubleRecord)NRecord.Create(xPtr);
            NDoubleRecord recy = (NDoubleRecord)NRecord.Create(yPtr);
            NDoubleRecord recz = (NDoubleRecord)NRecord.Create(zPtr);

            double[] x = recx.Values;
            double[] y = recy.Values;
            double[] z = recz.Values;

            return Measureelement(s, x, y, z);
        }

        internal static double Measureelemet(string s, params Point3D[] pArr)
        {
            double[] x = new double[pArr.Length];
            double[] y = new double[pArr.Length];
            double[] z = new double[pArr.Length];
            // The increment clause does the copying: for each i it stores that point's coordinates
            // and then advances i, so the loop body is empty.
            for(int i = 0;i<pArr.Length;x[i] = pArr[i].X, y[i] = pArr[i].Y, z[i] = pArr[i].Z, i++);
            return Measureelement(s,x,y,z);
        }

        /// <summary>
        /// type is 1-based: 1 selects the first MetricType, while 0 or a value past the count
        /// throws from GetMetric.
        /// </summary>
        internal static double Measureelement(int type, int n1, int n2, int n3, int n4)
        {
            MetricType mType = GetMetric(type - 1);
            return MeasureElement(mType, n1, n2, n3, n4);
        }

        internal static double Measureelement(string type, int n1, int n2, int n3, int n4)
        {
            MetricType mType = (MetricType)Enum.Parse(typeof(MetricType), type);
            return MeasureElement(mType, n1, n2, n3, n4);
        }

        /// <summary>
        /// Builds a temporary element, numbered 1, from model nodes looked up by index in the node
        /// list, and measures it. n4 of 0 makes a triangle from the first three nodes; any other n4
        /// adds a fourth node and makes a quad.
        /// </summary>
        internal static double MeasureElement(MetricType type, int n1, int n2, int n3, int n4)
        {
            IFEMModel m = FEMModel;
            ArrayList<INode> l = m.Nodes;
            INode node1 = l[n1];
            INode node2 = l[n2];
            INode node3 = l[n3];
            // These checks catch null entries at those positions in the node list.
            if (node1 == null) throw new SoldemexRuntimeException("Node " + n1 + " not found");
            if (node2 == null) throw new SoldemexRuntimeException("Node " + n2 + " not found");
            if (node3 == null) throw new SoldemexRuntimeException("Node " + n3 + " not found");
            IElement elem;
            if (n4 == 0)
            {
                elem = new NTriElement(1, node1, node2, node3);
            }
            else
            {
                INode node4 = l[n4];
                if (node4 == null) throw new SoldemexRuntimeException("Node " + n4 + " not found");
                elem = new NQuadElement(1, new INode[] { node1, node2, node3, node4 });
            }
            return Measureelement(elem, type);
        }

        /// <summary>
        /// Looks up the element by its number in the model's element map; metricType is 1-based, as
        /// in the other integer overload.
        /// </summary>
        internal static double Measureelementbyenr(int enumber, int metricType)
        {
            MetricType mType = GetMetric(metricType - 1);
            return Measureelement(enumber, mType);
        }

        internal static double Measureelementbyenr(int enumber, string metricType)
        {
            MetricType mType = (MetricType)Enum.Parse(typeof(MetricType), metricType);
            return Measureelement(enumber, mType);
        }

        private static double Measureelement(int enumber, MetricType metricType)
        {
            IFEMModel m = FEMModel;
            IElement elem = m.ElementMap.Get(enumber);
            return Measureelement(elem, metricType);
        }

        /// <summary>
        /// Otherwise the result is the element's quality under a fresh metric from MetricFactory.
        /// It is 1.0 whenever the metric does not apply to the element's type.
        /// </summary>
        private static double Measureelement(IElement e, MetricType metricType)
        {
            if (e == null)
                return -999.9; //if element == null
            if (!metricType.IsForType(e.Type))
                return 1.0;
            IMetric metrics = MetricFactory.GetMetric(metricType);
            return e.GetQuality(metrics);
        }

        /// <summary>
        /// The node count comes from xArr, and yArr and zArr are read at the same indices. Nodes
        /// are numbered from 1. Three coordinate sets give a triangle and four give a quad; any
        /// other count throws before the metric name is parsed.
        /// </summary>
        internal static double Measureelement(string s, double[] xArr, double[] yArr, double[] zArr)
        {
            IList<INode> nodes = new ArrayList<INode>(xArr.Length);
            for (int i = 0; i < xArr.Length; i++) nodes.Add(new NNode(xArr[i], yArr[i], zArr[i], i + 1));
            IElement elem = null;
            switch (nodes.Count)
            {
                case (3):
                    elem = new NTriElement(1 , nodes[0], nodes[1], nodes[2]);
                    break;
                case (4):
                    elem = new NQuadElement(1, new INode[] { nodes[0], nodes[1], nodes[2], nodes[3] });;
                    break;
                default:
                    throw new SoldemexRuntimeException("Unhadled number of nodes: " + nodes.Count);
            }

            MetricType type = (MetricType)Enum.Parse(typeof(MetricType), s);
            return Measureelement(elem, type);
        }

        /// <summary>
        /// Counts the elements of a named mesh whose status under the metric and limits equals
        /// status. It returns -2 when the limit record is missing or does not hold four values, and
        /// -4 when the object is unknown. esel 3 restricts evaluation to triangles and 4 to quads;
        /// other values keep all elements.
        /// </summary>
        internal static int Measureobject(string name, string metricType, long limPtr,
            string status, int esel)
        {
            MetricType t = (MetricType)Enum.Parse(typeof(MetricType), metricType);
            Limits[] limits = GetLimits(limPtr);
            if (limits == null)
                return -2;
            // The first Limits spans values 0 and 3 and the second spans values 1 and 2, and
            // GetElementByStatus receives the second one first. For limits {0.1, 0.3, 0.7, 0.9},
            // lim1 is about [0.1, 0.9] and lim2 is about [0.3, 0.7].
            Limits lim1 = limits[0];
            Limits lim2 = limits[1];
            IFEMModel m =  FEMModel;
            IMesh o = m.FEMObjectMap.Get(name);
            if (o == null)
                return -4;

            if (esel == 3)
                o = new ElementMaskDecorator(o, TypeofElement.TRI);
            if (esel == 4)
                o = new ElementMaskDecorator(o, TypeofElement.QUAD);
            MeshEvaluator eval = new MeshEvaluator(t, o);
            IDictionary<MetricStatus, IList<IElement>> map = eval.GetElementByStatus(lim2, lim1);
            // status must match a MetricStatus name exactly.
            MetricStatus st = (MetricStatus)Enum.Parse(typeof(MetricStatus),status);
            return map.Get(st).Count;
        }

        /// <summary>
        /// Uses the same selection as the counting overload. It writes the numbers of failed
        /// elements to rfailed and of warning elements to rwarning, then returns 1.
        /// </summary>
        internal static int Measureobject(string name, string metricType, long limPtr, long rwarning,
            long rfailed, int esel)
        {
            MetricType t = (MetricType)Enum.Parse(typeof(MetricType), metricType);
            Limits[] limits = GetLimits(limPtr );
            if (limits == null)
                return -2;
            Limits lim1 = limits[0];
            Limits lim2 = limits[1];
            IFEMModel m = FEMModel;
            IMesh o = m.FEMObjectMap.Get(name);
            if (o == null)
                return -4;
            
            if (esel == 3)
                o = new ElementMaskDecorator(o, TypeofElement.TRI);
            if (esel == 4)
                o = new ElementMaskDecorator(o, TypeofElement.QUAD);
            MeshEvaluator eval = new MeshEvaluator(t, o);
            IDictionary<MetricStatus, IList<IElement>> map = eval.GetElementByStatus(lim2, lim1);
            NIntegerRecord lst = (NIntegerRecord )NRecord.Create(rfailed );
            foreach (IElement e in map.Get(MetricStatus.FAILED))
            {
                lst.Add(e.Number);
            }
            lst = (NIntegerRecord)NRecord.Create(rwarning);
            foreach (IElement e in map.Get(MetricStatus.WARNING))
            {
                lst.Add(e.Number);
            }
            return 1;
        }

        /// <summary>
        /// Expects exactly four values and widens each Limits by 1e-7 on both sides, so a value
        /// lying exactly on a bound falls inside it. A missing record or any other count gives
        /// null, which callers report as -2.
        /// </summary>
        private static Limits[] GetLimits(long limPtr)
        {
            NDoubleRecord r = (NDoubleRecord )NRecord.Create(limPtr);
            if (r == null)
                return null;

            double[] limits = r.Values;

            if (limits.Length != 4)
                return null;

            double eps = 1e-7;
            return new Limits[] { new Limits(limits[0] - eps, limits[3] + eps), new Limits(limits[1] - eps, limits[2] + eps) };
        }

        /// <summary>
        /// Counts the failed elements of a named object for a single band.
        /// </summary>
        internal static int Measureobject(string name, string metricType, double min, double max, long dptr)
        {
            MetricType t = (MetricType)Enum.Parse(typeof(MetricType), metricType);
            return MeasureObject(name, t, min, max, dptr);
        }

        /// <summary>
        /// -1 covers both an unknown object and a band the Limits constructor rejects.
        /// </summary>
        private static int MeasureObject(string name, MetricType t, double min, double max, long dptr)
        {
            IFEMModel m = FEMModel;
            IFEMObject o = m.FEMObjectMap.Get(name);
            if (o == null)
                return -1;

            Limits l;
            try
            {
                double eps =1e-6;
                // A band of [2, 5] becomes [1.999999, 5.000001].
                l = new Limits(min - eps, max + eps);
            }
            catch (ArgumentException) // thrown when min is greater than max
            {
                return -1;
            }
            MeshEvaluator eval = new MeshEvaluator(t, o);
            return eval.GetFailed(l);
        }

        /// <summary>
        /// Maps a 0-based position in Enum.GetValues order, which is sorted by underlying value, to
        /// a MetricType. Values outside 0 to count - 1 throw SoldemexRuntimeException.
        /// </summary>
        public static MetricType GetMetric(int metricType)
        {
            if (metricType < 0 || metricType >= Enum.GetValues(typeof(MetricType)).Length)
                throw new SoldemexRuntimeException("Could not map metric for type " + metricType);
            return (MetricType)Enum.GetValues(typeof(MetricType)).GetValue(metricType);
        }

        /// <summary>
        /// Fills two parallel records with statistics of the named mesh object, or of the whole
        /// model when name is empty. d[0] of each pair goes to ptrarg and d[1] to ptrfucn, so both
        /// records grow by the same count. division is passed straight to MeshStatistics.GetValues,
        /// and an empty result leaves both records untouched.
        /// </summary>
        internal static void Meshstatistics(string name, string metric, long ptrarg, long ptrfucn,
            int division)
        {
            IFEMModel m = FEMModel;
            IMesh o = !StringUtils.IsEmpty(name) ? (IMesh)m.FEMObjectMap.Get(name) : m;
            if (o == null)
                throw new SoldemexRuntimeException("No " + name + " Fem object in the model ");
            MetricType t = (MetricType)Enum.Parse(typeof(MetricType), metric);
            MeshStatistics stats = new MeshStatistics(o, t);
            IList<double[]> retval = stats.GetValues(division);
            if (retval.IsEmpty)
                return;
            // Convert retval pairs values to result arrays
            NDoubleRecord rArg = (NDoubleRecord)NRecord.Create(ptrarg);
            NDoubleRecord rFunc = (NDoubleRecord)NRecord.Create(ptrfucn);
            foreach (double[] d in retval)
            {
                rArg.Add(d[0]);
                rFunc.Add(d[1]);
            }
        }

        /// <summary>
        /// Looks up the metric by name, case-sensitively; an unknown name makes Enum.Parse throw
        /// ArgumentException.
        /// </summary>
        public static MetricType GetMetric(string metricType)
        {
            return (MetricType)Enum.Parse(typeof(MetricType), metricType);
        }

        /// <summary>
        /// Resolved on every access from the default Soldemex instance, which must be a
        /// NativeSoldemex for the cast to succeed. With no active project it throws
        /// SystemException.
        /// </summary>
        private static IProjectVersion CurrentProjectVersion
        {
            get
            {
                NativeSoldemex N = (NativeSoldemex)SoldemexFactory.DefaultInstance;
                IProjectVersion p = N.CurrentProjectVersion;
                if (p == null)
                    throw new SystemException("No project active");
                return p;
            }
        }

        /// <summary>
        /// Throws SoldemexRuntimeException when the active project has no FEM model, so code that
        /// reads this property can use the model without null checks.
        /// </summary>
        private static IFEMModel FEMModel
        {
            get
            {
                IProjectVersion p = CurrentProjectVersion;
                IFEMModel m = p.SteelManager.FemManager.FEMModel;
                if (m == null)
                    throw new SoldemexRuntimeException("No active fem model");
                return m;
            }
        }

        /// <summary>
        /// Matches each requested name against every BasicSetting, ignoring case under the
        /// invariant culture. The outer loop keeps the requested order, and unmatched names are
        /// dropped.
        /// </summary>
        private static IIndexed<IMeshEvaluatorSetting> MapSettings(String[] settings)
        {
            IIndexed<BasicSetting> v = BasicSetting.All;
            IIndexed<IMeshEvaluatorSetting> retval = new HashedArrayList<IMeshEvaluatorSetting>();
            foreach (String setting in settings)
            {
                foreach (BasicSetting s in v)
                    if (setting.Equals(s.Name, StringComparison.InvariantCultureIgnoreCase))
                        retval.Add(s);
            }
            return retval;
        }

    }
}
