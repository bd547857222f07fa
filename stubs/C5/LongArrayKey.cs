// Replacement of a key type the project expects in namespace C5 (not part of the public C5
// library), written for this project from its callers: a dictionary key over a long[].
namespace C5
{
    /// <summary>A value key over an array of longs: equal when the arrays hold the same values.</summary>
    public sealed class LongArrayKey
    {
        private readonly long[] values;

        public LongArrayKey(long[] values)
        {
            this.values = (long[])values.Clone();
        }

        public override bool Equals(object obj)
        {
            LongArrayKey other = obj as LongArrayKey;
            if (other == null || other.values.Length != values.Length)
                return false;
            for (int i = 0; i < values.Length; i++)
                if (values[i] != other.values[i])
                    return false;
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (long value in values)
                hash = unchecked(hash * 31 + value.GetHashCode());
            return hash;
        }

        public override string ToString()
        {
            return "(" + string.Join(", ", values) + ")";
        }
    }
}
