using System;
using C5;
using GartaVia.Project;
using GartaVia.Steel;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Util;

namespace GartaVia.Topology.Legacy
{
	/// <summary>NTopology</summary>
	/// <remarks>
	/// Topologies describe objects as a collection segments and nodes related to
	/// the objects boundary. The nodes are connected by segments so that each segment
	/// forms the part of the boundary of the main object.
	/// 
	/// One main object might have multiple topologies. Structural, plate and shell boundary
	/// topologies are maintained internally through legacy data.
	/// </remarks>
	public class NTopology : ITopology
	{
		private readonly IProjectVersion _pversion;
		private readonly string _name;
		private NDescription _td;
		private NDescription _work;

		/// <summary>Construct new topology through SOLDEMEX Naming service.</summary>
		/// <remarks>
		/// To speed up the topology creation, an array of connection strings 
		/// (*COM) can be given first because legacy code does not have to 
        /// guess what structure is related to what.
		/// </remarks>
		public NTopology(IProjectVersion version, string name, string[] connections, string opt)
		{
			_work = null;
			_td = null;
			
			if (StringUtils.IsEmpty(name)) throw new ArgumentException("name required");

			// The description is created before the name is checked, so an empty name leaves one
			// native description allocated.
			_td = NDescription.Create();
			long ptr = 0L;
			NDescription conndesc = null;

			try
			{
				// Without connections, a null pointer is passed and the native side has to work
				// out the related structures itself.
				if (connections!= null && connections.Length > 0)
				{
					conndesc = NDescription.Create();
					NStringRecord rec = conndesc.CreateStringRecord();
					SetRecord(rec, connections);
					ptr = rec.SoldemexPointer;
				}

				try
				{
					TPL.Init(name, ptr, _td.SoldemexPointer, 0.0, opt);
				}
				catch (Exception e)
				{
					// On failure the description is freed and the constructor throws a
					// SystemException, so no half-built topology is returned.
					_td.Remove();
					_td = null;
					ThrowException("creation of a topology description failed for object " + name, e);
				}

				_pversion = version;
				_work = NDescription.Create();
				_name = name;
			}
			finally
			{
				// The connection record is only needed during Init, so it is removed whatever the
				// outcome.
				if (conndesc != null) conndesc.Remove();
			}
		}

	    private static void SetRecord(NStringRecord rec, string[] connections)
	    {
	        rec.Items = connections;
	    }

        /// <summary> Construct a new topology through SOLDEMEX Naming service. </summary>
	    public NTopology(IProjectVersion version, string name, string opt) : this(version, name, new string[0], opt)
	    {}

	    /// <summary> Construct a new topology through SOLDEMEX Naming service. </summary>
		/// <remarks>
		/// To speed up the topology creation, list of main objects can be given first because 
        /// legacy code does not have to guess what structure is related what. Mainobject is 
        /// thus added to topology automatically.
		/// </remarks>
		public NTopology(IProjectVersion version, string name, IList<IMainObject> list, string opt)
            : this(version, name, MainObjectNames(list), opt)
		{}
        private static string[] MainObjectNames(IList<IMainObject> list)
        {
            if (list == null) return new string[0];

            int n = list.Count;
            string[] connections = new string[n];
            for (int i = 0; i < n; i++)
            {
                connections[i] = list[i].Name;
            }
            return connections;
        }

	    /// <summary>
        /// Add stiffeners at usual places, which might divide plates or spaces.
        /// </summary>
		public virtual void AddStiffeners(IMainObject mo, string opt)
		{
			TPL.Fromst(mo.Name, "S", 0L, _td.SoldemexPointer, opt);
		}

		/// <summary> Add vertical seam stiffeners at usual places. </summary>
		/// <param name="mo">Main object with seam stiffeners</param>
		/// <param name="criteria">Stiffener name criteria. Empty string accepts all.</param>
		/// <param name="opt">No options exist at the moment.</param>
		public void AddSeams(IMainObject mo, string criteria, string opt)
		{
			TPLExt.Fromst(mo.Name, _td.SoldemexPointer, "V", criteria, opt);
		}

