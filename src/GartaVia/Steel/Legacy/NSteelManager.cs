/*
 * Caches steel model objects by upper-cased name and discards them when native events report
 * relevant changes. The constructor initialises native steel access and registers the instance as
 * a listener for a fixed set of event ids; UnregisterChangeListening removes it again.
 * GetModelByName creates a model only when the database holds an entry of that name. DefaultModel
 * and CurrentSteelModel resolve a name from native state and then delegate to GetModelByName.
 * Reset resets and drops every cached model and the lazily created FEM manager.
 */
using System;
using C5;
using Soldemex.Legacy.NativeAccess.Events;

namespace GartaVia.Steel.Legacy
{
	public class NSteelManager : INativeEventHandler, ISteelManager
	{
		private static readonly int[] EVENTS = new int[] { 190007, 190011, 10001, 240004 };
		/// <summary>
		/// Matched with Equals against the prefix of the changed table, so the match is exact,
		/// asterisk included.
		/// </summary>
		private static readonly string[] TABLE_PREFIXES = new string[] {"STR*", "STDEF*", "SEAMDEF*", "STT*", "EXC*", "PLATES*"};
		
		private readonly HashDictionary<string, NSteelModel> _modelMap;
		private readonly GartaVia.Project.IProjectVersion _version;
		private GartaVia.Steel.Fem.IFEMManager _femManager;
		
		public void EventOccuredHandler(object o, SoldemexNativeEventArgs e)
		{
			if (e.SubsysID == 19)
			{
				System.Collections.Generic.IList<object> parameters = e.EventParameters;
				// The table id arrives as a boxed double in the first event parameter; it must be
				// unboxed as a double before conversion.
				int tableId = Convert.ToInt32((double) parameters[0]);
				string prefix = Soldemex.Legacy.NativeAccess.TP.GetPrefix(tableId);
				
				foreach (string s in TABLE_PREFIXES)
				{
					if (prefix.Equals(s))
					{
						Reset();
						// Returning at the first match runs Reset at most once per event.
						return; // reset once a time
					}
				}
			}
			else
				if (e.SubsysID == 1)
				{
				Reset();
			}
			else
				if (e.SubsysID == 24)
				{
				Reset();
			}
		}
		
		public void UnregisterChangeListening()
		{
			foreach (int eventId in EVENTS)
			{
				NativeEventDispatcher.RemoveListener(eventId, this);
			}
		}
		
		public NSteelManager(GartaVia.Project.IProjectVersion version)
		{
			_modelMap = new HashDictionary<string, NSteelModel>();
			
			if (version == null) throw new NullReferenceException("null in NSteelManager");
			
			_version = version;
			
			Soldemex.Legacy.NativeAccess.STExt.InitSteel();
			
			int? evt;
			
			// Listeners stay registered until UnregisterChangeListening is called.
			foreach (int eventId in EVENTS)
			{
				evt = eventId;
				NativeEventDispatcher.RegisterListener(evt.Value, this);
			}
		}

		public virtual IList<ISteelModel> Models
		{
			get
			{
				throw new NotSupportedException("Not implemented yet");
			}
		}
		
		public virtual ISteelModel DefaultModel
		{
			get
			{
				string name = "STR*STEEL";
				
				// Falls back to "STR*STEEL" when the control record is missing or neither field 10
				// nor field 11 holds a descriptor.
				long astArr = Soldemex.Legacy.NativeAccess.DB.Read("ST*CONTROL");
				if (astArr > 0)
				{
					long desc = Soldemex.Legacy.NativeAccess.DM.Rec(astArr, 10);
					if (desc == 0) desc = Soldemex.Legacy.NativeAccess.DM.Rec(astArr, 11);
					if (desc > 0) name = Soldemex.Legacy.NativeAccess.DMExt.GetString(desc, 1);
				}
				
				return GetModelByName(name);
			}
		}
		
		public virtual ISteelModel GetModelByName(string name)
		{
			if (Soldemex.Util.StringUtils.IsEmpty(name)) throw new ArgumentException("name required");
			
			// Upper-casing makes "str*steel" and "STR*STEEL" share one cache entry.
			name = name.ToUpper();
			
			NSteelModel model = _modelMap.Get(name);
			if (model == null)
			{
				// Unknown names return null without a cache entry, so they are checked again on
				// the next call.
				if (!ModelExists(name)) return null;
				
				model = new NSteelModel(name, this);
				_modelMap.Add(name, model);
			}
			
			return model;
		}
		
		public NSteelModel CurrentSteelModel
		{
			get
			{
				try
				{
					string name = Soldemex.Legacy.NativeAccess.ST.Current("A");
					return Soldemex.Util.StringUtils.IsEmpty(name) ? null : (NSteelModel) GetModelByName(name);
				}
				catch (Soldemex.Legacy.NativeAccess.SoldemexNativeException exc)
				{
					// These two native error codes give null, and any other error is rethrown.
					switch (exc.SoldemexErrorCode)
					{
						case 10010:
						case 24088:
							return null;
					
						default:
							throw exc;
					}
				}
			}
		}
		
		public virtual GartaVia.Project.IProjectVersion ProjectVersion
		{
			get
			{
				return _version;
			}
		}
		
		public virtual GartaVia.Steel.Fem.IFEMManager FemManager
		{
			get
			{
				GartaVia.Steel.Fem.IFEMManager manager;
				// Created on first use and dropped by Reset, so the next access builds a fresh
				// manager.
				if (_femManager != null) manager = _femManager;
				else manager = _femManager = new Fem.Legacy.NFEMManager(ProjectVersion);
				return manager;
			}
		}
		
		public virtual bool ModelExists(string name)
		{
			if (Soldemex.Util.StringUtils.IsEmpty(name)) return false;
			name = name.ToUpper();
			if (Soldemex.Legacy.NativeAccess.DB.Exists(name) == 0) return false;
			return true;
		}
		
		public virtual void Reset()
		{
			// Each cached model is reset before the map is cleared.
			foreach (NSteelModel model in _modelMap.Values)
			{
				model.Reset();
			}
			
			_modelMap.Clear();
			_femManager = null;
		}
	}
}
