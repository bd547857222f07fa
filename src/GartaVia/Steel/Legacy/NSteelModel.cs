/*
 * Gives access to the steel model of a project version: main objects, profiles, plates, brackets,
 * materials, tables and plane topologies, all backed by native selection and quantity calls. Main
 * objects and stiffener profiles are cached by name and limited models by box, so repeated lookups
 * return the same instance until Reset clears the caches. Box-based queries set native limits, run
 * the query and cancel the limits in a finally block. Plane-based queries accept only planes
 * normal to the X, Y or Z axis and read the coordinate along that axis from the plane's point.
 */
using System;
using System.Globalization;
using Soldemex.Legacy.NativeAccess;
using C5;
using GartaVia.Geometry;
using GartaVia.Project;
using GartaVia.Project.Legacy;
using GartaVia.Topology;
using GartaVia.Topology.Legacy;
using Soldemex.Util;

// this class represents unique steel model in the CURRENT database
namespace GartaVia.Steel.Legacy
{
    public class NSteelModel : ISteelModel
    {
        /// <summary>
        /// This value is passed to TPL as the K2 tolerance before each topology is built.
        /// </summary>
        const int KNUCKLE_TOLERANCE = 6;

        private String _name;
        private ISteelManager _manager;
        /// <summary>
        /// Caches hold main objects and stiffener profiles by name and limited models by box; Reset
        /// empties all of them.
        /// </summary>
        private IDictionary<String, IMainObject> _moMap;
        private IDictionary<String, IProfile> _profileMap;
        private IDictionary<Box, ISteelModelLimited> _modelMap;

        private IGeometryManager _geometryMgr = null;
        private MaterialManager _materialManager = null;
        private IProjectVersion _projectVersion = null;

        // package level constructor
        internal NSteelModel(String name, ISteelManager manager)
        {
            // The project version and geometry manager are fetched once here, so they stay those
            // the manager had at construction.
            _modelMap = new HashDictionary<Box, ISteelModelLimited>();
            _profileMap = new HashDictionary<String, IProfile>();
            _moMap = new HashDictionary<String, IMainObject>();
            _name = name;
            _manager = manager;
            _projectVersion = _manager.ProjectVersion;
            _geometryMgr = _projectVersion.GeometryManager;
            _materialManager = new MaterialManager(this);
        }

        public virtual String ModelName
        {
            get
            {
                return _name;
            }
        }

        public virtual ISteelSection GetSection(String axis, double coordinate, double marg)
        {
            throw new NotSupportedException("Not implemented yet");
        }

        public virtual ISteelSection GetSection(String axis, double coordinate)
        {
            throw new NotSupportedException("Not implemented yet");
        }

        public virtual ISteelObject[] SelectSteelObjects(int objectType, String criteria)
        {
            throw new NotSupportedException("Not implemented yet");
        }

        public virtual ISteelObject[] SelectSteelObjects(int objectType)
        {
            throw new NotSupportedException("Not implemented yet");
        }

        public virtual IMainObject GetMainObjectByName(String name)
        {
            // On a cache miss the native model is asked. Names it does not contain return null and
            // are not cached, so a later call asks again.
            IMainObject result = _moMap.Get(name);
            if (result == null)
            {
                if (!HasMainObject(name)) { return null; }
                result = new NMainObject(name, this);
                _moMap.Add(name, result);
            }
            return result;
        }

        private bool HasMainObject(String name)
        {
            return STExt.ContainsMainObject(name);
        }

        public virtual IList<IMainObject> GetMainObjects(String criteria)
        {
            if (criteria == null) { criteria = ""; }
            // Performs a native selection of main objects ("M") matching criteria; a null criteria
            // is sent as an empty string.
            String[] names = STExt.Select("", "M", criteria, "");
            int n = names.Length;
            IList<IMainObject> result = new ArrayList<IMainObject>(n);
            for (int i = 0; i < n; i++)
            {
                // Each name is resolved through the cache, so objects already known are reused
                // rather than rebuilt.
                result.Add(GetMainObjectByName(names[i]));
            }
            return result;
        }

        public virtual IList<IMainObject> GetMainObjects(Box box, String criteria)
        {
            try
            {
                // Native limits restrict the selection to the box while GetMainObjects runs, and
                // they are cancelled in finally even if the selection throws.
                STExt.SetLimits(box);
                IList<IMainObject> result = GetMainObjects(criteria);
                return result;
            }
            finally
            {
                STExt.CancelLimits();
            }
        }

