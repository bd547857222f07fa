/*
 * Represents one named stability criterion from a numbered source database and evaluates it
 * against a loading condition. Evaluation drives the legacy loading and criteria command
 * interfaces, then reads the result columns back into an NCriteriaEvaluationResult. Identity is
 * defined by name plus database.
 */
using System;
using System.Collections.Generic;
using Soldemex.Util.Measure;
using GartaVia.Project;
using Soldemex.Legacy.NativeAccess;
using GartaVia.Loadingconditions;
using GartaVia.Geometry;

namespace GartaVia.Intactstability.Criteria.Legacy
{
	public class NStabilityCriteria : IStabilityCriteria
	{
		#region Constructors

		public NStabilityCriteria(NCriteriaManager mgr, string name, string description, int sourceDatabase)
		{
			_mgr = mgr;
			_name = name;
			_description = description;
			_sourceDatabase = sourceDatabase;
		}
		#endregion Constructors

		#region Properties

		public virtual string Description
		{
			get
			{
				return _description;
			}
		}

		public virtual string Name
		{
			get
			{
				return _name;
			}
		}

		public virtual CriteriaType Type
		{
			get
			{
				throw new NotSupportedException ("Not implemented yet");
			}
		}

		#endregion Properties

		#region Operations

		public virtual ICriteriaEvaluationResult Evaluate(ILoadingCondition load)
		{
			// The order matters: the condition is loaded and its stability calculated before the
			// criterion is selected and the result table is filled for that condition.
			LD.Get (load.Name);
			LDExt.CalculateStabilityForLoadingCondition();
			CR.Command ("RCR " + Name);
			CR.Command ("T -");
			CR.Command ("LOAD " + load.Name);
			IProjectVersion pv = _mgr.ProjectVersion;
			// Each column name is resolved through the project version, and only the first entry
			// of each returned array or list is used.
			double [] required = (double[])CR.Assign ("CRTAB", pv.GetQuantity("REQ") );
			double [] attained = (double[])CR.Assign ("CRTAB", pv.GetQuantity("ATTV") );
			C5.IList<string> status = (C5.IList<string>)(CR.Assign ("CRTAB", pv.GetQuantity("STAT")));
			double [] arm = 
				(double[])CR.Assign ("CRTAB", pv.GetQuantity("MOMNT"));
			double[] maxKG =
				(double[])CR.Assign ("CRTAB", pv.GetQuantity("MAXKG") );
			double[] minGM = 
				(double[])CR.Assign ("CRTAB", pv.GetQuantity("MINGM") );
			C5.IList<string> unidString =
				(C5.IList<string>)CR.Assign ("CRTAB", pv.GetQuantity("UNIT"));
			// Required and attained values share this unit, read from a trimmed text cell. Maximum
			// KG and minimum GM are always in metres, and the moment in tonne metres.
			Unit unit = UnitExtensions.FindUnit(Unit.NONE, unidString[0].Trim());
			IMeasurable req = new Measure (required[0], unit);
			IMeasurable att = new Measure (attained[0], unit);
			IMeasurable mkg = new Measure (maxKG[0], Unit.METRE);
			IMeasurable mgm = new Measure (minGM[0], Unit.METRE);
			// The criterion passes only on an "OK" status, ignoring the cell's padding.
			bool passed = status[0].Trim().Equals ("OK");
			IMeasurable m = new Measure (arm[0], Unit.TONMETRE);
			return new NCriteriaEvaluationResult (this, req, att, passed, mgm, mkg, m);
		}

		
		#endregion Operations

		#region Object overrides
		public override int GetHashCode()
		{
			int prime = 31;
			int result = 1;
			// Example: with a null name and database 3, the hash is 31 * (31 * 1 + 0) + 3 = 964.
			result = prime * result + ((_name == null) ? 0 : _name.GetHashCode ());
			result = prime * result + _sourceDatabase;
			return result;
		}

		/// <summary>
		/// Equality requires the same runtime type, equal names (two nulls count as equal) and the
		/// same database. The description and manager are ignored, which matches GetHashCode.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (this == obj) 
				return true;
			if (obj == null) 
				return false;
			if (this.GetType() != obj.GetType()) 
				return false;
			NStabilityCriteria other = (NStabilityCriteria) obj; 
			if (_name == null) 
			{
				if (other._name != null) 
					return false;
			} 
			else if (!_name.Equals(other._name)) 
				return false;
			if (_sourceDatabase != other._sourceDatabase) 
				return false;
			return true;
		}

		public override string ToString()
		{
			return Name + "\n" + Description + "\ndatabase: " + _sourceDatabase;
		}
		#endregion

		#region Implementation
		private readonly string _name;
		private readonly string _description;
		private readonly int _sourceDatabase;
		private readonly NCriteriaManager _mgr;
		#endregion Implementation
	}
}
