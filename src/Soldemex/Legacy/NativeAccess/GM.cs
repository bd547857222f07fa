using System;
using System.Text;
using GartaVia.Geometry;

namespace Soldemex.Legacy.NativeAccess
{

    /// <summary>
    /// Native extension JNI layer for service library GM.
    /// </summary>
    public class GM
    {
        /// <summary>
        /// Identifier of the GM service library for InvokePlain.
        /// </summary>
        public const int ID = 1;

        /// <summary>
        /// </summary>
        internal const int MAX_NAME_LENGTH = 12;

        /// <summary>
        /// Shows the description of a geometry object
        /// </summary>
        public static string Des(string name)
        {
            NDescription record = NDescription.Create();
            try
            {
                long rec = (long)record.SoldemexPointer;
                ServiceFunctionUtil.InvokePlain(GM.ID, "DES", name, rec);
                NRecord[] records = record.Records;
                StringBuilder result = new StringBuilder();
                // Record 0 is skipped; each following record must be a string record, and its
                // first field makes one output line.
                for (int i = 1; i < records.Length; i++)
                {
                    NStringRecord strRecord = (NStringRecord)records[i];
                    result.Append(strRecord.Get(1));
                    result.Append("\n");
                }
                return result.ToString();
            }
            finally
            {
                record.Remove();
            }
        }

        /// <summary>
        /// Calls service function "WHATROOM" with given parameters.
        /// </summary>
        public static string Whatroom(string arr, double x, double y, double z)
        {
            return (string)ServiceFunctionUtil.InvokePlain(GM.ID, "WHATROOM", arr, x, y, z);
        }

        /// <summary>
        /// Calls service function "WHATROOM" with given parameters.
        /// </summary>
        ///  <param name="arr">The arrangement to be tested.</param>
        /// <param name="x">X-coordinate of the point being tested.</param>
        /// <param name="y">Y-coordinate of the point being tested.</param>
        /// <param name="z">Z-coordinate of the point being tested.</param>
        /// <param name="opt">Options: "p" - plane coordinates, "r" - relative coordinates.</param>
        /// <returns>The name of the compartment if one was found, otherwise null.</returns>

        public static string Whatroom(string arr, double x, double y, double z, string opt)
        {
            return (string)ServiceFunctionUtil.InvokePlain(GM.ID, "WHATROOM", arr, x, y, z, opt);
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="name"> identifier </param>
        /// <param name="qnt"> identifier </param>
        /// <returns> long value of quantity for object with identifier id </returns>
        public static long Qnt(string name, string qnt)
        {
            object obj = Qnt(name, qnt, "R");
            // A missing value gives 0; a double is rounded to the nearest long.
            if (obj == null) return 0L;
            else if (obj is long) return (long)obj;
            else return Convert.ToInt64((double)obj);
        }

        /// <summary>
        /// </summary>
        /// <param name="name"> name of an object </param>
        /// <param name="qnt"> name of an quantity (maximum 12 chars) </param>
        /// <param name="opt"> reference </param>
        /// <returns> an awaited value defined by qnt </returns>
        public static object Qnt(string name, string qnt, string opt)
        {
            // The length check comes before the native call so overlong names never reach it.
            if (qnt.Length > GM.MAX_NAME_LENGTH)
                throw new System.ArgumentException("Max length for quantity name exceeded.");
            object result = null;
            try
            {
                result = ServiceFunctionUtil.InvokePlain(GM.ID, "QNT", name, qnt, opt);
            }
            catch (SoldemexNativeException)
            {
                // Native failures come back as null and are not rethrown.
                result = null;
            }
            return result;
        }
    }
}
