/*
 * Higher-level helpers over the native steel model. They start and stop the model, set block
 * limits through LIM commands, resolve object identifiers to indices and type codes, and read
 * object quantities, geometry and selections. Limit setting clears the shared ER error state,
 * issues the command through ST.Command, and then reads ER.ErrorState to pick a 0 or 1 result.
 * Quantity reads all funnel into GetQuantity. It maps the quantity name to a record number, picks
 * the STWrapper getter by object-type code, and decodes the info flag into a double, int, string
 * or null. Geometry and selection calls write into temporary NDescription containers that are
 * removed or disposed after their values are read, except when a curve is handed back.
 */
using System;
using System.Globalization;
using Soldemex.Util;
using GartaVia.Steel;
using GartaVia.Steel.Legacy;
using GartaVia.Geometry.Legacy;
using GartaVia.Geometry;

namespace Soldemex.Legacy.NativeAccess
{
    public class STExt
    {
        /// <summary>
        /// GetGeometryAsCurve counts records of this number to decide whether any geometry was
        /// produced.
        /// </summary>
        private const int CURVE_X_VALUES_RECORD = 1001;

        /// <summary>
        /// Service function ID
        /// </summary>
        public const int ID = 24;

        /// <summary>
        /// These private type codes only choose the STWrapper getter in GetQuantity. They are
        /// separate from the SteelObjectType values returned by TypeOfObject.
        /// </summary>
        private const int MAIN_OBJECT = 0;
        private const int STIFFENER = 1;
        private const int PLATE = 2;
        private const int CUTOUT = 3;
        private const int OPENING = 4;
        private const int HOLE = 5;
        private const int SEAM = 6;
        private const int BRACKET = 7;

        public static void InitSteel()
        {
            // Initialisation is followed at once by loading a model with empty arguments, so the
            // caller gets a model without calling LoadModel.
            STWrapper.InitSteel();
            STWrapper.LoadSteelModel("", "");
        }

        public static void ExitSteel()
        {
            STWrapper.Tidy(2);
        }

        public static void LoadModel(String arr, String opt)
        {
            STWrapper.LoadSteelModel(arr, opt);
        }

        /// <exception cref="SystemException"></exception>
        public static int SetLimits(Box box)
        {
            // A null box is rejected before its Limits are passed on to the array overload.
            if (box == null) throw new System.ArgumentException("null");
            return SetLimits(box.Limits);
        }

        public static bool ContainsMainObject(String name)
        {
            // A native error with code 1002 counts as "not present" and gives false; any other
            // native error is wrapped and rethrown. On success only a positive index counts as
            // present, so 0 also gives false.
            int index = -1;
            try
            {
                index = MainobjectIndex(name);
            }
            catch (SoldemexNativeException e)
            {
                if (e.SoldemexErrorCode == 1002) return false;
                throw new SoldemexRuntimeException(
                        "Exception while checking existence of object " + name + " in steel model", e);
            }
            return index > 0;
        }

        /// <exception cref="SystemException"></exception>
        public static int SetLimits(double[] limits)
        {
            // Each min/max pair must span at least 0.001. For example, {0, 10, 5, 5.0005, 0, 3}
            // fails the second pair check because 5.0005 - 5 = 0.0005.
            if (limits == null) throw new System.ArgumentException("null");
            if (limits[1] - limits[0] < 0.001) throw new System.SystemException("Coinciding block limits");
            if (limits[3] - limits[2] < 0.001) throw new System.SystemException("Coinciding block limits");
            if (limits[5] - limits[4] < 0.001) throw new System.SystemException("Coinciding block limits");
            if (limits.Length != 6) throw new System.ArgumentException("bad length");

            // The error state is cleared first so that ErrorState afterwards reflects only this
            // LIM command. A level above 2 is reported as 1, anything lower as 0.
            ER.ClearErrorState();
            // Limits are written with the invariant culture's decimal point, whatever the current
            // culture.
            String command = String.Format(CultureInfo.InvariantCulture, "LIM {0} {1} {2} {3} {4} {5}",
                              limits[0], limits[1], limits[2], limits[3], limits[4], limits[5]);
            ST.Command(command);
            if (ER.ErrorState > 2) return 1;
            return 0;
        }

