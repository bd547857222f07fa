/*
 * Queries, loads and releases the engine's database units and the descriptions stored in them.
 * Loaders return either an int widened to long or a SoldemexPointer. The out-parameter overload of
 * LoadDescriptionMulti runs through the array version, so every path makes one thread check and
 * one error check around each engine call.
 */
using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The engine's databases. Descriptions loaded from a database come back as handles.
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class DBWrapper
    {
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "DBWrapper_GetDbUnitLastUpdate")]
            internal static extern long GetDbUnitLastUpdate(int dbUnit);

            [DllImport("napaapi", EntryPoint = "DBWrapper_IsDbUnitAssigned")]
            internal static extern int IsDbUnitAssigned(int dbUnit);

            [DllImport("napaapi", EntryPoint = "DBWrapper_ListDbDescriptions")]
            internal static extern void ListDbDescriptions(string p0, int _dbUnit, int p2, SoldemexPointer rec_SoldemexPointer);

            [DllImport("napaapi", EntryPoint = "DBWrapper_LoadDescription")]
            internal static extern int LoadDescription(string name, int dbUnit);

            [DllImport("napaapi", EntryPoint = "DBWrapper_LoadDescriptionMulti")]
            internal static extern SoldemexPointer LoadDescriptionMulti(string name, int lowerlimit, int upperlimit, int[] sourceDb, string opt);

            [DllImport("napaapi", EntryPoint = "DBWrapper_LoadDescriptionVersion")]
            internal static extern int LoadDescriptionVersion(string name, string version, int version_Length, int dbUnit);

            [DllImport("napaapi", EntryPoint = "DBWrapper_ReleaseDbFile")]
            internal static extern void ReleaseDbFile(int unit);
        }

        internal static long GetDbUnitLastUpdate(int dbUnit)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            // The value is captured before the error check; if the check throws, it is dropped and
            // never reaches the caller.
            long ret = PINVOKE.GetDbUnitLastUpdate(dbUnit);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        internal static bool IsDbUnitAssigned(int dbUnit)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = PINVOKE.IsDbUnitAssigned(dbUnit);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            // Any nonzero int counts as assigned and only 0 gives false; for example, both 1 and
            // -1 return true.
            return ret != 0;
        }

        /// <summary>
        /// The listing can only come back through rec_SoldemexPointer, since nothing is returned.
        /// </summary>
        internal static void ListDbDescriptions(string p0, int _dbUnit, int p2, SoldemexPointer rec_SoldemexPointer)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.ListDbDescriptions(p0, _dbUnit, p2, rec_SoldemexPointer);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// The engine's int is widened to long, so -1 stays -1 and 42 stays 42, and no value
        /// outside the int range can come back.
        /// </summary>
        internal static long LoadDescription(string name, int dbUnit)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = PINVOKE.LoadDescription(name, dbUnit);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// sourceDb is a pinned blittable array the engine may write into; no length goes with it,
        /// so sizing it is the caller's concern.
        /// </summary>
        internal static SoldemexPointer LoadDescriptionMulti(string name, int lowerlimit, int upperlimit, int[] sourceDb, string opt)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            SoldemexPointer ret = PINVOKE.LoadDescriptionMulti(name, lowerlimit, upperlimit, sourceDb, opt);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// The database unit that the description came from is written to dbUnit.
        /// </summary>
        internal static SoldemexPointer LoadDescriptionMulti(string name, int lowerlimit, int upperlimit, out int dbUnit, string opt)
        {
            // One element is enough for the single unit number read back below; the array exists
            // only because the P/Invoke signature takes int[].
            int[] sourceDb = new int[1];
            SoldemexPointer ret = LoadDescriptionMulti(name, lowerlimit, upperlimit, sourceDb, opt);
            // Not reached when the inner call throws; C# allows an out parameter to stay
            // unassigned along an exception path.
            dbUnit = sourceDb[0];
            return ret;
        }

        /// <summary>
        /// version_Length is passed as given beside the version string; nothing here compares it
        /// with version.Length.
        /// </summary>
        internal static long LoadDescriptionVersion(string name, string version, int version_Length, int dbUnit)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = PINVOKE.LoadDescriptionVersion(name, version, version_Length, dbUnit);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Releasing a unit is checked like any other call, so a level 3 error throws here even
        /// though the method returns nothing.
        /// </summary>
        internal static void ReleaseDbFile(int unit)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.ReleaseDbFile(unit);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }
    }
}
