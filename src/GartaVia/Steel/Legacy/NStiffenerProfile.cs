/*
 * Represents a stiffener profile backed by a row of the model's profiles table. The constructor
 * finds the upper-cased name in the table's key column and passes that row's PROFID value to the
 * base class. GetProperty reads any column of the same row and returns a string, int or double
 * according to the column type. The model must be an NSteelModel, since the table is reached
 * through a cast.
 */
using System;
using Soldemex.TableProcessing.Legacy;
using Soldemex.Util;

namespace GartaVia.Steel.Legacy
{
	public class NStiffenerProfile : NProfileSectionBase, IProfile
	{
		private readonly string _profile;
		private readonly ISteelModel _model;

		public NStiffenerProfile (string profileName, ISteelModel model) : base(GetProfid(profileName,model))
		{
			if (profileName == null || profileName.Trim().Length==0) throw new ArgumentException ("Profile required");
			// Stored upper-cased to match the upper-cased lookup made in GetProfid.
			profileName = profileName.ToUpper();
			_profile = profileName;
			_model = model;
		}
		
		private static string GetProfid(string profile, ISteelModel model)
		{
			NTable profilesTable = ((NSteelModel)model).ProfilesTable;
			int index = GetIndex(profile == null ? null : profile.ToUpper(),profilesTable);
			NStringColumn col = (NStringColumn)profilesTable.Columns["PROFID"];
			if (col == null) 
				throw new SoldemexRuntimeException("column PROFID not found");
			return col.Get(index);
		}
		
		/// <summary>
		/// Copies the key column into an array and turns the StringUtils.Search result into a
		/// 1-based row index. A match at position 0 gives row 1, and any result below 0 gives an
		/// index below 1 and throws.
		/// </summary>
		private static int GetIndex(string profile, NTable profilesTable)
		{
			if (profilesTable==null) throw new SoldemexRuntimeException ("Profiles table not defined");
			NStringColumn keyCol = profilesTable.Columns.Key;
			System.Collections.Generic.IList<string> valuesList = keyCol.GetValues();
			string[] values = new String[valuesList.Count];
			for(int j=0; j<values.Length; j++)
			{
				values[j]=valuesList[j];
			}
			int index = StringUtils.Search(values,profile) +1;
			if (index < 1) throw new SoldemexRuntimeException("Profile not found, "+profile);
			return index;
		}

		/// <summary>
		/// Finds the row again on every call. A column name unknown after ToUpperInvariant gives
		/// null, and any column that is neither string nor integer is read as a double column.
		/// </summary>
		public virtual System.Object GetProperty (System.String property)
		{
			NTable profilesTable = ((NSteelModel)_model).ProfilesTable;
			int index = GetIndex(_profile,profilesTable);
			if (index < 1) return null;
			NColumn col = profilesTable.Columns[property.ToUpperInvariant()];
			if (col == null) return null;
			if (col is NStringColumn)
			{
				NStringColumn sCol = (NStringColumn)col;
				return sCol.Get(index);
			}
			else if (col is NIntegerColumn)
			{
				NIntegerColumn iCol = (NIntegerColumn)col;
				return iCol.Get(index);
			}
			else
			{
				NDoubleColumn dCol = (NDoubleColumn)col;
				return dCol.Get(index);
			}
		}
		
		public virtual string ProfileName
		{
			get
			{
				return _profile;
			}
		}

		public override String ToString ()
		{
			return _profile;
		}
	}
}