		public virtual void AddSeams(IMainObject mo, string opt)
		{
			TPL.Fromst(mo.Name, "V", 0L, _td.SoldemexPointer, opt);
		}

		public virtual void Add(string name, string fname, string opt)
		{
			//filter, e.g. "*"
			TPL.Add(name, fname, _td.SoldemexPointer, opt);
		}

		public virtual string[] GetFeatures(string filter)
		{
			NDescription desc = NDescription.Create();
			try
			{
				NStringRecord rec = desc.CreateStringRecord();
				TPL.Objects(_td.SoldemexPointer, filter, rec.SoldemexPointer, "");
				string[] result = RecordAsArray(rec);
				return result;
			}
			finally
			{
				desc.Remove();
			}
		}
        private static string[] RecordAsArray(NStringRecord rec)
        {
            return rec.Values;
        }

		public virtual string[] GetFeatures(Filter filter)
		{
			string fltr = FilterConverter.Convert(filter);
			return GetFeatures(fltr);
		}
	
		public virtual ISegmentList Select(string filter, string opt)
		{
			NDoubleRecord rec = _work.CreateDoubleRecord();
			TPL.Select(_td.SoldemexPointer, filter, rec.SoldemexPointer, opt);
			
			// An empty selection returns null rather than an empty list, and its record is
			// released at once.
			if (rec.Size <= 0) {
				RemoveRecord(rec);
				return null;
			}
			
			return new NSegmentList(this,rec);
		}
		
		public virtual ISegmentList Select(Filter filter, string opt)
		{
			string fltr = FilterConverter.Convert(filter);
			return Select(fltr, opt);
		}

		public virtual IElementCollection GetElements(string ifilter, string efilter, string opt)
		{
			return GetElements("", ifilter, efilter, opt);
		}

		public IElementCollection GetElements(string name, string ifilter, string efilter, string opt)
		{
		    return NElementCollection.Create(name, this, ifilter, efilter, opt);
		}

		public virtual IElementCollection GetElements(Filter include, Filter exclude, string options)
		{
		    string ifilter = (include == null) ? "" : FilterConverter.Convert(include);
		    string efilter = (exclude == null) ? "" : FilterConverter.Convert(exclude);
		    return GetElements(ifilter, efilter, options);
		}

		public void AddStiffenerSections(string plane, IMainObject mo, string opt) 
		{
			// E.g. AZ stiffeners might not be found from the bulkhead
			TPL.Fromsti(plane, mo.Name, "S", "", _td.SoldemexPointer, 0.0, opt);
		}

		public virtual void AddBrackets(IMainObject mo, string opt)
		{
			TPL.Fromst(mo.Name, "B", 0L, _td.SoldemexPointer, opt);
		}

		public virtual void AddBracketsFromNeighbours(IMainObject mo, string opt) 
		{
			TPL.Fromsti(mo.Name, "", "B", "", _td.SoldemexPointer, 0.0, opt);
		}

		public virtual void Remove() 
		{
			// Both descriptions are removed only when still in memory; setting them to null means
			// a second Remove call does nothing.
			if (_work != null && _work.IsInMemory) _work.Remove();
			if (_td != null && _td.IsInMemory) _td.Remove();

			_work = null;
			_td = null;
		}

		/// <summary>
		/// Using the topology after Remove throws a NullReferenceException, because _td is null.
		/// </summary>
		internal long GetSoldemexPointer() { return _td.SoldemexPointer; }
		internal NDescription WorkingDescription() { return _work; }
		/// <summary>
		/// The ID adds the native pointer, so two topologies of one object get different IDs while
		/// both are alive.
		/// </summary>
		internal string GetID() { return _name + "_" + GetSoldemexPointer(); }
		internal string GetNameOfObject() { return _name; }
		internal IProjectVersion GetProjectVersion() { return _pversion; }

		public override string ToString()
		{
			return GetID();
		}

		private void RemoveRecord(NDoubleRecord rec)
		{
            rec.Dispose();
		}

		private static void ThrowException(string s, Exception e)
		{
			throw new SystemException(s, e);
		}
    }//End NTopology
}//End Namespace
