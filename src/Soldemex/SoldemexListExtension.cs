/*
 * Extension methods on INList<T> for padded insertion, moving an element, dropping duplicates
 * (with a float tolerance for double lists), sorting a key list while reordering companion lists
 * to match, column-style string concatenation, range diffing, locating and selecting elements,
 * interpolated slicing, and element-wise arithmetic and set operations. Many methods mutate the
 * receiver or a caller-supplied container and return its resulting Count, while the arithmetic
 * methods build and return new lists. Private helpers are shared: Compare supplies tolerance-aware
 * ordering to sorting, dedupe and diffing; SortSoldemexList, RemoveDuplWithTolerance, CompareLists
 * and WildcardsToRegex do the heavier work. Type-specific methods check typeof(T) first and then
 * cast through object to reach the concrete element type. DmLocate mostly reports 1-based
 * positions with 0 for not found, while IndexOf, DmDiff and DmSubsel report 0-based indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Soldemex
{
    public static class SoldemexListExtension
    {
        /// <summary>
        /// Pads the list with default(T) until it holds exactly index elements, so the later insert
        /// at index lands at the end when the list was too short. For example, a 2-element list
        /// with index 5 and count 3 is padded to 5 and then gets three copies of value, which
        /// returns 8.
        /// </summary>
        public static int DmInsert<T>(this INList<T> iList, int index, int count = 1, T value = default(T))
        {
            // Filling the list 
            while (iList.Count < index)
            {
                iList.Add(default(T));
            }

            // The padding above runs before this check, so an invalid count still leaves the list
            // padded when the exception is thrown.
            if (count < 1)
            {
                throw new ArgumentException("Value should be greater than zero.", "count");
            }
            
            if (count == 1)
            {
                iList.Insert(index, value);
            }
            else
            {
                // For more than one copy, an array filled with value is inserted in a single
                // InsertRange call rather than through repeated single inserts.
                T[] addendum = new T[count];

                // Populate the array with the value parameter
                for (int i = 0; i < count; i++)
                {
                    addendum[i] = value;
                }
                iList.InsertRange(index, addendum);
            }

            // Return the number of elements in the updated list
            return iList.Count;
        }

        /// <summary>
        /// Moves the element at oldIndex to newIndex by shifting the elements between them one step
        /// toward oldIndex, then writing the saved element into the gap. Both indices must already
        /// be valid positions.
        /// </summary>
        public static int DmMove<T>(this INList<T> iList, int oldIndex, int newIndex)
        {
            if (oldIndex < 0 || oldIndex >= iList.Count)
            {
                throw new ArgumentException("Index out of bounds!", "oldIndex");
            }
            if (newIndex < 0 || newIndex >= iList.Count)
            {
                throw new ArgumentException("Index out of bounds!", "newIndex");
            }

            // The loop below steps by direction and reads at i + direction, so it depends on
            // direction being exactly -1 (moving right) or 1 (moving left).
            int direction = oldIndex.CompareTo(newIndex);
            if (direction == 0)
            {
                return iList.Count;
            }
            else
            {
                T obj = iList[oldIndex];
                // Example: [a,b,c,d,e] with old 1 and new 3 gives direction -1, copies c into 1
                // and d into 2, then writes b into 3, giving [a,c,d,b,e]. The reverse move, old 3
                // to new 1, gives [a,d,b,c,e].
                for (int i = oldIndex - direction; (direction < 0 && i <= newIndex) || (direction > 0 && i >= newIndex); i -= direction)
                {
                    iList[i + direction] = iList[i];
                }
                iList[newIndex] = obj;
            }
            return iList.Count;
        }

        /// <summary>
        /// Deduplicates the list in place: Distinct keeps one of each exactly equal value, and for
        /// double lists the tolerance pass then also drops values that lie within floatTolerance of
        /// a value kept earlier.
        /// </summary>
        public static int DmRemoveDupl<T>(this INList<T> iList, double floatTolerance = 1.0E-005)
        {
            INList<T> originalArray = new NList<T>();
            originalArray.InsertRange(0, iList.Distinct());
            // T is generic, so the runtime type test picks the double path, and the double cast
            // has to go through object.
            if (iList is INList<double>)
            {
                RemoveDuplWithTolerance((INList<double>)(object)originalArray, floatTolerance);
            }
            // The receiver is emptied and refilled from the deduplicated copy, so callers holding
            // this list see the change.
            iList.Clear();
            iList.InsertRange(0, originalArray);

            return iList.Count;
        }

        /// <summary>
        /// Same deduplication as above, but the result is written into containerList, which is
        /// cleared first; the receiver's contents are left as they were.
        /// </summary>
        public static int DmRemoveDupl<T>(this INList<T> iList, INList<T> containerList, double floatTolerance = 1.0E-005)
        {
            containerList.Clear();
            containerList.InsertRange(0, iList.Distinct());
            if (iList is INList<double>)
            {
                RemoveDuplWithTolerance((INList<double>)(object)containerList, floatTolerance);
            }

            return containerList.Count;
        }

        /// <summary>
        /// With option "I" (any case), containerList receives, for each distinct value, the
        /// position that iList.IndexOf reports for it. For example, [5,3,5,7] yields the distinct
        /// values 5, 3 and 7, and so three indices. Any other option throws before anything is
        /// changed.
        /// </summary>
        public static int DmRemoveDupl<T>(this INList<T> iList, INList<int> containerList, string option)
        {
            if (!option.Equals("I", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Not supported parameter value!", "option");
            }
            INList<T> orArray = new NList<T>();
            DmRemoveDupl<T>(iList, orArray);

            containerList.Clear();
            foreach (T obj in orArray)
            {
                // The indices are looked up in the original list, not in the deduplicated one, so
                // they point back into iList.
                containerList.Add(iList.IndexOf(obj));
            }

            return containerList.Count;
        }

        /// <summary>
        /// Same as the index-returning overload above, but deduplication uses the given
        /// floatTolerance, so near-equal doubles share one entry.
        /// </summary>
        public static int DmRemoveDupl<T>(this INList<T> iList, INList<int> containerList, double floatTolerance, string option)
        {
            if (!option.Equals("I", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Not supported parameter value!", "option");
            }
            INList<T> orArray = new NList<T>();
            DmRemoveDupl<T>(iList, orArray, floatTolerance);

            containerList.Clear();
            foreach (T obj in orArray)
            {
                containerList.Add(iList.IndexOf(obj));
            }

            return containerList.Count;
        }

        /// <summary>
        /// Sorts the receiver ascending in place using the default ordering, through
        /// SortSoldemexList.
        /// </summary>
        public static int DmSort<T>(this INList<T> iListToSort)
        {
            SortSoldemexList(iListToSort);
            return iListToSort.Count;
        }

        /// <summary>
        /// Sorts sortKey and applies the same reordering to every companion list passed in. If the
        /// last argument is not an IList, it is taken as the sort option ("A" or "D"). Example: key
        /// [3,1,2] with companion [x,y,z] ascending maps sorted positions 0,1,2 to source indices
        /// 1,2,0, so the companion becomes [y,z,x] and the key becomes [1,2,3].
        /// </summary>
        public static int DmSort<T>(this INList<T> sortKey, params object[] iListsToSortAndOrOption)
        {
            if (iListsToSortAndOrOption.Length <= 0)
            {
                throw new ArgumentException("No list to sort or sort option provided!", "iListsToSortAndOrOption");
            }
            string option = "A";
            int num = iListsToSortAndOrOption.Length;
            // Only the final argument can be the option, and it is read through ToString; if every
            // argument is a list, the option stays "A".
            if (!(iListsToSortAndOrOption[iListsToSortAndOrOption.Length - 1] is IList))
            {
                option = iListsToSortAndOrOption[iListsToSortAndOrOption.Length - 1].ToString();
                num--;
            }
            for (int i = 0; i < num; i++)
            {
                if (!(iListsToSortAndOrOption[i] is IList))
                {
                    throw new ArgumentException("Not supported type!", string.Concat(new string[]
                    {
                        "iListsToSortAndOrOption[",
                        i.ToString(),
                        "]"
                    }));
                }
                // Each companion must match the key's length, because it is permuted by indices
                // taken from the key.
                if (((IList)iListsToSortAndOrOption[i]).Count != sortKey.Count)
                {
                    throw new ArgumentException("List length differs from sortKey Length!", string.Concat(new string[]
                    {
                        "iListsToSortAndOrOption[",
                        i.ToString(),
                        "]"
                    }));
                }
            }
            // When only an option was given, num is 0, and only the key itself is sorted at the
            // end.
            if (num > 0)
            {
                INList<T> orArray = new NList<T>();
                // The key is sorted as a copy so that sortKey keeps its original order while the
                // mapping below looks positions up in it.
                orArray.InsertRange(0, sortKey.ToList<T>().GetRange(0, sortKey.Count));
                SortSoldemexList(orArray, option);
                Dictionary<int, int> dictionary = new Dictionary<int, int>();
                for (int i = 0; i < orArray.Count; i++)
                {
                    // The first of a run of keys that Compare treats as equal takes
                    // sortKey.IndexOf directly; later members of the run go through the
                    // unused-index search below.
                    if (i <= 0 || (i > 0 && Compare(orArray[i - 1], orArray[i], 1.0E-005) != 0))
                    {
                        dictionary[i] = sortKey.IndexOf(orArray[i]);
                    }
                    else
                    {
                        if (Compare(orArray[i - 1], orArray[i], 1.0E-005) == 0)
                        {
                            // When equal keys repeat, each one takes the first matching index in
                            // sortKey that no earlier position has used. This way each duplicate maps to a
                            // distinct source index. Example: key [2,1,2] maps sorted positions 1
                            // and 2 to source indices 0 and 2.
                            int found = -1;
                            for (int k = 0; k < sortKey.Count && found < 0; k++)
                            {
                                if (EqualityComparer<T>.Default.Equals(sortKey[k], orArray[i]) && !dictionary.ContainsValue(k))
                                {
                                    found = k;
                                }
                            }
                            dictionary[i] = found;
                        }
                    }
                }
                // The dictionary maps each sorted position to its source index; each companion
                // list is rewritten from a snapshot so that assignments made earlier in the loop
                // do not feed later reads.
                for (int i = 0; i < num; i++)
                {
                    IList list3 = (IList)iListsToSortAndOrOption[i];
                    ArrayList arrayList = new ArrayList();
                    // Without this ArrayList copy, list3[Key] could overwrite an element that a
                    // later entry still needs to read.
                    arrayList.InsertRange(0, list3);
                    foreach (KeyValuePair<int, int> keyValuePair in dictionary)
                    {
                        list3[keyValuePair.Key] = arrayList[keyValuePair.Value];
                    }
                }
            }
            // The key is sorted last, because the mapping above relies on IndexOf against its
            // original order.
            SortSoldemexList(sortKey, option);
            return sortKey.Count;
        }

        /// <summary>
        /// Concatenates two string lists row by row, first padding or truncating each left-hand
        /// string to a column width. The receiver itself is never modified: results go into
        /// containerList when one is supplied, otherwise they replace the contents of
        /// listToBeAdded.
        /// </summary>
        public static int DmConcat<T>(this INList<T> listToAddTo, INList<string> listToBeAdded, int offset = 0, INList<string> containerList = null)
        {
            if (!typeof(T).Equals(typeof(string)))
            {
                throw new NotSupportedException("This method could be applied only to string lists!");
            }
            if (listToAddTo.Count != listToBeAdded.Count)
            {
                throw new ArgumentException("Lists to be concatenated should have same length!", "listToBeAdded");
            }
            // flag records whether the caller supplied a container; it decides at the end whether
            // the results are copied back into listToBeAdded.
            bool flag = true;
            if (containerList != null)
            {
                containerList.Clear();
                containerList.InsertRange(0, (INList<string>)(object)listToAddTo);
            }
            else
            {
                containerList = new NList<string>((IEnumerable<string>)(object)listToAddTo);
                flag = false;
            }
            int num = offset;
            // A negative offset sets the width to the longest left-hand string plus the absolute
            // offset, which makes an aligned column with a gap. An empty receiver returns at once,
            // and since the lengths must match, that count is 0.
            if (offset < 0)
            {
                if (listToAddTo.Count <= 0)
                {
                    return listToBeAdded.Count;
                }
                num = containerList[0].Length;
                foreach (string text in containerList)
                {
                    if (text.Length > num)
                    {
                        num = text.Length;
                    }
                }
                // Example: ["ab","abcd"] with ["X","Y"] and offset -2 gives width 4+2=6, so the
                // rows become "ab    X" and "abcd  Y". With offset 3 they become "ab X" and
                // "abcY".
                num -= offset;
            }
            for (int i = 0; i < containerList.Count; i++)
            {
                // A width of 0 (offset 0) means plain concatenation with no padding or truncation.
                if (num != 0)
                {
                    if (num < containerList[i].Length)
                    {
                        containerList[i] = containerList[i].Substring(0, num);
                    }
                    else
                    {
                        containerList[i] = containerList[i].PadRight(num);
                    }
                }
                containerList[i] += listToBeAdded[i];
            }
            // When no container was given, the results overwrite listToBeAdded, so that argument
            // is the one that carries the output.
            if (!flag)
            {
                listToBeAdded.Clear();
                listToBeAdded.InsertRange(0, containerList);
            }
            return containerList.Count;
        }

        /// <summary>
        /// Replaces the target's contents with the source's elements and returns the new count.
        /// </summary>
        public static int DmCopy<T>(this INList<T> iListToCopyTo, INList<T> iListToCopyFrom)
        {
            if (iListToCopyTo.Count > 0)
            {
                iListToCopyTo.Clear();
            }
            iListToCopyTo.InsertRange(0, iListToCopyFrom);

            return iListToCopyTo.Count;
        }

        /// <summary>
        /// The ignoreDuplicates flag only takes effect for string lists; for any other T, every
        /// element of the source is appended.
        /// </summary>
        public static int DmAppend<T>(this INList<T> iListToAppendTo, INList<T> iListToAppendFrom, bool ignoreDuplicates = false)
        {
            if (typeof(T).Equals(typeof(string)) && ignoreDuplicates)
            {
                foreach (T item in iListToAppendFrom)
                {
                    // Contains also sees items added earlier in this loop, so duplicates within
                    // the source collapse too: target [a] with source [b,a,b] becomes [a,b].
                    if (!iListToAppendTo.Contains(item))
                        iListToAppendTo.Add(item);
                }
            }
            else
            {
                iListToAppendTo.AddRange(iListToAppendFrom);
            }

            return iListToAppendTo.Count;
        }

        /// <summary>
        /// Truncates from the tail when the list is larger than newSize, clears it at 0, and leaves
        /// it unchanged when the sizes already match; negative sizes throw.
        /// </summary>
        public static int Resize<T>(this INList<T> iListToResize, int newSize)
        {
            if (newSize < 0)
            {
                throw new ArgumentException("List size cannot be less then zero!", "newSize");
            }

            if (newSize == 0)
            {
                iListToResize.Clear();
            }
            else if (iListToResize.Count > newSize)
            {
                iListToResize.RemoveRange(newSize, iListToResize.Count - newSize);
            }
            else if (iListToResize.Count < newSize)
            {
                // Growth is handed to DMInsert with the last target index and a count of 1.
                iListToResize.DMInsert(newSize - 1, 1);
            }

            return iListToResize.Count;
        }

        /// <summary>
        /// Each DmDiff overload fills an INListDiffParams from InitRecParams, overrides only the
        /// start indices, count and tolerance it receives, and delegates to CompareLists. The
        /// result is null when the compared ranges match, otherwise the first differing index.
        /// </summary>
        public static int? DmDiff<T>(this INList<T> iList1, INList<T> iList2, double floatTolerance = 1.0E-005)
        {
            INListDiffParams<T> diffParams = INListDiffParams<T>.InitRecParams(iList1, iList2);
            diffParams.FloatTolerance = floatTolerance;
            return CompareLists(diffParams);
        }

        public static int? DmDiff<T>(this INList<T> iList1, INList<T> iList2, int startIndex2, double floatTolerance = 1.0E-005)
        {
            INListDiffParams<T> diffParams = INListDiffParams<T>.InitRecParams(iList1, iList2);
            diffParams.Arr2StartIndex = startIndex2;
            diffParams.FloatTolerance = floatTolerance;
            return CompareLists(diffParams);
        }

        /// <summary>
        /// A positive count limits both ranges to count elements from their start indices, clipped
        /// at each list's end, as CompareLists computes.
        /// </summary>
        public static int? DmDiff<T>(this INList<T> iList1, INList<T> iList2, int startIndex2, int count, double floatTolerance = 1.0E-005)
        {
            INListDiffParams<T> diffParams = INListDiffParams<T>.InitRecParams(iList1, iList2);
            diffParams.Arr2StartIndex = startIndex2;
            diffParams.ArrCount = count;
            diffParams.FloatTolerance = floatTolerance;
            return CompareLists(diffParams);
        }

        public static int? DmDiff<T>(this INList<T> iList1, int startIndex1, INList<T> iList2, double floatTolerance = 1.0E-005)
        {
            INListDiffParams<T> diffParams = INListDiffParams<T>.InitRecParams(iList1, iList2);
            diffParams.Arr1StartIndex = startIndex1;
            diffParams.FloatTolerance = floatTolerance;
            return CompareLists(diffParams);
        }

        public static int? DmDiff<T>(this INList<T> iList1, int startIndex1, INList<T> iList2, int startIndex2, double floatTolerance = 1.0E-005)
        {
            INListDiffParams<T> diffParams = INListDiffParams<T>.InitRecParams(iList1, iList2);
            diffParams.Arr1StartIndex = startIndex1;
            diffParams.Arr2StartIndex = startIndex2;
            diffParams.FloatTolerance = floatTolerance;
            return CompareLists(diffParams);
        }

        public static int? DmDiff<T>(this INList<T> iList1, int startIndex1, INList<T> iList2, int startIndex2, int count, double floatTolerance = 1.0E-005)
        {
            INListDiffParams<T> diffParams = INListDiffParams<T>.InitRecParams(iList1, iList2);
            diffParams.Arr1StartIndex = startIndex1;
            diffParams.Arr2StartIndex = startIndex2;
            diffParams.ArrCount = count;
            diffParams.FloatTolerance = floatTolerance;
            return CompareLists(diffParams);
        }

        /// <summary>
        /// Returns the 1-based position of the first element equal to value at or after the search
        /// start given by index, or 0 when there is none.
        /// </summary>
        public static int? DmLocate<T>(this INList<T> iList, int value, int index = 0)
        {
            if (!typeof(T).Equals(typeof(int)))
            {
                throw new NotSupportedException("This method could be applied only to int lists!");
            }
            // IndexOf throws when |index| >= Count, so an empty list throws here even with index
            // 0.
            int? ind = iList.IndexOf<T>((T)((object)value), index, 1.0E-005);
            return new int?((ind == null) ? 0 : (ind.Value + 1));
        }

        /// <summary>
        /// String search returning a 1-based position or 0. Equals does an exact lookup; Contains,
        /// StartsWith and Wildcards scan a slice chosen by index; FirstFreeIndex returns a
        /// numbering suggestion instead of a position.
        /// </summary>
        public static int? DmLocate<T>(this INList<T> iList, string value, int index = 0, DMLocateStrOption option = DMLocateStrOption.Contains)
        {
            if (!typeof(T).Equals(typeof(string)))
            {
                throw new NotSupportedException("This method could be applied only to string lists!");
            }
            switch (option)
            {
                case DMLocateStrOption.Equals:
                    {
                        int? ind = iList.IndexOf<T>((T)((object)value), index, 1.0E-005);
                        return new int?((ind == null) ? 0 : (ind.Value + 1));
                    }
                case DMLocateStrOption.Contains:
                case DMLocateStrOption.StartsWith:
                case DMLocateStrOption.Wildcards:
                case DMLocateStrOption.FirstFreeIndex:
                    {
                        // As in IndexOf: 0 searches everything, a positive index searches from
                        // index to the end, and a negative index searches only the first |index|+1
                        // elements.
                        NList<string> nlist = null;
                        int? num = null;
                        if (index == 0)
                        {
                            nlist = new NList<string>((IEnumerable<string>)(object)iList);
                        }
                        else
                        {
                            nlist = new NList<string>((IEnumerable<string>)(object)((index < 0) ? iList.GetRange(0, Math.Abs(index) + 1) : iList.GetRange(index, iList.Count - index)));
                        }
                        switch (option)
                        {
                            case DMLocateStrOption.Contains:
                                for (int i = 0; i < nlist.Count; i++)
                                {
                                    if (nlist[i].IndexOf(value) >= 0)
                                    {
                                        num = new int?(i);
                                        break;
                                    }
                                }
                                break;
                            case DMLocateStrOption.StartsWith:
                                for (int i = 0; i < nlist.Count; i++)
                                {
                                    if (nlist[i].IndexOf(value) == 0)
                                    {
                                        num = new int?(i);
                                        break;
                                    }
                                }
                                break;
                            case DMLocateStrOption.Wildcards:
                                {
                                    Regex pattern = null;
                                    bool negation = WildcardsToRegex(value, out pattern);
                                    for (int i = 0; i < nlist.Count; i++)
                                    {
                                        // A wildcard pattern with a leading ^ is negated, so the
                                        // first element that does not match is taken.
                                        if ((pattern.IsMatch(nlist[i]) && !negation) || (!pattern.IsMatch(nlist[i]) && negation))
                                        {
                                            num = new int?(i);
                                            break;
                                        }
                                    }
                                    break;
                                }
                            // Collects the integer suffixes of elements that start with value and
                            // returns the largest plus one, or 1 if there are none. Example:
                            // "Item" over ["Item1","Item3","ItemX"] gives suffixes 1 and 3 and
                            // returns 4.
                            case DMLocateStrOption.FirstFreeIndex:
                                {
                                    List<int> ordInd = new List<int>();
                                    for (int i = 0; i < nlist.Count; i++)
                                    {
                                        if (nlist[i].IndexOf(value) == 0)
                                        {
                                            int nr = 0;
                                            // Elements whose remainder after the prefix does not
                                            // parse as an int are ignored.
                                            if (int.TryParse(nlist[i].Substring(value.Length), out nr))
                                            {
                                                ordInd.Add(nr);
                                            }
                                        }
                                    }
                                    return new int?((ordInd.Count <= 0) ? 1 : (ordInd.Max() + 1));
                                }
                            default:
                                throw new ArgumentException("Not supported option!", "option");
                        }
                        // The slice position becomes a 1-based list position: with a positive
                        // index, a match at slice position 1 and index 3 returns 1+3+1=5. A
                        // negative-index slice starts at 0, so only 1 is added.
                        if (num != null)
                        {
                            if (index > 0)
                            {
                                num = num + index + 1;
                            }
                            else
                            {
                                num++;
                            }
                        }
                        else
                        {
                            num = new int?(0);
                        }
                        return num;
                    }
                default:
                    {
                        throw new ArgumentException("Not supported option!", "option");
                    }
            }
        }

        /// <summary>
        /// Like the int overload, but doubles match within floatTolerance; the position is returned
        /// as a double.
        /// </summary>
        public static double? DmLocate<T>(this INList<T> iList, double value, int index = 0, double floatTolerance = 1.0E-005)
        {
            if (!typeof(T).Equals(typeof(double)))
            {
                throw new NotSupportedException("This method could be applied only to double lists!");
            }
            int? ind = iList.IndexOf<T>((T)((object)value), index, floatTolerance);
            // Adding 1 to a null int? keeps it null, which the next line turns into 0.
            ind = ind + 1;
            return new double?((ind == null) ? 0 : ind.GetValueOrDefault());
        }

        /// <summary>
        /// An exact match (within 1e-5) returns a 1-based position. Otherwise the whole list is
        /// scanned for an adjacent ascending pair that strictly brackets value, and a fractional
        /// index is returned; if there is no such pair, the result is null.
        /// </summary>
        public static double? DmLocate<T>(this INList<T> iList, double value, int index, DMLocateStrOption option)
        {
            if (!typeof(T).Equals(typeof(double)))
            {
                throw new NotSupportedException("This method could be applied only to double lists!");
            }
            if (option != DMLocateStrOption.Contains)
            {
                throw new ArgumentException("Only DMLocateOption.Contains is supported!", "option");
            }
            double? ind = iList.IndexOf<T>((T)((object)value), index, 1.0E-005);
            if (ind == null)
            {
                // Example: [10,20,30] with value 25 finds no exact match; the pair 20,30 at i=1
                // brackets it, giving 1 + 5/10 = 1.5. Value 20 matches exactly and returns 2.
                for (int i = 0; i < iList.Count - 1; i++)
                {
                    double arg1 = Convert.ToDouble(iList[i]);
                    double arg2 = Convert.ToDouble(iList[i + 1]);
                    if (arg1 < value && value < arg2)
                    {
                        return new double?(i + (value - arg1) / (double)(arg2 - arg1));
                    }
                }
            }
            else
            {
                double? num2 = ind;
                double arg3 = 1.0;
                ind = ((num2 != null) ? new double?(num2.GetValueOrDefault() + arg3) : null);
            }
            return ind;
        }

        /// <summary>
        /// Returns the 0-based index of the first match, or null. index 0 searches the whole list,
        /// a positive index searches from index and adds it back to the result, and a negative
        /// index searches positions 0..|index| only.
        /// </summary>
        public static int? IndexOf<T>(this INList<T> iList, T value, int index = 0, double floatTolerance = 1.0E-005)
        {
            if (Math.Abs(index) >= iList.Count)
            {
                throw new IndexOutOfRangeException("Absolute index value should be lower than the size of the list!");
            }
            int ind = -1;
            if (typeof(T).Equals(typeof(double)))
            {
                // A negative tolerance is reset to 1e-5; 0 is kept, which makes Compare fall
                // through to exact CompareTo.
                if (floatTolerance < 0.0)
                {
                    floatTolerance = 1.0E-005;
                }
                NList<double> nlist = null;
                if (index == 0)
                {
                    nlist = new NList<double>((IEnumerable<double>)(object)iList);
                }
                else
                {
                    nlist = new NList<double>((IEnumerable<double>)(object)((index < 0) ? iList.GetRange(0, Math.Abs(index) + 1) : iList.GetRange(index, iList.Count - index)));
                }
                double valCompare = Convert.ToDouble(value);
                for (int i = 0; i < nlist.Count; i++)
                {
                    if (Compare(nlist[i], valCompare, floatTolerance) == 0)
                    {
                        ind = i;
                        break;
                    }
                }
            }
            else if (index == 0)
            {
                ind = iList.IndexOf(value);
            }
            else
            {
                ind = ((index < 0) ? iList.GetRange(0, Math.Abs(index) + 1).IndexOf(value) : iList.GetRange(index, iList.Count - index).IndexOf(value));
            }
            if (ind < 0)
            {
                return null;
            }
            // Positions found in a positive-index slice are shifted back by index; a
            // negative-index slice already starts at 0.
            return new int?((index <= 0) ? ind : (ind + index));
        }

        /// <summary>
        /// Copies the part of a double list between two fractional indices into iListToCopyTo,
        /// adding linearly interpolated values at the fractional ends. Example: [0,10,20,30] with
        /// 0.5 and 2.25 gives [5,10,20,22.5].
        /// </summary>
        public static int DmRpart<T>(this INList<T> iListToCopyFrom, INList<T> iListToCopyTo, double startIndex, double endIndex)
        {
            if (!typeof(T).Equals(typeof(double)))
            {
                throw new NotSupportedException("This method could be applied only to double lists!");
            }
            if (startIndex < 0.0 || endIndex < 0.0)
            {
                throw new ArgumentException("Indices must be greater than or equal to zero!", "startIndex, endIndex");
            }
            // Reversed bounds are swapped for the computation, and the result is reversed at the
            // end, so the copy runs from startIndex toward endIndex.
            bool swaped = false;
            if (startIndex > endIndex)
            {
                double tmp = startIndex;
                startIndex = endIndex;
                endIndex = tmp;
                swaped = true;
            }

            // Covering the cases with reasonable indices, which, however, exceed the length of the list
            if (startIndex >= iListToCopyFrom.Count)
            {
                startIndex = iListToCopyFrom.Count - 1;
            }
            if (endIndex >= iListToCopyFrom.Count)
            {
                endIndex = iListToCopyFrom.Count - 1;
            }

            // Whole elements run from ceil(start) to floor(end). For 1.2 and 1.7 that gives 2 and
            // 1, an empty range, so the result is only the two interpolated values: [12,17] for
            // the list above.
            int roundedUpStartIndex = (int)Math.Ceiling(startIndex);
            int roundedDownEndIndex = (int)Math.Floor(endIndex);

            NList<T> tmpList = (NList<T>)(object)iListToCopyFrom.GetRange(roundedUpStartIndex, roundedDownEndIndex - roundedUpStartIndex + 1);
            // Interpolates between the elements before and at ceil(start): (1-0.5)*0 + 0.5*10 = 5
            // for start 0.5.
            if (roundedUpStartIndex - startIndex != 0.0)
            {
                tmpList.Insert(0, (T)(object)((roundedUpStartIndex - startIndex) * Convert.ToDouble(iListToCopyFrom[roundedUpStartIndex - 1]) +
                    (startIndex - (roundedUpStartIndex - 1)) * Convert.ToDouble(iListToCopyFrom[roundedUpStartIndex])));
            }

            // Interpolates between floor(end) and the next element: (3-2.25)*20 + 0.25*30 = 22.5
            // for end 2.25.
            if (endIndex - roundedDownEndIndex != 0.0)
            {
                tmpList.Add((T)(object)((roundedDownEndIndex + 1 - endIndex) * Convert.ToDouble(iListToCopyFrom[roundedDownEndIndex]) +
                    (endIndex - roundedDownEndIndex) * Convert.ToDouble(iListToCopyFrom[roundedDownEndIndex + 1])));
            }
            if (swaped)
            {
                tmpList.Reverse();
            }
            if (iListToCopyTo.Count > 0)
            {
                iListToCopyTo.Clear();
            }
            iListToCopyTo.AddRange(tmpList);

            return iListToCopyTo.Count;
        }

        /// <summary>
        /// Writes the 0-based indices of every string matching value into resultList, which is
        /// cleared first. A negative index restricts the scan to positions 0..-index and returns
        /// the indices in descending order; a positive index scans from index to the end.
        /// </summary>
        public static int DmSubsel<T>(this INList<T> iList, string value, INList<int> resultList, int index = 0, DMLocateStrOption option = DMLocateStrOption.Contains)
        {
            if (!typeof(T).Equals(typeof(string)))
            {
                throw new NotSupportedException("This method could be applied only to string lists!");
            }
            if (resultList.Count > 0)
            {
                resultList.Clear();
            }

            // Slice positions are converted back to list indices with offset, which is 0 for
            // negative-index slices.
            NList<string> nlist = new NList<string>((IEnumerable<string>)(object)((index < 0) ? iList.GetRange(0, -index + 1) : iList.GetRange(index, iList.Count - index)));
            int offset = index < 0 ? 0 : index;
            switch (option)
            {
                case DMLocateStrOption.Contains:
                    for (int i = 0; i < nlist.Count; i++)
                    {
                        if (nlist[i].IndexOf(value) >= 0)
                        {
                            resultList.Add(i + offset);
                        }
                    }
                    break;
                case DMLocateStrOption.StartsWith:
                    for (int i = 0; i < nlist.Count; i++)
                    {
                        if (nlist[i].IndexOf(value) == 0)
                        {
                            resultList.Add(i + offset);
                        }
                    }
                    break;
                case DMLocateStrOption.Wildcards:
                    {
                        Regex pattern = null;
                        bool negation = WildcardsToRegex(value, out pattern);
                        for (int i = 0; i < nlist.Count; i++)
                        {
                            if ((pattern.IsMatch(nlist[i]) && !negation) || (!pattern.IsMatch(nlist[i]) && negation))
                            {
                                resultList.Add(i + offset);
                            }
                        }
                        break;
                    }
                case DMLocateStrOption.Equals:
                    for (int i = 0; i < nlist.Count; i++)
                    {
                        if (nlist[i] == value)
                        {
                            resultList.Add(i + offset);
                        }
                    }
                    break;
                default:
                    throw new ArgumentException("Not supported option!", "option");
            }
            if (index < 0) resultList.Reverse();

            return resultList.Count;
        }

        /// <summary>
        /// Int version of DmSubsel with comparison options. Matches are gathered in a temporary
        /// list, so resultList is cleared only after the option has been validated.
        /// </summary>
        public static int DmSubsel<T>(this INList<T> iList, int value, INList<int> resultList, int index = 0, DMLocateNumOption option = DMLocateNumOption.Equals)
        {
            if (!typeof(T).Equals(typeof(int)))
            {
                throw new NotSupportedException("This method could be applied only to int lists!");
            }
            INList<int> tmpResultList = new NList<int>();
            NList<int> nlist = new NList<int>((IEnumerable<int>)(object)((index < 0) ? iList.GetRange(0, -index + 1) : iList.GetRange(index, iList.Count - index)));
            int offset = index < 0 ? 0 : index;
            switch (option)
            {
                case DMLocateNumOption.Equals:
                    for (int i = 0; i < nlist.Count; i++)
                    {
                        if (nlist[i] == value)
                        {
                            tmpResultList.Add(i + offset);
                        }
                    }
                    break;
                case DMLocateNumOption.GreaterThan:
                    for (int i = 0; i < nlist.Count; i++)
                    {
                        if (nlist[i] > value)
                        {
                            tmpResultList.Add(i + offset);
                        }
                    }
                    break;
                case DMLocateNumOption.LessThan:
                    for (int i = 0; i < nlist.Count; i++)
                    {
                        if (nlist[i] < value)
                        {
                            tmpResultList.Add(i + offset);
                        }
                    }
                    break;
                case DMLocateNumOption.NotEqual:
                    for (int i = 0; i < nlist.Count; i++)
                    {
                        if (nlist[i] != value)
                        {
                            tmpResultList.Add(i + offset);
                        }
                    }
                    break;
                default:
                    throw new ArgumentException("Not supported option!", "option");
            }

            if (resultList.Count > 0)
            {
                resultList.Clear();
            }
            if (index < 0) tmpResultList.Reverse();
            resultList.AddRange(tmpResultList);

            return resultList.Count;
        }

        /// <summary>
        /// Double version with tolerance. GreaterThan and LessThan require a gap larger than
        /// floatTolerance. With tolerance 0.5 and value 2, the element 2.5 is neither Equals (not
        /// &lt; 0.5) nor NotEqual (not &gt; 0.5).
        /// </summary>
        public static int DmSubsel<T>(this INList<T> iList, double value, INList<int> resultList, int index = 0, DMLocateNumOption option = DMLocateNumOption.Equals, double floatTolerance = 1.0E-005)
        {
            if (!typeof(T).Equals(typeof(double)))
            {
                throw new NotSupportedException("This method could be applied only to double lists!");
            }
            INList<int> tmpResultList = new NList<int>();
            NList<double> nlist = new NList<double>((IEnumerable<double>)(object)((index < 0) ? iList.GetRange(0, -index + 1) : iList.GetRange(index, iList.Count - index)));
            int offset = index < 0 ? 0 : index;
            switch (option)
            {
                case DMLocateNumOption.Equals:
                    for (int i = 0; i < nlist.Count; i++)
                    {
                        if (Math.Abs(nlist[i] - value) < floatTolerance)
                        {
                            tmpResultList.Add(i + offset);
                        }
                    }
                    break;
                case DMLocateNumOption.GreaterThan:
                    for (int i = 0; i < nlist.Count; i++)
                    {
                        if (nlist[i] - value > floatTolerance)
                        {
                            tmpResultList.Add(i + offset);
                        }
                    }
                    break;
                case DMLocateNumOption.LessThan:
                    for (int i = 0; i < nlist.Count; i++)
                    {
                        if (value - nlist[i] > floatTolerance)
                        {
                            tmpResultList.Add(i + offset);
                        }
                    }
                    break;
                case DMLocateNumOption.NotEqual:
                    for (int i = 0; i < nlist.Count; i++)
                    {
                        if (Math.Abs(nlist[i] - value) > floatTolerance)
                        {
                            tmpResultList.Add(i + offset);
                        }
                    }
                    break;
                default:
                    throw new ArgumentException("Not supported option!", "option");
            }
            if (resultList.Count > 0)
            {
                resultList.Clear();
            }
            if (index < 0) tmpResultList.Reverse();
            resultList.InsertRange(0, tmpResultList);

            return resultList.Count;
        }

        /// <summary>
        /// Builds resultList from the elements at the indices listed in subsetList, in that order;
        /// out-of-range indices are skipped and repeated indices repeat elements. The boxed int 0
        /// means the whole list, and anything else throws. Example: [a,b,c] with [2,2,5,0] gives
        /// [c,c,a], or [c,a] with removeDupl on a string list.
        /// </summary>
        public static int DmSubset<T>(this INList<T> iList, object subsetList, INList<T> resultList, bool removeDupl = false)
        {
            INList<T> tmpResultList = new NList<T>();
            if (subsetList is INList<int>)
            {
                foreach (int ind in (INList<int>)subsetList)
                {
                    if (ind >= 0 && ind < iList.Count)
                    {
                        tmpResultList.Add(iList[ind]);
                    }
                }
            }
            else
            {
                if (subsetList is int && (int)subsetList == 0)
                {
                    tmpResultList.AddRange(iList);
                }
                else
                {
                    throw new ArgumentException("Incorrect parameter value.", "subsetList");
                }
            }
            if (resultList.Count > 0)
            {
                resultList.Clear();
            }
            // Duplicate removal is applied only to string lists, using exact equality through
            // Distinct.
            if (typeof(T).Equals(typeof(string)) && removeDupl)
            {
                resultList.InsertRange(0, tmpResultList.Distinct());
            }
            else
            {
                resultList.InsertRange(0, tmpResultList);
            }

            return resultList.Count;
        }

        /// <summary>
        /// Removes from iList every later value within floatTolerance of an earlier value that was
        /// kept. Comparisons are made against the kept value, not chained: [0, 0.6e-5, 1.2e-5] with
        /// 1e-5 drops 0.6e-5 but keeps 1.2e-5.
        /// </summary>
        private static void RemoveDuplWithTolerance(INList<double> iList, double floatTolerance)
        {
            if (floatTolerance <= 0.0)
            {
                floatTolerance = 1.0E-005;
            }
            // The scan walks a snapshot, because iList shrinks during the loop.
            NList<double> tmpList = new NList<double>();
            tmpList.AddRange(iList.ToList<double>().GetRange(0, iList.Count));
            for (int i = 0; i < tmpList.Count - 1; i++)
            {
                // Values already removed as near-duplicates of an earlier value are not used as
                // anchors themselves.
                if (!iList.Contains(tmpList[i])) continue;
                for (int j = i + 1; j < tmpList.Count; j++)
                {
                    if (Compare(tmpList[i], tmpList[j], floatTolerance) == 0)
                    {
                        // Callers pass a list that has already been through Distinct, so each
                        // exact value occurs once and Remove targets exactly that element.
                        iList.Remove(tmpList[j]);
                    }
                }
            }
        }

        /// <summary>
        /// Sorts a copy and writes it back through Clear and InsertRange. "A" uses the default
        /// comparer with exact comparison; "D" uses the negated Compare, where doubles within 1e-5
        /// count as ties.
        /// </summary>
        private static void SortSoldemexList<T>(INList<T> iListToSort, string option = "A")
        {
            if (!option.Equals("A", StringComparison.OrdinalIgnoreCase) && !option.Equals("D", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid sort option provided: it should be 'A' or 'D'!", "option");
            }
            List<T> tmpList = iListToSort.ToList<T>();
            if (option.Equals("A", StringComparison.OrdinalIgnoreCase))
            {
                tmpList.Sort();
            }
            else
            {
                tmpList.Sort((T x, T y) => -Compare(x, y, 1.0E-005));
            }
            iListToSort.Clear();
            iListToSort.InsertRange(0, tmpList);
        }

        /// <summary>
        /// Tolerance-aware comparison: doubles closer than floatTolerance are equal; everything
        /// else goes through IComparable&lt;T&gt;.CompareTo. Example: Compare(1.0, 1.000001)
        /// returns 0 with the default tolerance.
        /// </summary>
        private static int Compare<T>(T x, T y, double floatTolerance = 1.0E-005)
        {
            if (typeof(T).Equals(typeof(double)) && Math.Abs(Convert.ToDouble(x) - Convert.ToDouble(y)) < floatTolerance)
            {
                return 0;
            }
            // A type without IComparable<T>, or a null reference x, leaves obj null and throws an
            // ArgumentException.
            IComparable<T> obj = x as IComparable<T>;
            if (obj == null)
            {
                throw new ArgumentException("Not supported type: parameters should implement IComparable.", "x");
            }

            return obj.CompareTo(y);
        }

        /// <summary>
        /// Computes the inclusive end of each range, slices both lists, and compares them element
        /// by element up to the shorter length. Example: [1,2,3] against [1,2,4] returns 2, and
        /// [1,2] against [1,2,3] returns 2 because the lengths differ.
        /// </summary>
        private static int? CompareLists<T>(INListDiffParams<T> diffParams)
        {
            // With a count, each end is start+count-1, clipped to Count-1: start 2 and count 5 on
            // a 4-element list end at 3.
            if (diffParams.ArrCount > 0)
            {
                diffParams.Arr1EndIndex = ((diffParams.Arr1StartIndex + diffParams.ArrCount < diffParams.Arr1.Count) ?
                    (diffParams.Arr1StartIndex + diffParams.ArrCount - 1) : (diffParams.Arr1.Count - 1));
                diffParams.Arr2EndIndex = ((diffParams.Arr2StartIndex + diffParams.ArrCount < diffParams.Arr2.Count) ?
                    (diffParams.Arr2StartIndex + diffParams.ArrCount - 1) : (diffParams.Arr2.Count - 1));
            }
            else
            {
                diffParams.Arr1EndIndex = diffParams.Arr1.Count - 1;
                diffParams.Arr2EndIndex = diffParams.Arr2.Count - 1;
            }

            NList<T> tmpList1 = (NList<T>)(object)diffParams.Arr1.GetRange(diffParams.Arr1StartIndex,
                diffParams.Arr1EndIndex - diffParams.Arr1StartIndex + 1);
            NList<T> tmpList2 = (NList<T>)(object)diffParams.Arr2.GetRange(diffParams.Arr2StartIndex,
                diffParams.Arr2EndIndex - diffParams.Arr2StartIndex + 1);

            int? result = null;
            if (diffParams.FloatTolerance <= 0.0)
            {
                diffParams.FloatTolerance = 1.0E-005;
            }
            int min = Math.Min(tmpList1.Count, tmpList2.Count);
            for (int i = 0; i < min; i++)
            {
                // Doubles are compared here directly, and a difference exactly equal to the
                // tolerance still counts as a match.
                if (typeof(T).Equals(typeof(double)))
                {
                    double tmp = Convert.ToDouble(tmpList1[i]);
                    double tmp2 = Convert.ToDouble(tmpList2[i]);
                    if (Math.Abs(tmp - tmp2) > diffParams.FloatTolerance)
                    {
                        result = new int?(i);
                        break;
                    }
                    continue;
                }
                else if (Compare(tmpList1[i], tmpList2[i]) != 0)
                {
                    result = new int?(i);
                    break;
                }
            }
            if (result == null && tmpList1.Count != tmpList2.Count)
            {
                result = new int?(min);
            }
            // The mismatch index is shifted by Arr1StartIndex, so it is reported in the first
            // list's indexing.
            if (result != null)
            {
                int? num = result;
                int arg = diffParams.Arr1StartIndex;
                result = ((num != null) ? new int?(num.GetValueOrDefault() + arg) : null);
            }
            return result;
        }

        /// <summary>
        /// Converts a wildcard pattern into an anchored Regex and returns whether it was negated. ?
        /// matches exactly one character, * matches one or more characters, and | separates
        /// alternatives.
        /// </summary>
        private static bool WildcardsToRegex(string wildcards, out Regex regex)
        {
            string alteredWildcards = Regex.Escape(wildcards);
            bool negation = false;
            // Regex.Escape turns the wildcard characters into escaped forms, and only those
            // escaped forms are rewritten, so every other character stays literal.
            alteredWildcards = alteredWildcards.Replace(@"\?", ".{1}").Replace(@"\*", ".+").Replace(@"\|", "|");
            // A pattern beginning with ^ means negation: the caret is stripped and the caller
            // inverts the match.
            if (alteredWildcards.IndexOf(@"\^") == 0)
            {
                alteredWildcards = alteredWildcards.Replace(@"\^", "");
                negation = true;
            }
            // Alternatives are grouped so the anchors cover each one: "A*|B?" becomes
            // ^(A.+|B.{1})$, which matches "AB" and "Bx" but not "A".
            regex = new Regex(alteredWildcards.IndexOf("|") > 0 ? string.Format("^({0})$", alteredWildcards) :
                string.Format("^{0}$", alteredWildcards), RegexOptions.Singleline | RegexOptions.Compiled | RegexOptions.CultureInvariant);

            return negation;
        }

        /// <summary>
        /// Element-wise sum into a new list through the list's GenericAdd; both operands must be
        /// the same size.
        /// </summary>
        public static INList<T> OperateAddition<T>(this INList<T> listToAddTo, INList<T> listToBeAdded)
        {
            if (listToAddTo.Count != listToBeAdded.Count)
            {
                throw new NotSupportedException("List operands should have same size.");
            }
            INList<T> resultList = new NList<T>();
            for (int i = 0; i < listToAddTo.Count; i++)
            {
                resultList.Add(listToAddTo.GenericAdd(listToAddTo[i], listToBeAdded[i]));
            }

            return resultList;
        }

        /// <summary>
        /// When IsRubyCoercion is set, the flag is cleared and the constant becomes the left
        /// operand. This matters for the subtraction and division variants, where operand order
        /// changes the result.
        /// </summary>
        public static INList<T> OperateAddition<T>(this INList<T> listToAddTo, T constToBeAdded)
        {
            if (listToAddTo.IsRubyCoercion)
            {
                listToAddTo.IsRubyCoercion = false;
                return OperateAddition(constToBeAdded, listToAddTo);
            }

            INList<T> resultList = new NList<T>();
            for (int i = 0; i < listToAddTo.Count; i++)
            {
                resultList.Add(listToAddTo.GenericAdd(listToAddTo[i], constToBeAdded));
            }

            return resultList;
        }

        /// <summary>
        /// Each result is GenericAdd(constant, element), with the constant on the left.
        /// </summary>
        public static INList<T> OperateAddition<T>(this T constToBeAdded, INList<T> listToAddTo)
        {
            INList<T> resultList = new NList<T>();
            for (int i = 0; i < listToAddTo.Count; i++)
            {
                resultList.Add(listToAddTo.GenericAdd(constToBeAdded, listToAddTo[i]));
            }

            return resultList;
        }

        /// <summary>
        /// Element-wise difference into a new list; the operands must be the same size.
        /// </summary>
        public static INList<T> OperateSubstraction<T>(this INList<T> listToSubstractFrom, INList<T> listToBeSubstracted)
        {
            if (listToSubstractFrom.Count != listToBeSubstracted.Count)
            {
                throw new NotSupportedException("List operands should have same size.");
            }
            INList<T> resultList = new NList<T>();
            for (int i = 0; i < listToSubstractFrom.Count; i++)
            {
                resultList.Add(listToSubstractFrom.GenericSubstract(listToSubstractFrom[i], listToBeSubstracted[i]));
            }

            return resultList;
        }

        /// <summary>
        /// With IsRubyCoercion set, GenericSubstract receives (constant, element) instead of
        /// (element, constant); the flag is cleared first, so it affects one call.
        /// </summary>
        public static INList<T> OperateSubstraction<T>(this INList<T> listToSubstractFrom, T constToBeSubstracted)
        {
            if (listToSubstractFrom.IsRubyCoercion)
            {
                listToSubstractFrom.IsRubyCoercion = false;
                return OperateSubstraction(constToBeSubstracted, listToSubstractFrom);
            }
            INList<T> resultList = new NList<T>();
            for (int i = 0; i < listToSubstractFrom.Count; i++)
            {
                resultList.Add(listToSubstractFrom.GenericSubstract(listToSubstractFrom[i], constToBeSubstracted));
            }

            return resultList;
        }

        /// <summary>
        /// Each result is GenericSubstract(constant, element), with the constant as the left
        /// operand.
        /// </summary>
        public static INList<T> OperateSubstraction<T>(this T constToToSubstractFrom, INList<T> listToBeSubstracted)
        {
            INList<T> resultList = new NList<T>();
            for (int i = 0; i < listToBeSubstracted.Count; i++)
            {
                resultList.Add(listToBeSubstracted.GenericSubstract(constToToSubstractFrom, listToBeSubstracted[i]));
            }

            return resultList;
        }

        /// <summary>
        /// Element-wise product into a new list; the operands must be the same size.
        /// </summary>
        public static INList<T> OperateMultiplication<T>(this INList<T> listToMultiply, INList<T> listToMultiplyBy)
        {
            if (listToMultiply.Count != listToMultiplyBy.Count)
            {
                throw new NotSupportedException("List operands should have same size.");
            }
            INList<T> resultList = new NList<T>();
            for (int i = 0; i < listToMultiply.Count; i++)
            {
                resultList.Add(listToMultiply.GenericMultiply(listToMultiply[i], listToMultiplyBy[i]));
            }

            return resultList;
        }

        /// <summary>
        /// Multiplies each element by the constant; this overload does not check IsRubyCoercion.
        /// </summary>
        public static INList<T> OperateMultiplication<T>(this INList<T> listToMultiply, T constToMultiplyBy)
        {
            INList<T> resultList = new NList<T>();
            for (int i = 0; i < listToMultiply.Count; i++)
            {
                resultList.Add(listToMultiply.GenericMultiply(listToMultiply[i], constToMultiplyBy));
            }

            return resultList;
        }

        /// <summary>
        /// The constant-first form reuses the list-first overload, so GenericMultiply always
        /// receives the element first.
        /// </summary>
        public static INList<T> OperateMultiplication<T>(this T constToMultiplyBy, INList<T> listToMultiply)
        {
            return OperateMultiplication(listToMultiply, constToMultiplyBy);
        }

        /// <summary>
        /// Element-wise quotient into a new list; the operands must be the same size.
        /// </summary>
        public static INList<T> OperateDivision<T>(this INList<T> listToDivide, INList<T> listToDivideBy)
        {
            if (listToDivide.Count != listToDivideBy.Count)
            {
                throw new NotSupportedException("List operands should have same size.");
            }
            INList<T> resultList = new NList<T>();
            for (int i = 0; i < listToDivide.Count; i++)
            {
                resultList.Add(listToDivide.GenericDivide(listToDivide[i], listToDivideBy[i]));
            }

            return resultList;
        }

        /// <summary>
        /// With IsRubyCoercion set, the flag is cleared and GenericDivide receives the constant as
        /// the dividend.
        /// </summary>
        public static INList<T> OperateDivision<T>(this INList<T> listToDivide, T constToDivideBy)
        {
            if (listToDivide.IsRubyCoercion)
            {
                listToDivide.IsRubyCoercion = false;
                return OperateDivision(constToDivideBy, listToDivide);
            }

            INList<T> resultList = new NList<T>();
            for (int i = 0; i < listToDivide.Count; i++)
            {
                resultList.Add(listToDivide.GenericDivide(listToDivide[i], constToDivideBy));
            }

            return resultList;
        }

        /// <summary>
        /// Each result is GenericDivide(constant, element).
        /// </summary>
        public static INList<T> OperateDivision<T>(this T constToDivide, INList<T> listToDivideBy)
        {
            INList<T> resultList = new NList<T>();
            for (int i = 0; i < listToDivideBy.Count; i++)
            {
                resultList.Add(listToDivideBy.GenericDivide(constToDivide, listToDivideBy[i]));
            }

            return resultList;
        }

        /// <summary>
        /// Enumerable.Union merges the lists with exact equality; the result then goes through
        /// DMRemoveDupl with 1e-5 before replacing resList's contents.
        /// </summary>
        public static int OperateUnion<T>(this INList<T> list1, INList<T> list2, INList<T> resList)
        {
            INList<T> tmpList = new NList<T>(list1.Union(list2));
            tmpList.DMRemoveDupl(1.0E-005);
            if (resList.Count > 0)
            {
                resList.Clear();
            }
            resList.InsertRange(0, tmpList);

            return resList.Count;
        }

        /// <summary>
        /// Exact-equality intersection, passed through DMRemoveDupl and then copied into resList.
        /// </summary>
        public static int OperateIntersection<T>(this INList<T> list1, INList<T> list2, INList<T> resList)
        {
            INList<T> tmpList = new NList<T>(list1.Intersect(list2));
            tmpList.DMRemoveDupl(1.0E-005);
            if (resList.Count > 0)
            {
                resList.Clear();
            }
            resList.InsertRange(0, tmpList);

            return resList.Count;
        }

        /// <summary>
        /// Keeps the elements of list1 that list2 does not contain exactly, in list1's order, and
        /// then applies DMRemoveDupl.
        /// </summary>
        public static int OperateDifference<T>(this INList<T> list1, INList<T> list2, INList<T> resList)
        {
            INList<T> list1NotList2 = new NList<T>();
            foreach (T el in list1)
            {
                if (!list2.Contains(el))
                {
                    list1NotList2.Add(el);
                }
            }
            list1NotList2.DMRemoveDupl(1.0E-005);
            if (resList.Count > 0)
            {
                resList.Clear();
            }
            resList.InsertRange(0, list1NotList2);

            return resList.Count;
        }

        /// <summary>
        /// Keeps the union's elements that are absent from the intersection, so values found in
        /// only one list remain.
        /// </summary>
        public static int OperateSymmetricDifference<T>(this INList<T> list1, INList<T> list2, INList<T> resList)
        {
            INList<T> tmpList = new NList<T>();
            INList<T> listUnion = new NList<T>(list1.Union(list2));
            INList<T> listIntersect = new NList<T>(list1.Intersect(list2));
            foreach (T el in listUnion)
            {
                if (!listIntersect.Contains(el))
                {
                    tmpList.Add(el);
                }
            }
            tmpList.DMRemoveDupl(1.0E-005);
            if (resList.Count > 0)
            {
                resList.Clear();
            }
            resList.InsertRange(0, tmpList);

            return resList.Count;
        }

    }
}