        public virtual IList<IMainObject> GetLongitudinalMainObjects(Plane plane)
        {
            // Returns the main objects selected with the criteria -ORNT=X that the plane cuts.
            return GetMainObjects(plane, "-ORNT=X");
        }

        public virtual IList<IMainObject> GetMainObjects(Plane plane, String criteria)
        {
            bool? isX = plane.IsNormal(Line3D.X_AXIS);
            bool? isY = plane.IsNormal(Line3D.Y_AXIS);
            bool? isZ = plane.IsNormal(Line3D.Z_AXIS);
            // Rejects planes that are not normal to any principal axis.
            if (!isX.Value && !isY.Value && !isZ.Value)
                throw new ArgumentException("only principal planes are supported");
            // This is the coordinate along the plane's normal axis; for example, a plane normal to
            // Y through (3, 7.5, 2) gives 7.5.
            double coord = Double.NaN;
            if (isX.Value) coord = plane.Point.X;
            if (isY.Value) coord = plane.Point.Y;
            if (isZ.Value) coord = plane.Point.Z;
            IList<IMainObject> result = new ArrayList<IMainObject>();
            foreach (IMainObject mo in GetMainObjects(criteria))
            {
                // Keeps a main object only if its bounding box includes the coordinate along the
                // normal axis; with XLimits of 10 to 15, a plane at X=12.5 keeps it and one at
                // X=16 does not.
                Box bb = mo.BoundingBox;
                if (isX.Value)
                {
                    Limits xlimits = bb.XLimits;
                    if (xlimits.IsIncluding(coord)) result.Add(mo);
                }
                else if (isY.Value)
                {
                    Limits ylimits = bb.YLimits;
                    if (ylimits.IsIncluding(coord)) result.Add(mo);
                }
                else if (isZ.Value)
                {
                    Limits zlimits = bb.ZLimits;
                    if (zlimits.IsIncluding(coord)) result.Add(mo);
                }
            }
            return result;
        }

        public virtual ISteelModel[] SubModels
        {
            get
            {
                throw new NotSupportedException("Not implemented yet");
            }
        }

        public virtual ISteelManager SteelManager
        {
            get
            {
                return _manager;
            }
        }

        public virtual IProfile GetStiffenerProfile(String name)
        {
            // Stiffener profiles are built once per name and reused, whereas opening profiles
            // below are built fresh on each call.
            if (!_profileMap.Contains(name))
            {
                _profileMap.Add(name, new NStiffenerProfile(name, this));
            }
            return _profileMap.Get(name);
        }

        public virtual IProfile GetOpeningProfile(String name)
        {
            return new NOpeningProfile(name, this);
        }

        public virtual IList<IPlate> GetPlates(Box box)
        {
            IList<IPlate> plates = new ArrayList<IPlate>();
            // Main objects in the box are found first, and then each one adds its own plates
            // within the same box.
            IList<IMainObject> mains = GetMainObjects(box, "");
            foreach (IMainObject mo in mains)
            {
                plates.AddAll(mo.GetPlates(box));
            }
            return plates;
        }

        public virtual IList<IPlate> GetPlates(Plane plane)
        {
            IList<IPlate> plates = new ArrayList<IPlate>();
            // Uses the same two steps as the box version, with the plane filter of GetMainObjects.
            IList<IMainObject> mains = GetMainObjects(plane, "");
            foreach (IMainObject mo in mains)
            {
                plates.AddAll(mo.GetPlates(plane));
            }
            return plates;
        }

        public virtual IGeometryManager GeometryManager
        {
            get
            {
                return _geometryMgr;
            }
        }

        public virtual IProjectVersion ProjectVersion
        {
            get
            {
                return _projectVersion;
            }
        }

        public virtual ITopology GetTopology(Plane plane, ObjectsToAdd flag, String options)
        {
            return GetTopology(plane, null, flag, null, options);
        }

        public virtual ITopology GetTopology(Plane plane, ObjectsToAdd flag)
        {
            return GetTopology(plane, null, flag, null, "");
        }

        public virtual ITopology GetTopology(Plane plane, IList<IMainObject> molist, String options)
        {
            return GetTopology(plane, molist, ObjectsToAdd.NULL, null, options);
        }

