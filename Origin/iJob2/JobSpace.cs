/*
 * Keeps an in-memory store of job items, job detail groups and job detail list headers in three
 * lists, plus one SimpleList, and finds entries by ID with binary search. Each of the three
 * ascending-ID comparers is used as the search order for one list. The Add methods only append, so
 * the ID lookups give correct answers only if each list is already in ascending ID order, either
 * because items were added in that order or because the caller sorted them with the matching
 * comparer. ResetAll empties the three lists but keeps the SimpleList and the last error text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Origin.GenLib;

namespace Origin.iJob2
{
    /// <summary>
    /// Sorts a list of JobItems ascending according to their ID fields
    /// </summary>
    public class JobItemIDComparer : IComparer<JobItem>
    {
        /// <summary>
        /// Orders by GetID using comparisons, not subtraction, so extreme IDs cannot overflow. For
        /// example, IDs 7 and 3 return 1, IDs 3 and 7 return -1, and equal IDs return 0.
        /// </summary>
        public int Compare(JobItem jobItem1, JobItem jobItem2)
        {
            int     item1ID = jobItem1.GetID();
            int     item2ID = jobItem2.GetID();

            if (item2ID < item1ID)
                return 1;
            else if (item2ID > item1ID)
                return -1;
            else
                return 0;
        }
    }
    /// <summary>
    /// Sorts a list of JobDetailGroups ascending according to their ID fields
    /// </summary>
    public class JobDetailGroupIDComparer : IComparer<JobDetailGroup>
    {
        /// <summary>
        /// Same ascending-ID ordering as the job item comparer, applied to groups through GetID.
        /// </summary>
        public int Compare(JobDetailGroup jobDetailGroup1, JobDetailGroup jobDetailGroup2)
        {
            int     itemGroup1ID = jobDetailGroup1.GetID();
            int     itemGroup2ID = jobDetailGroup2.GetID();

            if (itemGroup2ID < itemGroup1ID)
                return 1;
            else if (itemGroup2ID > itemGroup1ID)
                return -1;
            else
                return 0;
        }
    }
    /// <summary>
    /// Sorts a list of JobDetailLists ascending according to their ID fields
    /// </summary>
    public class JobDetailListIDComparer : IComparer<JobDetailList>
    {
        /// <summary>
        /// Same ascending-ID ordering, applied to list headers; GetListFromListID relies on it.
        /// </summary>
        public int Compare(JobDetailList jobDetailList1, JobDetailList jobDetailList2)
        {
            int     list1ID = jobDetailList1.GetID();
            int     list2ID = jobDetailList2.GetID();

            if (list2ID < list1ID)
                return 1;
            else if (list2ID > list1ID)
                return -1;
            else
                return 0;
        }
    }
    /*-------------------------------------------------------*/
    public class JobSpace
    {
        /// <summary>
        /// Each of these three lists must stay in ascending ID order for the matching lookup method
        /// to work.
        /// </summary>
        List<JobItem>           jobItems;
        List<JobDetailList>     listHeaders;
        List<JobDetailGroup>    jobDetailGroups;
        SimpleList      simpleList;
        string          errorMessage;

        public JobSpace()
        {
            jobItems = new List<JobItem>();
            listHeaders = new List<JobDetailList>();
            jobDetailGroups = new List<JobDetailGroup>();

            SetLastError("");
        }
        /// <summary>
        /// The SimpleList and error message are left as they are; only the three ID-searched lists
        /// are emptied.
        /// </summary>
        public void ResetAll()
        {
            jobItems.Clear();
            listHeaders.Clear();
            jobDetailGroups.Clear();
        }

        /// <summary>
        /// Positional access; any index outside 0 to Count-1 gives null instead of throwing.
        /// </summary>
        public JobItem GetJobItem(int jobItemIndex)
        {
            if (jobItemIndex < 0 || jobItemIndex >= jobItems.Count)
                return null;

            return jobItems[jobItemIndex];
        }

        public JobItem GetJobItemFromJobDetail(JobDetail jobDetail)
        {
            int itemID = jobDetail.GetJobItemID();

            return GetJobItemFromJobItemID(itemID);
        }

        /// <summary>
        /// Returns null when no item has this ID. If several items share the ID, any one of them
        /// may be returned.
        /// </summary>
        public JobItem GetJobItemFromJobItemID(int jobItemID)
        {
            /* Note - jobItems are sorted to make this fast */
            int     i;
            JobItemIDComparer   jobItemIDComparer = new JobItemIDComparer();
            // A probe item that only carries the ID; the comparer reads nothing but GetID, so the
            // other constructor arguments do not matter.
            JobItem searchItem = new JobItem(jobItemID, null, null, 0);

            // List.BinarySearch returns the bitwise complement of the insertion point, which is
            // negative, when the ID is absent.
            i = jobItems.BinarySearch(searchItem, jobItemIDComparer);

            if (i < 0)
                return null;

            // Goes through GetJobItem, which checks the bounds again before indexing.
            return GetJobItem(i);
        }

        public JobDetailGroup GetJobDetailGroup(int jobDetailGroupIndex)
        {
            if (jobDetailGroupIndex < 0 || jobDetailGroupIndex >= jobDetailGroups.Count)
                return null;

            return jobDetailGroups[jobDetailGroupIndex];
        }

        public JobDetailGroup GetJobDetailGroupFromJobDetail(JobDetail jobDetail)
        {
            int listID = jobDetail.GetGroupID();

            return GetJobDetailGroupFromJobDetailGroupID(listID);
        }

        public JobDetailGroup GetJobDetailGroupFromJobDetailGroupID(int jobDetailGroupID)
        {
            /* Note - jobDetailGroups are sorted to make this fast */
            int     i;
            JobDetailGroupIDComparer    jobDetailGroupIDComparer = new JobDetailGroupIDComparer();

            // Probe group carrying only the wanted ID; the remaining arguments are placeholders
            // the comparer never reads.
            JobDetailGroup  searchGroup = new JobDetailGroup(jobDetailGroupID, null, null, 0, true, null);

            i = jobDetailGroups.BinarySearch(searchGroup, jobDetailGroupIDComparer);

            if (i < 0)
                return null;

            return GetJobDetailGroup(i);
        }

        /// <summary>
        /// Same sorted-list lookup for list headers, but it indexes listHeaders directly because a
        /// non-negative result is already in range.
        /// </summary>
        public JobDetailList GetListFromListID(int listID)
        {
            /* Note - listHeaders are sorted to make this fast */
            int     i;
            JobDetailListIDComparer     jobDetailListIDComparer = new JobDetailListIDComparer();

            JobDetailList    searchList = new JobDetailList(listID, null);

            i = listHeaders.BinarySearch(searchList, jobDetailListIDComparer);

            if (i < 0)
                return null;

            return listHeaders[i];
        }

        public SimpleList GetSimpleList()
        {
            return simpleList;
        }

        /// <summary>
        /// Replaces the one SimpleList returned by GetSimpleList; ResetAll does not clear it.
        /// </summary>
        public bool SetSimpleList(SimpleList list)
        {
            try
            {
                simpleList = list;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends without re-sorting. Returns false instead of throwing if List.Add raises an
        /// exception.
        /// </summary>
        public bool AddJobItem(JobItem jobItem)
        {
            try
            {
                jobItems.Add(jobItem);
            }
            catch
            {
                return false;
            }
            
            return true;
        }

        public bool AddJobDetailGroup(JobDetailGroup jobDetailGroup)
        {
            try
            {
                jobDetailGroups.Add(jobDetailGroup);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool AddListHeader(JobDetailList list)
        {
            try
            {
                listHeaders.Add(list);
            }
            catch
            {
                return false;
            }

            return true;
        }
        /*-----------------------------------------------------*/
        public string GetLastError()
        {
            return errorMessage;
        }
        /*-----------------------------------------------------*/
        void SetLastError(string newErrorMessage)
        {
            errorMessage = newErrorMessage;
        }
        /*-----------------------------------------------------*/
    }
}
