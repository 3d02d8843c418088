using System;
using System.Collections.ObjectModel;

namespace Origin.iSite.Messaging
{
    /// <summary>
    /// An Array of record translations.
    /// </summary>
	public class RecordTranslationArray : Collection<RecordTranslation>
    {
        #region Private Members
        /// <summary>
        /// Holds destination record numbers in collection order; binary search is only valid while
        /// they ascend.
        /// </summary>
        private Array SearchIndex;    // Array created for searching
        #endregion

        // ---------------------------------------------------------------------------
        /// <summary>
        /// Create a search index for binary searchs of the destination record numbers.
        /// </summary>
        public void CreateBinarySearch()
        {
            // Create an index of the destination record numbers
            SearchIndex = Array.CreateInstance(typeof(Int32), this.Count);
            for (int i = 0; i < this.Count; i++)
            {
                SearchIndex.SetValue(this[i].GetDestinationRecordNo(), i);
            }
        }
        // ---------------------------------------------------------------------------
        /// <summary>
        /// Search for a specific record translation defined by destination record number.
        /// </summary>
        /// <param name="DestinationRecordNo">destination record number</param>
        /// <returns>Index for <see cref="RecordTranslation"/> or -1</returns>
        public int IndexOf(int DestinationRecordNo)
        {
            // Before CreateBinarySearch the index is null and the throw is turned into -1.
            try
            {
                // Any negative result means not found.
                return Array.BinarySearch(SearchIndex, DestinationRecordNo);
            }
            catch
            {
                return -1;
            }
        }

        // ---------------------------------------------------------------------------
        public RecordTranslationArray Clone()
        {
            // The new array has no search index until CreateBinarySearch is called on it.
            RecordTranslationArray clone = new RecordTranslationArray();
            for (int i = 0; i < this.Count; i++)
            {
                clone.Add(this[i].Clone());
            }
            return clone;
        }
    }
}
