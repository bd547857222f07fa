/*
 * Represents one named version of an NProject and is the entry point to that version's managers,
 * tables and reference data. Open caches the MN.Prflag() value under which this version was last
 * confirmed current, so later checks are a single comparison until that value changes. Tables are
 * cached by full name, and the steel and geometry managers, reference system and default
 * arrangement are created on first use. Reset disposes the cached tables and drops those objects,
 * so later requests rebuild them; NProject.Close, NProject.CurrentVersion and Close here call it.
 */
using System;
using C5;
using GartaVia.Geometry;
using GartaVia.Geometry.Legacy;
using GartaVia.Intactstability.Criteria;
using GartaVia.Intactstability.Criteria.Legacy;
using GartaVia.Loadingconditions;
using GartaVia.LoadingConditions.Legacy;
using GartaVia.Misc;
using GartaVia.Misc.Legacy;
using GartaVia.Referencesystem;
using GartaVia.Referencesystem.Legacy;
using GartaVia.Shipmodel;
using GartaVia.Steel;
using GartaVia.Steel.Legacy;
using GartaVia.Tableprocessing;
using GartaVia.Tableprocessing.Legacy;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Legacy.NativeAccess.Events;
using Soldemex.TableProcessing.Legacy;
using Soldemex.Util;
using GartaVia.Grain;

namespace GartaVia.Project.Legacy
{
	public class NProjectVersion : INativeEventHandler, IProjectVersion
	{
		public const int ID_MAX_LEN = 256;

		/// <summary>
		/// Sentinel meaning no flag value has been cached yet; Open and OpenVer compare _prflag
		/// against MN.Prflag().
		/// </summary>
		private const int UNINITIALIZED_PRFLAG = -1;

		private readonly NProject _owner;
		private readonly string _id;
        private int _prflag;

		private ISteelManager _steelManager;
        private ICriteriaManager _criteriaMgr;
        private NReferenceSystem _refSystem;
		private IArrangement _defaultArrangement;

		/// <summary>
		/// Keyed by the full table name after any "TAB*" prefix has been added; Reset disposes and
		/// clears every entry.
		/// </summary>
		private readonly IDictionary<string, NTable> _tableCache;

		private IGeometryManager _geometryManager;

		/// <summary>
		/// The handler is empty, so the three events registered in the constructor evict nothing
		/// here.
		/// </summary>
		public void EventOccuredHandler(object o, SoldemexNativeEventArgs events)
		{
		}

        internal NProjectVersion(NProject owner, string id)
		{
			_tableCache = new HashDictionary<string, NTable>();
            _prflag = UNINITIALIZED_PRFLAG;

			if (StringUtils.IsEmpty(id) )
				throw new System.ArgumentException("id can not be null or empty");

			_owner = owner;
			_id = id;

			NativeEventDispatcher.RegisterListener((int)EventNumber.USERDEF_ARRAY_VARIABLE_UPDATED, this);

			NativeEventDispatcher.RegisterListener((int)EventNumber.AGGREGATION_UPDATED, this);
			NativeEventDispatcher.RegisterListener((int)EventNumber.PROJECT_AGGREGATION_UPDATED, this);
		}

		public void Reset()
		{
			if (_steelManager != null)
			{
				_steelManager.Reset();
				_steelManager = null;
			}

			_refSystem = null;
			_defaultArrangement = null;

			if (_geometryManager != null)
			{
				_geometryManager.Reset();
				_geometryManager = null;
			}

			foreach (NTable nt in _tableCache.Values)
			{
				nt.Dispose();
			}
			_tableCache.Clear();
		}

		public virtual IProject Parent
		{
			get
			{
				return _owner;
			}
		}

		public virtual bool Open
		{
			get
            {
                // Example: if OpenVer stored 7 and MN.Prflag() still returns 7, the version counts
                // as open at once. If it now returns 8, the owner must be open and MN.Version()
                // must equal this id, case-sensitively, before 8 is cached.
                int flag = MN.Prflag();
                if (_prflag == flag)
                    return true;
                if (!_owner.Open) // the parent should be open before the version
                    return false;
                if (_id.Equals(MN.Version()))
                {
                    _prflag = flag;
                    return true;
                }
                return false;
			}
		}

        public virtual ITableBuilder TableBuilder
        {
            get
            {
                return new NTableBuilder(this);
            }
        }

