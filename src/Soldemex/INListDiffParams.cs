/*
 * Carries the two INList<T> operands, the index range and count state for comparing them, and a
 * floating-point tolerance. InitRecParams requires a non-null second list but accepts a null first
 * list, and it starts every index and the count at zero.
 */
namespace Soldemex
{
    [System.Serializable]
    internal struct INListDiffParams<T>
    {
        public INList<T> Arr1;
        public INList<T> Arr2;
        public int Arr1StartIndex;
        public int Arr2StartIndex;
        public int Arr1EndIndex;
        public int Arr2EndIndex;
        public int ArrCount;
        /// <summary>
        /// InitRecParams sets this to 0.00001 for every new instance.
        /// </summary>
        public double FloatTolerance;

        public static INListDiffParams<T> InitRecParams(INList<T> iList1, INList<T> iList2)
        {
            if (iList2 == null)
            {
                throw new System.ArgumentException("List to compare to cannot be null!", "iList2");
            }
            
            return new INListDiffParams<T>()
                       {
                           Arr1 = iList1,
                           Arr2 = iList2,
                           Arr1StartIndex = 0,
                           Arr2StartIndex = 0,
                           Arr1EndIndex = 0,
                           Arr2EndIndex = 0,
                           ArrCount = 0,
                           FloatTolerance = 0.00001
                       };
        }

    }
}
