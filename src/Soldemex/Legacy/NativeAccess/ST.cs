/*
 * Thin static wrappers that each forward one call to the native service function with ID 24 by
 * passing a keyword and an argument array to ServiceFunctionUtil.InvokePlain, then cast the boxed
 * result. Numeric answers come back as boxed doubles and are narrowed to int. Pointer-like answers
 * are unboxed as long. The Csprop overloads bypass the keyword dispatch and call
 * STWrapper.GetCSProperties directly.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Holds only static members. The private constructor keeps it from being instantiated.
    /// </summary>
    public sealed class ST
    {
        /// <summary>
        /// Service function ID
        /// </summary>
        public const int ID = 24;

        /// <summary>
        /// Hiding the constructor - this class contains static function only
        /// </summary>
        private ST()
        {
        }

        public static int Count(String name, String type)
        {
            // Unboxing has to go through double first, because unboxing a boxed double straight to
            // int throws InvalidCastException. The following cast to int truncates any fraction.
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "COUNT", new Object[] { name, type }));
        }

        public static int Pside(String stid, String opt)
        {
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "PSIDE", new Object[] { stid, opt }));
        }

        public static void Pdir(String stid, long ptr1, long ptr2, String opt)
        {
            ServiceFunctionUtil.InvokePlain(ID, "PDIR", new Object[] { stid, ptr1, ptr2, opt });
        }

        /// <summary>
        /// Sends the same PDIR keyword as the four-argument overload. Only the number and types of
        /// the arguments in the array tell the two calls apart.
        /// </summary>
        public static void Pdir(String stid, String axis, double q, long ptr1, long ptr2, String opt)
        {
            ServiceFunctionUtil.InvokePlain(ID, "PDIR", new Object[] { stid, axis, q, ptr1, ptr2, opt });
        }

        public static void Command(String command)
        {
            ServiceFunctionUtil.InvokePlain(ID, "COMMAND", new Object[] { command });
        }

        public static double Pdata(String profile, String qnt)
        {
            return (double)ServiceFunctionUtil.InvokePlain(ID, "PDATA", new Object[] { profile, qnt });
        }

        public static Object Pdata(String profile, int n)
        {
            // Unlike the string-quantity overload, the raw boxed object is returned uncast, so the
            // caller must check its runtime type.
            return ServiceFunctionUtil.InvokePlain(ID, "PDATA", new Object[] { profile, n });
        }

        public static long Profile(String profid, double angle, String opt)
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "PROFILE", new Object[] { profid, angle, opt });
        }

        public static int Bllim(long rec)
        {
            // With a record argument the answer is numeric and narrowed to int. With no argument
            // the same keyword answers a string.
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "BLLIM", new Object[] { rec }));
        }

        public static String Bllim()
        {
            return (String)ServiceFunctionUtil.InvokePlain(ID, "BLLIM", new Object[] { });
        }

        public static void Geometry(String name, String type, String result, int axis, double q, String opt)
        {
            ServiceFunctionUtil.InvokePlain(ID, "GEOMETRY", new Object[] { name, type, result, axis, q, opt });
        }

        public static void Geometry(String name, String type, String result)
        {
            ServiceFunctionUtil.InvokePlain(ID, "GEOMETRY", new Object[] { name, type, result });
        }

        public static String Current(String name)
        {
            return (String)ServiceFunctionUtil.InvokePlain(ID, "CURRENT", new Object[] { name });
        }

        public static long Refpoint()
        {
            return (long)ServiceFunctionUtil.InvokePlain(ID, "REFPOINT", new Object[] { });
        }

        public static void FromSyntax(String name, String source, long pointer, String opt)
        {
            ServiceFunctionUtil.InvokePlain(ID, "FROMSYNTAX", new Object[] { name, source, pointer, opt });
        }

        public static String ToSyntax(String name, long pointer)
        {
            return (String)ServiceFunctionUtil.InvokePlain(ID, "TOSYNTAX", new Object[] { name, pointer });
        }

        public static void AdmCommand(String command)
        {
            ServiceFunctionUtil.InvokePlain(ID, "ADMCOMMAND", new Object[] { command });
        }

        public static void Lq(String name, long srec)
        {
            ServiceFunctionUtil.InvokePlain(ID, "LQ", new Object[] { name, srec });
        }

        public static void Lq(double type, long srec)
        {
            ServiceFunctionUtil.InvokePlain(ID, "LQ", new Object[] { type, srec });
        }

        public static void Csprop(String profile, double corr, double[] result)
        {
            // Passes 0 for the second correction, so this is the one-correction form of the
            // four-argument overload.
            Csprop(profile, corr, 0, result);
        }

        public static void Csprop(String profile, double corr, double corr2, double[] result)
        {
            // Selects the profile by name, so the index, stiffener, axis and position arguments
            // are all sent as 0. The wrapper writes into the caller's result array, which must
            // already be allocated.
            STWrapper.GetCSProperties(profile, corr, corr2, 0, 0, 0, 0, result, "");
        }

        public static void Csprop(int ia, int ist, double corr, double[] result, int axis, double q)
        {
            Csprop(ia, ist, corr, 0, result, axis, q);
        }

        public static void Csprop(int ia, int ist, double corr, double corr2, double[] result, int axis, double q)
        {
            // The mirror of the named form: the profile name is empty and the object is given by
            // the two indices plus axis and position.
            STWrapper.GetCSProperties("", corr, corr2, ia, ist, axis, q, result, "");
        }

        public static int Unsspan(String name, long desc, long rec, String opt)
        {
            return (int)((double)ServiceFunctionUtil.InvokePlain(ID, "UNSSPAN", new Object[] { name, desc, rec, opt }));
        }
    }
}
