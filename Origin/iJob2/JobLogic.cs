/*
 * Decides whether a job detail should be shown by testing the condition attached to it against
 * other details' current answers. CommonDependantCriteriaMet dispatches on the condition type. A
 * single condition compares one detail's value with an expression. A multiple condition is a
 * bracketed AND/OR string that EvaluateExpressionR parses into leaf conditions, and each matched
 * leaf also requires the referenced detail's own condition to hold. The recursive helpers share
 * workingJob, workingIterative and the per-detail memo cachedDCMResults, which a non-iterative
 * call reallocates and an iterative call reuses. Sublist details are also checked by walking their
 * guardian chain up to a list and back down through cached or database code lookups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Origin.GenLib;

namespace Origin.iJob2
{
    /// <summary>
    /// Decides whether each job detail is shown, from conditions on other details' answers. Every
    /// public entry point returns false on failure, with the message available from GetLastError();
    /// the decision itself comes back through a ref bool.
    /// </summary>
    public class JobLogic
    {
        /// <summary>
        /// Per-detail memo for one evaluation pass. Unknown is the default array value, so a
        /// freshly allocated cache means "not evaluated yet".
        /// </summary>
        enum CachedDCMResult
        {
            Unknown,
            False,
            True
        };

        public enum LogicalOperator
        {
            And,
            Or
        };

        /// <summary>
        /// Indexed by LogicalOperator, so the order here must match the enum: "AND" is 0 and "OR"
        /// is 1. Matching is case-sensitive.
        /// </summary>
        public string[] logicalOperatorCodes = { "AND", "OR" };

        /// <summary>
        /// Limits how many guardian details are followed when resolving a sublist. It also sizes
        /// detailIndexSequence, so the two must stay in step.
        /// </summary>
        public const int MaxLevelOfSublistRecursion = 10;

        /// <summary>
        /// Maps each job detail to its item, which supplies the item type and the list ID used by
        /// the sublist checks; CommonConstructor replaces it.
        /// </summary>
        JobSpace    jobSpace;
        /// <summary>
        /// Set at the start of each CommonDependantCriteriaMet call and read by the recursive
        /// helpers instead of a parameter, so one instance works on one job per evaluation.
        /// </summary>
        Job         workingJob;
        /// <summary>
        /// Passed into every nested CommonDependantCriteriaMet call, so a whole evaluation tree
        /// runs in the same mode.
        /// </summary>
        bool        workingIterative;

        /// <summary>
        /// One entry per detail index of workingJob. Non-iterative calls size it with
        /// job.GetJobDetailsCount(); iterative calls leave it as it is.
        /// </summary>
        CachedDCMResult[]    cachedDCMResults;

        /// <summary>
        /// Public alongside the SublistCacheData property, and both read and write the same
        /// reference. GetListIDFromSublistJobDetail always goes through the property.
        /// </summary>
        public SublistCache sublistCacheData = null;

        /// <summary>
        /// Consulted only after the sublist cache reports a miss.
        /// </summary>
        readonly DBInterface dbInterface;

        /// <summary>
        /// Written only by GetListIDFromSublistJobDetail through SetLastError. Failures elsewhere
        /// in the evaluation leave the previous message in place, or null if none was ever stored.
        /// </summary>
        string errorMessage;

        /*------------------------------------------------*/
        public JobLogic(DBInterface newDBInterface, JobSpace newJobSpace)
        {
            dbInterface = newDBInterface;

            CommonConstructor(newJobSpace);
        }
        /*-------------------------------------------------------*/
        public void CommonConstructor(JobSpace newJobSpace)
        {
            // This method is public, so calling it again swaps the job space and discards every
            // cached sublist lookup; cachedDCMResults and the stored error are left as they were.
            jobSpace = newJobSpace;
            sublistCacheData = new SublistCache();
        }
        /*-------------------------------------------------------*/
        public int GetPreviousDetailIndex(Job job, bool checkForDependancies, ref int detailIndex)
        {
            // The index is moved before any test, so the detail at detailIndex itself is never
            // checked.
            int     i = detailIndex;
            bool    dependancyOk;

            while (true)
            {
                i--;
                // Reaching the start returns 0 and leaves detailIndex unchanged; 1 means a detail
                // was found and detailIndex now holds it. Example: from index 2 with details 1 and
                // 0 hidden, the loop tests 1, then 0, then reaches -1 and returns 0 with
                // detailIndex still 2.
                if (i < 0)
                    return 0;

                // With checking off, the adjacent index is taken whatever its condition.
                if (!checkForDependancies)
                    break;

                dependancyOk = false;
                // Each call here uses the non-iterative path, so the DCM cache is rebuilt for
                // every detail tested.
                if (!DependantCriteriaMet(job, i, ref dependancyOk))
                    throw new System.SystemException("DependantCriteriaMet() for detail[" + i.ToString() + "] "
                            + "failed");

                if (dependancyOk)
                    break;
            }

            detailIndex = i;

            return 1;
        }
        /*-------------------------------------------------------*/
        public int GetNextDetailIndex(Job job, bool checkForDependancies, ref int detailIndex)
        {
            int count, i = detailIndex;
            bool    dependancyOk;

            // The count is read once, before the search starts.
            count = job.GetJobDetailsCount();
            while (true)
            {
                i++;
                // Passing the last index returns 0 with detailIndex unchanged. Example: with count
                // 5, detailIndex 3 and detail 4 hidden, i becomes 4 and fails the check, then 5
                // ends the search.
                if (i >= count)
                    return 0;

                if (!checkForDependancies)
                    break;

                dependancyOk = false;
                // Unlike the bool-returning methods, this one turns an evaluation failure into an
                // exception, so callers of both navigation methods must be ready to catch it.
                if (!DependantCriteriaMet(job, i, ref dependancyOk))
                    throw new System.SystemException("DependantCriteriaMet() for detail[" + i.ToString() + "] "
                            + "failed");

                if (dependancyOk)
                    break;
            }

            detailIndex = i;

            return 1;
        }
        /*------------------------------------------------*/
        /* Takes a detail of sublist itemtype and returns the
         * ID of its sublist parent.  Detail value is used to look this up. */
        public bool GetListIDFromSublistJobDetail(Job job, JobDetail jobDetail,
                ref int listID, ref bool noSublistValue)
        {
            JobItem     jobItem;
            JobDetail   jobDetailParent = null;
            // Counts the guardian steps taken beyond the first. When the climb stops, it is the
            // highest filled slot of detailIndexSequence.
            int         recursionLevel = 0;
            /* Every time we resolve one in a sequence of guardian
             * details, we store the index of the guardian detail,
             * because we will possibly need it later. */
            int[]       detailIndexSequence = new int[MaxLevelOfSublistRecursion];

            try
            {
                // Cleared first so that a stale true from the caller cannot survive. listID, by
                // contrast, is written only when the full descent succeeds.
                noSublistValue = false;

                int     tempSubListID, parentListID;
                string  strParentCode;

                while (true)
                {
                    // Set fresh on each pass; it receives the position of this level's guardian
                    // within the job.
                    int     detailIndex = 0;

                    if (!job.GetGuardianJobDetail(jobDetail, ref jobDetailParent, ref detailIndex))
                    {
                        SetLastError("GetListIDFromSublistJobDetail(): ", "GetGuardianJobDetail failed");
                        return false;
                    }
                    // Indexes are stored top-down by level. The descent below reads them back from
                    // the highest level, which is the one nearest the list root.
                    detailIndexSequence[recursionLevel] = detailIndex;

                    // The guardian's item decides whether the climb stops: a nonzero list ID marks
                    // a list root.
                    jobItem = jobSpace.GetJobItemFromJobDetail(jobDetailParent);
                    if (jobItem == null)
                    {
                        SetLastError("GetListIDFromSublistJobDetail(): ", "GetGuardianJobItem failed");
                        return false;
                    }

                    parentListID = jobItem.GetListID();
                    // If the guardian is a sublist we're done
                    if (parentListID != 0)
                        break;

                    /* Otherwise, loop around again */
                    jobDetail = jobDetailParent;
                    recursionLevel++;
                    // Returning false here stops a guardian cycle from looping forever.
                    if (recursionLevel >= MaxLevelOfSublistRecursion)
                    {
                        SetLastError("GetListIDFromSublistJobDetail(): ", "Max level of recursion (" + MaxLevelOfSublistRecursion.ToString() + ") reached.");                        
                        return false;
                    }
                    continue;
                }

                // The descent starts from the root list's ID. Example: the detail's guardian G1
                // has list ID 0 and G1's guardian G0 has list ID 7, so recursionLevel is 1, slot 0
                // holds G1's index and slot 1 holds G0's. The loop looks up G0's answer under list
                // 7, say giving 12, then G1's answer under list 12, say giving 30, and listID
                // becomes 30.
                tempSubListID = parentListID;
                // Note that this loop runs backwards !
                for (int i = recursionLevel; i >= 0; i--)
                {
                    // Each level's guardian answer is read as a code and looked up within the list
                    // found one level above.
                    strParentCode = MiscFunc.ByteArrayToString(job.GetJobDetail(detailIndexSequence[i]).GetFieldValueAsByteArray());

                    // An empty code means the guardian has not been answered yet, so there is no
                    // sublist value.
                    if (strParentCode == null || strParentCode == "")
                    {
                        noSublistValue = true;
                        return true;
                    }

                    int sublistID = 0;

                    // The cache reports a miss as a negative ID, not as false. False means the
                    // cache lookup itself failed.
                    if (!SublistCacheData.FindSublistID(strParentCode, tempSubListID, ref sublistID))
                    {
                        SetLastError("GetListIDFromSublistJobDetail(): ", SublistCacheData.GetLastError());
                        return false;
                    }
                    /* If not found in cache, do a database query */
                    if (sublistID < 0)
                    {
                        // Reset because a miss left it negative; the database call fills it only
                        // on success.
                        sublistID = 0;
                        if (!dbInterface.GetSublistIDFromCodeAndListID(strParentCode, tempSubListID, ref sublistID))
                        {
                            SetLastError("GetListIDFromSublistJobDetail(): ", 
                                    "Failed to get sublistID from ListItems.  Code '" + strParentCode + "', ID " + tempSubListID.ToString());
                     
                            return false;
                        }
                        /* Add this result to the sublist cache for future use */
                        SublistCacheData.AddCacheEntry(strParentCode, tempSubListID, sublistID);
                    }
                    // A sublist ID of 0 means this level has no selection, so nothing deeper can
                    // be resolved.
                    if (sublistID == 0)
                    {
                        /* No actual value */
                        noSublistValue = true;
                        return true;
                    }

                    // The ID found here becomes the list in which the next, lower guardian's code
                    // is looked up.
                    tempSubListID = sublistID;
                }

                // After level 0 this is the sublist selected by the answer of the guardian nearest
                // the starting detail.
                listID = tempSubListID;
                
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is reported as failure with its text stored, including the one
                // raised when a null cache has been set through the property.
                SetLastError("GetListIDFromSublistJobDetail(): ", "Exception: " + ex.ToString());
                return false;
            }
        }

        /*-------------------------------------------------------*/
        public SublistCache SublistCacheData
        {
            get { return sublistCacheData; }
            // The setter accepts any reference, so several JobLogic instances can share one cache.
            set { this.sublistCacheData = value; }
        }
        /*-------------------------------------------------------*/
        public bool DependantCriteriaMet(Job job, int detailIndex, ref bool result)
        {
            // The memo is rebuilt before evaluating, so each call starts with no cached results.
            return CommonDependantCriteriaMet(job, detailIndex, false, ref result);
        }
        /*-------------------------------------------------------*/
        public bool DependantCriteriaMetIterative(Job job, int detailIndex, ref bool result)
        {
            // Reuses the memo left by the previous call, so its entries stay valid only while the
            // job's answers are unchanged. A non-iterative call must come first to allocate the
            // array; otherwise the lookup throws and false is returned.
            return CommonDependantCriteriaMet(job, detailIndex, true, ref result);
        }
        /*-------------------------------------------------------*/
        bool CommonDependantCriteriaMet(Job job, int detailIndex, bool iterative, ref bool result)
        {
            try
            {
                result = false;

                // Nested calls overwrite these too, with the same values, because the recursion
                // passes workingJob and workingIterative back in.
                workingJob = job;
                workingIterative = iterative;

                if (!workingIterative)
                {
                    // In non-iterative mode, nested calls made through DependantTreeCriteriaMet
                    // also reach this line, so the array is replaced at each level of a dependency
                    // chain.
                    cachedDCMResults = new CachedDCMResult[job.GetJobDetailsCount()];
                }

                if (workingIterative)
                {
                    // An Unknown entry falls through to full evaluation; an index outside the
                    // array throws and is reported as failure.
                    if (cachedDCMResults[detailIndex] == CachedDCMResult.True)
                    {
                        result = true;
                        return true;
                    }

                    if (cachedDCMResults[detailIndex] == CachedDCMResult.False)
                    {
                        result = false;
                        return true;
                    }
                }
                
                JobDetail jobDetail = workingJob.GetJobDetail(detailIndex);

                switch (jobDetail.GetDependancyInfo().Type)
                {
                    case JobDetail.DependancyType.None:
                        // A detail with no condition is visible and returns before the sublist
                        // check below.
                        result = true;
                        SetDCMCacheResult(detailIndex, result);
                        return true;

                    case JobDetail.DependancyType.Single:
                        // Both branches write result and leave it for the sublist check. A false
                        // return from them means failure, not a hidden detail.
                        if (!SingleDependantCriteriaMet(jobDetail, ref result))
                            return false;
                        break;

                    case JobDetail.DependancyType.Multiple:
                        if (!MultipleDependantCriteriaMet(jobDetail, ref result))
                            return false;
                        break;

                    // An unrecognised condition type is failure, and nothing is cached for it.
                    default:
                        return false;
                }

                /* Additional checks */
                
                if (result)
                {
                    /* Check if this is a sublist and the sublist value is null.  If so the dependancy
                     * is regarded as no-met */
                    JobItem jobItem = jobSpace.GetJobItemFromJobDetail(jobDetail);
                    // A detail with no item counts as failure, not as hidden.
                    if (jobItem == null)
                        return false;

                    if (jobItem.GetItemType() == JobItem.ItemType.Sublist)
                    {
                        bool    noSublistValue = false;
                        int     listID = 0;

                        if (!GetListIDFromSublistJobDetail(workingJob, jobDetail, ref listID, ref noSublistValue))
                            return false;

                        if (noSublistValue)
                            result = false;
                    }
                }

                // The stored value includes the sublist adjustment, so an iterative hit returns
                // exactly what a full evaluation gave.
                SetDCMCacheResult(detailIndex, result);

                return true;
            }
            catch
            {
                // The bare catch also absorbs exceptions from deeper levels and stores no message,
                // so GetLastError may describe an earlier failure.
                return false;
            }
        }
        /*-------------------------------------------------------*/
        bool SetDCMCacheResult(int detailIndex, bool result)
        {
            try
            {
                // Both callers ignore the returned flag, so an index outside the array costs only
                // the memo entry.
                if (!result)
                    cachedDCMResults[detailIndex] = CachedDCMResult.False;
                else
                    cachedDCMResults[detailIndex] = CachedDCMResult.True;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /*-------------------------------------------------------*/
        bool SingleDependantCriteriaMet(JobDetail jobDetail, ref bool result)
        {
            try
            {
                // The stored index is used as it is, with none of the one-based adjustment made on
                // the multiple-condition path.
                int     detailIndex = jobDetail.GetDependancyInfo().DetailIndex;
                string  expression = jobDetail.GetDependancyInfo().Value;

                if (!DependantTreeCriteriaMet(detailIndex, expression, ref result))
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }
        /*-------------------------------------------------------*/
        bool MultipleDependantCriteriaMet(JobDetail jobDetail, ref bool result)
        {
            try
            {
                // The whole condition string is parsed afresh on every evaluation; no parse result
                // is kept.
                string  expression = jobDetail.GetDependancyInfo().Value;

                if (!EvaluateMultiDependancyExpression(expression, ref result))
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }
        /*-------------------------------------------------------*/
        bool DependantTreeCriteriaMet(int detailIndex, string expression, ref bool result)
        {
            try
            {
                // The referenced detail's answer must match first, and then that detail must
                // itself be visible. Example: detail 5 requires detail 2 to equal "Y", and detail
                // 2 requires detail 0 to equal "X". Detail 5 is shown only if both answers match
                // and detail 0's own condition holds or it has none.
                if (!DetailValueMatchesExpression(detailIndex, expression, ref result))
                    return false;

                // A mismatch ends the chain here, so conditions further up are not evaluated.
                if (!result)
                    return true;

                /* Now try calling self for next level of dependacies */
                if (!CommonDependantCriteriaMet(workingJob, detailIndex, workingIterative, ref result))
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }
        /*-------------------------------------------------------*/
        bool DetailValueMatchesExpression(int detailIndex, string expression, ref bool result)
        {
            try
            {
                result = false;

                // An out-of-range index, including one from a bad one-based index in a multi
                // expression, is a failure, not a false result.
                if (detailIndex < 0 || detailIndex >= workingJob.GetJobDetailsCount())
                    return false;

                string strDetailValue = MiscFunc.ByteArrayToString(
                        workingJob.GetJobDetail(detailIndex).GetFieldValueAsByteArray());

                if (!DetailValueMatchesExpression(strDetailValue, expression, ref result))
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }
        /*-------------------------------------------------------*/
        bool DetailValueMatchesExpression(string strDetailValue, string expression, ref bool result)
        {
            Function.FunctionValue  functionValue = new Function.FunctionValue();

            try
            {
                result = false;

                // Plain text is compared with ==, an exact, case-sensitive ordinal match, so a
                // null detail value never equals a non-null expression.
                if (!Function.IsAFunction(expression))
                {
                    if (expression == strDetailValue)
                        result = true;
                    return true;
                }
                else
                {
                    if (!Function.GetFunctionValue(expression, ref functionValue))
                        return false;

                    // From here on a missing answer behaves like an empty one, and the handlers
                    // below never receive null from this method.
                    if (strDetailValue == null)
                        strDetailValue = "";

                    switch (functionValue.functionType)
                    {
                        case Function.FunctionType.CurrentDate:
                            if (!DetailValueMatchesCurrentDate(strDetailValue, functionValue, ref result))
                                return false;
                            break;

                        case Function.FunctionType.NonNullValue:
                        case Function.FunctionType.NullValue:
                            if (!DetailValueMatchesNullValue(strDetailValue, functionValue, ref result))
                                return false;
                            break;

                        case Function.FunctionType.Expression:
                        case Function.FunctionType.NotExpression:
                            if (!DetailValueMatchesRegularExpression(strDetailValue, functionValue, ref result))
                                return false;
                            break;

                        case Function.FunctionType.LengthEquals:
                        case Function.FunctionType.LongerOrEqual:
                        case Function.FunctionType.ShorterOrEqual:
                        case Function.FunctionType.InRange:
                            if (!DetailValueMatchesLengthRangeCriteria(strDetailValue, functionValue, ref result))
                                return false;
                            break;

                        case Function.FunctionType.GreaterOrEqual:
                        case Function.FunctionType.LessOrEqual:
                        case Function.FunctionType.GreaterThan:
                        case Function.FunctionType.LessThan:
                        case Function.FunctionType.BetweenInc:
                        case Function.FunctionType.BetweenExc:
                            if (!DetailValueMatchesValueRangeCriteria(strDetailValue, functionValue, ref result))
                                return false;
                            break;

                        case Function.FunctionType.CSVAppliedExpression:
                        case Function.FunctionType.CSVAppliedNotExpression:
                            if (!CSVDetailValueMatchesRegularExpression(strDetailValue, functionValue, ref result))
                                return false;
                            break;

                        // A function type without a handler here is failure.
                        default:
                            return false;
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        /*-------------------------------------------------------*/
        bool DetailValueMatchesCurrentDate(string strDetailValue, Function.FunctionValue functionValue, ref bool result)
        {
            try
            {
                result = false;

                /* If detail is blank return false */
                if (strDetailValue.Length > 0)
                {
                    DateTime    detailDate;
                    DateTime    currentDate;

                    try
                    {
                        // DateTime.Parse without a provider uses the current culture, so the same
                        // text can parse differently under other regional settings. Unparsable
                        // text gives false rather than failure.
                        detailDate = DateTime.Parse(strDetailValue);
                    }
                    catch
                    {
                        return true;
                    }
                    // Only the calendar date is compared; any time part of the answer is ignored.
                    currentDate = DateTime.Now;

                    if ((detailDate.Day == currentDate.Day)
                            && (detailDate.Month == currentDate.Month)
                            && (detailDate.Year == currentDate.Year))
                        result = true;

                }

                return true;
            }
            catch 
            {
                return false;
            }
        }
        /*-------------------------------------------------------*/
        bool DetailValueMatchesNullValue(string strDetailValue, Function.FunctionValue functionValue, ref bool result)
        {
            try
            {
                result = false;

                // NonNullValue is true for any non-empty text, including whitespace only;
                // NullValue inverts that.
                if (strDetailValue != "" && strDetailValue != null)
                    result = true;

                if (functionValue.functionType == Function.FunctionType.NullValue)
                    result = !result;

                return true;
            }
            catch
            {
                return false;
            }
        }
        /*-------------------------------------------------------*/
        bool CSVDetailValueMatchesRegularExpression(string strDetailValue, Function.FunctionValue functionValue, ref bool result)
        {
            try
            {
                result = false;

                if (strDetailValue == null)
                    return true;

                CSV     csv = new CSV(CSVTextType.TextQualified);
                List<string>  csvFields = new List<string>();

                if (!csv.ReadFieldsFromString(strDetailValue, ref csvFields))
                    return false;

                Function.FunctionValue  funcVal = new Function.FunctionValue();

                // Each field is tested with the plain or the negated pattern, and the first field
                // that yields true ends the loop. For the negated form this means true whenever
                // any field fails to match. Example: fields "a" and "b" with pattern "a" give
                // false for "a" and true for "b", so the result is true.
                if (functionValue.functionType == Function.FunctionType.CSVAppliedExpression)
                    funcVal.functionType = Function.FunctionType.Expression;
                else
                    funcVal.functionType = Function.FunctionType.NotExpression;

                funcVal.functionArgument = functionValue.functionArgument;

                bool tempResult = false;
                for (int i = 0; i < csvFields.Count; i++)
                {
                    string  csvField = csvFields[i];
                    if (!DetailValueMatchesRegularExpression(csvField, funcVal, ref tempResult))
                        return false;

                    if (tempResult)
                    {
                        result = true;
                        return true;
                    }
                }

                // An empty field list, or no field giving true, leaves the result false.
                return true;
            }
            catch
            {
                return false;
            }
        }
        /*-------------------------------------------------------*/
        bool DetailValueMatchesRegularExpression(string strDetailValue, Function.FunctionValue functionValue, ref bool result)
        {
            try
            {
                result = false;

                if (strDetailValue == null)
                    return true;

                // The pattern is unanchored, so it matches anywhere in the text unless it carries
                // ^ and $. An invalid pattern throws and is reported as failure.
                Regex   regex = new Regex(functionValue.functionArgument);

                if (regex.Match(strDetailValue).Success)
                    result = true;

                // The inversion comes after matching, so NotExpression is true whenever the
                // pattern occurs nowhere in the text.
                if (functionValue.functionType == Function.FunctionType.NotExpression)
                    result = !result;

                return true;
            }
            catch
            {
                return false;
            }
        }
        /*-------------------------------------------------------*/
        bool DetailValueMatchesLengthRangeCriteria(string strDetailValue, Function.FunctionValue functionValue, ref bool result)
        {
            try
            {
                result = false;
                int compareLength;
                int compareMaxLength;    // Only used for Function.FunctionType.InRange

                try
                {
                    if (strDetailValue == null)
                        return true;

                    compareMaxLength = 0;
                    if (functionValue.functionType == Function.FunctionType.InRange)
                    {
                        string[]    tempStringList;

                        // The argument has the form "min,max": "3,5" accepts lengths 3 to 5, so a
                        // four-character answer matches. Anything after a second comma is ignored,
                        // and a missing second number throws and is reported as failure.
                        tempStringList = functionValue.functionArgument.Split(',');
                        compareLength = int.Parse(tempStringList[0]);
                        compareMaxLength = int.Parse(tempStringList[1]);
                    }
                    else
                    {
                        // An argument that is not an integer makes the method fail rather than
                        // return false.
                        compareLength = int.Parse(functionValue.functionArgument);
                    }
                }
                catch
                {
                    return false;
                }

                // Unlike the value-range check, an empty answer is measured here as length 0, so
                // ShorterOrEqual, and LengthEquals with 0, can match it.
                switch (functionValue.functionType)
                {
                    case Function.FunctionType.LengthEquals:
                        if (strDetailValue.Length == compareLength)
                            result = true;
                        break;

                    case Function.FunctionType.LongerOrEqual:
                        if (strDetailValue.Length >= compareLength)
                            result = true;
                        break;

                    case Function.FunctionType.ShorterOrEqual:
                        if (strDetailValue.Length <= compareLength)
                            result = true;
                        break;

                    case Function.FunctionType.InRange:
                        if (strDetailValue.Length >= compareLength && strDetailValue.Length <= compareMaxLength)
                            result = true;
                        break;

                    default:
                        return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        /*-------------------------------------------------------*/
        bool DetailValueMatchesValueRangeCriteria(string strDetailValue, Function.FunctionValue functionValue, ref bool result)
        {
            try
            {
                result = false;

                decimal detailValue, compareValue, compareValue2;

                try
                {
                    // An unanswered detail gives false without any parsing, so no comparison holds
                    // for it.
                    if (strDetailValue == null || strDetailValue == "")
                        return true;

                    compareValue2 = 0;
                    if (functionValue.functionType == Function.FunctionType.BetweenInc 
                        || functionValue.functionType == Function.FunctionType.BetweenExc)
                    {
                        string[]    tempStringList;

                        tempStringList = functionValue.functionArgument.Split(',');
                        // Invariant culture means decimals use a period, as in "2.5,7.5"; the
                        // comma only separates the two bounds.
                        compareValue = decimal.Parse(tempStringList[0], CultureInfo.InvariantCulture);
                        compareValue2 = decimal.Parse(tempStringList[1], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        compareValue = decimal.Parse(functionValue.functionArgument, CultureInfo.InvariantCulture);
                    }

                    // A non-numeric answer makes the whole evaluation fail rather than return
                    // false.
                    detailValue = decimal.Parse(strDetailValue, CultureInfo.InvariantCulture);
                }
                catch
                {
                    return false;
                }

                switch (functionValue.functionType)
                {
                    case Function.FunctionType.GreaterOrEqual:
                        if (detailValue >= compareValue)
                            result = true;
                        break;

                    case Function.FunctionType.LessOrEqual:
                        if (detailValue <= compareValue)
                            result = true;
                        break;

                    case Function.FunctionType.GreaterThan:
                        if (detailValue > compareValue)
                            result = true;
                        break;

                    case Function.FunctionType.LessThan:
                        if (detailValue < compareValue)
                            result = true;
                        break;

                    // Example with bounds 10 and 20: an answer of 10 passes BetweenInc but not
                    // BetweenExc, which needs strictly more than 10.
                    case Function.FunctionType.BetweenInc:
                        if (detailValue >= compareValue && detailValue <= compareValue2)
                            result = true;
                        break;

                    case Function.FunctionType.BetweenExc:
                        if (detailValue > compareValue && detailValue < compareValue2)
                            result = true;
                        break;

                    default:
                        return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        /*-------------------------------------------------------*/
        /*-------------------------------------------------------*/
        bool EvaluateMultiDependancyExpression(string expression, ref bool result)
        {
            if (expression == null || expression == "")
                return false;
            // Parsing starts at index 0, so the string must open with a bracket.
            if (!EvaluateExpressionR(expression, 0, ref result))
                return false;
            return true;
        }
        /*-------------------------------------------------------*/
        bool EvaluateExpressionR(string expression, int startIndex, ref bool expressionResult)
        {
            // A group is either a bracketed leaf "n,value" or a bracketed nested expression, and
            // it may be followed by an operator and another group. The second group is parsed by a
            // recursive call that itself takes in any further operators, so chains group to the
            // right with no precedence: "(1,a)AND(2,b)OR(3,c)" is evaluated as a AND (b OR c).
            int     firstBracketMatchIndex = -1, firstBracketStart, secondBracketStart;
            string  strTemp;
            bool    firstBracketResult = false, secondBracketResult = false;
            LogicalOperator expressionOperator = LogicalOperator.And;

            if (expression[startIndex] != '(')
                return false;

            // firstBracketMatchIndex becomes the index of the matching close bracket, skipping
            // escaped and nested pairs.
            if (!MatchBracket(expression, startIndex, ref firstBracketMatchIndex))
                return false;

            firstBracketStart = startIndex + 1;

            // For example, "((1,a)OR(2,b))" takes the nested branch and "(1,a)" takes the leaf
            // branch.
            if (expression[firstBracketStart] != '(')
            {
                // The leaf text excludes both brackets: for "(3,abc)" at index 0 the match is 6,
                // giving Substring(1, 5), which is "3,abc".
                strTemp = expression.Substring(firstBracketStart, firstBracketMatchIndex - firstBracketStart);

                if (!EvaluateSubExpression(strTemp, ref firstBracketResult))
                    return false;
            }
            else
            {
                // The nested call stops at the ')' that closes this group, because its own end
                // test treats ')' as the end.
                if (!EvaluateExpressionR(expression, firstBracketStart, ref firstBracketResult))
                    return false;
            }

            /* Move on 1 so that everything is consistently set for next stage */
            firstBracketMatchIndex = firstBracketMatchIndex + 1;

            /* Check if now at end of expression */
            if (firstBracketMatchIndex >= expression.Length || expression[firstBracketMatchIndex] == ')')
            {
                expressionResult = firstBracketResult;
                return true;
            }

            // The text between the groups must be exactly AND or OR; anything else, including
            // lower case, is failure.
            if (!ExtractLogicalOperator(expression, firstBracketMatchIndex, ref expressionOperator))
                return false;

            try
            {
                // String.IndexOf returns -1 rather than throwing. A missing second group therefore
                // reaches the recursive call with -1, and the exception is not caught there.
                secondBracketStart = expression.IndexOf('(', firstBracketMatchIndex);
            }
            catch
            {
                return false;
            }

            // Both sides are always evaluated, with no short-circuit, so a failure in the second
            // group fails the whole expression even when the first group already decides it.
            if (!EvaluateExpressionR(expression, secondBracketStart, ref secondBracketResult))
                return false;


            expressionResult = false;

            switch (expressionOperator)
            {
                case LogicalOperator.And:
                    if (firstBracketResult && secondBracketResult)
                        expressionResult = true;
                    break;

                case LogicalOperator.Or:
                    if (firstBracketResult || secondBracketResult)
                        expressionResult = true;
                    break;

                default:
                    return false;
            }

            return true;
        }
        /*-------------------------------------------------------*/
        bool EvaluateSubExpression(string subExpression, ref bool expressionResult)
        {
            int     detailIndex = 0, commaIndex = 0;
            string  strExpression;

            detailIndex = -1;

            /* NOTE: need to subtract 1 from detailIndex because it is
             * one-based not zero-based */
            if (!ExtractInteger(subExpression, ref detailIndex))
                return false;
            // Example: "12,abc" gives index 11 and the expected value "abc".
            detailIndex--;

            try
            {
                // Only the first comma splits, so "3,a,b" expects the value "a,b".
                commaIndex = subExpression.IndexOf(',');
            }
            catch
            {
                return false;
            }
            // With no comma, IndexOf gives -1 and the whole sub-expression becomes the value.
            strExpression = subExpression.Substring(commaIndex + 1,
                    subExpression.Length - commaIndex - 1);

            // Escapes are removed only after bracket matching has relied on them, so a value can
            // hold literal brackets: "2,x\(1\)" compares against "x(1)".
            strExpression = RemoveEscapedBrackets(strExpression);

            // The leaf goes through DependantTreeCriteriaMet, so it also requires the referenced
            // detail's own condition to hold.
            if (!DependantTreeCriteriaMet(detailIndex, strExpression, ref expressionResult))
                return false;

            return true;
        }
        /*-------------------------------------------------------*/
        bool CommonChecks(string text, int startIndex)
        {
            // Rejects null, empty, or a start past the end before either extractor indexes into
            // the text.
            if (text == null || text == "")
                return false;

            if (startIndex >= text.Length)
                return false;

            return true;
        }
        /*-------------------------------------------------------*/
        bool ExtractInteger(string text, ref int result)
        {
            return ExtractInteger(text, 0, ref result);
        }
        /*-------------------------------------------------------*/
        bool ExtractInteger(string text, int startIndex, ref int result)
        {
            int     i;
            string  resultStr = "";

            if (!CommonChecks(text, startIndex))
                return false;

            // Only the leading run of digits is read, so "12,abc" yields 12, while a leading space
            // or sign gives failure.
            for (i = startIndex; i < text.Length; i++)
            {
                if (Char.IsDigit(text[i]) == false)
                    break;
                resultStr += text[i];
            }

            if (resultStr == "")
                return false;

            // A long run of digits overflows int and throws. Callers up the chain do not catch
            // that in the multi-expression path.
            result = int.Parse(resultStr);

            return true;
        }
        /*-------------------------------------------------------*/
        bool ExtractLogicalOperator(string text, int startIndex, ref LogicalOperator resultOperator)
        {
            if (!CommonChecks(text, startIndex))
                return false;

            int     i;
            // Spaces around the operator are allowed. The operator ends at whitespace or "(", so
            // "AND(" reads as "AND".
            string  theSubString = text.Substring(startIndex).Trim();
            string  resultStr = "";

            for (i = 0; i < theSubString.Length; i++)
            {
                if (Char.IsWhiteSpace(theSubString[i]) || theSubString[i] == '(')
                    break;
                resultStr += theSubString[i];
            }

            if (resultStr == "")
                return false;

            for (i = 0; i < logicalOperatorCodes.Length; i++)
            {
                if (resultStr == logicalOperatorCodes[i])
                {
                    resultOperator = (LogicalOperator)i;
                    break;
                }
            }
            // i reaches the array length only when no code matched; a break leaves it at the
            // matching position.
            if (i == logicalOperatorCodes.Length)
                return false;

            return true;
        }
        /*-------------------------------------------------------*/
        string RemoveEscapedBrackets(string theString)
        {
            int     i;
            string  strTemp = theString;

            if (strTemp == null || strTemp == "")
                return strTemp;

            for (i = 0; i < strTemp.Length; i++)
            {
                // Only the backslash of \( or \) is removed. The loop does not step back after a
                // removal, so the next character is skipped; that is harmless because it is always
                // a bracket.
                if (strTemp[i] == '\\')
                {
                    // A trailing backslash, or one before any other character, is kept.
                    if (i < strTemp.Length - 1)
                    {
                        if (strTemp[i + 1] == '(' || strTemp[i + 1] == ')')
                        {
                            strTemp = strTemp.Remove(i, 1);
                        }
                    }
                }

            }

            return strTemp;
        }
        /*-------------------------------------------------------*/
        bool MatchBracket(string text, int indexOfFirstChar, ref int closingBracketIndex)
        {
            return MatchCharacterPair(text, '(', ')', indexOfFirstChar, ref closingBracketIndex);
        }
        /*-------------------------------------------------------*/
        /* Takes the index of the first one, and finds the second */
        bool MatchCharacterPair(string text, char firstChar, char secondChar, int indexOfFirstChar, ref int resultIndex)
        {
            int     i;

            // An opener at the last position cannot be closed.
            if (indexOfFirstChar + 1 >= text.Length)
                return false;

            for (i = indexOfFirstChar + 1; i < text.Length; i++)
            {
                if (text[i] == secondChar)
                {
                    /* Check whether the close bracket is escaped, we don't
                     * count these ones */
                    if (text[i - 1] != '\\')
                    {
                        // The first unescaped close at this depth belongs to the opener.
                        resultIndex = i;
                        break;
                    }
                }
                else if (text[i] == firstChar)
                {
                    /* Check whether the bracket is escaped, we don't
                     * count these ones */
                    if (text[i - 1] != '\\')
                    {
                        // A nested opener is matched recursively and the scan resumes after its
                        // close, so its inner closes are not taken for this one. Example: in
                        // "((a)b)" from index 0, the opener at 1 matches 3, and then the close at
                        // 5 is returned.
                        if (!MatchCharacterPair(text, firstChar, secondChar, i, ref resultIndex))
                            return false;
                        i = resultIndex;
                    }
                }

            }
            // The loop reaches the end only when no matching close was found; a break leaves i
            // below Length.
            if (i == text.Length)
                return false;

            return true;
        }
        /*-------------------------------------------------*/
        public string GetLastError()
        {
            // Returns null until some failure has stored a message.
            return errorMessage;
        }
        /*-----------------------------------------------------*/
        void SetLastError(string funcName, string newErrorMessage)
        {
            // Callers already pass names ending in "(): ", so the stored message repeats that
            // suffix.
            errorMessage = funcName + "(): " + newErrorMessage;
        }
        /*-----------------------------------------------------*/
    }
}
