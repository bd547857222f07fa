/*
 * Presents one named arrangement of the native geometry as a set of compartments. Names come from
 * SMExt and rooms from the project version's geometry manager. Each NCompartment built for a room
 * is cached by name, so repeated lookups return the same object until Reset. A point is resolved
 * through GM.Whatroom to a room name, then looked up by name.
 */
using System;
using C5;
using GartaVia.Geometry;
using GartaVia.Project;
using Soldemex.Legacy.NativeAccess;
using Soldemex.TableProcessing.Legacy;
using Soldemex.Util;

namespace GartaVia.Shipmodel.Legacy
{
    /// <summary>
    /// An arrangement of compartments read from the native geometry.
    /// </summary>
    public class NArrangement : IArrangement
    {
        private IProjectVersion _version;

        private string _name;

        private IGeometryManager _mgr;

        /// <summary>
        /// Compartments already built, keyed by room name; only GetCompartment(string) adds to it.
        /// </summary>
        private IDictionary<string, ICompartment> _compartmentMap;

        /// <summary>
        /// Nullable so that the absence of a value marks the reference as not yet fetched.
        /// </summary>
        private long? _GMReferenceNumber;

        public NArrangement(string name, IProjectVersion pv)
        {
            _version = pv;
            _name = name;
            _mgr = _version.GeometryManager;
            _compartmentMap = new HashDictionary<string, ICompartment>();
        }

        public virtual IList<IArrangement> SubArrangements
        {
            get
            {
                throw new NotSupportedException("Not implemented yet");
            }
        }

        public virtual IProjectVersion ProjectVersion
        {
            get
            {
                return _version;
            }
        }

        public IList<string> CompartmentNames
        {
            get
            {
                // Not cached; every read asks SMExt again.
                return SMExt.GetCompartmentNames(this);
            }
        }

        public virtual IList<ICompartment> Compartments
        {
            get
            {
                IList<ICompartment> compartments = new ArrayList<ICompartment>();
                foreach (string name in CompartmentNames)
                {
                    ICompartment compartment = GetCompartment(name);
                    // Names with no room in the geometry manager are skipped, so the list can be
                    // shorter than CompartmentNames.
                    if (compartment != null)
                        compartments.Add(compartment);
                }
                return compartments;
            }
        }

        public virtual IList<ICompartment> GetCompartments(string criteria)
        {
            IList<ICompartment> compartments = new ArrayList<ICompartment>();
            // The criteria string goes to SMExt as is; names without a room are dropped as in
            // Compartments.
            IList<string> names = SMExt.GetCompartmentNames(this, criteria);
            foreach (string name in names)
            {
                ICompartment compartment = GetCompartment(name);
                if (compartment != null)
                    compartments.Add(compartment);
            }
            return compartments;
        }

        public virtual ICompartment GetCompartment(string name)
        {
            ICompartment compartment = _compartmentMap.Get(name);
            if (compartment == null)
            {
                IRoom room = _mgr.GetRoom(name);
                // A missing room is not cached, so the next call with that name asks the geometry
                // manager again.
                if (room == null)
                    return null;
                compartment = new NCompartment(this, room);
                _compartmentMap.Add(name, compartment);
            }
            return compartment;
        }

        public virtual ICompartment GetCompartment(Point3D p)
        {
            string roomName = GM.Whatroom(_name, p.X, p.Y, p.Z, "A");
            // An empty result or the name OUTSIDE both mean the point lies in no compartment.
            if (StringUtils.IsEmpty(roomName) || roomName.Equals("OUTSIDE"))
                return null;
            return GetCompartment(roomName);
        }

        public virtual string Name
        {
            get
            {
                return _name;
            }
        }

        public virtual ICurve GetSection(Plane p)
        {
            throw new NotSupportedException("Not implemented yet");
        }

        public virtual bool Combined
        {
            get
            {
                throw new NotSupportedException("Not implemented yet");
            }
        }

        public virtual NTable Table
        {
            get
            {
                // The table has the arrangement's own name; NCompartment reads fallback quantities
                // from its rows.
                return _version.GetTable(Name);
            }
        }

        public long GMReference
        {
            get
            {
                if (!_GMReferenceNumber.HasValue)
                {
                    string name = Name;
                    // Fetched by name on first read and kept afterwards; Reset does not clear it.
                    _GMReferenceNumber = GMExt.GetObject(name, 4);
                }
                return _GMReferenceNumber.Value;
            }
        }

        public virtual string GetCompartmentName(Point3D point)
        {
            // Returns null for points outside every compartment, because GetCompartment returns
            // null.
            ICompartment compartment = GetCompartment(point);
            return compartment == null ? null : compartment.Name;
        }

        public void Reset()
        {
            // Each cached compartment drops its quantities before the map is emptied, so callers
            // still holding a compartment also see fresh values. The cast holds because only
            // NCompartment instances are added to the map.
            foreach (ICompartment compartment in _compartmentMap.Values)
            {
                ((NCompartment) compartment).Reset();
            }
            _compartmentMap.Clear();
        }
    }
}