        public virtual ITopology GetTopology(Plane plane, IList<IMainObject> molist,
            ObjectsToAdd flag, String seamCriteria, String options)
        {
            // This is the half-thickness of the slab around the plane; with ±999 on the other two
            // axes, the box spans the whole model across the plane.
            double distFromPlane = 0.30;
            Box planeBox;
            String coord;
            double c;
            if (plane.IsNormal(Line3D.X_AXIS))
            {
                c = plane.Point.X;
                planeBox = new Box(c - distFromPlane, c + distFromPlane,
                    -999.0, 999.0, -999.0, 999.0);
                // The coordinate text uses invariant culture so the decimal separator is a dot; a
                // plane normal to X at 12.5 gives "X=12.5" and a slab box from 12.2 to 12.8.
                coord = "X=" + c.ToString(CultureInfo.InvariantCulture);
            }
            else if (plane.IsNormal(Line3D.Y_AXIS))
            {
                c = plane.Point.Y;
                planeBox = new Box(-999.0, 999.0,
                    c - distFromPlane, c + distFromPlane, -999.0, 999.0);
                coord = "Y=" + c.ToString(CultureInfo.InvariantCulture);
            }
            else if (plane.IsNormal(Line3D.Z_AXIS))
            {
                c = plane.Point.Z;
                planeBox = new Box(-999.0, 999.0, -999.0, 999.0,
                    c - distFromPlane, c + distFromPlane);
                coord = "Z=" + c.ToString(CultureInfo.InvariantCulture);
            }
            else throw new ArgumentException("Plane is not a main plane");

            IList<IMainObject> code;
            if (molist == null)
            {
                // Without an explicit list, the main objects are those selected inside the slab
                // box.
                code = GetMainObjects(planeBox, "");
            }
            else
            {
                code = molist;
            }
            // The tolerance is set before the topology is created so that construction uses it.
            TPL.Tol("K2", KNUCKLE_TOLERANCE);
            NTopology result = new NTopology(_projectVersion, coord, code, options);
            // NULL and NONE build the topology from main objects alone; other flags add
            // stiffeners, seams or stiffener sections for each main object.
            if (flag != ObjectsToAdd.NULL && flag != ObjectsToAdd.NONE)
            {
                // Limit the vertices to enhance performance
                STExt.SetLimits(planeBox);
                // The limits stay on the slab box for all additions and are cancelled in finally
                // even if an addition throws.
                try
                {
                foreach (IMainObject code1 in code)
                { 
                    // Flag values without a case add nothing, and the seam cases pass
                    // seamCriteria, which may be null.
                    switch (flag)
                    {
                        case ObjectsToAdd.STIFFENERS:
                            result.AddStiffeners(code1, "L");
                            break;

                        case ObjectsToAdd.SEAMS_STIFFENERS:
                            result.AddStiffeners(code1, "L");
                            result.AddSeams(code1, seamCriteria, "L");
                            break;
                            
                        case ObjectsToAdd.SEAMS:
                            result.AddSeams(code1, seamCriteria, "L");
                            break;
                            
                        case ObjectsToAdd.SEAMS_STIFFENERSECTIONS:
                            result.AddSeams(code1, seamCriteria, "L");
                            result.AddStiffenerSections(coord, code1, "");
                            break;

                        case ObjectsToAdd.STIFFENERSECTIONS:
                            result.AddStiffenerSections(coord, code1, "");
                            break;
                    }
                }

                }
                finally
                {
                    STExt.CancelLimits();
                }
            }
            return result;
        }

        public Soldemex.TableProcessing.Legacy.NTable ProfilesTable {
            get {
                // The table name comes from ST.Current for key P, and the project version must
                // define a table with that name.
                String profTable = ST.Current("P");
                Soldemex.TableProcessing.Legacy.NTable result =  _projectVersion.GetTable(profTable);
                if (result == null) { throw new SoldemexRuntimeException("Profiles table not defined"); }
                return result;
            }
        }

        public Soldemex.TableProcessing.Legacy.NTable OpeningsTable {
            get {
                // Uses the same lookup as ProfilesTable, with key O.
                String table = ST.Current("O");
                Soldemex.TableProcessing.Legacy.NTable result = _projectVersion.GetTable(table);
                if (result == null) { throw new SoldemexRuntimeException("Openings table not defined"); }
                return result;
            }
        }

        public virtual IMaterial GetMaterial(String name)
        {
            return _materialManager.GetMaterial(name);
        }

        /// <summary>
        /// Method can be used to purge all existing references to main objects and profile definitions 
        /// from the steel model. This method is called when something has changed on project level
        /// and thus the the entity references may have become obsolete. E.g. If MainObject names
        /// are changed on profile level then the existing main object reference are no longer valid.
        /// </summary>
        public virtual void Reset()
        {
            // Each cached main object and limited model is reset before its cache is cleared,
            // while profiles are only dropped.
            foreach (IMainObject mo in _moMap.Values)
            {
                ((NMainObject) mo).Reset();
            }
            _moMap.Clear();
            _profileMap.Clear();
            foreach (ISteelModelLimited mosl in _modelMap.Values)
            {
                mosl.Reset();
            }
            _modelMap.Clear();
        }