        public static int SetLimits(String block)
        {
            if (block == null) throw new System.ArgumentException("null");
            ER.ClearErrorState();
            // The block text is appended verbatim, unlike the numeric overload, which formats
            // values with the invariant culture.
            String command = "LIM " + block;
            ST.Command(command);
            if (ER.ErrorState > 2) return 1;
            return 0;
        }

        public static void CancelLimits()
        {
            ST.Command("LIM CANCEL");
        }

        public static void UpdateModel(long nlist, String opt)
        {
            STWrapper.UpdateModel(nlist, opt);
        }

        public static Object VarFromCommonArea(String name)
        {
            // Single-element arrays act as out parameters for the wrapper. The status picks the
            // result: 2 returns the boxed double, 3 the transported string, and any other status
            // apart from 1 returns null.
            SoldemexPointer[] ptr = new SoldemexPointer[1];
            double[] val = new double[1];
            int[] status = new int[1];
            JStringTransporter str = JStringTransporter.GetStringTransporter(257);
            STWrapper.VarFromCommonArea(name, ptr, val, (string[])str, status);
            if (status[0] == 1) throw new System.Exception("not refactored yet to use SoldemexPointer instead of int");
            if (status[0] == 2) return val[0];
            if (status[0] == 3) return str.OutString;
            return null;
        }

        public static int MainobjectIndex(String name)
        {
            return STWrapper.MainobjectIndex(name);
        }

        ///<exception cref="SoldemexNativeException"></exception>
        public static int IndexFromStid(String stid)
        {
            return IndexFromStid(stid, 0);
        }

        public static int IndexFromStid(String stid, int imo)
        {
            // The wrapper fills rim with the main-object index and ind with the overall index. A
            // result of 0 means either native code 12002 or, when imo > 0, that the object lies in
            // another main object. For example, an identifier in main object 3 queried with imo 5
            // gives 0.
            int[] rim, ind;
            ind = new int[] { 0 };
            rim = new int[] { 0 };
            try
            {
                STWrapper.IndexFromStidSimple(stid, rim, ind);
                // this is for the rarely used case, when the overall object index has to be restricted for
                // the main object 'imo'
                if (imo > 0)
                {
                    if (rim[0] != imo) return 0;
                }
            }
            catch (SoldemexNativeException e)
            {
                if (e.SoldemexErrorCode == 12002) return 0;
                throw e;
            }
            return ind[0];
        }

        public static String GetStidFromIndex(int ia, int ind, String type)
        {
            JStringTransporter sTr = JStringTransporter.GetStringTransporter(257);
            STWrapper.StidFromIndex(ia, type, ind, (string[])sTr, 2);
            return sTr.OutString;
        }

        public static SteelObjectType TypeOfObject(String stid)
        {
            int[] ia, ind;
            ia = new int[] { 0 };
            ind = new int[] { 0 };
            JStringTransporter stidObj = JStringTransporter.GetStringTransporter(257);
            JStringTransporter str = new JStringTransporter(257);
            try
            {
                // The full lookup also returns a letter code in str, and that code decides the
                // returned type.
                STWrapper.IndexFromStid(stid, (string[])stidObj, ia, (string[])str, ind, 0);
            }
            catch (SoldemexNativeException e)
            {
                // These three native codes mean the identifier could not be resolved and map to
                // NULL. Any other code is rethrown with the code and identifier appended to the
                // message.
                switch (e.SoldemexErrorCode)
                {
                    case 12002:
                    case 1002:
                    case 29114:
                        return SteelObjectType.NULL;
                }
                throw new SoldemexNativeException(e.Message + ", " + e.SoldemexErrorCode + ", stid: " + stid);
            }
            // The whole trimmed code is compared case-insensitively, so "BL" never matches "B".
            // Both "B" and "D" map to BRACKET, and an unknown code gives NULL.
            String ret = str.OutString.Trim();
            if (ret.Equals("M", StringComparison.InvariantCultureIgnoreCase)) return SteelObjectType.MAIN_OBJECT;
            if (ret.Equals("O", StringComparison.InvariantCultureIgnoreCase)) return SteelObjectType.OPENING;
            if (ret.Equals("S", StringComparison.InvariantCultureIgnoreCase)) return SteelObjectType.STIFFENER;
            if (ret.Equals("V", StringComparison.InvariantCultureIgnoreCase)) return SteelObjectType.SEAM;
            if (ret.Equals("P", StringComparison.InvariantCultureIgnoreCase)) return SteelObjectType.PLATE;
            if (ret.Equals("B", StringComparison.InvariantCultureIgnoreCase)) return SteelObjectType.BRACKET;
            if (ret.Equals("BL", StringComparison.InvariantCultureIgnoreCase)) return SteelObjectType.BLOCK;
            if (ret.Equals("C", StringComparison.InvariantCultureIgnoreCase)) return SteelObjectType.CUTOUT;
            if (ret.Equals("H", StringComparison.InvariantCultureIgnoreCase)) return SteelObjectType.HOLE;
            if (ret.Equals("N", StringComparison.InvariantCultureIgnoreCase)) return SteelObjectType.NOTCH;
            if (ret.Equals("D", StringComparison.InvariantCultureIgnoreCase)) return SteelObjectType.BRACKET;
            return SteelObjectType.NULL;
        }

