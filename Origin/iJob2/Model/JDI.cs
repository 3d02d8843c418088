using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using Origin.GenLib;

namespace Origin.iJob2.Model
{
	public class JDI
	{
		#region Class Variables
		//this is a bit like the globals that a JobDetailsView would use if it had global variables
		//more information about each is held in JobDetailInfos where a JobDetailInfo
		//is a structure which only holds the data for a specific type of JobDetail.
		//Common info holds data which pertains to all of the JobDetail types but
		//only one of the JobDetail types e.g List/Photograph/Text/Signature/etx
		//NOTE: These variables are here temporarily.  They should be placed
		//      in a separate class which stores UI-type data so that
		//      we don't mix UI with non-UI variables.  We should also
		//      create something like UICommonDetailInfo which will
		//      hold all of its own non-UI-specific JobInfo.
		private CommonDetailInfo				_commonInfo;
		private ListDetailInfo					_jdListDetailInfo;
		private GPSDetailInfo					_jdGPSDetailInfo;
		private DateDetailInfo					_jdDateDetailInfo;
		private PhotoDetailInfo					_jdPhotoDetailInfo;
		private TextDetailInfo					_jdTextDetailInfo;
		private SketchDetailInfo				_jdSketchDetailInfo;
		private BarcodeDetailInfo				_jdBarcodeDetailInfo;
		private BusLogicCore					_busLogic = null;
		public GPSPrecisionScale				GPSPrecisionScale;

		/// <summary>
		/// Copied into each photo detail when it loads, so changing it affects only details loaded
		/// afterwards.
		/// </summary>
		public	int	MaxPhotosPerDetail = 1;

		/// <summary>
		/// Sublist clearing stops with a failure if it goes deeper than this, which also guards
		/// against dependency cycles.
		/// </summary>
		private const int						MaximumListRecursionLevel = 10;

		/// <summary>
		/// Row 0 gives metre-scale bands of 1, 2, 4 and 6; row 1 gives bands of 1, 5, 10 and 20.
		/// Each number is the lower bound of the next band.
		/// </summary>
		private int[,]							_gpsPrecisionBoundaries =
		{
			//1metre       2 metres      4 metres       6 metres        5 metres     10 metres     20 metres      30 metres
			{ 1,2,4,6 },{ 1,5,10,20 }
		};
		#endregion




		//This function cannot throw an exception because it is always outside catches and throws
		//in a destructor.
		public JDI(BusLogicCore newBusLogic)
		{
			//Can't do anything fancy here like false=BaseClass.Failure() because it will throw
			//an exception because this ctor is outside a try..catch because it's created
			//in form.designer.cs which will have a try..catch outside which creates
			//this ctor inside a try catch block.
			_busLogic = newBusLogic;

			_commonInfo = new CommonDetailInfo();
			_jdListDetailInfo = new ListDetailInfo();
			_jdGPSDetailInfo = new GPSDetailInfo();
			_jdDateDetailInfo = new DateDetailInfo();
			_jdPhotoDetailInfo = new PhotoDetailInfo();
			_jdTextDetailInfo = new TextDetailInfo();
			_jdSketchDetailInfo = new SketchDetailInfo();
			_jdBarcodeDetailInfo = new BarcodeDetailInfo();
		}