        /// <summary>
        /// Two steel model are equal if their model names are equal (case is ignored) and
        /// their project versions are equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null) { return false; }
            else
            {
                if (obj is NSteelModel)
                {
                    NSteelModel mo = (NSteelModel)obj;
                    if (mo.ModelName.Equals(this.ModelName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (this.ProjectVersion.Equals(mo.ProjectVersion))
                        { return true; }
                    }
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Combines the model name and project version, the two values Equals compares.
            int result = 29;
            result = 37 * result + ModelName.GetHashCode();
            result = 37 * result + ProjectVersion.GetHashCode();
            return result;
        }

        public virtual ISteelObject GetSteelObject(String name)
        {
            // Empty names and names whose native type is NULL return null instead of throwing.
            if (StringUtils.IsEmpty(name))
                return null;
            SteelObjectType type = STExt.TypeOfObject(name);
            if (type == SteelObjectType.NULL)
                return null;
            IMainObject parentMo;
            String mess = "Not implemented yet";
            switch (type)
            {
                case SteelObjectType.BLOCK:
                    throw new NotSupportedException(mess);
                case SteelObjectType.BRACKET:
                    throw new NotSupportedException(mess);
                case SteelObjectType.HOLE:
                    throw new NotSupportedException(mess);
                case SteelObjectType.MAIN_OBJECT:
                    return GetMainObjectByName(name);
                case SteelObjectType.OPENING:
                    throw new NotSupportedException(mess);
                case SteelObjectType.PLATE:
                    // Plates and stiffeners are found through their parent main object, named by
                    // the part of the id after the first slash.
                    parentMo = GetRelatedMainObject(name);
                    return parentMo.GetPlate(name);
                case SteelObjectType.STIFFENER:
                    parentMo = GetRelatedMainObject(name);
                    return parentMo.GetStiffener(name);
                default:
                    throw new NotSupportedException(mess);
            }
        }

        public virtual IList<IBracket> GetBrackets(Box box, String criteria)
        {
            IList<IBracket> result = new ArrayList<IBracket>();
            IList<IMainObject> mos = GetMainObjects(box, "");
            foreach(IMainObject mo in mos)
            {
                // Brackets are collected per main object found in the box; the box limit applies
                // only to that selection, and each main object then filters with the box and
                // criteria itself.
                IList<IBracket> lbr = mo.GetBrackets(box, criteria);
                result.AddAll(lbr);
            }
            return result;
        }

        public virtual IList<IBracket> GetBrackets(Box box, params BracketType[] types)
        {
            IList<IBracket> result = new ArrayList<IBracket>();
            foreach (BracketType t in types)
            {
                int type;
                switch (t)
                {
                    // Each type maps to a GEOMT code; for example, TRIPPING_BRACKET gives the
                    // criteria "GEOMT=1".
                    case BracketType.PLAIN_BRACKET:         type = 0; break;
                    case BracketType.TRIPPING_BRACKET:      type = 1; break;
                    case BracketType.GENERAL_BRACKET:       type = 2; break;
                    case BracketType.DOCKING_BRACKET:       type = 3; break;
                    default:
                        throw new ArgumentException("Unkown bracket type: " + t);
                }
                // Results are appended per type in argument order. Passing no types gives an empty
                // list, and a repeated type adds its brackets again.
                result.AddAll(GetBrackets(box, "GEOMT=" + type));
            }
            return result;
        }

        public virtual IMainObject GetRelatedMainObject(String stid)
        {
            // Keeps the text after the first slash, so "A/B" gives "B". Without a slash, IndexOf
            // returns -1 and the whole stid is used as the name.
            String name = stid.Substring(stid.IndexOf("/") + 1, stid.Length - (stid.IndexOf("/") + 1) );
            return GetMainObjectByName(name);
        }

        public virtual ISteelModelLimited GetLimitedModel(Box box)
        {
            // There is one limited model per box key, and a box equal to a cached key returns the
            // cached instance until Reset.
            ISteelModelLimited msl = _modelMap.Get(box);
            if (msl == null)
            {
                msl = new NSteelModelLimited(this, box);
                _modelMap.Add(box, msl);
            }
            return msl;
        }
    }
}
