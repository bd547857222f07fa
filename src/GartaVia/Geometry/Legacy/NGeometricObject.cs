/*
 * Wraps one object in the native geometry engine, identified by a long reference number and
 * reached through the static GMExt and GM calls. Most properties are not cached: each read goes
 * back to the engine with RefNr. Name is the exception; it is cached, and GM calls use it as their
 * key. Remove deletes the native object, zeroes the reference so a second removal skips the native
 * call, and can then tell the owning manager. The manager passed in is also what subclasses use to
 * turn engine names into other objects.
 */
using System;

using Soldemex.Legacy.NativeAccess;
using C5;
using Soldemex;
using Soldemex.Legacy;
using GartaVia.Project;


namespace GartaVia.Geometry.Legacy
{
	public abstract class NGeometricObject : IGeometricObject
	{
		
		/// <summary>
		/// Exposes the manager passed at construction, so subclasses can resolve engine names into
		/// room and surface objects.
		/// </summary>
		protected internal IGeometryManager GeometryManager
		{
			get
			{
				return (_geometryMgr);
			}
			
		}
		
		
		/// <summary>
		/// Engine reference. Invalidate sets it to zero, and Remove only calls the native removal
		/// while it is positive.
		/// </summary>
		private long _GMRefnr;
		/// <summary>
		/// A null value means the name is not known yet; the Name getter fills it in on first read.
		/// </summary>
		private string _name = null;
		private readonly IGeometryManager _geometryMgr;
		
		internal NGeometricObject(long refnr, IGeometryManager mgr)
		{
			this._GMRefnr = refnr;
			this._geometryMgr = mgr;
		}
		
		
		internal NGeometricObject(long refnr, IGeometryManager mgr, string name)
		{
			this._GMRefnr = refnr;
			this._name = name;
			this._geometryMgr = mgr;
		}
		
		
		public long RefNr
		{
			get
			{
				return (_GMRefnr);
			}
			
		}
		
		
		public virtual string Name
		{
			get
			{
				// The name is fetched only while the cache is null, so the engine is called once;
				// if it returns null, the next read asks again.
				if (_name == null)
					_name = GMExt.GetName(RefNr);
				return (_name);
			}
			
		}
		
		
		public virtual int TypeCode
		{
			get
			{
				return (GMExt.GetType(RefNr));
			}
			
		}
		
		
		public virtual System.Object GetQuantity(System.String qnt)
		{
			// This uses the Name property, so the cached, constructor-supplied or engine-fetched
			// name is what gets passed here. A zero pointer means the
			// quantity does not exist, and null is returned.
			long ptr = GM.Qnt(Name, qnt);
			if (ptr == 0)
				return null;
			NRecord gmRec = NRecord.Create(ptr);
			// String records are turned into a C5 list; any other record kind returns its
			// GetValues result unchanged.
			if (gmRec is NStringRecord)
			{
				NStringRecord gmRS = (NStringRecord) gmRec;
				return (CollectionConvertor.ToC5(gmRS.GetValues()));
			}
			return (gmRec.GetValues());
		}
		
		
		public virtual string SubType
		{
			get
			{
				return (GMExt.GetSubType(RefNr));
			}
			
		}
		
		
		public virtual string MainType
		{
			get
			{
				return (GMExt.GetMainType(RefNr));
			}
			
		}
		
		
		public DateTime Date
		{
			get
			{
				return (GMExt.GetDate(RefNr));
			}
			
		}
		
		
		public override string ToString()
		{
			// Reading Name may trigger an engine lookup; the description comes from GM.Des for
			// that name.
			string naptPointerName = Name;
			string desc = GM.Des(naptPointerName);
			return (desc);
		}
		
		
		internal void Invalidate()
		{
			// A zero reference makes any later Remove skip GMExt.Remove.
			_GMRefnr = 0;
		}
		
		
		public virtual void Remove()
		{
			Remove(true);
		}
		
		/// <summary>
		/// Removes the native object first and then, if notify is true, tells the manager. An
		/// object already invalidated still notifies the manager.
		/// </summary>
		internal void Remove(bool notify)
		{
			if (_GMRefnr > 0)
			{
				try
				{
					GMExt.Remove(_GMRefnr);
					// Invalidate runs only after native removal succeeds, so a failed removal
					// keeps the reference.
					Invalidate();
				}
				catch (Exception e)
				{
					// The error message takes the project and version names from the manager,
					// which is cast to NGeometryManager here.
					IProjectVersion projectVersion = ((NGeometryManager) _geometryMgr).ProjectVersion;
					IProject project = projectVersion.Parent;
					throw new SoldemexRuntimeException("failed to remove object " + _name + ", pro: " + project.Name + ", ver: " + projectVersion.Name, e);
				}
			}
			
			if (notify)
			{
				((NGeometryManager) _geometryMgr).Remove(this);
			}
		}
	}
}
