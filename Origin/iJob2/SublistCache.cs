/*
 * Caches sublist IDs under string keys of the form value::listID, in a list kept sorted so
 * FindSublistID can binary-search it. Each add re-sorts the whole list with the search-criteria
 * sorter. Expire sorts with the expiry sorter, drops the surplus from the front, then restores
 * search order. Public methods catch exceptions, store a message for GetLastError and return false
 * instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace Origin.iJob2
{
    //*******************************************************************
    public class SublistCache
    {
        //-------------------------------------------------------------------
        List<SLLookupResult> cacheData;
        /// <summary>
        /// Most recent error text; successful calls never reset it, so it may describe an older
        /// failure.
        /// </summary>
        string lastError;

        //-------------------------------------------------------------------
        public SublistCache()
        {
            cacheData = new List<SLLookupResult>();

            // lastError is still null at this point, so GetLastError returns null until some call
            // records a failure.
            SetLastError(lastError);
        }

        //-------------------------------------------------------------------
        public bool Clear()
        {
            try
            {
                cacheData.Clear();
                return true;
            }
            catch( Exception e )
            {
                SetLastError("Clear", "Exception: " + e.ToString());
                return false;
            }
        }

        //-------------------------------------------------------------------
        public bool Expire(int noOfItemsToLeave )
        {
            try
            {
                // Example: 12 entries with noOfItemsToLeave 10 gives 2 to remove. A value at or
                // above Count leaves the cache unchanged; a negative value makes this exceed
                // Count, RemoveRange throws and the method returns false.
                int noOfEntriesToExpire = cacheData.Count - noOfItemsToLeave;

                if(noOfEntriesToExpire>0)
                {
                    SLSearchCriteriaExpirySorter expirySorter = new SLSearchCriteriaExpirySorter();

                    cacheData.Sort(expirySorter);
                    // Removes the entries that the expiry sorter placed first.
                    cacheData.RemoveRange(0, noOfEntriesToExpire);
                    SLSearchCriteriaSorter searchSorter = new SLSearchCriteriaSorter();
                    // Restores search-key order, which the binary search in FindSublistID depends
                    // on.
                    cacheData.Sort(searchSorter);
                }

                return true;
            }
            catch (Exception e)
            {
                SetLastError("Expire", "Exception: " + e.ToString());
                return false;
            }
        }

        //-------------------------------------------------------------------
        public bool AddUnsortedCacheEntry(string jobDetailValueAndListID, int sublistID, DateTime cacheTime)
        {
            SLLookupResult cacheEntry = new SLLookupResult();

            // The key is stored exactly as given, so the caller must already supply the
            // value::listID form that FindSublistID builds.
            cacheEntry.SearchCriteria = jobDetailValueAndListID;
            cacheEntry.SublistID = sublistID;
            cacheEntry.TimeOfLookup = cacheTime;

            return AddCacheEntry(cacheEntry, true);
        }

        //-------------------------------------------------------------------
        public bool AddCacheEntry(string jobDetailValue, int listID, int sublistID)
        {
            SLLookupResult cacheEntry = new SLLookupResult();

            // Example: value "ABC" with listID 7 gives key "ABC::7", the same form FindSublistID
            // searches for.
            cacheEntry.SearchCriteria = jobDetailValue + "::" + listID.ToString();
            cacheEntry.SublistID = sublistID;
            cacheEntry.TimeOfLookup = DateTime.Now;

            return AddCacheEntry(cacheEntry, true);
        }

        //-------------------------------------------------------------------
        bool AddCacheEntry( SLLookupResult sublistLookupResult, bool sort)
        {
            try
            {
                // Duplicate keys are not rejected; when duplicates exist, BinarySearch may return
                // any one of them.
                cacheData.Add(sublistLookupResult);

                if (sort)
                {
                    SLSearchCriteriaSorter sorter = new SLSearchCriteriaSorter();
                    // Sorting the full list on every add keeps it in order for BinarySearch, at
                    // the cost of one whole sort per insert.
                    cacheData.Sort(sorter);
                }

                return true;
            }
            catch (Exception e)
            {
                SetLastError("AddCacheEntry", "Exception: " + e.ToString());
                return false;
            }
        }

        //-------------------------------------------------------------------
        public bool GetCacheEntry( int index, ref SLLookupResult sublistLookupResult )
        {
            try
            {
                // Out-of-range indexes are reported through lastError and a false return rather
                // than by letting the list throw.
                if (index < 0 || index >= Count)
                {
                    SetLastError("GetCacheEntry", "Index " + index.ToString() + " out of bounds");
                    return false;
                }

                // SLLookupResult is a struct, so the caller gets a copy; changing it does not
                // alter the cached entry.
                sublistLookupResult = cacheData[index];
                return true;
            }
            catch (Exception e)
            {
                SetLastError("GetCacheEntry", "Exception: " + e.ToString());
                return false;
            }
        }

        //-------------------------------------------------------------------
        public bool FindSublistID( string jobDetailValue, int listID, ref int sublistID )
        {
            try
            {
                // first, ensure value is mark as not found
                sublistID = -1;
                SLSearchCriteriaComparer comparer = new SLSearchCriteriaComparer();
                // Builds the key in the same value::listID form that AddCacheEntry stores.
                string searchCriteria = string.Format("{0}::{1}", jobDetailValue, listID.ToString());
                SLLookupResult searchItem = new SLLookupResult();
                // Only SearchCriteria is set on this probe; its other fields keep their default
                // values.
                searchItem.SearchCriteria = searchCriteria;
                // Returns a negative number when there is no match, and the result is only
                // meaningful if the list is in the comparer's order.
                int index = cacheData.BinarySearch(searchItem, comparer);
                // A miss still counts as success: the method returns true with sublistID left at
                // -1, so callers must check the ID, not only the return value.
                if (index < 0)
                    return true;

                sublistID = cacheData[index].SublistID;
                
                return true;
            }
            catch (Exception e)
            {
                SetLastError("FindSublistID", "Exception: " + e.ToString());
                return false;
            }
        }

        //-------------------------------------------------------------------
        public int Count { get { return cacheData.Count; } }

        //-------------------------------------------------------------------
        public string GetLastError()
        {
            return lastError;
        }

        //-------------------------------------------------------------------
        void SetLastError(string newError)
        {
            lastError = newError;
        }

        //-------------------------------------------------------------------
        void SetLastError(string funcName, string newError)
        {
            // Example: ("Clear", "Exception: ...") is stored as "Clear(): Exception: ...".
            SetLastError(funcName + "(): " + newError);
        }
    }
}
