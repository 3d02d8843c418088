using System;
using System.Collections.ObjectModel;
using Origin.GenLib;

namespace Origin.iSite.Messaging
{
    // ===========================================================================
    /// <summary>
    /// Array of Client objects with additional indexed search facilities.
    /// </summary>
    public class ClientArray : Collection<Client>
    {
        #region Private Members
        /// <summary>
        /// Rebuilt on every Add, so it always has one id per client in collection order.
        /// </summary>
        private Array SearchIndex;    // Array created for searching
        #endregion
        // ---------------------------------------------------------------------------
        /// <summary>
        /// Add a new client to the collection.
        /// </summary>
        /// <param name="NewClient">A client object</param>
        public new void Add(Client NewClient)
        {

            // Adds at the end without sorting, so clients must be added in ascending id order for
            // IndexOf to find them.
            base.Add(NewClient);
            // Rebuilding the whole index on every Add costs O(n) per call, O(n squared) for a full
            // load.
            CreateBinarySearch();
        }
        // ---------------------------------------------------------------------------
        // Create a binary search array so clients can be searched via client No.
        // ---------------------------------------------------------------------------
        private void CreateBinarySearch()
        {
            // Create an index of the client ids
            SearchIndex = Array.CreateInstance(typeof(Int32), this.Count);
            for (int i = 0; i < this.Count; i++)
            {
                // Entry i mirrors client i, so a search hit is directly a collection index.
                SearchIndex.SetValue(this[i].GetID(), i);
            }
        }

        // ---------------------------------------------------------------------------
        /// <summary>
        /// Get the index of a client by ID.
        /// </summary>
        /// <param name="ClientID">The client ID</param>
        /// <returns>The index of the client in the ClientArray, or a negative value if the client is not found.</returns>
        public int IndexOf(int ClientID)
        {
            // Before any Add the index is null and the throw is reported as -1.
            try
            {
                // A miss gives a negative value, not always -1; callers should test for less than
                // zero.
                return Array.BinarySearch(SearchIndex, ClientID);
            }
            catch
            {
                return -1; // not found
            }
        }

    }
    // ===========================================================================
}
