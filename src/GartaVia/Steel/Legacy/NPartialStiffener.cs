/*
 * Represents part of an existing stiffener, cut either by a curve or by a box, and answers
 * geometry and section queries for that part only. Each query wraps an inherited or native call
 * between SetLimits and RemoveLimits. SetLimits turns the stored point array into a temporary
 * curve, or passes the box to the native limit, and then switches on record limitation for the
 * main object. RemoveLimits runs in a finally block, cancels the limits and deletes the temporary
 * curve. Point queries go through TraceCurve, which cuts the full trace between two parameters
 * read from double records at this stiffener's index.
 */
using System;
using System.Collections.Generic;
using GartaVia.Geometry;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Util.Measure;

namespace GartaVia.Steel.Legacy {
    public class NPartialStiffener : NStiffener {
        /// <summary>
        /// These record numbers hold, per stiffener index, the trace parameters where the part
        /// starts and ends; PointParameterMin and PointParameterMax read them.
        /// </summary>
        private const int POINT_PARAMETER_MIN_RECORD = 3149;
        private const int POINT_PARAMETER_MAX_RECORD = 4149;

        /// <summary>
        /// Holds either the point array of the cutting curve or a Box; SetLimits checks which one
        /// it is and ignores any other kind, and null means no limit.
        /// </summary>
        private readonly Object _limit;
        /// <summary>
        /// SetLimits makes this curve from the stored points and RemoveLimits deletes it, so it
        /// exists only between those two calls.
        /// </summary>
        private ICurve _tempCurve = null;

        /// <summary>
        /// Takes identity, index, main object and model from the whole stiffener and keeps only the
        /// curve's points, not the curve itself.
        /// </summary>
        internal NPartialStiffener(NStiffener s, ICurve curve)
            : base(s.ID, s.Index, s.MainObject, s.SteelModel) {
            _limit = curve.Points;
        }

        internal NPartialStiffener(NStiffener s, Box box)
            : base(s.ID, s.Index, s.MainObject, s.SteelModel) {
            _limit = box;
        }

        public override Box BoundingBox {
            get {
                double[] values = new double[6];
                try {
                    // Limits must be in place before the native queries so that the six extents
                    // describe only the part; the finally block cancels them even if a query
                    // throws.
                    SetLimits();
                    string[] names = { "XMIN", "XMAX", "YMIN", "YMAX", "ZMIN", "ZMAX" };
                    int mainObject = ((NMainObject)MainObject).Index;
                    for (int i = 0; i < 6; i++) {
                        // Reads the extents in the order of names, so values becomes XMIN, XMAX,
                        // YMIN, YMAX, ZMIN, ZMAX, the layout handed to GetBox.
                        values[i] = (double) STExt.GetStiffenerQuantity(mainObject, Index, names[i]);
                    }
                }
                finally {
                    RemoveLimits();
                }
                return Geometry.Legacy.GeomConverter.GetBox(values);
            }
        }

        public override Point3D CG {
            get {
                double x;
                double y;
                double z;
                try {
                    SetLimits();
                    x = (double) GetQuantity("XCG");
                    y = (double) GetQuantity("YCG");
                    z = (double) GetQuantity("ZCG");
                }
                finally {
                    RemoveLimits();
                }
                return new Point3D(x, y, z);
            }
        }

        public override CrossSectionProperties CrossSectionProperties {
            get {
                // Whole-section properties: no cutting plane and zero for both corrosion
                // allowances.
                return GetCrossSectionProperties(null, 0, 0);
            }
        }

        public override CrossSectionProperties GetCrossSectionProperties(double corrosion, double plateCorrosion) {
            return GetCrossSectionProperties(null, corrosion, plateCorrosion);
        }

        public override CrossSectionProperties GetCrossSectionProperties(Plane plane, double corrosion, double plateCorrosion) {
            CrossSectionProperties csprop;
            try {
                SetLimits();
                // The base calculation runs while the part's limits are active, so it sees only
                // the limited part.
                csprop = base.GetCrossSectionProperties(plane, corrosion, plateCorrosion);
            }
            finally {
                RemoveLimits();
            }
            return csprop;
        }

