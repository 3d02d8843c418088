using System;
using System.Collections.ObjectModel;

namespace Origin.iSite.Messaging
{
    /// <summary>
    /// An Array of template messages.
    /// </summary>
    public class MessageArray : Collection<Message>
    {
        #region Private Members
        /// <summary>
        /// One template id per message in collection order; binary search is only valid while the
        /// ids ascend.
        /// </summary>
        private Array  MessageTemplateIDSearch;    // Array created for searching
        #endregion


        public void Remove(int Index)
        {
            // Removing does not rebuild the search index, so call CreateBinarySearch before the
            // next IndexOf.
            this.RemoveAt(Index);
        }

        // ---------------------------------------------------------------------------
        /// <summary>
        /// Create a search index for binary searchs of the Message template identifiers.
        /// </summary>
        public void CreateBinarySearch()
        {
            // Create an index of the message template ids
            MessageTemplateIDSearch = Array.CreateInstance(typeof(Int32), this.Count);
            for (int i = 0; i < this.Count; i++)
            {
                // Entry i mirrors message i, so a search hit is directly a collection index.
                MessageTemplateIDSearch.SetValue(this[i].GetTemplateID(), i);
            }
        }
        // ---------------------------------------------------------------------------
        /// <summary>
        /// Search for a specific Message defined by message template identifier.
        /// </summary>
        /// <param name="MessageTemplateID">template identifier</param>
        /// <returns>Index for <see cref="Message"/> or -1</returns>
        public int IndexOf(int MessageTemplateID)
        {
            // Before CreateBinarySearch the index is null and the throw is reported as -1.
            try
            {
                // A miss gives -1; if two messages share a template id, either
                // position may be returned.
                int found = Array.BinarySearch(MessageTemplateIDSearch, MessageTemplateID);
                return found < 0 ? -1 : found;
            }
            catch
            {
                return -1;
            }
        }
        // ---------------------------------------------------------------------------

        public MessageArray Clone()
        {
            MessageArray clone = new MessageArray();
            for (int i = 0; i < this.Count; i++)
            {
                // Deep clones each message's records, but the new array needs its own
                // CreateBinarySearch.
                clone.Add(this[i].Clone());
            }
            return clone;
        }
    }
}