        public static Vector3D DirectionOfWeb(int ia, int ist, double k)
        {
            double[] a, b;
            a = new double[] { 0, 0, 0 };
            b = new double[] { 0, 0, 0 };
            // One native call fills both vectors: a receives the web direction and b the flange
            // direction. The two methods differ only in which array they return.
            STWrapper.StiffenerDirection(ia, ist, k, a, b);
            return new Vector3D(a[0], a[1], a[2]);
        }

        public static Vector3D DirectionOfFlange(int ia, int ist, double k)
        {
            double[] a, b;
            a = new double[] { 0, 0, 0 };
            b = new double[] { 0, 0, 0 };
            STWrapper.StiffenerDirection(ia, ist, k, a, b);
            return new Vector3D(b[0], b[1], b[2]);
        }

        public static double GetStiffenerAngle(int ia, int ist, double k)
        {
            return STWrapper.GetAngle(ia, ist, k);
        }

        public static Object GetMainObjectQuantity(int ia, String quantity)
        {
            // Main objects have no sub-index, so 0 is passed. Every typed getter below funnels
            // into GetQuantity with its own type code.
            return GetQuantity(ia, 0, quantity, MAIN_OBJECT);
        }

        public static Object GetPlateQuantity(int ia, int ip, String quantity)
        {
            return GetQuantity(ia, ip, quantity, PLATE);
        }

        public static Object GetStiffenerQuantity(int ia, int ist, String quantity)
        {
            return GetQuantity(ia, ist, quantity, STIFFENER);
        }

        public static Object GetCutoutQuantity(int ia, int ind, String quantity)
        {
            return GetQuantity(ia, ind, quantity, CUTOUT);
        }

        public static Object GetOpeningQuantity(int ia, int ind, String quantity)
        {
            return GetQuantity(ia, ind, quantity, OPENING);
        }

        public static Object GetHoleQuantity(int ia, int ind, String quantity)
        {
            return GetQuantity(ia, ind, quantity, HOLE);
        }

        public static Object GetSeamQuantity(int ia, int ind, String quantity)
        {
            return GetQuantity(ia, ind, quantity, SEAM);
        }

        public static Object GetBracketQuantity(int ia, int ind, String quantity)
        {
            return GetQuantity(ia, ind, quantity, BRACKET);
        }

