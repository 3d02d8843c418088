/*
 * Models one entered job value. JobDetail extends Field with job, item and group IDs, a mandatory
 * state, notes, action values, length limits, a format pattern and a last-changed time, and it
 * checks a proposed value before it is stored. CanValueBeSet turns the bytes back into text and
 * applies range, length and pattern rules by item type. It then defers to the base Field check,
 * reporting failures through result and resultMessage. The nested DependancyInfo folds "none",
 * "single" or "multiple" dependency into one detail index, which Job reads to find a guardian
 * detail.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System;

using Origin.GenLib;

namespace Origin.iJob2
{
    /// <summary>
    /// Every constructor passes FieldType.Characters to the base whatever the job item's type; the
    /// real item type is supplied on each call to CanValueBeSet instead.
    /// </summary>
    public class JobDetail: Field
    {
        private int jobID;
        private int jobItemID;
        private int groupID;
        /// <summary>
        /// Stored as the enum; GetMandatoryString maps it back to a one-letter code by its numeric
        /// value through mandatoryStrings.
        /// </summary>
        private MandatoryState mandatoryState;
        private DependancyInfo dependancyInfo;
        private string notes;
        private List<string> jobActionValues;
        /// <summary>
        /// Filled one entry at a time through AddDependantIndex; no duplicate or range check is
        /// made on the indices.
        /// </summary>
        private List<int> dependantIndices;
        /// <summary>
        /// CanValueBeSet treats -1 in minLength or maxLength as "no limit"; any other value is
        /// compared with the character count of the decoded text.
        /// </summary>
        private int minLength;
        private int maxLength;
        /// <summary>
        /// Applied with Regex.Match when not null; formatHelper is added to the failure message
        /// only when it is also set.
        /// </summary>
        private string formatExpression;
        private string formatHelper;
        /// <summary>
        /// MiscFunc.GetNullDate() acts as the "not set" marker here, tested by
        /// ValueLastChangedIsNull and restored by ClearValueLastChanged.
        /// </summary>
        private DateTime valueLastChanged;
        private string dataInputSource;

        // Instance values
        private bool dependantCriteriaMetResult;

        // following calls are only for backward compatiblity
        public JobDetail(int newID, int newJobID, int newJobItemID, int newGroupIDValue, MandatoryState newMandatoryState, 
            string newMinValue, string newMaxValue, DependancyInfo newDependancyInfo, byte[] newItemValue, 
            string newNotesValue, List<string> newJobActionValues, int newMinLength, int newMaxLength, 
            string newFormatExpression, string newFormatHelper)
            : base(newID, "", "", FieldType.Characters, true, newMinValue, newMaxValue, null, null, true, newItemValue)
        {
            // Delegates with the null-date marker for the last-changed time and a null data input
            // source.
            CommonConstructor(newID, newJobID, newJobItemID, newGroupIDValue, newMandatoryState, newMinValue,
                newMaxValue, newDependancyInfo, newItemValue, newNotesValue, newJobActionValues, newMinLength,
                newMaxLength, newFormatExpression, newFormatHelper, MiscFunc.GetNullDate(), null);
        } // JobDetail()
     
        public JobDetail(int newID, int newJobID, int newJobItemID, int newGroupIDValue, MandatoryState newMandatoryState,
            string newMinValue, string newMaxValue, DependancyInfo newDependancyInfo, byte[] newItemValue,
            string newNotesValue, List<string> newJobActionValues, int newMinLength, int newMaxLength,
            string newFormatExpression, string newFormatHelper, DateTime newValueLastChanged)
            : base(newID, "", "", FieldType.Characters, true, newMinValue, newMaxValue, null, null, true, newItemValue)
        {
            // Same as the first overload, but it keeps the supplied last-changed time; the data
            // input source is still null.
            CommonConstructor(newID, newJobID, newJobItemID, newGroupIDValue, newMandatoryState, newMinValue,
                newMaxValue, newDependancyInfo, newItemValue, newNotesValue, newJobActionValues, newMinLength,
                newMaxLength, newFormatExpression, newFormatHelper, newValueLastChanged, null);
        } // JobDetail()

        public JobDetail(int newID, int newJobID, int newJobItemID, int newGroupIDValue, MandatoryState newMandatoryState,
            string newMinValue, string newMaxValue, DependancyInfo newDependancyInfo, byte[] newItemValue,
            string newNotesValue, List<string> newJobActionValues, int newMinLength, int newMaxLength,
            string newFormatExpression, string newFormatHelper, DateTime newValueLastChanged, string dataInputSource)
            : base(newID, "", "", FieldType.Characters, true, newMinValue, newMaxValue, null, null, true, newItemValue)
        {
            // Only this overload sets a data input source.
            CommonConstructor(newID, newJobID, newJobItemID, newGroupIDValue, newMandatoryState, newMinValue, 
                newMaxValue, newDependancyInfo, newItemValue, newNotesValue, newJobActionValues, newMinLength,
                newMaxLength, newFormatExpression, newFormatHelper, newValueLastChanged, dataInputSource);
        } // JobDetail()

        /// <summary>
        /// Public, so calling it again on a live detail also replaces dependantIndices with a new
        /// empty list, dropping any indices added before.
        /// </summary>
        public void CommonConstructor(int newID, int newJobID, int newJobItemID, int newGroupIDValue, 
            MandatoryState newMandatoryState, string newMinValue, string newMaxValue, DependancyInfo newDependancyInfo, 
            byte[] newItemValue, string newNotesValue, List<string> newJobActionValues, int newMinLength, int newMaxLength,
            string newFormatExpression, string newFormatHelper, DateTime newValueLastChanged, string dataInputSource)
        {
            SetJobID(newJobID);
            SetJobItemID(newJobItemID);
            SetGroupID(newGroupIDValue);
            SetMandatoryState(newMandatoryState);
            SetNotes(newNotesValue);
            SetJobActionValues(newJobActionValues);
            SetDependancyInfo(newDependancyInfo);
            SetMinLength(newMinLength);
            SetMaxLength(newMaxLength);
            SetFormatExpression(newFormatExpression);
            SetFormatHelper(newFormatHelper);
            SetValueLastChanged(newValueLastChanged);
            SetDataInputSource(dataInputSource);

            // Created here rather than taken as an argument, so AddDependantIndex has a list to
            // add to straight after construction.
            dependantIndices = new List<int>();
        } // CommonConstructor
   
        /// <summary>
        /// Maps a one-letter code to MandatoryState by its position in mandatoryStrings. For
        /// example, "M" is found at position 1, so resultState becomes (MandatoryState)1. Matching
        /// is exact and case-sensitive, so "m" or null yields -1 and returns false, leaving
        /// resultState unchanged.
        /// </summary>
        public static bool GetMandatoryStateFromString(string stateAsString, ref MandatoryState resultState)
        {
            // Check values in array JobDetail.mandatoryStrings vs.resultState
            try
            {
                int stateIndex = Array.IndexOf(mandatoryStrings, stateAsString, 0, mandatoryStrings.Length);

                if (stateIndex < 0)
                {
                    return false;
                } // if

                resultState = (MandatoryState)stateIndex;
                return true;
            } // try
            catch
            {
                return false;
            } // catch
        } // GetMandatoryStateFromString


        /// <summary>
        /// The order here must follow the numeric values of MandatoryState, because
        /// GetMandatoryStateFromString and GetMandatoryString both convert by position.
        /// </summary>
        public static string[] mandatoryStrings = new string[] { "O", "M", "R" };

        public static int MaxNotesLength = 255;
        public static int MaxTextValueLength = 440;

        /// <summary>
        /// Throws if SetDependantIndices has replaced the list with null.
        /// </summary>
        public void AddDependantIndex(int newDependantIndex)
        {
            dependantIndices.Add(newDependantIndex);
        } // AddDependantIndex

        /// <summary>
        /// Encodes the text with MiscFunc.StringToByteArray and runs the byte-based check, which
        /// decodes it again with MiscFunc.ByteArrayToString.
        /// </summary>
        public bool CanValueBeSet(JobItem.ItemType itemType, string txtValue, ref bool result, ref string resultMessage)
        {
            return CanValueBeSet(itemType, MiscFunc.StringToByteArray(txtValue), ref result, ref resultMessage);
        } // CanValueBeSet

        public bool CanValueBeSet(byte[] theValue, ref bool result, ref string resultMessage)
        {
            // Overloaded function default behaviour is to assume FieldType is Characters
            return CanValueBeSet(JobItem.ItemType.Characters, theValue, ref result, ref resultMessage);
        } // CanValueBeSet

        /// <summary>
        /// The return value tells whether the check ran. True means result and resultMessage hold
        /// the verdict; false means an exception was caught and resultMessage holds its text. The
        /// check stops at the first rule that fails, leaving result false and a message set. Result
        /// becomes true only after every rule and the base Field check have passed.
        /// </summary>
        public bool CanValueBeSet(JobItem.ItemType itemType, byte[] theValue, ref bool result, ref string resultMessage)
        {
            // result == False and resultMessage != "" if value is not OK to be set
            try
            {
                // Reset first so that every early return reports a failure unless the end is
                // reached.
                result = false;
                resultMessage = "";

                string testValue;
                // Characters, Number, Barcode and Integer share the length and format checks,
                // while Date and DateTime get only parsing and range checks. Any other item type
                // skips straight to the base Field check after the switch.
                switch (itemType)
                {
                    case JobItem.ItemType.Characters:
                    case JobItem.ItemType.Number:
                    case JobItem.ItemType.Barcode:
                    case JobItem.ItemType.Integer:
						{
                        testValue = MiscFunc.ByteArrayToString(theValue);

                        if (itemType == JobItem.ItemType.Barcode ||
                            itemType == JobItem.ItemType.Characters)
                        {
                            // this would seem to be too simplistic, because comparision is byte or char based
                            // and is based note on the logical meaning of the content of the string,
                            // i.e. 301 would be less than 81 because of orignally char based comparison

                            string minValue = GetMinValue();

                            // A null or empty minimum means no lower bound. String.Compare with
                            // two arguments is culture-aware, so with minimum "B" the value
                            // "Apple" fails and "Banana" passes.
                            if ((minValue != null) &&
                                (minValue != "") &&
                                (String.Compare(testValue, minValue) < 0))
                            {
                                resultMessage = "Value '" + testValue + "' is less than the minimum allowed '" + minValue + "'";
                                return true;
                            } // if


                            string maxValue = GetMaxValue();
                            // Same rule for the upper bound: with maximum "M", the value "Zebra"
                            // fails.
                            if ((maxValue != null) &&
                                (maxValue != "") &&
                                (String.Compare(testValue, maxValue) > 0))
                            {
                                resultMessage = "Value '" + testValue + "' is greater than the maximum allowed '" + maxValue + "'";
                                return true;
                            } // if
                        } // if
						else if (itemType == JobItem.ItemType.Number)
						{
							decimal decTestValue;

							try
							{
								// Parsing with en-GB fixes '.' as the decimal point whatever the
								// device culture, so "12.5" reads as 12.5. Text such as "abc"
								// throws and becomes the failure message.
								decTestValue = Convert.ToDecimal(testValue, 
									CultureInfo.CreateSpecificCulture("en-GB"));
							} // try
							catch
							{
								resultMessage = "Value '" + testValue + "' is not a valid Number (floating point is allowed).";
								return true;
							} // catch

							// A bound applies only when MiscFunc.IsDecimal accepts the stored
							// minimum or maximum text; otherwise that side stays open.
							if (MiscFunc.IsDecimal(GetMinValue()))
							{
								decimal minDecValue = Convert.ToDecimal(GetMinValue(), 
									CultureInfo.CreateSpecificCulture("en-GB"));

								if (decTestValue < minDecValue)
								{
									// decimal.ToString() here uses the current culture, so the
									// message may show a different decimal separator from the one
									// that was parsed.
									resultMessage = "Value '" + decTestValue.ToString() 
										+ "' is less than the minimum allowed '" 
										+ minDecValue.ToString() + "'";

									return true;
								} // if
							} // if
							
							if (MiscFunc.IsDecimal(GetMaxValue()))
							{
								decimal maxDecValue = Convert.ToDecimal(GetMaxValue(), 
									CultureInfo.CreateSpecificCulture("en-GB"));

								if (decTestValue > maxDecValue)
								{
									resultMessage = "Value '" + decTestValue.ToString() 
										+ "' is greater than the maximum allowed '" 
										+ maxDecValue.ToString() + "'";

									return true;
								} // if
							} // if
						} // else if
						else if (itemType == JobItem.ItemType.Integer)
						{
							int intTestValue;

							try
							{
								// Convert.ToInt32 rejects a fraction such as "12.5" and overflows
								// on "3000000000"; both exceptions land in the catch and give the
								// same message.
								intTestValue = Convert.ToInt32(testValue, 
									CultureInfo.CreateSpecificCulture("en-GB"));
							} // try
							catch
							{
								resultMessage = "Value '" + testValue + "' is not a valid Integer (whole number)";
								return true;
							} // catch

							// As for Number, a bound applies only if MiscFunc.IsInt accepts it.
							if (MiscFunc.IsInt(GetMinValue()))
							{
								int minIntValue = Convert.ToInt32(GetMinValue(), 
									CultureInfo.CreateSpecificCulture("en-GB"));

								if (intTestValue < minIntValue)
								{
									resultMessage = "Value '" + intTestValue.ToString() 
										+ "' is less than the minimum allowed '" 
										+ minIntValue.ToString() + "'";

									return true;
								} // if
							} // if
							
							if (MiscFunc.IsInt(GetMaxValue()))
							{
								int maxIntValue = Convert.ToInt32(GetMaxValue(), 
									CultureInfo.CreateSpecificCulture("en-GB"));

								if (intTestValue > maxIntValue)
								{
									resultMessage = "Value '" + intTestValue.ToString() 
										+ "' is greater than the maximum allowed '" 
										+ maxIntValue.ToString() + "'";

									return true;
								} // if
							} // if
						} // else if


                        // Length is counted on the decoded text, so for Number and Integer it also
                        // limits digits, signs and separators. For example, minLength 3 and "ab"
                        // gives "A minimum of 3 characters must be entered.  You have entered 2.".
                        if (minLength != -1 &&
                            (testValue.Length < minLength))
                        {
                            resultMessage = "A minimum of " + minLength.ToString() + " characters must be entered.  You have entered " + testValue.Length.ToString() + ".";
                            return true;
                        } // if

                        if (maxLength != -1 &&
                            (testValue.Length > maxLength))
                        {
                            resultMessage = "A maximum of " + maxLength.ToString() + " characters can be entered.  You have entered " + testValue.Length.ToString() + ".";
                            return true;
                        } // if


                        // Regex.Match succeeds if the pattern matches anywhere in the value unless
                        // the pattern anchors itself, so "[0-9]+" accepts "ab1". An invalid
                        // pattern throws, and the outer catch reports it as a false return.
                        if (formatExpression != null)
                        {
                            // System.Text.RegularExpressions

                            Match m = Regex.Match(testValue, formatExpression);

                            if (!m.Success)
                            {
                                resultMessage = "Entered value does not match the required format.";

                                // The helper text follows two line breaks after the fixed message.
                                if (formatHelper != null)
                                {
                                    resultMessage += ("  The required format is:\r\n\r\n" + formatHelper);
                                } // if

                                return true;
                            } // if
                        } // if
                        // Leaving this case leads on to the base Field check after the switch.
                        break;
					} // case

                    case JobItem.ItemType.Date:
                    case JobItem.ItemType.DateTime:
                        {
                            testValue = MiscFunc.ByteArrayToString(theValue);

                            // MiscFunc.IsDate guards the conversion below. The en-GB parse reads
                            // the day before the month.
                            if (!MiscFunc.IsDate(testValue))
                            {
                                resultMessage = "Value '" + testValue + "' is not a valid date/time";
                                return true;
                            } // if

                            DateTime testDateValue = Convert.ToDateTime(testValue, CultureInfo.CreateSpecificCulture("en-GB"));

                            // Check testValue against this.mindate/maxdate if they are not null
                            string minValue = GetMinValue();

                            // A bound that is null, empty or not accepted by MiscFunc.IsDate is
                            // ignored, leaving that side open.
                            if ((minValue != null) &&
                                (minValue != "") && MiscFunc.IsDate(minValue))
                            {
                                // Convert.ToDateTime uses the en-GB culture
                                DateTime minTestValue = Convert.ToDateTime(minValue, CultureInfo.CreateSpecificCulture("en-GB"));

                                if (testDateValue < minTestValue)
                                {
                                    // DateTime.ToString() in this message uses the current
                                    // culture, not en-GB.
                                    resultMessage = "Value '" + testDateValue.ToString() + "' is less than the minimum allowed '" + minTestValue.ToString() + "'";
                                    return true;
                                } // if
                            } // if

                            string maxValue = GetMaxValue();

                            if ((maxValue != null) &&
                                (maxValue != "") && MiscFunc.IsDate(maxValue))
                            {
                                // Convert.ToDateTime uses the en-GB culture
                                DateTime maxTestValue = Convert.ToDateTime(maxValue, CultureInfo.CreateSpecificCulture("en-GB"));

                                if (testDateValue > maxTestValue)
                                {
                                    resultMessage = "Value '" + testDateValue.ToString() + "' is greater than the maximum allowed '" + maxTestValue.ToString() + "'";
                                    return true;
                                } // if
                            } // if
                            break;
                        } // case
                } // switch


                // Runs only after the type-specific rules pass. On failure, the message from this
                // call is replaced by GetLastError() from the base.
                if (!CanSetFieldValueFromBytes(theValue, ref result, ref resultMessage))
                {
                    resultMessage = GetLastError();
                    return true;
                } // if

                // OK at this point everything has passed, so we are OK to sing out
                result = true;

                return true;
            } // try

            catch (Exception e)
            {
                // Errors from parsing, the regex or the base check end here. The caller sees false
                // and the full exception text, with result as it was last set.
                resultMessage = "CanValueBeSet(): " + e.ToString();

                return false;
            } // catch

        } // CanValueBeSet

        public int GetJobID()
        {
            return jobID;
        } // GetJobID()

        public int GetJobItemID()
        {
            return jobItemID;
        } // GetJobItemID()

        public int GetGroupID()
        {
            return groupID;
        } // GetGroupID()

        public MandatoryState GetMandatoryState()
        {
            return mandatoryState;
        } // GetMandatoryState

        /// <summary>
        /// Indexes mandatoryStrings by the enum's numeric value; a value outside 0 to 2 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string GetMandatoryString()
        {
            return mandatoryStrings[(int)mandatoryState];
        } // GetMandatoryString

        public DependancyInfo GetDependancyInfo()
        {
            return dependancyInfo;
        } // GetDependancyInfo()

        public string GetNotes()
        {
            return notes;
        } // GetNotes()

        /// <summary>
        /// Returns the stored list itself, so a caller's changes alter this detail.
        /// </summary>
        public List<String> GetJobActionValues()
        {
            return jobActionValues;
        } // GetJobActionValues()

        /// <summary>
        /// Returns the live list, so indices added through it are the same ones AddDependantIndex
        /// appends to.
        /// </summary>
        public List<int> GetDependantIndices()
        {
            return dependantIndices;
        } // GetDependantIndices()

        public int GetMinimumLength()
        {
            return minLength;
        } // GetMinimumLength()

        public int GetMaximumLength()
        {
            return maxLength;
        } // GetMaximumLength()

        public string GetFormatExpression()
        {
            return formatExpression;
        } // GetFormatExpression()

        public string GetFormatHelper()
        {
            return formatHelper;
        } // GetFormatHelper()

        public DateTime GetValueLastChanged()
        {
            return valueLastChanged;
        } // GetValueLastChanged()

        public string GetDataInputSource()
        {
            return dataInputSource;
        } // GetDataInputSource()

        /// <summary>
        /// A scratch flag kept only on the instance. It is false until
        /// SetTmpDependancyCriteriaMetResult is called, and the constructors never touch it.
        /// </summary>
        public bool GetTmpDependancyCriteriaMetResult()
        {
            return dependantCriteriaMetResult;
        } // GetTmpDependancyCriteriaMetResult()

        public void SetJobID(int newJobID)
        {
            jobID = newJobID;
        } // SetJobID()

        public void SetJobItemID(int newJobItemID)
        {
            jobItemID = newJobItemID;
        } // SetJobItemID()

        public void SetGroupID(int newGroupID)
        {
            groupID = newGroupID;
        } // SetGroupID()

        public void SetMandatoryState(MandatoryState newMandatoryState)
        {
            mandatoryState = newMandatoryState;
        } // SetMandatoryState()

        public void SetDependancyInfo(DependancyInfo newDependancyInfo)
        {
            dependancyInfo = newDependancyInfo;
        } // SetDependancyInfo()

        public void SetNotes(string newNotes)
        {
            notes = newNotes;
        } // SetNotes()

        public void SetJobActionValues(List<string> newJobActionValues)
        {
            jobActionValues = newJobActionValues;
        } // SetJobActionValues()

        public void SetDependantIndices(List<int> newDependantIndices)
        {
            dependantIndices = newDependantIndices;
        } // SetDependantIndices()

        public void SetMinLength(int newMinLength)
        {
            minLength = newMinLength;
        } // SetMinLength()

        public void SetMaxLength(int newMaxLength)
        {
            maxLength = newMaxLength;
        } // SetMaxLength()

        public void SetFormatExpression(string newFormatExpression)
        {
            formatExpression = newFormatExpression;
        } // SetFormatExpression()

        public void SetFormatHelper(string newFormatHelper)
        {
            formatHelper = newFormatHelper;
        } // SetFormatHelper()

        public void SetValueLastChanged(DateTime newValueLastChanged)
        {
            valueLastChanged = newValueLastChanged;
        } // SetValueLastChanged()

        public void SetDataInputSource(string newDataInputSource)
        {
            dataInputSource = newDataInputSource;
        } // SetDataInputSource()

        public void SetTmpDependancyCriteriaMetResult(bool newValue)
        {
            dependantCriteriaMetResult = newValue;
        } // SetTmpDependancyCriteriaMetResult()

        public void ClearValueLastChanged()
        {
            valueLastChanged = MiscFunc.GetNullDate();
        } // ClearValueLastChanged()

        /// <summary>
        /// Exact equality with the marker date; any other value, however early, counts as set.
        /// </summary>
        public bool ValueLastChangedIsNull()
        {
            return (valueLastChanged == MiscFunc.GetNullDate());
        } // ValueLastChangedIsNull()



        /// <summary>
        /// Keeps a dependency type and a detail index in step. An index of -2 means None, -1 means
        /// Multiple, and any other index means Single, naming the detail depended on.
        /// Job.GetGuardianJobDetail reads DetailIndex and treats only values of zero or more as a
        /// guardian.
        /// </summary>
        public class DependancyInfo
        {
            private DependancyType type;

            /// <summary>
            /// Both markers are negative so they cannot clash with a real position in the job's
            /// detail list.
            /// </summary>
            const int DetailIndexValueForNoType = -2;
            const int DetailIndexValueForMultipleType = -1;

            private int detailIndex;
            private string theValue;


            public DependancyInfo(DependancyType newType)
            {
                // The index is worked out from the type, so passing Single throws from here; a
                // Single dependency has to be built with one of the index constructors.
                CommonConstructorNoIndexSpecified(newType, null);
            } // DependancyInfo()

            public DependancyInfo(DependancyType newType, string newValue)
            {
                CommonConstructorNoIndexSpecified(newType, newValue);
            } // DependancyInfo()


            /// <summary>
            /// The type is worked out from the index. For example, 4 gives Single pointing at
            /// detail 4, -1 gives Multiple and -2 gives None. Other negatives, such as -5, also
            /// give Single.
            /// </summary>
            public DependancyInfo(int newDetailIndex)
            {
                CommonConstructorNoTypeSpecified(newDetailIndex, null);
            } // DependancyInfo()

            public DependancyInfo(int newDetailIndex, string newValue)
            {
                CommonConstructorNoTypeSpecified(newDetailIndex, newValue);
            } // DependancyInfo()

            public void CommonConstructorNoIndexSpecified(DependancyType newType, string newValue)
            {
                // This start value never survives, because GetIndexFromType either sets the index
                // or throws.
                int theDependancyTypeAsIndex = -1;

                GetIndexFromType(newType, ref theDependancyTypeAsIndex);
                CommonConstructor(newType, theDependancyTypeAsIndex, newValue);
            } // CommonConstructorNoIndexSpecified


            public void CommonConstructorNoTypeSpecified(int newDetailIndex, string newValue)
            {
                DependancyType theTypeFromIndex = DependancyType.Single;
                GetTypeFromIndex(newDetailIndex, ref theTypeFromIndex);

                CommonConstructor(theTypeFromIndex, newDetailIndex, newValue);
            } // CommonConstructorNoTypeSpecified()


            public void CommonConstructor(DependancyType newType, int newDetailIndex, string newValue)
            {
                type = newType;
                detailIndex = newDetailIndex;
                theValue = newValue;
            } // CommonConstructor()


            private void GetIndexFromType(DependancyType newType, ref int resultIndex)
            {
                switch (newType)
                {
                    case DependancyType.None:
                        resultIndex = DetailIndexValueForNoType;
                        break;

                    case DependancyType.Multiple:
                        resultIndex = DetailIndexValueForMultipleType;
                        break;

                    case DependancyType.Single:
                        throw new Exception("JobDetail.DependancyInfo.GetIndexFromType()Cannot infer detail index from Single type");

                    // Reached only for values cast from numbers outside the three declared
                    // members.
                    default:
                        throw new Exception("JobDetail.DependancyInfo.GetIndexFromType()Unhandled type '" + type.ToString() + "'");
                } // switch
            } // GetIndexFromType()


            private void GetTypeFromIndex(int newDetailIndex, ref DependancyType resultType)
            {
                // Single is the fallback for every index that is not one of the two markers.
                resultType = DependancyType.Single;

                if (newDetailIndex == DetailIndexValueForNoType)
                {
                    // This is 'none'
                    resultType = DependancyType.None;
                    return;
                } // if

                if (newDetailIndex == DetailIndexValueForMultipleType)
                {
                    // This is 'multiple'
                    resultType = DependancyType.Multiple;
                    return;
                } // if
            } // GetTypeFromIndex()


            /// <summary>
            /// The Type and DetailIndex setters each change only their own field. Setting
            /// DetailIndex to -1 does not make Type Multiple, so callers must keep the pair
            /// consistent themselves.
            /// </summary>
            public DependancyType Type
            {
                get
                {
                    return this.type;
                }

                set
                {
                    type = value;
                }
            }

            public int DetailIndex
            {
                get
                {
                    return this.detailIndex;
                }

                set
                {
                    detailIndex = value;
                }
            }

            /// <summary>
            /// Stored as given, and null when the constructor used did not take a value.
            /// </summary>
            public String Value
            {
                get
                {
                    return this.theValue;
                }

                set
                {
                    theValue = value;
                }
            }

        } // DependancyInfo

        public enum DependancyType
        {
            None = 0,
            Single = 1,
            Multiple = 2
        } // DependancyType
    } // JobDetail
} // Origin.iJob2