        public override IMeasurable Length {
            get {
                double length;
                try {
                    SetLimits();
                    length = (double) GetQuantity("L");
                }
                finally {
                    RemoveLimits();
                }
                // The native quantity L is wrapped as metres.
                return new Soldemex.Util.Measure.Measure(length, Unit.METRE);
            }
        }

        public override Point3D MiddlePoint {
            get {
                Geometry.Legacy.NCurve tempCurve = (Geometry.Legacy.NCurve) TraceCurve;
                // Takes the parameter at fraction 0.5 of the cut curve, so the point lies halfway
                // along the part rather than the whole stiffener.
                PointParameter param = tempCurve.GetParameterByFraction(0.5);
                Point3D p = tempCurve.GetPoint(param);
                // TraceCurve hands back a new curve on each call, and it is removed once the point
                // is read; StartPoint and EndPoint do the same.
                tempCurve.Remove();
                return p;
            }
        }

        public override Point3D StartPoint {
            get {
                Geometry.Legacy.NCurve tempCurve = (Geometry.Legacy.NCurve) TraceCurve;
                Point3D p = tempCurve.GetPoint(PointParameter.START);
                tempCurve.Remove();
                return p;
            }
        }

        public override Point3D EndPoint {
            get {
                Geometry.Legacy.NCurve tempCurve = (Geometry.Legacy.NCurve) TraceCurve;
                Point3D p = tempCurve.GetPoint(PointParameter.END);
                tempCurve.Remove();
                return p;
            }
        }

        public override ICurve TraceCurve {
            get {
                ICurve tempCurve;
                ITrace trace = null;
                try {
                    SetLimits();
                    trace = Trace;
                    // Cuts the full trace between the part's start and end parameters. The trace
                    // is removed in finally, while the cut curve is returned and the caller must
                    // remove it.
                    tempCurve = trace.GetCurvePart(PointParameterMin, PointParameterMax);
                }
                finally {
                    if (trace != null) { trace.Remove(); }
                    RemoveLimits();
                }
                return tempCurve;
            }
        }

        protected internal override PointParameter PointParameterMin {
            get {
                NDoubleRecord pStart = (NDoubleRecord) (GetRecord(POINT_PARAMETER_MIN_RECORD));
                if (pStart == null) {
                    // A missing record is fatal here, because the part has no other source for its
                    // start.
                    throw new SystemException("record " + POINT_PARAMETER_MIN_RECORD + " not found");
                }
                double partStart = pStart.Get(Index);
                // Wraps the stored value with position 1; PointParameterMax builds the end the
                // same way from the other record.
                return new PointParameter(1, partStart);
            }
        }

        protected internal override PointParameter PointParameterMax {
            get {
                NDoubleRecord pEnd = (NDoubleRecord) GetRecord(POINT_PARAMETER_MAX_RECORD);
                if (pEnd == null) {
                    throw new SystemException("record " + POINT_PARAMETER_MAX_RECORD + " not found");
                }
                double partEnd = pEnd.Get(Index);
                return new PointParameter(1, partEnd);
            }
        }
 
        private void SetLimits() {
            // With no limit this returns before RecordLimitation, yet RemoveLimits still cancels
            // limits afterwards.
            if (_limit == null) { return; }//no limits
            if (_limit is Point3D[]) {
                //curve limits
                Point3D[] points = (Point3D[]) _limit;
                // An empty point array also returns early and leaves _tempCurve null.
                if (points.Length < 1) { return; }
                IGeometryManager geomMgr = SteelModel.GeometryManager;
                _tempCurve = geomMgr.CreateCurve(points);
                int mainObject = ((NMainObject)MainObject).Index;
                // The temporary curve is kept in _tempCurve so that RemoveLimits can delete it
                // after the query.
                STExt.CurveLimitation(mainObject, (Geometry.Legacy.NCurve) _tempCurve);
            }
            else if (_limit is Box) {
                //box limits
                STExt.SetLimits((Box) _limit);
            }
            // Runs once the curve or box limit has been set.
            STExt.RecordLimitation((NMainObject) MainObject, false);
        }

        private void RemoveLimits() {
            // Cancels the native limits unconditionally, then deletes any temporary curve and
            // clears the field so the next SetLimits starts clean.
            STExt.CancelLimits();
            if (_tempCurve != null) {
                _tempCurve.Remove();
                _tempCurve = null;
            }
        }
    }
}
