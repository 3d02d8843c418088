/*
 * Holds one cached sublist lookup: search key, resulting sublist ID and lookup time.
 */
using System;

namespace Origin.iJob2
{
    public struct SLLookupResult
    {
        public DateTime TimeOfLookup;
        public string SearchCriteria;
        public int SublistID;
    }

}
