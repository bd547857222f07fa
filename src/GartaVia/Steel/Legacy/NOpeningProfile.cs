/*
 * Wraps one row of the steel model's openings table, identified by an upper-cased opening key. The
 * constructor resolves the key to a row and passes that row's FORM value to the base class, then
 * validates and stores the key. Lookups search the table's key column and use the 1-based row
 * position. GetProperty repeats that search on every call and returns the cell of the named column
 * as a string, int or double, depending on the column's type.
 */
using System;

using Soldemex.Util;
using Soldemex.TableProcessing.Legacy;
using GartaVia.Geometry;
using Soldemex.Util.Measure;
using C5;

namespace GartaVia.Steel.Legacy
{
    /**
     * Implementation of the IProfileSection interface for Soldemex Legacy.
     */
    public class NOpeningProfile : NProfileSectionBase, IProfile, IProfileSection
    {

        /// <summary>
        /// Stored in upper case, so lookups and ProfileName both use the upper-case form.
        /// </summary>
        private readonly string _opening;
        private readonly ISteelModel _model;

        public NOpeningProfile(string opening, ISteelModel model)
            : base(GetProfid(opening == null ? null : opening.ToUpper(), model))
        {
            if (opening == null || opening.Trim().Length == 0)
                throw new ArgumentException("Profile required");
            opening = opening.ToUpper();
            _opening = opening;
            _model = model;
        }

        #region Retrieving the index
        /// <summary>
        /// Resolves the key to its row and returns that row's FORM value, which the constructor
        /// passes to the base class.
        /// </summary>
        private static string GetProfid(string opening, ISteelModel model)
        {
            NTable t = ((NSteelModel)model).OpeningsTable;
            int row = GetIndex(opening, t);
            NStringColumn idCol = (NStringColumn)t.Columns["FORM"];
            // A table without a FORM column is rejected instead of returning a value.
            if (idCol == null)
                throw new SoldemexRuntimeException("column FORM not found");
            return idCol.Get(row);
        }

        /// <summary>
        /// Turns the 0-based position from StringUtils.Search into a 1-based row; e.g. a match at
        /// position 2 gives row 3, and any negative result gives an index below 1 and throws.
        /// </summary>
        private static int GetIndex(string profile, NTable table)
        {
            if (table == null)
                throw new SoldemexRuntimeException("Opening table not defined");
            NStringColumn col = table.Columns.Key;
            String[] keys = CollectionConvertor.ToC5(col.GetValues()).ToArray(); ;
            int index = StringUtils.Search(keys, profile) + 1;
            if (index < 1)
                throw new SoldemexRuntimeException("Opening " + profile + " not found");
            return index;
        }

        #endregion

        /**
         * See IProfileSection
         */
        public virtual Object GetProperty(String property)
        {
            NTable t = ((NSteelModel)_model).OpeningsTable;
            // The row is searched again on each call, so every property read scans the key column.
            int row = GetIndex(_opening, t);
            if (row < 1)
                return null;
            // Property names are upper-cased with the invariant culture before lookup, so "form"
            // and "FORM" reach the same column; an unknown column gives null.
            NColumn col = t.Columns[property.ToUpperInvariant()];
            if (col == null)
                return null;
            // Only string and integer columns are checked explicitly; any other column is cast to
            // NDoubleColumn, so a column of another class throws InvalidCastException.
            if (col is NStringColumn)
            {
                NStringColumn scol = (NStringColumn)col;
                return scol.Get(row);
            }
            else if (col is NIntegerColumn)
            {
                NIntegerColumn icol = (NIntegerColumn)col;
                return icol.Get(row);
            }
            else
            {
                NDoubleColumn ncol = (NDoubleColumn)col;
                return ncol.Get(row);
            }
        }

        #region IProfile Members

        public virtual string ProfileName
        {
            get { return _opening; }
        }

        #endregion

        public override string ToString()
        {
            return _opening;
        }

    }
}
