using System;
using C5;

namespace Soldemex.Legacy.NativeAccess
{

    /// <summary>
    /// Database helpers that go through DBWrapper directly instead of the service function
    /// interface.
    /// </summary>
    public static class DBExt
    {

        /// <summary>
        /// Gets the last update time for a db unit.
        /// </summary>
        /// <param name="dbUnit">The db unit to be checked.</param>
        /// <returns></returns>
        public static DateTime GetDBUnitLastUpdate(int dbUnit)
        {
            // Applies the engine's time zone correction, and a stored 0 comes back as
            // DateTime.MinValue.
            return ADExt.SoldemexDateTime2DateTime(DBWrapper.GetDbUnitLastUpdate(dbUnit));
        }

        /// <summary>
        /// Returns <code>true</code> if <code>dbUnit</code> is assigned to
        /// a real database unit.
        /// </summary>
        /// <param name="dbUnit">dbUnit The db unit to be checked.</param>
        /// <returns></returns>
        public static bool IsDBUnitAssigned(int dbUnit)
        {

            return DBWrapper.IsDbUnitAssigned(dbUnit);
        }
        




        /// <summary>
        /// Lists all descriptions in current version in a db unit.
        /// </summary>
        /// <param name="dbUnit">DB unit where descriptions are read.</param>
        /// <returns>name of all descriptions in that db unit.</returns>
        public static IList<string> ListDbDescriptions(int dbUnit)
        {
            // The filler asks the native list with mode 2, whereas the current-version variant
            // below uses mode 1.
            return NDescriptionUtils.GetStringRecord(new DescriptionListFiller(dbUnit));
        }





        public static long LoadDescription(string name, int lowerlimit, int upperlimit, int[] sourcedbout, string opt)
        {
            // Callers may pass null when they do not need the source database; the native call
            // still needs an array to write into.
            int[] sourceDb = (sourcedbout != null) ? sourcedbout : new int[1];
            long result = DBWrapper.LoadDescriptionMulti(name, lowerlimit, upperlimit, sourceDb, opt);
            return result;

        }

        /**Gets the name of the database with the given number.
     *
     * @param dbnr         the number of the database:<br>
     *                     {@link #PROJECTDB}, {@link #SYSDB}, {@link #NAPADB}
     *                     or 3 - 6.
     * @return The name of the db with given number.
     */
        public static String GetDBName(int dbnr)
        {
            // Units 1, 2 and 7 have fixed names, units 3 to 6 are named DB3 to DB6, and every
            // other number throws.
            switch (dbnr)
            {
                case 1 /* PROJECTDB */: return "PROJECTDB";
                case 2 /* SYSDB */: return "SYSDB";
                case 7 /* NAPADB */: return "NAPADB";
                default:
                    if (dbnr >= 3 && dbnr <= 6)
                    {
                        return "DB" + dbnr;
                    }
                    throw new IndexOutOfRangeException("Illegal soldemex db number " + dbnr);
            }

        }


        /**
         * Lists descriptions from current version of the project.
         * @param      dbUnit db unit number
         * @return     list of description names
         * @throws     SoldemexNativeException
         */
        public static IList<string> ListDbDescriptionsCurrentVersion(int dbUnit)
        {

            return NDescriptionUtils.GetStringRecord(new CurrentVersionDescriptionListFiller(dbUnit));
        }

        public static NDescription LoadDescription(String name, int dbUnit)
        {
            // Unlike DB.ReadDescription2, a zero pointer here returns null instead of being
            // wrapped.
            long loadedDescription = DBWrapper.LoadDescription(name, (dbUnit * 1000));
            if (loadedDescription == 0)
                return null;
            else
                return new NDescription(loadedDescription);
        }

        /// <summary>
        /// Loads a description from a database unit (excluding inheritance), given a particular version.
        /// </summary>
        /// <param name="name">description name</param>
        /// <param name="version">which version of the description to load</param>
        /// <param name="dbUnit">DB unit (1 .. DB_IF_getNumberOfDBUnits)</param>
        /// <returns></returns>
        /// <exception cref="SoldemexRuntimeException">if the specified description cannot be found</exception>
        public static NDescription LoadDescriptionVersion(String name, String version, int dbUnit)
        {
            // The version length is passed explicitly next to the string, and a null version
            // throws before the native call is made.
            long loadedDescription = DBWrapper.LoadDescriptionVersion(name, version, version.Length, (dbUnit * 1000));

            if (loadedDescription == 0)
                throw new SoldemexRuntimeException("Description '" + name + "' version '" + version + "' not found from database unit " + dbUnit);

            return new NDescription(loadedDescription);
        }

        /// <summary>
        /// Fills the given record through ListDbDescriptions with mode 2.
        /// </summary>
        private sealed class DescriptionListFiller : IRecordFiller
        {
            private readonly int _dbUnit;

            public DescriptionListFiller(int dbUnit)
            {
                _dbUnit = dbUnit;
            }

            public void Fill(NRecord rec)
            {
                DBWrapper.ListDbDescriptions("", _dbUnit, 2, rec.SoldemexPointer);
            }
        }

        /// <summary>
        /// Fills the given record through ListDbDescriptions with mode 1, which lists the current
        /// version only.
        /// </summary>
        private sealed class CurrentVersionDescriptionListFiller : IRecordFiller
        {
            private readonly int _dbUnit;

            public CurrentVersionDescriptionListFiller(int dbUnit)
            {
                _dbUnit = dbUnit;
            }

            public void Fill(NRecord rec)
            {
                DBWrapper.ListDbDescriptions("", _dbUnit, 1, rec.SoldemexPointer);
            }
        }
    }
}
