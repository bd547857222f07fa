/*
 * Gives access to the stability criteria of a project version and makes sure the criteria system
 * is initialized before it lists or looks up criteria. A cached flag turns true once a description
 * named like CR*WORKDES is found. Reset clears the flag, so the next call checks again.
 */
using System;
using Soldemex.Legacy;
using GartaVia.Project;
using C5;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Intactstability.Criteria.Legacy
{
	public class NCriteriaManager : ICriteriaManager
	{
		#region Constructors

		public NCriteriaManager (IProjectVersion pv)
		{
			_projectVersion = pv;
		}
		#endregion Constructors

		#region Properties

		public virtual IList<IStabilityCriteria> AvailableCriteria
		{
			get
			{
				Initialize();
				return CRExt.GetAvailableCriteria(this);
			}
		}

		#endregion Properties

		#region Operations

		public virtual IStabilityCriteria GetCriteria (string name)
		{
			Initialize();
			// Names are compared exactly and case-sensitively, and the first match is returned;
			// null means no criterion has that name.
			foreach (IStabilityCriteria c in AvailableCriteria)
			{
				if (name.Equals(c.Name))
					return c;
			}
			return null;
		}
		#endregion Operations

		#region Implementation
		internal void Initialize ()
		{
			if (!Initialized)
				CRExt.Initialize();

		}
		private bool Initialized
		{
			get 
			{
				if (_isInitialized)
					return true;
				else if (NDescription.Find("CR*WORKDES") != null)
				{
					_isInitialized = true;
					return true;
				}
				return false;
			}
		}

		internal void Reset()
		{
			_isInitialized = false;
		}
		
		// Sometimes CR<x> descriptions are messed up. We need to be able to detect such 
		// situations and reset the _isInitialized flag if needed
		private bool _isInitialized;
		private readonly IProjectVersion _projectVersion;
		#endregion Implementation

		public IProjectVersion ProjectVersion
		{
			get
			{
				return _projectVersion;
			}
		}
	}
}