		public virtual NTable GetTable(string name)
        {
			if (!Open) throw new System.InvalidOperationException("This version is not active - can not get table");
			// For example, "HULL" becomes "TAB*HULL", while "VARDEF*X" is kept. A tabref of 0
			// means no table was found, and any cached entry under that name is dropped. A cached
			// table is reused only while IsValid holds; otherwise a new NTable over the current
			// tabref replaces it.
			if (name.IndexOf('*') == -1)
			    name = "TAB*" + name; // add TAB* name if not already present in name

			int tabref = Soldemex.Legacy.NativeAccess.TP.Tabref(name);
			if (tabref == 0)
			{ // not found
				_tableCache.Remove(name);
				return null;
			}
            NTable t = _tableCache.Get(name);

            if (t != null && t.IsValid)
                return t;

            t = new NTable(tabref);
			_tableCache[name] = t;
			return t;
		}

		public virtual IGeometryManager GeometryManager
		{
			get
			{
				// Kept until Reset, like the steel manager, reference system and default
				// arrangement; CriteriaManager is also created once but is not cleared by Reset.
				if (_geometryManager == null)
					_geometryManager = new NGeometryManager(this);
				return _geometryManager;
			}
		}

        public virtual ISteelManager SteelManager
		{
			get
			{
				if (_steelManager == null)
					_steelManager = new NSteelManager(this);
				return _steelManager;
			}
		}

		public virtual void Close()
		{
			// The native close runs only when this version is open, but Reset always runs.
			if (Open)
				MN.Closeproject();

			Reset();
        }

        public virtual string Name
        {
            get
            {
                return _id;
            }
        }

        public virtual bool DefaultVersion
        {
            get
            {
                // This always passes the owner's path, unlike NProject.DefaultVersion, which
                // passes the name for projects defined by name.
                return _id.Equals(MN.Project("VER", _owner.PathToProjectDB));
            }
        }

        public virtual void OpenVer()
        {
            // Projects defined by path get the "F" option. After the open, the new flag value is
            // cached, so Open returns true without further native calls until that value changes.
            if (_prflag == MN.Prflag())
                return; // Version open already

            bool byName = _owner.DefinedByName;
            string projectID = byName ? _owner.Name : _owner.PathToProjectDB;
            JSoldemexExt.OpenProjectVersion(projectID, _id, byName ? "" : "F");
            _prflag = MN.Prflag(); // set cached prflag to the current value
        }

        public virtual IReferenceSystem ReferenceSystem
        {
            get
            {
                if (_refSystem == null)
                    _refSystem = new NReferenceSystem();
                return _refSystem;
            }
        }

        public virtual IArrangement DefaultArrangement
        {
            get
            {
                if (_defaultArrangement == null)
                    _defaultArrangement = SMExt.GetDefaultArrangement(this);
                return _defaultArrangement;
            }
        }

        public override bool Equals(object o)
        {
            if (o == null || !(o is NProjectVersion))
                return false;
            NProjectVersion op = (NProjectVersion)o;
            // Two distinct objects are equal when they have the same id and the owners have the
            // same project file path.
            return this == op || (_id.Equals(op._id)
                && _owner.Equals(op._owner));
        }

        public override int GetHashCode()
        {
            // Example: the hash is 33 + 37 × parent hash + 11 × name hash, which wraps on overflow
            // in the default unchecked context; it uses the same owner and id that Equals
            // compares.
            int result = 33;
            result = result + (37 * Parent.GetHashCode());
            result = result + (11 * Name.GetHashCode());
            return result;
        }

        public override string ToString()
        {
            return _owner.ToString() + ", version " + _id;
        }

        public virtual IDictionary<string, IVariable> GetVariableMap(string name)
        {
            // A new NVariableMap is built on every call, so an empty name throws ArgumentException
            // and a missing "VARDEF*" table throws MissingTableException.
            return CollectionConvertor.ToC5<string, IVariable>(new NVariableMap(name, this));
        }

        public virtual IQuantity GetQuantity(string symbol)
        {
            return ADExt.GetQuantity(symbol);
        }

        public virtual ICriteriaManager CriteriaManager
        {
            get
            {
                return (_criteriaMgr != null) ? _criteriaMgr
                    : _criteriaMgr = new NCriteriaManager(this);
            }
        }

        public virtual bool IsQuantity(string symbol)
        {
            return ADExt.IsQuantity(symbol);
        }

        public virtual ILoadingConditionManager LoadingConditionManager
        {
            get
            {
                // Unlike the lazily kept managers, the loading-condition and grain managers are
                // created anew on each access.
                return new NLoadingConditionManager();
            }
        }

        /// <summary>
        /// Gets the grain manager.
        /// </summary>
        /// <value>
        /// The grain manager.
        /// </value>
        public virtual IGrainManager GrainManager
        {
            get { return new GartaVia.Grain.Legacy.NGrainManager(this); }
        }

        public virtual IList<string> SelectFromDataBase(string prefix, string filter, string options, string criteria)
        {
            return CollectionConvertor.ToC5<string>(
                AD.Select(1, prefix, filter, options, criteria));
        }
    }
}