        /// <exception cref="SystemException"></exception>
        private static Object GetQuantity(int ia, int ind, String quantity, int otyp)
        {
            int[] irec, info;
            double[] value;
            String pattern = "";
            // Only the first slash splits the argument, and everything after it becomes the
            // pattern. For example, "Q/A/B" gives quantity "Q" and pattern "A/B".
            int slashPos = quantity.IndexOf("/");
            if (slashPos > -1)
            {
                pattern = quantity.Substring(slashPos + 1);
                quantity = quantity.Substring(0, slashPos);
            }

            irec = new int[] { 0 };
            info = new int[] { 0 };
            value = new double[] { 0 };
            int recNr = ADExt.GetRecordNumberOfQuantity(quantity);
            // An unknown quantity name gives a negative record number and returns null before any
            // native call is made.
            if (recNr < 0) return null;
            JStringTransporter str = JStringTransporter.GetStringTransporter(257);
            try
            {
                switch (otyp)
                {
                    case MAIN_OBJECT: // main object
                        // Only for main objects, ia is first translated through the integer record
                        // whose pointer is held in common-area variable STA475. The other types
                        // pass ia unchanged.
                        long pSTA475 = System.Convert.ToInt64(VarFromCommonArea("STA475"));
                        int ian = DMExt.GetIntRecordElement(pSTA475, ia);
                        STWrapper.GetMainObjectQuantity(ian, recNr, pattern, irec, value, (string[])str, info);
                        break;
                    case STIFFENER: // stiffener
                        STWrapper.GetStiffenerQuantity(ia, ind, recNr, pattern, irec, value, (string[])str, info);
                        break;
                    case PLATE: // plate
                        STWrapper.GetPlateQuantity(ia, ind, recNr, pattern, irec, value, (string[])str, info);
                        break;
                    case CUTOUT: // cutout
                        STWrapper.GetCutoutQuantity(ia, ind, recNr, pattern, irec, value, (string[])str, info);
                        break;
                    case OPENING: // opening
                        STWrapper.GetOpeningQuantity(ia, ind, recNr, pattern, irec, value, (string[])str, info);
                        break;
                    case HOLE: // hole
                        STWrapper.GetHoleQuantity(ia, ind, recNr, pattern, irec, value, (string[])str, info);
                        break;
                    case SEAM: // seam
                        STWrapper.GetSeamQuantity(ia, ind, recNr, pattern, irec, value, (string[])str, info);
                        break;
                    case BRACKET: // bracket/knuckle
                        STWrapper.GetBracketQuantity(ia, ind, recNr, pattern, irec, value, (string[])str, info);
                        break;
                    default:
                        return null;
                }
            }
            catch (System.Exception)
            {
                // if this quantity read threw and exception, then the quantity was probably
                // not valid for this object type -> return null
                return null;
            }

            // The info flag decides which output holds the answer: -9 gives null, -2 the double,
            // -1 the integer record, 0 an empty string, and other negatives null. A positive flag
            // returns the transported string.
            switch (info[0])
            {
                case -9:
                    return null;
                case -2:
                    return value[0];
                case -1:
                    return irec[0];
                case 0:
                    return "";
            }
            if (info[0] < -2)
            {
                return null;
            }
            return str.OutString;
        }

        public static ICurve GetGeometryAsCurve(String name, int axis, double q, String opt)
        {
            // The description is removed if no points come back or a SystemException escapes.
            // Otherwise it is not removed, because the returned NCurve wraps the same pointer.
            NDescription retval = NDescription.Create();
            try
            {
                long pNdesc = retval.SoldemexPointer;
                STWrapper.GetGeometryOfObject(name, 0, pNdesc, axis, q, "", opt);
                int nPoints = retval.GetNumberOfRecords(CURVE_X_VALUES_RECORD);
                if (nPoints == 0)
                {
                    retval.Remove();
                    return null;
                }
                return new NCurve(pNdesc);
            }
            catch (SystemException e)
            {
                retval.Remove();
                throw e;
            }
        }

        public static int[] GetStiffenerByPoint(int ia, Point3D p, double tol, String opt)
        {
            NDescription desc = NDescription.Create();
            try
            {
                // The values are read inside the try block, because the finally block removes the
                // description that owns the record.
                NIntegerRecord index = desc.CreateInt32Record();
                double[] point = new double[] { p.X, p.Y, p.Z };
                STWrapper.GetStiffenerByPoint(ia, point, tol, index.SoldemexPointer, 0, opt);
                return index.Values;
            }
            finally
            {
                desc.Remove();
            }
        }

        public static String[] Select(String name, String type)
        {
            return Select(name, type, "", "");
        }

        /// <exception cref="SystemException"></exception>
        public static String[] Select(String name, String type, String mcrit, String scrit)
        {
            // The zero-filled box and the zero and empty arguments are passed unchanged to the
            // native selection. Values are read before the using block disposes the description.
            double[] box = new double[6];
            using (NDescription stidRD = NDescription.Create())
            {
                NStringRecord sr = stidRD.CreateStringRecord();
                STWrapper.SelectSteelObjects(name, mcrit, 0, scrit, 0, type, box, 0, 0, sr.SoldemexPointer, "");
                return sr.Values;
            }
        }

        public static void CurveLimitation(int ia, NCurve curve)
        {
            // The curve's handle and name are passed to the native limitation for main object ia.
            STWrapper.CurveLimitation(ia, curve.Handle, curve.Name);
        }

        public static void RecordLimitation(NMainObject m, bool seams)
        {
            STWrapper.RecordLimitation(m.Index, seams);
        }

        public static void UpdateIndices()
        {
            // Calls the wrapper's UpdateIndeces spelling unchanged.
            STWrapper.UpdateIndeces();
        }
    }
}