		#region JobDetail Paging Methods
		//Finds the next detail index to load on the Detail Entry view
		public bool FindNewJobDetail(bool forwards, bool showNextUnanswered, ref int newJobDetailIndex, ref bool endOfDetails)
		{
			try
			{
				endOfDetails = false;
				GDIResult result = GDIResult.Success;

				// The search starts from the current index. On NoMore, newJobDetailIndex is
				// whatever the business logic left in it, so callers should check endOfDetails
				// first.
				newJobDetailIndex = _commonInfo.currentJobDetailIndex;
				bool success;

				if (forwards)
				{
					if (showNextUnanswered == true)
						success = _busLogic.GetNextUnansweredDetailIndex(_commonInfo.currentJob, true, ref newJobDetailIndex, ref result);
					else
						success = _busLogic.GetNextDetailIndex(_commonInfo.currentJob, true, ref newJobDetailIndex, ref result);
				}
				else
				{
					success = _busLogic.GetPreviousDetailIndex(_commonInfo.currentJob, true, ref newJobDetailIndex, ref result);
				}

				if (success == false)
					return Failure("FindNewJobDetail", "GetNext/PreviousDetailIndex(" + _commonInfo.currentJobDetailIndex.ToString() + ") failed with error: " + _busLogic.GetLastError());

				if (result == GDIResult.NoMore)
				{
					endOfDetails = true;

					// The "no more unanswered" event fires only when searching forwards for
					// unanswered details, the setting is on, and a handler is attached.
					if ((showNextUnanswered == true) && (_busLogic.iJob2Settings.nuqShowMessage == true) && (_commonInfo.NoMoreUnansweredQuestions != null))
						_commonInfo.NoMoreUnansweredQuestions(this, new EventArgs());
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("FindNewJobDetail", ex);
			}
		}





		//Loads a job detail ready for display and/or modification on the DetailEntry view
		public bool LoadNewJobDetail(int jobDetailIndex)
		{
			try
			{
				//Load in the new stuff
				if (LoadCommonInfo(jobDetailIndex) == false)
					return Failure("LoadNewJobDetail", GetLastError());
				
               // determine what values to load based on the item type
                switch (_commonInfo.jobItemType)
                {
	                case JobItem.ItemType.Text:
                    case JobItem.ItemType.Decimal:
                    case JobItem.ItemType.Integer:

	                    // load in the text detail info.
	                    if (LoadTextEntryInfo(ref _jdTextDetailInfo) == false)
							return Failure("LoadNewJobDetail", GetLastError());
	                    break;
	
                    case JobItem.ItemType.Barcode:

	                    // load in the barcode detail info.
	                    if(LoadBarcodeEntryInfo(ref _jdBarcodeDetailInfo) == false)
							return Failure("LoadNewJobDetail", GetLastError());	                    
	                    break;
	
                    case JobItem.ItemType.Photograph:
	                    // load in the photo detail info.
	                    if (LoadPhotographInfo(ref _jdPhotoDetailInfo) == false)
							return Failure("LoadNewJobDetail", GetLastError());
	                    break;

	                case JobItem.ItemType.AutoSignature:
                    case JobItem.ItemType.Signature:
	                    // load in the signature detail info.
	                    if (LoadSketchInfo(ref _jdSketchDetailInfo) == false)
							return Failure("LoadNewJobDetail", GetLastError());
	                    break;

                    case JobItem.ItemType.Date:
                    case JobItem.ItemType.DateTime:
	                    // load in the date detail info.
						if (LoadDateEntryInfo(ref _jdDateDetailInfo) == false)
							return Failure("LoadNewJobDetail", GetLastError());

                        // Time input is enabled only for DateTime. This also controls whether the
                        // time of day counts in change detection and in min/max checks.
                        _jdDateDetailInfo.EnableTimeInput = (_commonInfo.jobItemType == JobItem.ItemType.DateTime);
	                    break;

                    case JobItem.ItemType.List:
                    case JobItem.ItemType.SubList:
                    case JobItem.ItemType.MultiList:

	                    // load in the data for the list
	                    if (LoadListDetailInfo(ref _jdListDetailInfo) == false)
							return Failure("LoadNewJobDetail", GetLastError());
	                    break;

                    case JobItem.ItemType.GPS:

	                    // load in the gps detail info.
	                    if (LoadGPSInfo(ref _jdGPSDetailInfo) == false)
							return Failure("LoadNewJobDetail", GetLastError());
	                    break;

                    default:

	                    // Any unhandled item type fails the load here. ValidateEntry, SaveEntry,
	                    // HasEntryChanged and GetEntryValueAsByteArray must cover the same set of
	                    // types.
	                    return Failure("LoadNewJobDetail", "Unhandled case '" + _commonInfo.jobItemType.ToString() + "'");
                }

				return true;
			}
			catch (Exception ex)
			{
				return Failure("LoadNewJobDetail", ex);
			}
		}




		//Loads part of the data that is loaded when LoadNewJobDetail is called
		//This is called by the external displayer when it is refreshing its UI e.g
		//when the user has pressed Next/Prev or Skip or some other paging operation.
		private bool LoadCommonInfo(int jobDetailIndex)
		{
			try
			{
				// The range check guards GetJobDetail. CurrentJob must already be set or this
				// throws and is reported as a failure.
				if ((jobDetailIndex < 0) || (jobDetailIndex >= _commonInfo.currentJob.GetJobDetailsCount()))
					return Failure("LoadCommonInfo", "Job detail index ["+jobDetailIndex.ToString()+"] is outside the bounds of the array");

				JobDetail	newJobDetail;
				JobItem		newJobItem = null;
				newJobDetail = _commonInfo.currentJob.GetJobDetail(jobDetailIndex);

				if (_busLogic.GetJobItemFromJobDetail(newJobDetail, ref newJobItem) == false)
					return Failure("LoadCommonInfo", "Failed to get job item with error: " + _busLogic.GetLastError());
				
				// The return value is ignored. A failed read-only check leaves readOnlyMode as it
				// was for the previous detail.
				_busLogic.IsJobReadOnly(_commonInfo.currentJob, false, ref _commonInfo.readOnlyMode);
				
				_commonInfo.currentJobDetailIndex = jobDetailIndex;
				_commonInfo.currentJobDetail = newJobDetail;
				_commonInfo.jobItemType = newJobItem.GetItemType();
				_commonInfo.instruction = newJobItem.GetDescription();
				_commonInfo.notesFunctionality = true;		//pointless since it cannot be turned off
				_commonInfo.initialNotes = newJobDetail.GetNotes();
				// runningNotes starts equal to initialNotes, so edits to the notes alone are
				// detected by comparing the two.
				_commonInfo.runningNotes = _commonInfo.initialNotes;

                _commonInfo.mandatoryState = newJobDetail.GetMandatoryState();
                _commonInfo.forceMandatory = _busLogic.iJob2Settings.forceMandatoryItems;

		        return true;
			}
			catch (System.Exception ev)
			{
				return Failure("LoadCommonInfo", ev);
			}
		}




		//Loads extra info specifically for Text Based job details
		//returns false if the user cancels or logic returns an error
		private bool LoadTextEntryInfo(ref TextDetailInfo textEntryDetailInfo)
		{
			bool	setFieldValueOk = false;
			string	invalidMsg = "";

			try
			{
				textEntryDetailInfo = new TextDetailInfo();

				//get the format
				textEntryDetailInfo.FormatInfo = new JobDetailStrFormatInfo(	((Field)_commonInfo.currentJobDetail).GetMinValue(),
																				((Field)_commonInfo.currentJobDetail).GetMaxValue(),
																				_commonInfo.currentJobDetail.GetMinimumLength(), 
																				_commonInfo.currentJobDetail.GetMaximumLength(),
																				_commonInfo.currentJobDetail.GetFormatExpression(),
																				_commonInfo.currentJobDetail.GetFormatHelper());

				//Make sure there is a length so we don't get the ".Replace" bug in UC_DetailEntryText
				//ONLY DO THIS FOR THIS TYPE
				if (	(textEntryDetailInfo.FormatInfo.MaxLength < 0) || 
						(textEntryDetailInfo.FormatInfo.MaxLength > JobDetail.MaxTextValueLength)	)
					textEntryDetailInfo.FormatInfo.MaxLength = JobDetail.MaxTextValueLength;

				FieldType fieldType;
				byte[] currentFieldVal = ((Field)_commonInfo.currentJobDetail).GetFieldValueAsByteArray();

				// Null and empty byte arrays both load as "". This keeps the initial/current
				// comparison for change detection string-based.
				if ((currentFieldVal == null) || (currentFieldVal.Length == 0))
					textEntryDetailInfo.InitialTextValue = "";
				else
					textEntryDetailInfo.InitialTextValue = MiscFunc.ByteArrayToString(currentFieldVal);

				//check field type
				fieldType = FieldType.I;

				switch (_commonInfo.jobItemType)
				{
                        case JobItem.ItemType.Decimal:
	                        fieldType = FieldType.N;
	                        break;
                        case JobItem.ItemType.Integer:
	                        fieldType = FieldType.I;
	                        break;
                        case JobItem.ItemType.Text:
	                        fieldType = FieldType.S;
	                        break;
				}
				
				// Create a field to check the text matches the job item type
				textEntryDetailInfo.FieldValue = new Field(	1,
															"fldValue",
															"Field Value",
															fieldType,
															true,
															textEntryDetailInfo.FormatInfo.MinValue,
															textEntryDetailInfo.FormatInfo.MaxValue, null, null, false);

				// The stored value is run through the same check on load. A value saved earlier
				// that no longer fits the field stops the detail from loading at all.
				if (textEntryDetailInfo.FieldValue.SetFieldValueFromString(textEntryDetailInfo.InitialTextValue, ref setFieldValueOk, ref invalidMsg) == false)
					return Failure("LoadTextEntryInfo", textEntryDetailInfo.FieldValue.GetLastError());

				if (setFieldValueOk == false)
					return Failure("LoadTextEntryInfo", "Cannot set initial field value with error [" + invalidMsg + "]");

				// set the real text that we need to display and update.
				textEntryDetailInfo.TextValue = textEntryDetailInfo.InitialTextValue;

				return true;
			}
			catch (System.Exception ev)
			{
				return Failure("LoadTextEntryInfo", ev);
			}
		}





		//Loads extra info specifically for Barcode Based job details
		//returns false if the user cancels or logic returns an error
		private bool LoadBarcodeEntryInfo(ref BarcodeDetailInfo barcodeEntryDetailInfo)
		{
			bool	setFieldValueOk = false;
			string	invalidMsg = "";

			try
			{
				barcodeEntryDetailInfo = new BarcodeDetailInfo();

				//get the format
				barcodeEntryDetailInfo.FormatInfo = new JobDetailStrFormatInfo(	((Field)_commonInfo.currentJobDetail).GetMinValue(),
																				((Field)_commonInfo.currentJobDetail).GetMaxValue(),
																				_commonInfo.currentJobDetail.GetMinimumLength(), 
																				_commonInfo.currentJobDetail.GetMaximumLength(),
																				_commonInfo.currentJobDetail.GetFormatExpression(),
																				_commonInfo.currentJobDetail.GetFormatHelper());
				
				//Make sure there is a length so we don't get the ".Replace" bug in UC_DetailEntryText
				//ONLY DO THIS FOR THIS TYPE
				if ((barcodeEntryDetailInfo.FormatInfo.MaxLength < 0) || (barcodeEntryDetailInfo.FormatInfo.MaxLength > JobDetail.MaxTextValueLength))
				{
					barcodeEntryDetailInfo.FormatInfo.MaxLength = JobDetail.MaxTextValueLength;
				}

				byte[] currentFieldVal = ((Field)_commonInfo.currentJobDetail).GetFieldValueAsByteArray();
				var dataInputSourceStr = _commonInfo.currentJobDetail.GetDataInputSource();
				
				//initial
				BarcodeInfo.BarcodeJobDetailState state;
				if ((currentFieldVal == null) || (currentFieldVal.Length == 0))
				{
					barcodeEntryDetailInfo.BarcodeInitialInfo = new BarcodeInfo();
					barcodeEntryDetailInfo.BarcodeInfo = new BarcodeInfo();

					if (!string.IsNullOrEmpty(dataInputSourceStr))
					{
						// IsDefined is also required because TryParse accepts any numeric string.
						// For example, "99" parses even if no member has that value.
						if (Enum.TryParse<BarcodeInfo.BarcodeJobDetailState>(dataInputSourceStr, out state) && Enum.IsDefined(typeof(BarcodeInfo.BarcodeJobDetailState), state))
 						{
							barcodeEntryDetailInfo.BarcodeInitialInfo.state = state;
							barcodeEntryDetailInfo.BarcodeInfo.state = state;
						}
						else
						{
							return Failure("LoadBarcodeEntryInfo", "Unable to parse barcode input state");
						}
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(dataInputSourceStr))
					{
						if (Enum.TryParse<BarcodeInfo.BarcodeJobDetailState>(dataInputSourceStr, out state) && Enum.IsDefined(typeof(BarcodeInfo.BarcodeJobDetailState), state))
						{
							barcodeEntryDetailInfo.BarcodeInitialInfo = new BarcodeInfo(MiscFunc.ByteArrayToString(currentFieldVal), state);
							barcodeEntryDetailInfo.BarcodeInfo = new BarcodeInfo(MiscFunc.ByteArrayToString(currentFieldVal), state);
						}
						else
						{
							return Failure("LoadBarcodeEntryInfo", "Unable to parse barcode input state");
						}
					}
					else
					{// We need this else so that the default type is created when there is no input source
						barcodeEntryDetailInfo.BarcodeInitialInfo = new BarcodeInfo(MiscFunc.ByteArrayToString(currentFieldVal));
						barcodeEntryDetailInfo.BarcodeInfo = new BarcodeInfo(MiscFunc.ByteArrayToString(currentFieldVal));
					}
				}

				// Create a field to check the text matches the job item type
				barcodeEntryDetailInfo.FieldValue = new Field(	1,
																"fldValue",
																"Field Value",
																FieldType.S,
																true,
																barcodeEntryDetailInfo.FormatInfo.MinValue,
																barcodeEntryDetailInfo.FormatInfo.MaxValue, null, null, false);

				// With no stored value this validates the default barcode of a fresh BarcodeInfo.
				if (barcodeEntryDetailInfo.FieldValue.SetFieldValueFromString(barcodeEntryDetailInfo.BarcodeInitialInfo.barcode, ref setFieldValueOk, ref invalidMsg) == false)
					return Failure("LoadBarcodeEntryInfo", barcodeEntryDetailInfo.FieldValue.GetLastError());

				if (setFieldValueOk == false)
					return Failure("LoadBarcodeEntryInfo", "Cannot set initial field value with error [" + invalidMsg + "]");

				return true;
			}
			catch (System.Exception ev)
			{
				return Failure("LoadBarcodeEntryInfo", ev);
			}
		}





		//Loads extra info specifically for Signature based job details
		private bool LoadSketchInfo(ref SketchDetailInfo signatureDetailInfo)
		{
			try
			{
				// The info object is reused, not recreated, so any field not set here keeps its
				// value from the previous detail.
				if (_commonInfo.jobItemType == JobItem.ItemType.AutoSignature)
					signatureDetailInfo.SketchType = SketchType.Sketch;
				else
					signatureDetailInfo.SketchType = SketchType.Signature;

				signatureDetailInfo.MaxNoOfPoints = 3000;
				byte[] currentFieldVal = ((Field)_commonInfo.currentJobDetail).GetFieldValueAsByteArray();

				// Only a null value leaves SketchData null; an empty array is still parsed. A null
				// SketchData makes HasSignatureBeenEntered and GetSignatureEntryValueAsByteArray
				// throw, and that throw is returned as a failure.
				if (currentFieldVal != null)
				{
					signatureDetailInfo.InitialSketchData = new Sketch(signatureDetailInfo.MaxNoOfPoints, 100, 100);
					signatureDetailInfo.SketchData = new Sketch(signatureDetailInfo.MaxNoOfPoints, 100, 100);
					
					//create the sketch, a signature being a large sized sketch
					if ((signatureDetailInfo.SketchData.SetDataFromOSF(currentFieldVal) == false) || (signatureDetailInfo.InitialSketchData.SetDataFromOSF(currentFieldVal) == false))
						return Failure("LoadSketchInfo", "Cannot set initial field value.");
				}
				else
				{
					signatureDetailInfo.SketchData = null;
					signatureDetailInfo.InitialSketchData = null;
				}

				return true;				
			}
			catch (System.Exception ev)
			{
				return Failure("LoadSketchInfo", ev);
			}
		}





		//Loads extra info specifically for Photograph based job details
		private bool LoadPhotographInfo(ref PhotoDetailInfo photoDetailInfo)
		{
			try
			{
                // The photo bytes are loaded on demand and must be released through
                // UnloadJobDetail when leaving the detail.
                if (_busLogic.GetPhotographJobDetailValue(_commonInfo.currentJobDetail) == false)
                    return Failure("LoadPhotographInfo", "Failed to retrieve 'Photo' Job Detail bytes for Detail with ID " + ((Field)_commonInfo.currentJobDetail).GetID().ToString() + ", with error: " + _busLogic.GetLastError());

	   			byte[] val = ((Field)_commonInfo.currentJobDetail).GetFieldValueAsByteArray();

	   			// Initial and current data start as the same array reference. Change detection
	   			// relies on PhotoData being replaced rather than edited in place, since in-place
	   			// edits would change both.
	   			photoDetailInfo.InitialPhotoData = val;            
	   			photoDetailInfo.PhotoData = val;
	   			photoDetailInfo.PhotoDialogState = PhotoDialogState.Idle;
                photoDetailInfo.MaxPhotos = MaxPhotosPerDetail;  

				return true;
			}
			catch (System.Exception ev)
			{
				return Failure("LoadPhotographInfo", ev);
			}
		}





		//Loads extra info specifically for Date based job details
		private bool LoadDateEntryInfo(ref DateDetailInfo dateDetailInfo)
		{
			try
			{
				dateDetailInfo.StrMaxDateTimeValue = ((Field)_commonInfo.currentJobDetail).GetMaxValue();
				dateDetailInfo.StrMinDateTimeValue = ((Field)_commonInfo.currentJobDetail).GetMinValue();

				byte[] currentFieldVal = ((Field)_commonInfo.currentJobDetail).GetFieldValueAsByteArray();

				string initialDateTimeString = "";
				if (currentFieldVal != null)
					initialDateTimeString = MiscFunc.ByteArrayToString(currentFieldVal);

				//2006-02-06 hmm, this dd/MM/yyyy HH:mm conversion is interesting.  Since
				//           we can't even GetDateTimeFromString for anything above date limitations
				//           in the CE OS (0 <= year <= 9999), I'm just going to leave it as is, even
				//           if this doesn't look totally compliant with the way VB would work with
				//           a dd.MM.yyyy HH:mm, with a short time.
				if ((_busLogic.GetDateTimeFromString(initialDateTimeString, ref dateDetailInfo.DateTimeValue) == false) || (_busLogic.GetDateTimeFromString(initialDateTimeString, ref dateDetailInfo.InitialDateTimeValue) == false))
				{
					return Failure("LoadDateEntryInfo", "Could not convert datetime from string to DateTime object. String '" + initialDateTimeString + "' is not a valid date/time");
				}

				return true;
			}
			catch (System.Exception ev)
			{
				return Failure("LoadDateEntryInfo", ev);
			}
		}





		//Loads extra info specifically for GPS based job details
		private bool LoadGPSInfo(ref GPSDetailInfo gpsDetailInfo)
		{
			try
			{
				byte[] currentFieldVal = ((Field)_commonInfo.currentJobDetail).GetFieldValueAsByteArray();

				if (currentFieldVal != null)
				{
					// Two separate GPSInfo objects are built so edits to GPSInfo leave the initial
					// copy intact for HasGPSDataChanged.
					gpsDetailInfo.GPSInfo = new GPSInfo(MiscFunc.ByteArrayToString(currentFieldVal));
					gpsDetailInfo.GPSInitialInfo = new GPSInfo(MiscFunc.ByteArrayToString(currentFieldVal));
				}
				else
				{
					gpsDetailInfo.GPSInfo = new GPSInfo();
					gpsDetailInfo.GPSInitialInfo = new GPSInfo();
				}

				return true;
			}
			catch (System.Exception ev)
			{
				return Failure("LoadGPSInfo", ev);
			}
		}





		//Loads extra info specifically for List based job details
		private bool LoadListDetailInfo(ref ListDetailInfo listDetailInfo)
		{
			try
			{
				int		listId = -1;

				if (_busLogic.GetListIDFromJobDetail(_commonInfo.currentJob, _commonInfo.jobItemType, _commonInfo.currentJobDetail, ref listId) == false)
					return Failure("LoadListDetailInfo", "Failed to retrieve list ID for detail["+_commonInfo.currentJobDetailIndex.ToString()+"].  DetailID " + ((Field)_commonInfo.currentJobDetail).GetID().ToString() + ", with error: " + _busLogic.GetLastError());

				// Retrieve the items for the list.
				List<ListItemToView> 	listItems = null;
				if (_busLogic.LoadListItems(listId, false, ref listItems) == false)
  					return Failure("LoadListDetailInfo", _busLogic.GetLastError());

				// Get selected state from job detail.
				string jobDetailValue = "";

				if (_busLogic.GetDetailValueAsString(_commonInfo.currentJobDetail, ref jobDetailValue) == false)
					return Failure("LoadListDetailInfo", _busLogic.GetLastError());

				// An empty stored value gives null indices, meaning no selection. A code missing
				// from the list fails the load.
				if (GetSelectedListItemIndices(_commonInfo.jobItemType, jobDetailValue, listItems, ref listDetailInfo.InitialItemIndices) == false)
					return Failure("LoadListDetailInfo","Could not get selected list items for detail index "+_commonInfo.currentJobDetailIndex.ToString()+": " + GetLastError()); 
				
				// Set the current selections.
				listDetailInfo.SelectedItemIndices = null;
				if (listDetailInfo.InitialItemIndices != null)
				{
					// The selection is a copy, so edits to SelectedItemIndices do not affect
					// InitialItemIndices, which change detection compares against.
					listDetailInfo.SelectedItemIndices = new int[listDetailInfo.InitialItemIndices.Length]; 
					Array.Copy(listDetailInfo.InitialItemIndices,
		   							0,
		   							listDetailInfo.SelectedItemIndices,
		   							0,
		   							listDetailInfo.InitialItemIndices.Length);
				}

				listDetailInfo.ListItems = listItems;
					
				// List and SubList allow a single selection; only MultiList allows several.
				listDetailInfo.SelectionType = (_commonInfo.jobItemType == JobItem.ItemType.MultiList) ? ListSelectionType.Multiple : ListSelectionType.Single;
		    
				listDetailInfo.FormatInfo = new JobDetailStrFormatInfo(	((Field)_commonInfo.currentJobDetail).GetMinValue(),
																		((Field)_commonInfo.currentJobDetail).GetMaxValue(),
																		_commonInfo.currentJobDetail.GetMinimumLength(), 
																		_commonInfo.currentJobDetail.GetMaximumLength(),
																		_commonInfo.currentJobDetail.GetFormatExpression(),
																		_commonInfo.currentJobDetail.GetFormatHelper());

				return true;
			}
			catch (System.Exception ev)
			{
				return Failure("LoadListDetailInfo", ev);
			}
		}





		//Works out which index in the ListDetailInfo.Contents is selected as the initial item for the list
		//The selectedListItemIndices is a result which must be a valid array of indices which
		//already have space on the HEAP ready for storing the indices.  If there are no list items
		//selected or the list has no contents, it sets the selectedListItemIndices to null.
		//If the user has selected a bogus item which is not on the list, this just returns false
		//The caller decides what to do if this happens.
		//NOTE: listItems must be a valid array of list items relevant to the current list
		//NOTE: jobDetailValue is the VALUE of the list item stored in the JobDetail object
		//      we need to have the listItems already loaded when this is called, so we know
		//      which list indices are selected, since we can only get the CODES from the jobDetailValue string
		//      which then need to be matched using the list contents, in which case listItems is needed.
		private bool GetSelectedListItemIndices(JobItem.ItemType itemType, string jobDetailValue, List<ListItemToView> listItems, ref int[] selectedListItemIndices)
		{
			try
			{
				if (string.IsNullOrEmpty(jobDetailValue))
				{
					selectedListItemIndices = null;
					return true;
				}

				List<string> selectedListItemCodes = null;

				if (_busLogic.GetListOfListItemCodesFromString(itemType, jobDetailValue, ref selectedListItemCodes) == false)
					return Failure("GetSelectedListItemIndices", "Failed to get list of codes from '" + jobDetailValue + "'");

				if (_busLogic.GetListItemIndicesFromCodes(listItems, selectedListItemCodes, false, ref selectedListItemIndices) == false)
					return Failure("GetSelectedListItemIndices", "Failed to get list item indices from '" + jobDetailValue + "'");
				
				return true;
			}
			catch (System.Exception ev)
			{
				return Failure("GetSelectedListItemIndices", ev);
			}
		}
		#endregion





		#region Unloading
		//unloads a job detail in readiness to hide the job detail entry view
		public bool UnloadJobDetail()
		{
			try
			{
				bool success;

				// Only photos hold a resource that must be released. Unloading any other type
				// always succeeds.
				if (_commonInfo.jobItemType == JobItem.ItemType.Photograph)
					success = UnloadPhotographJobDetail();
				else
					success = true;
				
				if (success == false)
					return Failure("UnloadJobDetail", GetLastError());

				return true;
			}
			catch(Exception ex)
			{
				return Failure("UnloadJobDetail", ex);
			}
		}




		//Unloads the 'Photo' byte values held on the JobDetail and frees up the 'Photo' system database Blob.
		private bool UnloadPhotographJobDetail()
		{
			try
			{
				if (_busLogic.UnloadPhotographJobDetailValue(_commonInfo.currentJobDetail) == false)
   					return Failure("UnloadPhotographJobDetail", "Failed to unload 'Photo' Job Detail bytes for Detail with ID " + ((Field)_commonInfo.currentJobDetail).GetID().ToString() + ", with error: " + _busLogic.GetLastError()); 

				return true;
			}
			catch (Exception ex)
			{
				return Failure("UnloadPhotographJobDetail", ex);
			}
		}
		#endregion






		#region Entry Checking and Data Saving Routines
		//Performs a check to see if any data has been entered for the current job detail.
		//The result is the variable which stores an indication of whether a value has been entered or not.
		//The resultMsg (overload function) holds an error message if the value has not been entered 
		//and it needs to be displayed to the caller.
		//This function returns false if an error occurs and should be handled by the caller.
		private bool HasValueBeenEntered(ref bool result)
		{
			string unimportantMsg = null;

			return HasValueBeenEntered(ref result, ref unimportantMsg);
		}

		private bool HasValueBeenEntered(ref bool result, ref string resultMsg)
		{
			try
			{
				result = false;
				
				switch(_commonInfo.jobItemType)
				{
	                case JobItem.ItemType.Text:
                    case JobItem.ItemType.Decimal:
                    case JobItem.ItemType.Integer:

	                    if(HasTextValueBeenEntered(ref result, ref resultMsg) == false)
							return Failure("HasValueBeenEntered", GetLastError());
	                    break;

                    case JobItem.ItemType.Barcode:

	                    if(HasBarcodeValueBeenEntered(ref result, ref resultMsg) == false)
							return Failure("HasValueBeenEntered", GetLastError());	                    
	                    break;

                    case JobItem.ItemType.Photograph:

	                    if(HasPhotoBeenEntered(ref result, ref resultMsg) == false)
							return Failure("HasValueBeenEntered", GetLastError());	                    
	                    break;

                    case JobItem.ItemType.Signature:
                    case JobItem.ItemType.AutoSignature:
	                    // if there is not a signature object.

	                    if(HasSignatureBeenEntered(ref result, ref resultMsg) == false)
							return Failure("HasValueBeenEntered", GetLastError());
	                    break;

                    case JobItem.ItemType.Date:
                    case JobItem.ItemType.DateTime:

	                    if(HasDateValueBeenEntered(ref result, ref resultMsg) == false)
							return Failure("HasValueBeenEntered", GetLastError());
	                    break;

                    case JobItem.ItemType.GPS:

	                    if(HasGPSValueBeenEntered(ref result, ref resultMsg) == false)
							return Failure("HasValueBeenEntered", GetLastError());
	                    break;


                    case JobItem.ItemType.List:
                    case JobItem.ItemType.SubList:
                    case JobItem.ItemType.MultiList:

	                    if(HasListItemBeenEntered(ref result, ref resultMsg) == false)
							return Failure("HasValueBeenEntered", GetLastError());
	                    break;

                    default:
	                    return Failure("HasValueBeenEntered", "Unhandled case '" + _commonInfo.jobItemType.ToString() + "'");
                }

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasValueBeenEntered", ex);
			}
		}





		private bool HasListItemBeenEntered(ref bool result, ref string resultMsg)
		{
			try
			{
				// An empty selection is always null, never a zero-length array, at least for
				// selections made at load time.
				result = true;

				if (_jdListDetailInfo.SelectedItemIndices == null)
				{
					resultMsg = "You must select an item from the list";
					result = false;
					return true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasListItemBeenEntered", ex);
			}
		}





		private bool HasGPSValueBeenEntered(ref bool result, ref string resultMsg)
		{
			try
			{
				result = true;

				if (_jdGPSDetailInfo.GPSInfo.InfoEntered() == false)
				{
					resultMsg = "You must either accept a valid GPS fix or tick the box saying you cannot get a GPS fix";
					result = false;
					return true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasGPSValueBeenEntered", ex);
			}
		}





		private bool HasDateValueBeenEntered(ref bool result, ref string resultMsg)
		{
			try
			{
				result = true;

				// Only the date part is compared with the null date, so a null date carrying a
				// time of day still counts as unanswered.
				if (_jdDateDetailInfo.DateTimeValue.Date == MiscFunc.GetNullDate())
				{
					resultMsg = "A date value must be entered.";
					result = false;
					return true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasDateValueBeenEntered", ex);
			}
		}




		// Check the signature object member holds some values.
		private bool HasSignatureBeenEntered(ref bool result, ref string resultMessage)
		{
			try
			{
				result = true;

				// This needs SketchData to be non-null. It is null when the detail loaded with no
				// stored value.
				if (_jdSketchDetailInfo.SketchData.NoOfPoints == 0)
				{
					resultMessage = "You must enter a signature or sketch";
					result = false;
					return true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasSignatureBeenEntered", ex);
			}
		}





		// Check the photo object member holds some values.
		private bool HasPhotoBeenEntered(ref bool result, ref string resultMessage)
		{
			try
			{
				result = true;

				if(_jdPhotoDetailInfo.PhotoData == null || _jdPhotoDetailInfo.PhotoData.Length == 0)
				{
					resultMessage = "You must enter at least 1 photo";
					result = false;
					return true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasPhotoBeenEntered", ex);
			}
		}





		private bool HasTextValueBeenEntered(ref bool result, ref string resultMessage)
		{
			try
			{
				result = true;

				if (string.IsNullOrEmpty(_jdTextDetailInfo.TextValue))
				{
					resultMessage = "You must enter a value";
					result = false;
					return true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasTextValueBeenEntered", ex);
			}
		}





		private bool HasBarcodeValueBeenEntered(ref bool result, ref string resultMessage)
		{
			try
			{
				result = true;

				if (string.IsNullOrEmpty(_jdBarcodeDetailInfo.BarcodeInfo.barcode))
				{
					resultMessage = "You must enter a value";
					result = false;
					return true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasBarcodeValueBeenEntered", ex);
			}
		}
		#endregion


		#region ModValidate
		//to wrap all the validation and data saving into one function which is polymorphic for all job types
		//Also, this function returns an autoaction result e.g does the user need to take any
		//action to raise an automatic action.
		//The function is designed to allow the caller to decide what it wants to do if the ValidateEntry fails
		//e.g does the user need to be prompted and requested for auto action raise etc.
		public bool ValidateAndSave(ref bool raiseAutoAction, ref bool deleteAutoAction, ref bool vsuResult, ref string vsuResultMessage)
		{
			try 
			{

                // Read-only details skip validation and saving entirely and are always reported as
                // a successful result.
                if (IsCurrentDetailReadOnly() == false)
				{
					if (ValidateAndSaveEntry(ref raiseAutoAction, ref deleteAutoAction, ref vsuResult, ref vsuResultMessage) == false)
						return Failure("ValidateAndSave", "Failed to validate and save job detail entry: " + GetLastError());					

					if (vsuResult == false)
						return true;
				}

				// This is reached either for a read-only detail or after a valid save. An
				// auto-action removal still lands here with vsuResult true.
				vsuResult = true;
				vsuResultMessage = "Success";

				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("ValidateAndSave", ex);
			}
		}





		//does a straight forward save of all data for the job item
		private bool ValidateAndSaveEntry(ref bool raiseAutoAction, ref bool deleteAutoAction, ref bool vsResult, ref string vsResultMessage)
		{
			try
			{
				AutoActionResult	autoActionResult		= AutoActionResult.NoWorkNecessaryContinue;
				object				autoActionData			= null;
				
				// All outputs are reset first, so every early return leaves the caller with no
				// auto action to raise or delete and a failed validation, unless a later step sets
				// them.
				raiseAutoAction = deleteAutoAction = false;
				vsResult = false;
				if (ValidateEntry(ref vsResult, ref vsResultMessage) == false)
					return Failure("ValidateAndSaveEntry", GetLastError());

				if (vsResult == false)
					return true;

				//Check if this job uses any autoactions
				if (CheckForAutoActionRemoval(ref autoActionResult, ref autoActionData) == false)
					return false;

				switch(autoActionResult)
				{
						// When removal is needed, the entry is not saved here. The caller receives
						// deleteAutoAction=true and decides what to do; the value stays unsaved
						// until a later call.
						case AutoActionResult.NoWorkNecessaryCancel:
							vsResult = false;
							return true;

						case AutoActionResult.AutoActionNeedsDeleting:
							deleteAutoAction = true;
							return true;

						case AutoActionResult.NoWorkNecessaryContinue:
						default:
							if (SaveEntry() == false)
								return Failure("ValidateAndSaveEntry", GetLastError());

							//now check if we need to raise an auto action
							if (CheckForAutoActionCreation(ref raiseAutoAction) == false)
								return false;

							return true;
				}
			}
			catch (System.Exception ex)
			{
				return Failure("ValidateAndSaveEntry", ex);
			}
		}
		#endregion



		#region ValidateEntry
		//NOTE: This function retrieves all values from the UI container so it must be called before anything that changes
		//      the UI e.g drawing error messages onto the form
		//NOTE: THIS MUST ALWAYS RETURN TRUE OR FALSE, FOR SUCCESS/FAILURE OF THE VALIDATION ROUTINE, NEVER THE VALIDATION RESULT
		//This function is normally OS independent.
		private bool ValidateEntry(ref bool vResult, ref string vResultMessage)
		{
			try
			{
                //check if the item has been filled in, if it is mandatory
                if (IsCurrentDetailMandatoryForced() == true)
                {
                    if (HasValueBeenEntered(ref vResult, ref vResultMessage) == false)
	                    return Failure("ValidateEntry", GetLastError());

                    if (vResult == false)
	                    return true;
                }

                bool success;

				switch(_commonInfo.jobItemType)
				{
                    case JobItem.ItemType.Text:
                    case JobItem.ItemType.Decimal:
                    case JobItem.ItemType.Integer:

	                    success = ValidateTextEntry(ref vResult, ref vResultMessage);
	                    break;

                    case JobItem.ItemType.Barcode:

	                    success = ValidateBarcodeEntry(ref vResult, ref vResultMessage);
	                    break;

                    case JobItem.ItemType.Photograph:

	                    success = ValidatePhotograph(ref vResult, ref vResultMessage);
	                    break;

                    case JobItem.ItemType.Signature:
                    case JobItem.ItemType.AutoSignature:

	                    success = ValidateSignature(ref vResult, ref vResultMessage);
	                    break;

                    case JobItem.ItemType.Date:
                    case JobItem.ItemType.DateTime:

	                    success = ValidateDateEntry(ref vResult, ref vResultMessage);
	                    break;

                    case JobItem.ItemType.GPS:

	                    success = ValidateGPS(ref vResult, ref vResultMessage);
	                    break;

                    case JobItem.ItemType.List:
                    case JobItem.ItemType.SubList:
                    case JobItem.ItemType.MultiList:

	                    success = ValidateListEntry(ref vResult, ref vResultMessage);
	                    break;

                    default:
	                    return Failure("ValidateEntry", "Unhandled case '" + _commonInfo.jobItemType.ToString() + "'");
                }

				if (success == false)
					return Failure("ValidateEntry", GetLastError());

				//If the item didn't validate return true to let the caller know
				if (vResult == false)
					return true;

                //Do one more check on all job items.

                //Check notes.
                if (ValidateNotes(ref vResult, ref vResultMessage) == false)
	                return Failure("ValidateEntry", GetLastError());

                if (vResult == false)
	                return true;

				return true;
			}
			catch (Exception ex)
			{
				return Failure("ValidateEntry", ex);
			}
		}




		//Ensures that if the Item has a format, the selected list item codes are matched against the format
		//This is 100% platform independent
		private bool ValidateListEntry(ref bool valid, ref string invalidMessage)
		{
			try
			{
				valid = false;

				//perform list item validation

				// check the item against the format to ensure it matches.
				if (_jdListDetailInfo.FormatInfo.FormatExpression != null)
				{
   					List<string> selectedItemCodes = null;

					if (GetSelectedItemCodes(ref selectedItemCodes) == false)
						return Failure("ValidateListEntry", GetLastError()); 

					// If there are not any selected items then this can never fail the validation since that cannot cause
					// a csv containing a non-matching format so the validation can never fail.
					if (selectedItemCodes == null)
					{
						valid = true;
						return true;
					}

					//OK, there are multiple list item codes, we need to loop through them all while we validate all format stuff
					Regex validationRegExpr = new Regex(_jdListDetailInfo.FormatInfo.FormatExpression);
					// Each selected code must match on its own. The first mismatch stops the loop
					// and fails the whole entry.
					for (int loop = 0; loop < selectedItemCodes.Count; loop++)
					{	
						// Test the selected item value against the matching format.
						Match m = validationRegExpr.Match(selectedItemCodes[loop]);

						if (m.Success == false)
						{
							//error on regexpr validation
							invalidMessage = "The selected item does not match the required format.";

							if (selectedItemCodes.Count > 1)
								invalidMessage = "One of the selected items does not match the required format.";

							if (_jdListDetailInfo.FormatInfo.FormatDescription != null)
								invalidMessage = invalidMessage + "  The required format is:\r\n\r\n" + _jdListDetailInfo.FormatInfo.FormatDescription;

							return true;
						}
					}
				}

				valid = true;
				return true;
			}
			catch (Exception ex)
			{
				return Failure("ValidateListEntry", ex);
			}
		}




		//Ensures that a GPS reading has been entered when mandatory and that low precision readings are confirmed
		//This is 100% platform independent
		private bool ValidateGPS(ref bool valid, ref string invalidMessage)
		{
			try
			{
				valid = false;
				bool gpsInfoEntered = _jdGPSDetailInfo.GPSInfo.InfoEntered();

				// This repeats the mandatory check in HasGPSValueBeenEntered with the same
				// message, so a GPS detail fails here only if that earlier path is skipped.
				if (IsCurrentDetailMandatoryForced() && (gpsInfoEntered == false))
				{
					invalidMessage = "You must either accept a valid GPS fix or tick the box saying you cannot get a GPS fix";
					return true;
				}
				
				string precisionLowQuestion = null;

				if (GetPrecisionLowQuestionForUser(true, ref precisionLowQuestion) == false)
					return Failure("ValidateGPS", GetLastError());

				if (precisionLowQuestion != null)
				{
					// The prompt appears only for an accepted fix when a handler is attached. With
					// no handler, a low-precision reading is saved without asking.
					if (_jdGPSDetailInfo.GPSInfo.FixAccepted() && (_jdGPSDetailInfo.PrecisionLow != null))
					{
						LowPrecisionArgs args = new LowPrecisionArgs();

						args.Caption = "GPS Reading";
						args.Message = precisionLowQuestion;

						// A "no" from the user fails validation with an empty message, because the
						// prompt itself already told the user why.
						if (_jdGPSDetailInfo.PrecisionLow(this, args) == false)
						{
							invalidMessage = "";
							return true;
						}
					}
				}

				valid = true;
				return true;
			}
			catch (Exception ex)
			{
				return Failure("ValidateGPS", ex);
			}
		}



		//If there is a need to prompt the user for confirmation of low precison, this function
		//sets up the Question string which the caller can use to raise a 'Are you sure' prompt.
		//If no prompt is needed, the function leaves preicisonLowQuestion = NULL
		public bool GetPrecisionLowQuestionForUser(bool useSaveVerb, ref string precisionLowQuestion)
		{
			try
			{
				precisionLowQuestion = null;

				// A precision of exactly 0 also triggers the question. GPSPrecisionTooLow never
				// flags 0, and without this test a reading with no precision would be saved
				// without any prompt.
				if (GPSPrecisionTooLow(_jdGPSDetailInfo.GPSInfo.precision) || (_jdGPSDetailInfo.GPSInfo.precision == 0))
				{
					if (_jdGPSDetailInfo.GPSInfo.precision == 0)
					{
						precisionLowQuestion = "This GPS reading has no precision.";
					}
					else
					{
						precisionLowQuestion = "This GPS reading is rated as '" + GetGPSPrecisionDescription(_jdGPSDetailInfo.GPSInfo.precision) + "'.";
					}

					//Get save or accept string
					string	saveOrAccept;

					if (useSaveVerb)
						saveOrAccept = "save";
					else
						saveOrAccept = "accept";

					precisionLowQuestion = precisionLowQuestion + "  Are you sure you want to " + saveOrAccept + " this reading?";
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("GetPrecisionLowQuestionForUser", ex);
			}
		}




		//Ensures that if the Item has a format, the Date is >= Min Value and <= Max Value
		//This is 100% platform independent
		private bool ValidateDateEntry(ref bool valid, ref string invalidMessage)
		{
			try
			{

				valid = false;

				// The item does not need a date value; an empty date is not validated here.

				//perform date min > max eval
				if (_jdDateDetailInfo.DateTimeValue != MiscFunc.GetNullDate())
				{
					System.DateTime minTime;
					System.DateTime maxTime;

					if (string.IsNullOrEmpty(_jdDateDetailInfo.StrMinDateTimeValue) == false)
					{
						// convert the minimum time from a string to datetime object
						minTime = MiscFunc.GetNullDate();
						if (_busLogic.GetDateTimeFromString(_jdDateDetailInfo.StrMinDateTimeValue, ref minTime) == false)
							return Failure("ValidateDateEntry", "Could not convert mininmum datetime from string to DateTime object. String '" + _jdDateDetailInfo.StrMinDateTimeValue + "' is not a valid date/time.  Error was: " + _busLogic.GetLastError());

						if (_commonInfo.jobItemType == JobItem.ItemType.DateTime)
						{
							//DateTime tests are < minimum value only.  We must subtract 1 minute otherwise the user will not be able to
							//pick the time for the first iteration of the date.
							minTime = minTime.AddMinutes(-1.0D);

							if (_jdDateDetailInfo.DateTimeValue < minTime)
							{
								invalidMessage = "The entered date '" + _jdDateDetailInfo.DateTimeValue.ToString() + "' is less than the minimum allowed '" + minTime.ToString() + "'";
								return true;
							}
						}
						else
						{
							// Check the minimum as straight dates without times since the dates are attribute
							// with times but the user is only entering the date.

							//Get the date excluding time
							System.DateTime userDate = MiscFunc.GetNullDate();
							if (_busLogic.GetDateFromDateTime(_jdDateDetailInfo.DateTimeValue, ref userDate) == false)
								return Failure("ValidateDateEntry", "Could not convert current datetime '" + _jdDateDetailInfo.DateTimeValue.ToString() + "' to DateTime object without time portion. Error was: " + _busLogic.GetLastError());

							//Get the min date excluding time
							System.DateTime minDate = MiscFunc.GetNullDate();
							if (_busLogic.GetDateFromDateTime(minTime, ref minDate) == false)
								return Failure("ValidateDateEntry", "Could not convert minimum datetime '" + minTime.ToString() + "' to DateTime object without time portion. Error was: " + _busLogic.GetLastError());

							if (userDate < minDate)
							{
								invalidMessage = "The entered date '" + _jdDateDetailInfo.DateTimeValue.ToShortDateString() + "' is less than the minimum allowed '" + minDate.ToShortDateString() + "'";
								return true;
							}
						}
					}

					if (string.IsNullOrEmpty(_jdDateDetailInfo.StrMaxDateTimeValue) == false)
					{
						// convert the maximum time from a string to datetime object
						maxTime = MiscFunc.GetNullDate();
						if (_busLogic.GetDateTimeFromString(_jdDateDetailInfo.StrMaxDateTimeValue, ref maxTime) == false)
							return Failure("ValidateDateEntry", "Could not convert maximum datetime from string to DateTime object. String '" + _jdDateDetailInfo.StrMaxDateTimeValue + "' is not a valid date/time.  Error was: " + _busLogic.GetLastError());

						if (_commonInfo.jobItemType ==  JobItem.ItemType.DateTime)
						{
							//DateTime test is > maximum value only.  Not >= because it will give the false impression of a value entered
							//but be invalid if the maximum allowed date is entered because
							//it is for some reason saved as just the date part (or minus the
							//time when the user enters the date).
							if (_jdDateDetailInfo.DateTimeValue > maxTime)
							{
								invalidMessage = "The entered date '" + _jdDateDetailInfo.DateTimeValue.ToString() + "' is greater than the maximum allowed '" + maxTime.ToString() + "'";
								return true;
							}
						}
						else
						{
							// Check the maximum as straight dates without times since the dates are attribute
							// with times but the user is only entering the date.

							//Get the date excluding time
							System.DateTime userDate = MiscFunc.GetNullDate();
							if (_busLogic.GetDateFromDateTime(_jdDateDetailInfo.DateTimeValue, ref userDate) == false)
								return Failure("ValidateDateEntry", "Could not convert current datetime '" + _jdDateDetailInfo.DateTimeValue.ToString() + "' to DateTime object without time portion. Error was: " + _busLogic.GetLastError());

							//Get the max date excluding time
							System.DateTime maxDate = MiscFunc.GetNullDate();
							if (_busLogic.GetDateFromDateTime(maxTime, ref maxDate) == false)
								return Failure("ValidateDateEntry", "Could not convert maximum datetime '" + maxTime.ToString() + "' to DateTime object without time portion. Error was: " + _busLogic.GetLastError());

							if (userDate > maxDate)
							{
								invalidMessage = "The entered date '" + _jdDateDetailInfo.DateTimeValue.ToShortDateString() + "' is greater than the maximum allowed '" + maxDate.ToShortDateString() + "'";
								return true;
							}
						}
					}
				}

				valid = true;
				return true;
			}
			catch (Exception ex)
			{
				return Failure("ValidateDateEntry", ex);
			}
		}




		private bool ValidatePhotograph(ref bool valid, ref string invalidMessage)
		{
			valid = true;
			return true;
		}




		private bool ValidateSignature(ref bool valid, ref string invalidMessage)
		{
			valid = true;
			return true;
		}




		//Ensures that if the Item has a format, the Text is matched against the format
		//This is 100% platform independent
		private bool ValidateTextEntry(ref bool valid, ref string invalidMessage)
		{
			try
			{
				valid = false;

				//Formatting only occurs for non blank values, so a blank value is fine 
				if (string.IsNullOrEmpty(_jdTextDetailInfo.TextValue))
				{
					valid = true;
					return true;
				}

				// check that the item is value between the min and max
				if (_jdTextDetailInfo.FormatInfo.MinLength != -1)	//Don't like this -1 test, but that's how it used to be
				{
					if (_jdTextDetailInfo.TextValue.Length < _jdTextDetailInfo.FormatInfo.MinLength)
					{
						invalidMessage = "A minimum of " + _jdTextDetailInfo.FormatInfo.MinLength.ToString() + " characters must be entered.  You have entered " + _jdTextDetailInfo.TextValue.Length.ToString() + ".";
						return true;
					}
				}

				if (_jdTextDetailInfo.FormatInfo.MaxLength != -1)	//Don't like this -1 test, but that's how it used to be
				{
					if (_jdTextDetailInfo.TextValue.Length > _jdTextDetailInfo.FormatInfo.MaxLength)
					{
						invalidMessage = "A maximum of " + _jdTextDetailInfo.FormatInfo.MaxLength.ToString() + " characters can be entered.  You have entered " + _jdTextDetailInfo.TextValue.Length.ToString() + ".";
						return true;
					}
				}

				bool		validInternally = false;
				string		invalidValueMessage = "";

				//We need to dig down on the lower CE boundaries since we can't do a GetDateTimeFromString
				//for a number like 9876712373487654 which is > 9999 (Valid year for CE OS's), so we still
				//need the CanSetFieldValueFromString thing.
				if (_jdTextDetailInfo.FieldValue.CanSetFieldValueFromString(_jdTextDetailInfo.TextValue, ref validInternally, ref invalidValueMessage) == false)
					return Failure("ValidateTextEntry", "CanSetFieldValueFromString(" + _jdTextDetailInfo.TextValue + ") failed with error '" + _jdTextDetailInfo.FieldValue.GetLastError() + "'");

				if (validInternally == false)
				{
					invalidMessage = "Value could not be saved: " + invalidValueMessage;
					return true;
				}

				//Check that Decimals are decimals, it's the only extra validation we need to do
				//in this function.  Integers and text fields don't need any extra validation.
				if (_commonInfo.jobItemType == JobItem.ItemType.Decimal)
				{
					// This allows optional surrounding spaces, a sign, digits and at most one dot.
					// "-1.", ".5" and " 3 " pass, but "1,5" fails. A lone "-" or "." also matches
					// the pattern.
					if (CheckTextAgainstRegularExpression(_jdTextDetailInfo.TextValue, @"^ *-?\d*\.?\d* *$", ref validInternally) == false)
						return Failure("ValidateTextEntry", GetLastError());

					if (validInternally == false)
					{
						invalidMessage = "Value could not be saved: '" + _jdTextDetailInfo.TextValue + "' is not a valid decimal.";
						return true;
					}
				}
				else if (_commonInfo.jobItemType == JobItem.ItemType.Integer)
				{
					// Spaces and a leading minus are allowed. "-" on its own also matches, leaving
					// it to the TryParse at save time to reject.
					if (CheckTextAgainstRegularExpression(_jdTextDetailInfo.TextValue, @"^ *-?\d* *$", ref validInternally) == false)
						return Failure("ValidateTextEntry", GetLastError());

					if (validInternally == false)
					{
						invalidMessage = "Value could not be saved: '" + _jdTextDetailInfo.TextValue + "' is not a valid integer.";
						return true;
					}
				}

				//now check the format expression
				if (_jdTextDetailInfo.FormatInfo.FormatExpression != null)
				{
					// The format is searched for anywhere in the value, not anchored. An
					// expression without ^ and $ therefore accepts any value that contains a
					// match.
					Regex validationRegExpr = new Regex(_jdTextDetailInfo.FormatInfo.FormatExpression);

					// Test the entered value against the matching format.
					Match m = validationRegExpr.Match(_jdTextDetailInfo.TextValue);

					if (m.Success == false)
					{
						// Error
						invalidMessage = "Entered value does not match the required format.";

						if (_jdTextDetailInfo.FormatInfo.FormatDescription != null)
							invalidMessage = invalidMessage + "  The required format is:\r\n\r\n" + _jdTextDetailInfo.FormatInfo.FormatDescription;

						return true;
					}
				}

				valid = true;
				return true;
			}
			catch (Exception ex)
			{
				return Failure("ValidateTextEntry", ex);
			}
		}




		//Checks the given text agasint the given regular expression
		//valid = true if it validated
		private bool CheckTextAgainstRegularExpression(string text, string regExp, ref bool valid)
		{
			try
			{
				valid = false;

				if (string.IsNullOrEmpty(text))
					return true;

				Regex validationRegExpr = new Regex(regExp);

				//check the given string against the regexpr
				Match m = validationRegExpr.Match(text);

				if (m.Success == false)
					return true;

				valid = true;
				return true;
			}
			catch (Exception ex)
			{
				return Failure("CheckTextAgainstRegularExpression", ex);
			}
		}





		private bool ValidateBarcodeEntry(ref bool valid, ref string invalidMessage)
		{
			try
			{
				valid = false;

				//Formatting only occurs for non blank values, so a blank value is fine 
				if (string.IsNullOrEmpty(_jdBarcodeDetailInfo.BarcodeInfo.barcode))
				{
					valid = true;
					return true;
				}

				// check that the item is value between the min and max
				if (_jdBarcodeDetailInfo.FormatInfo.MinLength != -1)	//Don't like this -1 test, but that's how it used to be
				{
					if (_jdBarcodeDetailInfo.BarcodeInfo.barcode.Length < _jdBarcodeDetailInfo.FormatInfo.MinLength)
					{
						invalidMessage = "A minimum of " + _jdBarcodeDetailInfo.FormatInfo.MinLength.ToString() + " characters must be entered.  You have entered " + _jdBarcodeDetailInfo.BarcodeInfo.barcode.Length.ToString() + ".";
						return true;
					}
				}

				if (_jdBarcodeDetailInfo.FormatInfo.MaxLength != -1)	//Don't like this -1 test, but that's how it used to be
				{
					if (_jdBarcodeDetailInfo.BarcodeInfo.barcode.Length > _jdBarcodeDetailInfo.FormatInfo.MaxLength)
					{
						invalidMessage = "A maximum of " + _jdBarcodeDetailInfo.FormatInfo.MaxLength.ToString() + " characters can be entered.  You have entered " + _jdBarcodeDetailInfo.BarcodeInfo.barcode.Length.ToString() + ".";
						return true;
					}
				}

				bool		validInternally = false;
				string		invalidValueMessage = "";

				if (_jdBarcodeDetailInfo.FieldValue.CanSetFieldValueFromString(
					_jdBarcodeDetailInfo.BarcodeInfo.barcode,
					ref validInternally,
					ref invalidValueMessage) == false)
					return Failure("ValidateBarcodeEntry", "CanSetFieldValueFromString(" + _jdBarcodeDetailInfo.BarcodeInfo.barcode + ") failed with error '" + _jdBarcodeDetailInfo.FieldValue.GetLastError() + "'");

				if (validInternally == false)
				{
					invalidMessage = "Value could not be saved: " + invalidValueMessage;
					return true;
				}

				//now check the format expression
				if (_jdBarcodeDetailInfo.FormatInfo.FormatExpression != null)
				{
					Regex validationRegExpr = new Regex(_jdBarcodeDetailInfo.FormatInfo.FormatExpression);

					// Test the entered barcode against the matching format.
					Match m = validationRegExpr.Match(_jdBarcodeDetailInfo.BarcodeInfo.barcode);

					if (m.Success == false)
					{
						// Error
						invalidMessage = "Entered value does not match the required format.";

						if (_jdBarcodeDetailInfo.FormatInfo.FormatDescription != null)
							invalidMessage = invalidMessage + "  The required format is:\r\n\r\n" + _jdBarcodeDetailInfo.FormatInfo.FormatDescription;

						return true;
					}
				}

				valid = true;
				return true;
			}
			catch (Exception ex)
			{
				return Failure("ValidateBarcodeEntry", ex);
			}
		}





		// Check the notes don't exceed the maximum notes length.
		private bool ValidateNotes(ref bool valid, ref string invalidMessage)
		{
			try
			{
				valid = false;

				if ((_commonInfo.runningNotes != null) && (_commonInfo.runningNotes.Length > JobDetail.MaxNotesLength))
				{
					invalidMessage = "A maximum of " + JobDetail.MaxNotesLength.ToString() + " characters can be entered in the Notes field.  You have entered " + _commonInfo.runningNotes.Length.ToString() + ".";
					return true;
				}

				valid = true;
				return true;
			}
			catch (Exception ex)
			{
				return Failure("ValidateNotes", ex);
			}
		}
		#endregion



		#region Auto Quality Action Routines
		///Check whether an Automatic Quality Action needs removing based on the raiseJobAction settings.
		///If the Auto Action needs removing, this function sets autoActionResult==AutoActionNeedsDeleting.
		///If no Auto Action needs attention, this function sets autoActionResult to NoWorkNecessaryContinue.
		private bool CheckForAutoActionRemoval(ref AutoActionResult autoActionResult, ref object autoActionData)
		{
			try
			{
				autoActionResult = AutoActionResult.NoWorkNecessaryContinue;
            
				if(_busLogic.iJob2Settings.caFunctionality == false)
				{
					autoActionResult = AutoActionResult.NoWorkNecessaryContinue;
					return true;
				}

				// Check for a delete of an existing autoaction because the job detail value no longer triggers the action.
				byte[] data = null;
				if (GetEntryValueAsByteArray(ref data) == false)
					return Failure("CheckForAutoActionRemoval", GetLastError());
            
				bool triggerActionLevel = false;
                // The return value of CheckJobDetailAutoActionCriteria is ignored. Only
                // triggerActionLevel, which starts at false, drives the decision.
                _busLogic.CheckJobDetailAutoActionCriteria(_commonInfo.jobItemType, data, _commonInfo.currentJobDetail.GetJobActionValues(), ref triggerActionLevel);

				// Delete an existing auto action because the value no longer warrants it.
				if (triggerActionLevel == false && _busLogic.iJob2Settings.raiseJobActionMode == iJob2Settings.RaiseJobActionMode.Automatic)
				{
                    int jobDetailID = ((Field)_commonInfo.currentJobDetail).GetID();

                    int actionCount = 0;
					if (_busLogic.GetNumberOfActionsForJobDetail(jobDetailID, ref actionCount) == false)
						return Failure("CheckForAutoActionRemoval", _busLogic.GetLastError()); 

                    // Return success since there is no action to remove.
					if (actionCount == 0)
					{
						autoActionResult = AutoActionResult.NoWorkNecessaryContinue;
						return true;
					}

					autoActionResult = AutoActionResult.AutoActionNeedsDeleting;
					autoActionData = jobDetailID;

					return true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("CheckForAutoActionRemoval", ex);
			}
		}



		///Check to see if we need to create an AUTO QUALITY ACTION based on the raiseJobAction settings.
		///It sets raiseAutoAction = true if a new Auto Action needs adding, based on user choice.
		///It sets raiseAutoAction = false if no new Auto Action needs to be added or the value is NONE
		///or an Auto Action exists already.
		private bool CheckForAutoActionCreation(ref bool raiseAutoAction)
		{
			try
			{
				raiseAutoAction = false;
				if(_busLogic.iJob2Settings.caFunctionality == false)
					return true;

				byte[] val = null;
				if (GetEntryValueAsByteArray(ref val) == false)
					return Failure("CheckForAutoActionCreation", GetLastError());
            
				bool triggerActionLevel = false;

                _busLogic.CheckJobDetailAutoActionCriteria(_commonInfo.jobItemType, val, _commonInfo.currentJobDetail.GetJobActionValues(), ref triggerActionLevel);

				if (triggerActionLevel == true)
				{
                    int jobDetailID = ((Field)_commonInfo.currentJobDetail).GetID();
                    int actionCount = 0;
					if (_busLogic.GetNumberOfActionsForJobDetail(jobDetailID, ref actionCount) == false)
						return Failure("CheckForAutoActionCreation", _busLogic.GetLastError());

                    // only raise an action if none exists yet.
					if (actionCount == 0)
						raiseAutoAction = true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("CheckForAutoActionCreation", ex);
			}
		}
		#endregion





		#region Data saving functions
		/// <summary>store the data which has been recorded on a JobDetail object.</summary>
		/// <returns>(System.Boolean)True if data is saved successfully. False on error.</returns>
		private bool SaveEntry()
		{
			try
			{
				//First, check if the value of the control/picklist/signature/detail etc has changed.
				bool changed = false;
				// Nothing is written when neither the value nor the notes differ from what was
				// loaded. ValueLastChanged is not updated either.
				if (HasEntryChanged(ref changed) == false)
					return Failure("SaveEntry", GetLastError());

				if (changed == false)
					return true;

				bool success;

				switch(_commonInfo.jobItemType)
				{
                    // For any of the text based capture jobitems
                    case JobItem.ItemType.Text:
                    case JobItem.ItemType.Decimal:
                    case JobItem.ItemType.Integer:

	                    success = SaveTextEntry();
	                    break;

                    // For barcode capture
                    case JobItem.ItemType.Barcode:

	                    success = SaveBarcodeEntry();
	                    break;

                    case JobItem.ItemType.Photograph:

	                    success = SavePhotographEntry();
	                    break;

                    // For signature capture
                    case JobItem.ItemType.Signature:
                    case JobItem.ItemType.AutoSignature:

	                    success = SaveSignatureEntry();
	                    break;

                    // for date capturing.
                    case JobItem.ItemType.Date:
                    case JobItem.ItemType.DateTime:
	                    
	                    success = SaveDateEntry(); 
	                    break;

                    // for gps capturing.
                    case JobItem.ItemType.GPS:
	                    
	                    success = SaveGPSEntry();
	                    break;

                    // for the list detail implmentation. 
                    case JobItem.ItemType.List:
                    case JobItem.ItemType.SubList:
                    case JobItem.ItemType.MultiList:

	                    success = SaveListEntry();
	                    break;

                    default:
	                    return Failure("SaveEntry", "Unhandled case '" + _commonInfo.jobItemType.ToString() + "'");
                }

				if (success == false)
					return Failure("SaveEntry", GetLastError());

				//Notes are always stored on the job detail although they are not always used
				_commonInfo.currentJobDetail.SetNotes(_commonInfo.runningNotes);

				// Persist the data to the db.
				if (SaveJobDetailValueAndNotes(_commonInfo.currentJobDetail) == false)
					return Failure("SaveEntry", GetLastError());

				//2005-02-12
				//The system will sometimes save photo job details incorrectly.  This seems to happen
				//the second time we start UC_DetailEntry when the first job detail is a photo job.
				//It's not predictable so I can't come up with a failsafe test case for this, but
				//it does seem to happen.  Photo job details do cause memory hungry situations, and
				//hence they will be the first jobs to fail, rather than anything else.
				//The easiest thing to do here is double check that the value has been saved successfully.
				//If it has not, then try to null it out, and return a failure code.
				//NOTE: As of 2006-02-12, this bug has been resolved in the MonitorPhotoCapture event,
				//since it NULLs the photo job detail when there is any sort of failure in the routine.
				if (_commonInfo.jobItemType == JobItem.ItemType.Photograph)
				{
					if (MakeSurePhotoWasSavedCorrectly() == false)
						return Failure("SaveEntry", GetLastError());
				}

				//Ensure the ValueLastChanged is stored correctly
				if (SaveOrClearJobDetailValueLastChanged(_commonInfo.currentJobDetail) == false)
					return Failure("SaveEntry", GetLastError());

				return true;
			}
			catch(Exception ex)
			{
				return Failure("SaveEntry", "Detail Type " + _commonInfo.jobItemType.ToString() + ": Exception: "+ex.ToString());
			}
		}



		//Ensures that the photo has been saved on the JobDetail correctly.
		//These failures do seem to happen very occasionally and need to be caught and
		//resolved if they happen.
		private bool MakeSurePhotoWasSavedCorrectly()
		{
			JobDetail	freshJobDetail = null;

			try
			{
				if (_busLogic.LoadJobDetail(((Field)_commonInfo.currentJobDetail).GetID(), ref freshJobDetail) == false)
					return Failure("MakeSurePhotoWasSavedCorrectly", _busLogic.GetLastError());
					
				byte[] memoryPhoto;
				byte[] databasePhoto;

				memoryPhoto = ((Field)_commonInfo.currentJobDetail).GetFieldValueAsByteArray();
				databasePhoto = ((Field)freshJobDetail).GetFieldValueAsByteArray();

				//First, if both are NULL, the photo data has transferred correctly
				if ((memoryPhoto == null) && (databasePhoto == null))
					return true;
				else
				{
					//If both are not-NULL and they have the same number of bytes, it has also transferred correctly
					if ((memoryPhoto != null) && (databasePhoto != null))
					{
						if (memoryPhoto.Length == databasePhoto.Length)
							return true;
					}
				}

				//Build the error string of the debug in case we find the doco of the specific error we're having
#pragma warning disable 162
				string	errorString;

				errorString =	"The photo was not saved properly.  Mem Photo: " + 
								((memoryPhoto == null) ? "NULL" : (memoryPhoto.Length.ToString() + " bytes")) + "  DB " +
								"Photo: " +
								((databasePhoto == null) ? "NULL" : (databasePhoto.Length.ToString() + " bytes"));
#pragma warning restore 162
				//Clear out the photo job detail because we know the memory photo hasn't been saved properly
				((Field)_commonInfo.currentJobDetail).SetFieldValueFromByte(null);

				if (_busLogic.UpdateJobDetailValueAndNotes(_commonInfo.currentJobDetail) == false)
					return Failure("MakeSurePhotoWasSavedCorrectly",	errorString + 
																		".  Then failed to reset photo job detail to NULL with error: " + 
																		_busLogic.GetLastError());

				return Failure("MakeSurePhotoWasSavedCorrectly", errorString);
			}
			catch (System.Exception ex)
			{
				return Failure("MakeSurePhotoWasSavedCorrectly", ex);
			}
		}




		//Stores the JobDetail to the database, including Value and Notes
		private bool SaveJobDetailValueAndNotes(JobDetail jobDetail)
		{
			try
			{
				// Persist the data to the db.
				if (_busLogic.UpdateJobDetailValueAndNotes(jobDetail) == false)
					return Failure("SaveJobDetailValueAndNotes", "Failed to update job detail with error: " + _busLogic.GetLastError());

				return true;
			}
			catch(Exception ex)
			{
				return Failure("SaveJobDetailValueAndNotes", ex);
			}
		}




		//Sets the ValueLastChanged to the current date/time or clears it, depending on whether
		//the JobDetail actually has a value.
		//This way the debugging feature of knowing when the value was last changed is available
		//in debugging but doesn't cause any side effects in debug mode, since by the time 
		//the user goes into debug mode, all values are loaded off the device.
		private bool SaveOrClearJobDetailValueLastChanged(JobDetail jobDetail)
		{
			bool hasValueBeenEntered = false;

			try
			{
				//Do this outside the debug check so that we can unit test this functionality
				if (HasValueBeenEntered(ref hasValueBeenEntered) == false)
					return Failure("SaveOrClearJobDetailValueLastChanged", GetLastError());

				if (hasValueBeenEntered)
				{
					jobDetail.SetValueLastChanged(System.DateTime.Now);
				}
				else
				{
					jobDetail.ClearValueLastChanged();
				}

				if (SaveJobDetailValueLastChanged(jobDetail) == false)
					return Failure("SaveOrClearJobDetailValueLastChanged", GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("SaveOrClearJobDetailValueLastChanged", ex);
			}
		}




		//Stores the ValueLastChanged to the JobDetail in the database
		private bool SaveJobDetailValueLastChanged(JobDetail jobDetail)
		{
			try
			{
				// Persist the data to the db.
				if (_busLogic.UpdateJobDetailValueLastChanged(jobDetail) == false)
					return Failure("SaveJobDetailValueLastChanged", "Failed to update job detail's ValueLastChanged with error: " + _busLogic.GetLastError());

				return true;
			}
			catch(Exception ex)
			{
				return Failure("SaveJobDetailValueLastChanged", ex);
			}
		}




		// store the text which has been entered.
		private bool SaveTextEntry()
		{
			byte[] data = null;
			
			try
			{				
				// get the text.
				if (GetTextEntryValueAsByteArray(ref data) == false)
					return Failure("SaveData", GetLastError()); 

				// If the text is empty. Make sure the field value is empty
				((Field)_commonInfo.currentJobDetail).SetFieldValueFromByte(data);

				return true;
			}
			catch (Exception ex)
			{
				return Failure("SaveData", ex);
			}
		}





		// store the signature which has been recorded on
		// a signature object.
		private bool SaveSignatureEntry()
		{
			byte[] data = null;

			try
			{
				// get the signature.
				if (GetSignatureEntryValueAsByteArray(ref data) == false)
					return Failure("SaveSignatureEntry", GetLastError()); 

				((Field)_commonInfo.currentJobDetail).SetFieldValueFromByte(data);

				return true;
			}
			catch (Exception ex)
			{
				return Failure("SaveSignatureEntry", ex);
			}
		}					





		// store the photograph which has been recorded on
		// a photo object.
		private bool SavePhotographEntry()
		{
			byte[] data = null;

			try
			{
				// get the photograph.
				if (GetPhotographEntryValueAsByteArray(ref data) == false)
					return Failure("SavePhotographEntry", GetLastError());

				((Field)_commonInfo.currentJobDetail).SetFieldValueFromByte(data);

				return true;
			}
			catch (Exception ex)
			{
				return Failure("SavePhotographEntry", ex);
			}
		}





		//store the date which has been recorded on a date picker.
		private bool SaveDateEntry()
		{
			byte[] data = null;

			try
			{

				if (GetDateEntryValueAsByteArray(ref data) == false)
					return Failure("SaveDateEntry", GetLastError());    

				((Field)_commonInfo.currentJobDetail).SetFieldValueFromByte(data);

				return true;
			}
			catch (Exception ex)
			{
				return Failure("SaveDateEntry", ex);
			}
		}





		// store the gps which has been recorded on controls.
		private bool SaveGPSEntry()
		{
			byte[] data = null;

			try
			{
				// get the gps.
				if (GetGPSEntryValueAsByteArray(ref data) == false)
					return Failure("SaveGPSEntry", GetLastError());

				((Field)_commonInfo.currentJobDetail).SetFieldValueFromByte(data);

				return true;
			}
			catch (Exception ex)
			{
				return Failure("SaveGPSEntry", ex);
			}
		}





		// save the barcode entry 
		private bool SaveBarcodeEntry()
		{
			byte[] data = null;

			try
			{
				// get the data.
				if (GetBarcodeEntryValueAsByteArray(ref data) == false)
					return Failure("SaveBarcodeEntry", GetLastError());

				// set the field values.
				((Field)_commonInfo.currentJobDetail).SetFieldValueFromByte(data);
				// The input state is saved together with the barcode, so the next load can rebuild
				// BarcodeInfo with the same state.
				_commonInfo.currentJobDetail.SetDataInputSource(_jdBarcodeDetailInfo.BarcodeInfo.StateString);

				return true;
			}
			catch (Exception ex)
			{
				return Failure("SaveBarcodeEntry", ex);
			}
		}					





		// save the text from a list selection.
		private bool SaveListEntry()
		{
			byte[] data = null;

			try
			{
				// get the text from the list.
				if (GetListEntryValueAsByteArray(ref data) == false)
					return Failure("SaveListEntry", GetLastError());

				((Field)_commonInfo.currentJobDetail).SetFieldValueFromByte(data);

				// Check list item index and check if notify changed
				if (_commonInfo.jobItemType != JobItem.ItemType.MultiList)
				{
					if (_jdListDetailInfo.InitialItemIndices != null)
					{
						// Only the first selected index is compared, so this check applies to
						// single-selection lists only; MultiList is excluded above. Sublists are
						// cleared only when an earlier selection was cleared or replaced. Choosing
						// a value where there was none leaves dependants untouched.
						if ((_jdListDetailInfo.SelectedItemIndices == null) || ((_jdListDetailInfo.SelectedItemIndices != null) && _jdListDetailInfo.SelectedItemIndices[0] != _jdListDetailInfo.InitialItemIndices[0]))
						{
							//clear sublist values
							if (ClearSublistValuesAfterParentListChange() == false)
								return Failure("SaveListEntry", GetLastError());
						}
					}
				}

				return true;
			}
			catch	(Exception ex)
			{
				return Failure("SaveListEntry", ex);
			}
		}
		#endregion




		#region GetEntryValueAsByteArray
		// Get the current value of the entry as byte array.
		private bool GetEntryValueAsByteArray(ref byte[] byteArrValue)
		{
			try
			{
				switch(_commonInfo.jobItemType)
				{
                    // For any of the text based capture jobitems
                    case JobItem.ItemType.Text:
                    case JobItem.ItemType.Decimal:
                    case JobItem.ItemType.Integer:
	                    return GetTextEntryValueAsByteArray(ref byteArrValue);

                    // For barcode capture
                    case JobItem.ItemType.Barcode:
	                    return GetBarcodeEntryValueAsByteArray(ref byteArrValue);

                    case JobItem.ItemType.Photograph:
	                    return GetPhotographEntryValueAsByteArray(ref byteArrValue);

                    // For signature capture
                    case JobItem.ItemType.Signature:
                    case JobItem.ItemType.AutoSignature:
	                    return GetSignatureEntryValueAsByteArray(ref byteArrValue);

                    // for date capturing.
                    case JobItem.ItemType.Date:
                    case JobItem.ItemType.DateTime:
	                    return GetDateEntryValueAsByteArray(ref byteArrValue);

                    // for gps capturing.
                    case JobItem.ItemType.GPS:
	                    return GetGPSEntryValueAsByteArray(ref byteArrValue);

                    // for the list detail implmentation. 
                    case JobItem.ItemType.List:
                    case JobItem.ItemType.SubList:
                    case JobItem.ItemType.MultiList:
	                    return GetListEntryValueAsByteArray(ref byteArrValue);
	                    
                    default:
	                    return Failure("GetEntryValueAsByteArray", "Unhandled case '" + _commonInfo.jobItemType.ToString() + "'");
				}
			}
			catch (Exception ex)
			{
				return Failure("GetEntryValueAsByteArray", ex);
			}
		}





		// retrieve the text.
		private bool GetTextEntryValueAsByteArray(ref byte[] byteArrValue)
		{
			try
			{
				//When the item type is decimal or integer, this is the point when we need to do a minor trim on the infur reading,
				//if the decimal ends in ".": ie "1." it converts it to "1" because of the "," and "." not being locale dependant.
				decimal decValue;
				int intValue;

				if (_commonInfo.jobItemType == JobItem.ItemType.Decimal)
				{
					if (string.IsNullOrEmpty(_jdTextDetailInfo.TextValue) == false)
					{
						// Decimal.TryParse uses the invariant culture. Parsing and re-formatting
						// normalises the text, for example "1." becomes "1", and this rewrites
						// TextValue before it is saved.
						if (decimal.TryParse(_jdTextDetailInfo.TextValue, NumberStyles.Number, CultureInfo.InvariantCulture, out decValue) == false)
							return Failure("GetTextEntryValueAsByteArray", "'" + _jdTextDetailInfo.TextValue + "' is not a valid decimal");

						_jdTextDetailInfo.TextValue = decValue.ToString(CultureInfo.InvariantCulture);
					}
				}
				else if (_commonInfo.jobItemType == JobItem.ItemType.Integer)
				{
					if (string.IsNullOrEmpty(_jdTextDetailInfo.TextValue) == false)
					{
						if (int.TryParse(_jdTextDetailInfo.TextValue, out intValue) == false)
							return Failure("GetTextEntryValueAsByteArray", "'" + _jdTextDetailInfo.TextValue + "' is not a valid integer");

						_jdTextDetailInfo.TextValue = intValue.ToString();
					}
				}

				byteArrValue = MiscFunc.StringToByteArray(_jdTextDetailInfo.TextValue);
								
				return true;
			}
			catch (Exception ex)
			{
				return Failure("GetTextEntryValueAsByteArray", ex);
			}
		}





		// retrieve the barcode.
		private bool GetBarcodeEntryValueAsByteArray(ref byte[] byteArrValue)
		{
			try
			{
				byteArrValue = MiscFunc.StringToByteArray(_jdBarcodeDetailInfo.BarcodeInfo.GetEnteredDataAsString());
				return true;
			}
			catch (Exception ex)
			{
				return Failure("GetBarcodeEntryValueAsByteArray", ex);
			}
		}





		// retrieve the photograph.
		private bool GetPhotographEntryValueAsByteArray(ref byte[] byteArrValue)
		{
			try
			{
				// get the photo data.
				byteArrValue = _jdPhotoDetailInfo.PhotoData;

				return true;
			}
			catch (Exception ex)
			{
				return Failure("GetPhotographEntryValueAsByteArray", ex);
			}
		}





		// retrieve the signature.
		private bool GetSignatureEntryValueAsByteArray(ref byte[] byteArrValue)
		{
			try
			{
				// get the sketch.
				Sketch sketch = _jdSketchDetailInfo.SketchData;

				// An empty sketch is stored as null rather than as an empty serialisation, so the
				// unanswered state reloads as null.
				if (sketch.NoOfPoints < 1)
					byteArrValue = null;
				else
					byteArrValue = sketch.GetDataAsOSF();

				return true;
			}
			catch (Exception ex)
			{
				return Failure("GetSignatureEntryValueAsByteArray", ex);
			}
		}





		// retrieve the date.
		private bool GetDateEntryValueAsByteArray(ref byte[] byteArrValue)
		{
			try
			{
				if (_jdDateDetailInfo.DateTimeValue == MiscFunc.GetNullDate())
				{
					byteArrValue = null;
					return true;
				}
				
				//Force the dd/MM/yyyy HH:mm format so that it's locale independant
				//i.e dd/MM/yyyy and MM/dd/yyyy dates don't display properly
				//in the iJob2 server and stff like Automation app.
				byteArrValue = MiscFunc.StringToByteArray(_jdDateDetailInfo.DateTimeValue.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture));
				return true;
			}
			catch (Exception ex)
			{
				return Failure("GetDateEntryValueAsByteArray", ex);
			}
		}




		// retrieve the gps.
		private bool GetGPSEntryValueAsByteArray(ref byte[] byteArrValue)
		{
			try
			{
				byteArrValue = MiscFunc.StringToByteArray(_jdGPSDetailInfo.GPSInfo.GetEnteredDataAsString());
				return true;
			}
			catch (Exception ex)
			{
				return Failure("GetGPSEntryValueAsByteArray", ex);
			}
		}





		// retrieve the text from a list selection.
		private bool GetListEntryValueAsByteArray(ref byte[] byteArrValue)
		{
			try
			{
				bool allowMultipleSeletions = false;
				string text = null;

				// No selection is saved as null. Otherwise the codes are joined into CSV, limited
				// to a single code unless the list is MultiList.
				if	(_jdListDetailInfo.SelectedItemIndices == null)
				{
					byteArrValue = null;
					return true;
				}

				// check if we are in multiple selection mode.
				if	(_jdListDetailInfo.SelectionType == ListSelectionType.Multiple)
					allowMultipleSeletions = true;

				if (_jdListDetailInfo.SelectedItemIndices != null)
				{
					// get the list as a csv with code,
					if (_busLogic.GetListItemCodesAsCSVString(_jdListDetailInfo.ListItems, _jdListDetailInfo.SelectedItemIndices, allowMultipleSeletions, ref text) == false)
						return Failure("GetListEntryValueAsByteArray", _busLogic.GetLastError());
				}

				byteArrValue = MiscFunc.StringToByteArray(text);

				return true;
			}
			catch (Exception ex)
			{
				return Failure("GetListEntryValueAsByteArray", ex);
			}
		}
		#endregion




		#region JobDetailChanged (strictly for BarcodeDialog/SketchDialog/PhotoDialog/View navigation)
		// Determine if the entry has changed.  Used for the back/next and special dialog navigational stuff
		private bool HasEntryChanged(ref bool changed)
		{
			try
			{
				changed = false;

				bool success;

				switch(_commonInfo.jobItemType)
				{
                    // For any of the text based capture jobitems
                    case JobItem.ItemType.Text:
                    case JobItem.ItemType.Decimal:
                    case JobItem.ItemType.Integer:

	                    success = HasTextEntryChanged(ref changed);
	                    break;

                    // For barcode capture
                    case JobItem.ItemType.Barcode:

	                    success = HasBarcodeEntryChanged(ref changed);
	                    break;

                    case JobItem.ItemType.Photograph:

	                    success = HasPhotographChanged(ref changed);
	                    break;

                    // For signature capture
                    case JobItem.ItemType.Signature:
                    case JobItem.ItemType.AutoSignature:

	                    success = HasSignatureChanged(ref changed);
	                    break;

                    // for date capturing.
                    case JobItem.ItemType.Date:
                    case JobItem.ItemType.DateTime:

	                    success = HasDateEntryChanged(ref changed);
	                    break;

                    // for gps capturing.
                    case JobItem.ItemType.GPS:

	                    success = HasGPSDataChanged(ref changed);
	                    break;

                    // for the list detail implmentation. 
                    case JobItem.ItemType.List:
                    case JobItem.ItemType.SubList:
                    case JobItem.ItemType.MultiList:

	                    success = HasListEntryChanged(ref changed);
	                    break;

                    default:
	                    return Failure("HasEntryChanged", "Unhandled case '" + _commonInfo.jobItemType.ToString() + "'");

				}

				if (success == false)
					return Failure("HasEntryChanged", GetLastError());

				//Notes changing cause detail changes to be logged, even if they are the only items changed
				if (_commonInfo.initialNotes != _commonInfo.runningNotes)
				{
					changed = true;
					return true;
				}

				return true;
			}
			catch(Exception ex)
			{
				return Failure("HasEntryChanged", ex);
			}
		}





		// Determine whether the list selection has changed from the time it was loaded
		// and the time it is about to be saved.
		private bool HasListEntryChanged(ref bool changed)
		{
			try
			{
				// A null array means nothing is selected. Two arrays of the same length are
				// compared position by position, so the same items in a different order count as
				// changed.
				if		((_jdListDetailInfo.InitialItemIndices == null) && (_jdListDetailInfo.SelectedItemIndices == null))
				{
					changed = false;
				}
				else if	((_jdListDetailInfo.InitialItemIndices == null) || (_jdListDetailInfo.SelectedItemIndices == null))
				{
					changed = true;
				}
				else
				{
					if (_jdListDetailInfo.InitialItemIndices.Length != _jdListDetailInfo.SelectedItemIndices.Length)
					{
						changed = true;
					}
					else
					{
						changed = false;
						for (int loop = 0; loop < _jdListDetailInfo.InitialItemIndices.Length; loop++)
						{
							if (_jdListDetailInfo.InitialItemIndices[loop] != _jdListDetailInfo.SelectedItemIndices[loop])
							{
								changed = true;
								break;
							}
						}
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasListEntryChanged", ex);
			}
		}





		// Determine whether the gps data has changed from the time it was loaded
		// and the time it is about to be saved.
		private bool HasGPSDataChanged(ref bool changed)
		{
			try
			{
				changed = false;

				// Precision is not compared, so a new fix with the same coordinates and flags is
				// not saved.
				if ((_jdGPSDetailInfo.GPSInfo.userConfirmedNoFix != _jdGPSDetailInfo.GPSInitialInfo.userConfirmedNoFix) ||
					(_jdGPSDetailInfo.GPSInfo.readingAccepted != _jdGPSDetailInfo.GPSInitialInfo.readingAccepted) ||
					(_jdGPSDetailInfo.GPSInfo.latitude != _jdGPSDetailInfo.GPSInitialInfo.latitude) ||
					(_jdGPSDetailInfo.GPSInfo.longitude != _jdGPSDetailInfo.GPSInitialInfo.longitude))
				{
					changed = true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasGPSDataChanged", ex);
			}
		}





		// Determine whether the date has changed from the time it was loaded
		// and the time it is about to be saved.
		private bool HasDateEntryChanged(ref bool changed)
		{
			try
			{
				//Now, include time into this detection, because the "show always" and "show unanswered"
				//feature is required if only the time changes.  Theoretically, that's probably also
				//true for all other job detail types eg text fields, but this level of
				//detail in audit messages (ie set a barcode to NULL?? whether confidential or not,
				//would cause the audit to be over-verbose in a lot of cases in which we don't
				//want that amount of detail.
				if (_jdDateDetailInfo.InitialDateTimeValue.ToString("dd/MM/yyyy") != _jdDateDetailInfo.DateTimeValue.ToString("dd/MM/yyyy"))
				{
					changed = true;
				}
				else if ((_commonInfo.jobItemType == JobItem.ItemType.DateTime) && (_jdDateDetailInfo.InitialDateTimeValue.TimeOfDay != _jdDateDetailInfo.DateTimeValue.TimeOfDay))
				{
					changed = true;
				}
				else
				{
					changed = false;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasDateEntryChanged", ex);
			}
		}





		// Determine whether the signature has changed from the time it was loaded
		// and the time it is about to be saved.
		private bool HasSignatureChanged(ref bool changed)
		{
			changed = false;

			try
			{
				if	(_jdSketchDetailInfo.InitialSketchData == null && _jdSketchDetailInfo.SketchData == null)
				{
					changed = false;
					return true;
				}
				
				if	(_jdSketchDetailInfo.InitialSketchData == null || _jdSketchDetailInfo.SketchData == null)
				{
					changed = true;
					return true;
				}

				// Point counts are compared first as a cheap test. The serialised bytes are
				// compared only when the counts are equal.
				if	(_jdSketchDetailInfo.InitialSketchData.NoOfPoints != _jdSketchDetailInfo.SketchData.NoOfPoints)
				{
					changed = true;
					return true;
				}

				byte[] iSketch = _jdSketchDetailInfo.InitialSketchData.GetDataAsOSF();
				byte[] sketch = _jdSketchDetailInfo.SketchData.GetDataAsOSF();

				if (iSketch.Length != sketch.Length)
				{
					changed = true;
					return true;
				}
				else
				{
					for (int loop = 0; loop < iSketch.Length; loop++)
					{
						if (iSketch[loop] != sketch[loop])
						{
							changed = true;
							break;
						}
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasSignatureChanged", ex);
			}
		}





		// Determine whether the photograph has changed from the time it was loaded
		// and the time it is about to be saved.
		private bool HasPhotographChanged(ref bool changed)
		{
			changed = false;

			try
			{
				if (_jdPhotoDetailInfo.InitialPhotoData == null && _jdPhotoDetailInfo.PhotoData == null)
				{
					changed = false;
				}
				else if (_jdPhotoDetailInfo.InitialPhotoData == null || _jdPhotoDetailInfo.PhotoData == null)
				{
					changed = true;
				}
				else if (_jdPhotoDetailInfo.InitialPhotoData.Length != _jdPhotoDetailInfo.PhotoData.Length)
				{
					changed = true;
				}
				else
				{
					for (int loop = 0; loop < _jdPhotoDetailInfo.InitialPhotoData.Length; loop++)
					{
						if (_jdPhotoDetailInfo.InitialPhotoData[loop] != _jdPhotoDetailInfo.PhotoData[loop])
						{
							changed = true;
							break;
						}
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasPhotographChanged", ex);
			}
		}





		// Detect whether the entry has changed from it's initial settings.
		private bool HasTextEntryChanged(ref bool changed)
		{
			try
			{
				if (_jdTextDetailInfo.InitialTextValue != _jdTextDetailInfo.TextValue)
				{
					changed = true;
					return true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasTextEntryChanged", ex);
			}
		}





		// Detect whether the entry has changed from it's initial settings.
		private bool HasBarcodeEntryChanged(ref bool changed)
		{
			try
			{
				// A change of input state alone counts as a change, because the state is saved
				// with the barcode as the data input source.
				if ((_jdBarcodeDetailInfo.BarcodeInfo.barcode != _jdBarcodeDetailInfo.BarcodeInitialInfo.barcode || _jdBarcodeDetailInfo.BarcodeInfo.state != _jdBarcodeDetailInfo.BarcodeInitialInfo.state))
				{
					changed = true;
					return true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("HasBarcodeEntryChanged", ex);
			}
		}
		#endregion

        #region Misc Functions

        public bool IsCurrentDetailReadOnly()
        {
	        // if the detail is readonly for any reason return true.
	        if(_commonInfo.readOnlyMode == true || _commonInfo.mandatoryState == MandatoryState.ReadOnly)
		        return true;
	
	        return false;
        }




        public bool IsCurrentDetailMandatoryForced()
        {
	        // if the detail is mandatory and the core forces all details in the job to be forced as 
	        // enterable;
            if (_commonInfo.mandatoryState == MandatoryState.Mandatory && _commonInfo.forceMandatory == true)
		        return true;
	
	        return false;
        }




        public bool GetSelectedItemCodes(ref List<string> selectedListItemCodes)
        {
	        try
	        {
		        selectedListItemCodes = null;

                // ListItems must be loaded; null throws and becomes a failure. The selected
                // indices are used directly as positions in ListItems, so an out-of-range index
                // fails through the catch.
                if (_jdListDetailInfo.ListItems.Count <= 0)
			        return true;

               if (_jdListDetailInfo.SelectedItemIndices == null || _jdListDetailInfo.SelectedItemIndices.Length == 0)
			        return true;

		        selectedListItemCodes = new List<string>();

		        for (int loop = 0; loop < _jdListDetailInfo.SelectedItemIndices.Length; loop++)
		        {
			        int selectedItemIndex = _jdListDetailInfo.SelectedItemIndices[loop];
			        selectedListItemCodes.Add(_jdListDetailInfo.ListItems[selectedItemIndex].ListItemCode);
		        }

		        return true;
	        }
	        catch (System.Exception ev)
	        {
		        return Failure("GetSelectedItemCodes", ev);
	        }
        }

        //This is called when the value of a parent field has changed so that all relevant downstream
        //list fields are cleared before the user comes to view them.
        private bool ClearSublistValuesAfterParentListChange()
        {
	        try
	        {
		        if(this.ClearSublistValuesAfterParentListChangeRecursive(_commonInfo.currentJobDetailIndex, 0) == false)
			        return Failure("ClearSublistValuesAfterParentListChange", GetLastError());

		        return true;
	        }
	        catch (System.Exception ev)
	        {
		        return Failure("ClearSublistValuesAfterParentListChange", ev);
	        }
        }




        private bool ClearSublistValuesAfterParentListChangeRecursive(int guardianDetailIndex, int levelOfRecursion)
        {
	        try
	        {
		        //Get the record for the guardian
		        JobDetail	jobDetail = _commonInfo.currentJob.GetJobDetail(guardianDetailIndex);

		        if(jobDetail == null)
			        return Failure("ClearSublistValuesAfterParentListChangeRecursive", "Failed to get guardian Job Detail["+guardianDetailIndex.ToString()+"]");

		        JobDetail	dependantJobDetail;
		        JobItem		dependantJobItem;
		        // Each dependant index listed on the guardian is handled in turn. Depth is counted
		        // per call chain, and levelOfRecursion is incremented in the shared loop variable,
		        // so each later sibling starts one level deeper.
		        List<int>	dependantJobDetailList = jobDetail.GetDependantIndices();
		        dependantJobItem = null;

		        //Loop through all dependant JobDetails (should only be one at most)
		        for(int loop1 = 0; loop1 < dependantJobDetailList.Count; loop1++)
		        {
			        int dependantDetailIndex = dependantJobDetailList[loop1];

			        dependantJobDetail = _commonInfo.currentJob.GetJobDetail(dependantDetailIndex);

			        if(dependantJobDetail == null)
				        return Failure("ClearSublistValuesAfterParentListChangeRecursive", "Failed to get dependant Job Detail["+dependantDetailIndex.ToString()+"]");

			        if (_busLogic.GetJobItemFromJobDetail(dependantJobDetail, ref dependantJobItem) == false)
				        return Failure("ClearSublistValuesAfterParentListChangeRecursive", "Failed to get Job Item from Detail["+dependantDetailIndex.ToString()+"]");

			        // Only SubList dependants are cleared and recursed into. A dependant of any
			        // other type stops the cascade along that branch.
			        if (dependantJobItem.GetItemType() == JobItem.ItemType.SubList)
			        {
				        //This is the same effect as going into the SublistListTemp screen and pressing 
				        //the Clear button.  All we're doing is simply clearing the detail values
				        //in the database.
				        ((Field)dependantJobDetail).SetFieldValueFromByte(null);
				
				        if(SaveJobDetailValueAndNotes(dependantJobDetail) == false)
					        return Failure("ClearSublistValuesAfterParentListChangeRecursive", GetLastError());

				        //Clear the capture stamp so that it will request data capture, but leave any audit data there
				        dependantJobDetail.ClearValueLastChanged();

				        if (SaveJobDetailValueLastChanged(dependantJobDetail) == false)
					        return Failure("ClearSublistValuesAfterParentListChangeRecursive", GetLastError());

				        //if we're at the max recursion level, bail out.
				        if(levelOfRecursion == MaximumListRecursionLevel)
					        return Failure("ClearSublistValuesAfterParentListChangeRecursive", "Maximum level of sublist recursion reached (" + MaximumListRecursionLevel.ToString() + ")");

				        levelOfRecursion++;
				        if(ClearSublistValuesAfterParentListChangeRecursive(dependantDetailIndex, levelOfRecursion) == false)
					        return false;
			        }
		        }
		
		        return true;
	        }
	        catch (System.Exception ev)
	        {
		        return Failure("ClearSublistValuesAfterParentListChangeRecursive", ev);
	        }
        }




		public string GetVerboseGPSPrecisionDescription(double precision)
		{
			string verbosePrecision = "";

			string plainPrecision = GetGPSPrecisionDescription(precision);

			if (plainPrecision != null)
				verbosePrecision = plainPrecision + "    ";

			// The number always has one decimal place with group separators. For example, 1234.56
			// gives "1,234.6", shown after the band name when there is one.
			verbosePrecision += precision.ToString("#,0.0");

			return verbosePrecision;
		}





		public string GetGPSPrecisionDescription(double precision)
		{
			// Precision bands come from row (int)GPSPrecisionScale of _gpsPrecisionBoundaries, so
			// the scale value must be 0 or 1 or the lookup throws. On row 0 the bands are: below 1
			// gives null, 1 to under 2 is Very Good, 2 to under 4 is Good, 4 to under 6 is Fair,
			// and 6 or more is Poor. For example, 3.5 on row 0 is "Good", and 12 on row 1 is
			// "Fair".
			if (precision < _gpsPrecisionBoundaries[(int)GPSPrecisionScale,0])
				return null;
			else if (precision < _gpsPrecisionBoundaries[(int)GPSPrecisionScale,1])
				return "Very Good";
			else if (precision < _gpsPrecisionBoundaries[(int)GPSPrecisionScale,2])
				return "Good";
			else if (precision < _gpsPrecisionBoundaries[(int)GPSPrecisionScale,3])
				return "Fair";

			return "Poor";
		}





		public bool GPSPrecisionTooLow(double precision)
		{
			// "Too low" means the reading falls in the Fair band or worse, at or above the third
			// boundary of the row. On row 0 that is 4 or more, and on row 1 it is 10 or more. A
			// precision of 0 is below every boundary, so callers test for it separately.
			if (precision >= _gpsPrecisionBoundaries[(int)GPSPrecisionScale,2])
				return true;

			return false;
		}

		#endregion

		#region Properties
		public Job CurrentJob
		{
			get { return _commonInfo.currentJob; }
			set { _commonInfo.currentJob = value; }
		}





		public CommonDetailInfo CommonDetailInfo
		{
			get { return _commonInfo; }
			set { _commonInfo = value; }
		}





		public ListDetailInfo ListDetailInfo
		{
			get { return _jdListDetailInfo; }
			set { _jdListDetailInfo = value; }
		}





		public GPSDetailInfo GPSDetailInfo
		{
			get { return _jdGPSDetailInfo; }
			set { _jdGPSDetailInfo = value; }
		}





		public DateDetailInfo DateDetailInfo
		{
			get { return _jdDateDetailInfo; }
			set { _jdDateDetailInfo = value; }
		}





		public PhotoDetailInfo PhotoDetailInfo
		{
			get { return _jdPhotoDetailInfo; }
			set { _jdPhotoDetailInfo = value; }
		}





		public TextDetailInfo TextDetailInfo
		{
			get { return _jdTextDetailInfo; }
			set { _jdTextDetailInfo = value; }
		}





		public SketchDetailInfo SketchDetailInfo
		{
			get { return _jdSketchDetailInfo; }
			set { _jdSketchDetailInfo = value; }
		}





		public BarcodeDetailInfo BarcodeDetailInfo
		{
			get { return _jdBarcodeDetailInfo; }
			set { _jdBarcodeDetailInfo = value; }
		}
		#endregion




		#region Error Handling Helpers - THE BIG POSITIVE HERE is that JDI has ambient error data
		/// <summary>
		/// Errors are kept in ErrorMessage, so GetLastError returns the most recent failure from
		/// any routine that records through it, not only from this class.
		/// </summary>
		private bool Failure(string funcName, string message)
		{
			return ErrorMessage.Failure(funcName, message);
		}




		private bool Failure(string funcName, Exception ev)
		{
			return ErrorMessage.Failure(funcName, ev);
		}




		public string GetLastError()
		{
			return ErrorMessage.GetLastError();
		}
		#endregion
	}
}
