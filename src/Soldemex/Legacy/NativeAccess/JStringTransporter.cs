/*
 * Holds a string in a one-element array so that native wrappers can write into it. The implicit
 * conversion hands out that same array, so a write to element 0 is then visible through OutString.
 * The size arguments are accepted but ignored.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
    internal class JStringTransporter
    {
        /// <summary>
        /// Each size constant is its capacity plus one.
        /// </summary>
        internal const int SIZE1024 = 1024 + 1;
        internal const int SIZE128 = 128 + 1;
        internal const int SIZE16 = 16 + 1;
        internal const int SIZE256 = 256 + 1;
        internal const int SIZE32 = 32 + 1;
        internal const int SIZE512 = 512 + 1;
        internal const int SIZE64 = 64 + 1;
        internal const int SIZE8 = 8 + 1;
        /// <summary>
        /// The size argument is ignored; every instance starts with an empty string.
        /// </summary>
        internal JStringTransporter(int size)
            : this() {
        }
        private readonly String[] _contents = new String[1];

        internal JStringTransporter() {
            _contents[0] = string.Empty;
        }

        internal string InputString
        {
            set
            {
                _contents[0] = value;
            }
        }

        internal string OutString
        {
            get
            {
                return _contents[0];
            }
        }

        /*
         * This method is used where the size isn't relevant any more
         */
        public static JStringTransporter GetStringTransporter(int size) {
            return new JStringTransporter();
        }


        public static implicit operator String[](JStringTransporter stringTransporter) {
            // Returns the internal array itself, so writes through the converted array change
            // OutString.
            return stringTransporter._contents;
        }
    }
}
