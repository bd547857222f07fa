namespace Soldemex.Legacy.NativeAccess
{
    internal static class HelperClass
    {
        /// <summary>
        /// Each long is cast to SoldemexPointer one by one into a new array of the same length.
        /// </summary>
        internal static SoldemexPointer[] ToNPArray(this long[] toConvert)
        {
            SoldemexPointer[] toReturn = new SoldemexPointer[toConvert.Length];
            for (int i = 0; i < toConvert.Length; i++)
            {
                toReturn[i] = (SoldemexPointer)toConvert[i];
            }
            return toReturn;
        }

        internal static void UpdateLongArray(this long[] longArr, SoldemexPointer[] npArr)
        {
            // Walks longArr's length; npArr must be at least as long or indexing throws.
            for (int i = 0; i < longArr.Length; i++)
            {
                longArr[i] = (long)npArr[i];
            }
        }
    }
}
