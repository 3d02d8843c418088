using System;
using System.Collections;
using System.Collections.Generic;

namespace Origin.iJob2
{
    /* This class does a lookup on SLLookupResult classes based on the SearchCriteria field */
    public class SLSearchCriteriaComparer : IComparer<SLLookupResult>
    {
        public int Compare(SLLookupResult slresult1, SLLookupResult slresult2)
        {
            string    item1ID = slresult1.SearchCriteria;
            string    item2ID = slresult2.SearchCriteria;

            return item1ID.CompareTo(item2ID);
        }
    }
    /* This class Sorts SLLookupResult classes based on the SearchCriteria field */
    public class SLSearchCriteriaSorter : IComparer<SLLookupResult>
    {
        public int Compare(SLLookupResult slresult1, SLLookupResult slresult2)
        {
            string    item1ID = slresult1.SearchCriteria;
            string    item2ID = slresult2.SearchCriteria;

            return item1ID.CompareTo(item2ID);
        }

    }
    /* This class Sorts SLLookupResult classes based on the Lookup Date field */
    public class SLSearchCriteriaExpirySorter : IComparer<SLLookupResult>
    {
        public int Compare(SLLookupResult slresult1, SLLookupResult slresult2)
        {
            DateTime    item1ID = slresult1.TimeOfLookup;
            DateTime    item2ID = slresult2.TimeOfLookup;

            return item1ID.CompareTo(item2ID);
        }

    }
}
