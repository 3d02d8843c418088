using System;
using System.Collections.ObjectModel;

namespace Origin.iSite.Messaging
{
    /// <summary>
    /// An Array of template translations.
    /// </summary>
	public class TemplateTranslationArray : Collection<TemplateTranslation>
    {
        #region Private Members
        /// <summary>
        /// Holds one source template id per item in the same order as the collection; it is only
        /// valid for binary search while that order is ascending by source id.
        /// </summary>
        private Array SearchIndex;    // Array created for searching
        #endregion

        // ---------------------------------------------------------------------------
        /// <summary>
        /// Create a search index for binary searchs of the source template identifiers.
        /// </summary>
        public void CreateBinarySearch()
        {
            // Create an index of the source template ids
            SearchIndex = Array.CreateInstance(typeof(Int32), Count);
            for (int i = 0; i < Count; i++)
            {
                // Each entry's position equals its position in the collection, so a search result
                // can be used directly as an index into this collection.
                SearchIndex.SetValue(((TemplateTranslation)this[i]).GetSourceID(), i);
                ((TemplateTranslation)this[i]).GetFieldTranslations().CreateBinarySearch();
                ((TemplateTranslation)this[i]).GetRecordTranslations().CreateBinarySearch();
            }
        }

        /// <summary>
        /// Each item clone shares its field and record arrays with the original, because
        /// TemplateTranslation.Clone is memberwise; the search index is not copied, so call
        /// CreateBinarySearch on the clone.
        /// </summary>
        public TemplateTranslationArray Clone()
        {
            TemplateTranslationArray clone = new TemplateTranslationArray();
            for (int i=0; i < this.Count; i++)
            {
                clone.Add(this[i].Clone());
            }
            return clone;
        }
        // ---------------------------------------------------------------------------
        /// <summary>
        /// Search for a specific Template Translation defined by its source template identifier.
        /// </summary>
        /// <param name="TemplateTranslationID">source template identifier</param>
        /// <returns>Index for <see cref="TemplateTranslation"/> or -1</returns>
        public int IndexOf(int TemplateTranslationID)
        {
            // If CreateBinarySearch was never called the index is null and the search throws,
            // which is reported as -1.
            try
            {
                // A miss returns a negative number, the bitwise complement of the insertion point,
                // not only -1, so test for less than zero.
                return Array.BinarySearch(SearchIndex, TemplateTranslationID);
            }
            catch
            {
                return -1;
            }
        }
        // ---------------------------------------------------------------------------
    }
}
