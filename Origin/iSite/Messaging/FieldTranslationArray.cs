using System;
using System.Collections.ObjectModel;

namespace Origin.iSite.Messaging
{
    /// <summary>
    /// An Array of field translations.
    /// </summary>
	public class FieldTranslationArray : Collection<FieldTranslation>
    {
        #region Private Members
        /// <summary>
        /// Holds "record,field" keys in collection order; binary search needs them in ascending
        /// ordinal string order, which matches numeric order only while both numbers fit in four
        /// digits and are not negative.
        /// </summary>
        private Array SearchIndex;    // Array created for searching
        #endregion

        // ---------------------------------------------------------------------------
        /// <summary>
        /// Create a search index for binary searchs of Source Fields.
        /// </summary>
        public void CreateBinarySearch()
        {
            // Create an index of the source record and field keys
            SearchIndex = Array.CreateInstance(typeof(String), this.Count);
            for (int i = 0; i < this.Count; i++)
            {
                // D4 zero-pads, for example record 2 field 7 gives "0002,0007", so that string
                // order follows numeric order.
                SearchIndex.SetValue(this[i].GetSourceRecordNo().ToString("D4")+","+this[i].GetSourceFieldNo().ToString("D4"), i);
            }
        }
        // ---------------------------------------------------------------------------
        /// <summary>
        /// Search for a specific Field Translation by the key created from the source record and source Field numbers.
        /// Key Format = SourceRecordNumber,SourceFieldNumber (4 digit)
        /// </summary>
        /// <param name="RecordFieldIndex">Key of source record and field numbers</param>
        /// <returns>Index of item or -1.</returns>
        public int IndexOf(string RecordFieldIndex)
        {
            // A missing index (null before CreateBinarySearch) throws and is reported as -1.
            try
            {
                // A miss gives a negative value other than -1 in general; callers should test for
                // less than zero.
                return Array.BinarySearch(SearchIndex, RecordFieldIndex);
            }
            catch
            {
                return -1;
            }
        }
        // ---------------------------------------------------------------------------

        public FieldTranslationArray Clone()
        {
            // The search index is not copied; the clone needs its own CreateBinarySearch before
            // IndexOf.
            FieldTranslationArray clone = new FieldTranslationArray();
            for (int i = 0; i < this.Count; i++)
            {
                clone.Add(this[i].Clone());
            }
            return clone;
        }
    }
}
