// Replacement of helpers the project expects in namespace C5.Utils (not part of the public C5
// library), written for this project from its callers: array helpers.
using System.Text;

namespace C5.Utils
{
    public static class Arrays
    {
        /// <summary>A list of the given items, in order.</summary>
        public static IList<T> AsList<T>(params T[] items)
        {
            return new ArrayList<T>(items);
        }

        /// <summary>Sets every slot of <paramref name="array"/> to <paramref name="value"/>.</summary>
        public static void Fill<T>(T[] array, T value)
        {
            for (int i = 0; i < array.Length; i++)
                array[i] = value;
        }

        /// <summary><c>[a, b, c]</c>; a null array gives <c>null</c>.</summary>
        public static string ToString<T>(T[] array)
        {
            if (array == null)
                return "null";
            StringBuilder text = new StringBuilder("[");
            for (int i = 0; i < array.Length; i++)
                text.Append(i == 0 ? "" : ", ").Append(Format(array[i]));
            return text.Append(']').ToString();
        }

        /// <summary>As <see cref="ToString{T}"/>, nested arrays printed the same way.</summary>
        public static string DeepToString(object[] array)
        {
            if (array == null)
                return "null";
            StringBuilder text = new StringBuilder();
            AppendDeep(text, array);
            return text.ToString();
        }

        private static void AppendDeep(StringBuilder text, System.Array array)
        {
            text.Append('[');
            bool first = true;
            foreach (object item in array)
            {
                if (!first)
                    text.Append(", ");
                first = false;
                System.Array inner = item as System.Array;
                if (inner != null)
                    AppendDeep(text, inner);
                else
                    text.Append(Format(item));
            }
            text.Append(']');
        }

        // Items print the same in every culture: "null", numbers with a '.' decimal mark.
        private static string Format(object item)
        {
            return item == null ? "null" : System.Convert.ToString(item, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
