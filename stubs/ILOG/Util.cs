// Replacement of the ILOG.J2CsMapping.Util helpers, written for this project from its callers:
// string/byte conversion, an index search, the number format and a property store.
using System.Globalization;
using System.Text;
using SCG = System.Collections.Generic;

namespace ILOG.J2CsMapping.Util
{
    public static class StringUtil
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        /// <summary>Decodes <paramref name="bytes"/> with the encoding named <paramref name="charset"/>.</summary>
        public static string NewString(byte[] bytes, string charset)
        {
            return GetEncoding(charset).GetString(bytes);
        }

        /// <summary>
        /// Ordinal search for <paramref name="sub"/> from <paramref name="from"/>; -1 when not found or
        /// when <paramref name="from"/> is at or past the end.
        /// </summary>
        public static int IndexOf(string s, string sub, int from)
        {
            if (from < 0)
                from = 0;
            if (from >= s.Length)
                return -1;
            return s.IndexOf(sub, from, System.StringComparison.Ordinal);
        }

        /// <summary>The UTF-8 bytes of <paramref name="s"/>, without a byte order mark.</summary>
        public static byte[] GetBytes(string s)
        {
            return Utf8.GetBytes(s);
        }

        /// <summary>The bytes of <paramref name="s"/> in the encoding named <paramref name="charset"/>.</summary>
        public static byte[] GetBytes(string s, string charset)
        {
            return GetEncoding(charset).GetBytes(s);
        }

        private static Encoding GetEncoding(string charset)
        {
            Encoding encoding = Encoding.GetEncoding(charset);
            return encoding is UTF8Encoding ? Utf8 : encoding;
        }
    }

    public static class NumberFormatProvider
    {
        /// <summary>The number format of the invariant culture ('.' decimal mark).</summary>
        public static NumberFormatInfo NumberFormat
        {
            get { return NumberFormatInfo.InvariantInfo; }
        }
    }

    /// <summary>A store of string properties.</summary>
    public class Properties
    {
        private readonly SCG.Dictionary<string, string> values = new SCG.Dictionary<string, string>();

        /// <summary>Sets <paramref name="key"/> to <paramref name="value"/> and returns the previous value or null.</summary>
        public object SetProperty(string key, string value)
        {
            string old;
            values.TryGetValue(key, out old);
            values[key] = value;
            return old;
        }
    }
}
