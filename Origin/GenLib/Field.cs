using System;
using Origin.GenLib.StringProc;

namespace Origin.GenLib
{
	/// <summary>
	/// Summary description for Field.
	/// </summary>
	public class Field
	{
		// Private data members
		private int FID;
		private string FCode;						// Code (used to identifier the field) of the field
		private string FDescription;				// Description of the field
		private FieldType FType;					// Type of the field
		private bool FAllowNULL;					// Allow Nulls
		private string FMinValue;
		private string FMaxValue;
		private string FMinLength;					// Minimum text length that can be set
		private string FMaxLength;					// Maximum text length that can be set
		private bool AllowMultiple;					// If true, narrative picklist field allows multiple selection			
		private object FValue;						// The field value in an object - Use Type to know actual type
		private object DefaultFValue;				// Default value - This may be a valid origin function.
													// If a fixed value, stored as ToString since has mixed types for Origin function values.
		private byte[] FValueBin;					// Binary field value
		private string dateFormat;
		private string ErrorMsg;

		public Field(int fID, string fCode, string fDescription, FieldType fType, bool fAllowNull, string fMinValue, string fMaxValue, string fMinLength, string fMaxLength, bool allowMultiple)
		{
			CommonConstructor(fID, fCode, fDescription, fType, fAllowNull, fMinValue, fMaxValue, fMinLength, fMaxLength, allowMultiple);
		}

		public Field(int fID, string fCode, string fDescription, FieldType fType, bool fAllowNull, string fMinValue, string fMaxValue, string fMinLength, string fMaxLength, bool allowMultiple, string defaultFValue)
		{
			CommonConstructor(fID, fCode, fDescription, fType, fAllowNull, fMinValue, fMaxValue, fMinLength, fMaxLength, allowMultiple);
			SetFieldValAtConstruct(defaultFValue, null);
		}			

		public Field(int fID, string fCode, string fDescription, FieldType fType, bool fAllowNull, string fMinValue, string fMaxValue, string fMinLength, string fMaxLength, bool allowMultiple, byte[] defaultFValue)
		{
			CommonConstructor(fID, fCode, fDescription, fType, fAllowNull, fMinValue, fMaxValue, fMinLength, fMaxLength, allowMultiple);
			SetFieldValAtConstruct(null, defaultFValue);
		}

		/// <summary>
		/// Every constructor runs this first, so the type, the null rule and the limits are in
		/// place before any default value is validated against them.
		/// </summary>
		private void CommonConstructor(int fID, string fCode, string fDescription, FieldType fType, bool fAllowNull, string fMinValue, string fMaxValue, string fMinLength, string fMaxLength, bool allowMultiple)
		{
			FID = fID;
			FCode = fCode;
			FDescription = fDescription;
			FType = fType;
			SetAllowNull(fAllowNull);
			SetMinValue(fMinValue);
			SetMaxValue(fMaxValue);
			FMinLength = fMinLength;
			FMaxLength = fMaxLength;
			AllowMultiple = allowMultiple;

			// Date fields keep only the day. Every other type, including date-time, uses a format
			// that stops at whole seconds.
			if (FType == FieldType.D)
				dateFormat = "dd/MM/yyyy";
			else
				dateFormat =  "dd/MM/yyyy HH:mm:ss";		// gets rid of sub-seconds if any
			ErrorMsg = "";
		}
		/// <summary>
		/// The default is validated by going through the normal setter, which writes FValue. The
		/// result is then moved to DefaultFValue, so a new field starts with a null value. A
		/// default that fails validation makes the constructor throw.
		/// </summary>
		private void SetFieldValAtConstruct(string fStringValue, byte [] fByteValue)
		{
			bool set = false;
			// defaultFValue is Origin-ready. It may need to be evaluated.
			if (FType == FieldType.B)
				set = SetFieldValueFromByte(fByteValue);
			else 
				set = SetFieldValueFromString(fStringValue);
		
			// The constructor cannot report failure through a return value, so a rejected default
			// becomes an exception that carries the last error text.
			if(!set)
				throw new System.SystemException("Field Constructor failed with setting Field value: " + this.GetLastError());

			if(set == true)
			{
				// We set the value so that it performed validation, but really we want to have
				// Default Value to have date/time current and not FValue as the initial value.
				// So store it to Value and then set current value to null.
				DefaultFValue = FValue;
				FValue = null;
			}
		}

		/// <summary>
		/// This is a shallow copy. The clone shares the same FValueBin array and the same boxed
		/// value objects as the original.
		/// </summary>
		public Field Clone()
		{
			// Shallow copy
			return (Field) MemberwiseClone();
		}
		public void SetAllowNull(bool newVal)	{ FAllowNULL = newVal;	}
		public void SetMinValue(string newVal)  { FMinValue = newVal;	}
		public void SetMaxValue(string newVal)  { FMaxValue = newVal;	}
		public string GetLastError()			{ return ErrorMsg;	}
		public int GetID()						{ return FID; }

		//Return the 	field type.
		public FieldType GetFieldType()			{ return FType;	}

		public object GetFieldValue()
		{
			if(FType == FieldType.B)
				return FValueBin;
			else 
				return FValue;
		}

		/// <summary>
		/// Date and date-time values are parsed again and reformatted with dateFormat. For a date
		/// field, a stored time of day does not appear in the text.
		/// </summary>
		public string GetFieldValueAsString()
		{
			if(FValue == null)
				return null;
			
			switch(FType)
			{				
				case (FieldType.D):
					return DateTime.Parse(FValue.ToString()).ToString(dateFormat);
				case (FieldType.T):
					return DateTime.Parse(FValue.ToString()).ToString(dateFormat);
				default:	// I, N, S
					return FValue.ToString();
			}
		}

		/// <summary>
		/// For non-binary types, the bytes come from the formatted string form and not from the
		/// stored object.
		/// </summary>
		public byte [] GetFieldValueAsByteArray()
		{
			if(FType == FieldType.B)
				return FValueBin;
			else 
			{
				if(FValue == null)
					return null;
				else 
					return MiscFunc.StringToByteArray(GetFieldValueAsString());
			}
		}


		public bool GetAllowNull() { return FAllowNULL; }
		public string GetMinValue(){ return FMinValue;	}
		public string GetMaxValue(){ return FMaxValue;	}
		public string GetMinLength(){ return FMinLength;	}
		public string GetMaxLength(){ return FMaxLength;	}
		/// <summary>
		/// A null binary value and an empty array both give a length of 0, so this cannot tell them
		/// apart.
		/// </summary>
		public int GetBinLength()
		{
			int result = 0;			// NULL and Length.Length = 0 are the same.
			if (FValueBin != null)
				result = FValueBin.Length;
			return  result;
		}
		public bool IsNull()
		{
			bool result = false;

			if (FType == FieldType.B)
				result = FValueBin == null;
			else
				result = FValue == null;
			return result;
		}

		// Loading Date time from an external source requires it be converted to
		// string first to validate format strings
		// String load fails if there are constraint/validation errors and gives the reason
		public bool SetFieldValueFromString(string FieldValue, ref bool result, ref string resultMessage)
		{
			if (!SetFieldValueFromString(ref FValue, FieldValue, ref result, ref resultMessage)) 
				return false;
			return true;
		}
		/// <summary>
		/// This collapses both failure kinds into false. Callers that need the message for the user
		/// should use the overload with ref parameters.
		/// </summary>
		public bool SetFieldValueFromString(string FieldValue)
		{
			bool result = false;							// Satisfies requirement for ref parm
			string resultMessage = "";
			if (!SetFieldValueFromString(ref FValue, FieldValue, ref result, ref resultMessage)) 
				return false;
			if(!result)
				return false;
			return true;
		}
		public bool SetDefaultFieldValueFromString(string FieldValue)
		{
			bool result = false;						// Satisfies requirement for ref parm
			string resultMessage = "";
			// A value of more than two characters that starts with "$$" is stored as raw text,
			// without validation or evaluation. It is resolved later by SetFieldValueToDefault.
			// The value "$$" alone does not qualify and is validated as an ordinary value.
			if (FieldValue != null && FieldValue.Length > 2 && (FieldValue.Substring(0, 2) == "$$"))
			{
				DefaultFValue = FieldValue;
				return true;
			}
			if (!SetFieldValueFromString(ref DefaultFValue, FieldValue, ref result, ref resultMessage)) 
				return false;
			if(!result)
				return false;
			return true;
		}

		/// <summary>
		/// The date goes through dateFormat first, so a date field loses the time of day before it
		/// is validated.
		/// </summary>
		public bool SetFieldValue(DateTime dateTime, ref bool result, ref string resultMessage)
		{
			return SetFieldValueFromString(dateTime.ToString(dateFormat), ref result, ref resultMessage);
		}
		public bool SetFieldValue(int intNum, ref bool result, ref string resultMessage)
		{
			return SetFieldValueFromString(intNum.ToString(), ref result, ref resultMessage);
		}
		public bool SetFieldValue(decimal decimalNum, ref bool result, ref string resultMessage)
		{
			return SetFieldValueFromString(decimalNum.ToString(), ref result, ref resultMessage);
		}

		// Sets Field Value to precomputed value (ie. if DefaultFValue is $$TODAY, date will reflect
		// time at which you are doing the init. It also validates the value.
		public bool SetFieldValueToDefault()
		{
			object functionRetVal = null;
			OriginFunction.FunctionData fData = new OriginFunction.FunctionData();
			if((DefaultFValue is string) && OriginFunction.GetFunctionData((string) DefaultFValue, ref fData))
			{
				if (fData.functionType == OriginFunction.FunctionType.eOriginDateTime)
				{
					if(!OriginFunction.EvaluateFunction((string) DefaultFValue, ref functionRetVal))
					{
						ErrorMsg = "SetFieldValueToDefault(): Default value '" 
							+ (string) DefaultFValue + "' does not conform to the Origin Function format.";
						return false;
					}
					if(!SetFieldValueFromString(((DateTime) functionRetVal).ToString(dateFormat)))
					{
						ErrorMsg = "SetFieldValueToDefault(): Cannot set field value based on default function $$TODAY";
						return false;
					}
				}
				else
				{
					ErrorMsg = "SetFieldValueToDefault(): Function '" + (string) DefaultFValue + "' is not supported";
					return false;
				}
			}
			else
				FValue = DefaultFValue;		// Everything else either mixed or supports the ToString
			return true;
		}

		//Set the value of the field to an arbitrary string input (for eg: a user input field value) 
		//will set the resxult code and the error message if any occurs during the process  
		// true if FValue was set else false with ErrorMsg set
		private bool SetFieldValueFromString(ref object fValue, string FieldValue, ref bool result, ref string resultMessage)
		{			
			result = false;
			try
			{
				if(!CanSetFieldValueFromString(FieldValue, ref result, ref resultMessage)) return false;
				// This is a validation rejection. Returning true here keeps it separate from an
				// internal error.
				if(!result) return true; 
				if(FieldValue == null)		// Can only occur if AllowNULL = true
				{
					fValue = null;
					result = true;
					return true;
				}
				// An empty string is kept as "" only for text fields. For every other type it is
				// stored as null.
				if(FieldValue == "") // Can only occur if AllowNULL = true
				{
					if(FType == FieldType.S)
						fValue = "";		
					else
						fValue = null;
					result = true;
					return true;
				}

				switch (FType)
				{
					case (FieldType.I):
						fValue = Int32.Parse(FieldValue);
						result = true;
						break;
					case (FieldType.N):
						fValue = Decimal.Parse(FieldValue);
						result = true;
						break;
					case (FieldType.S):
						fValue = FieldValue;
						result = true;
						break;
					case (FieldType.D):
					case (FieldType.T):
						string strValue = null;
						// The text is checked again for a date function, so "$$TODAY" is stored as
						// the evaluated date, formatted with dateFormat and then parsed.
						if(!GetPossibleCurrentDateFuncVal(FieldValue, ref strValue))
						{
							ErrorMsg = "SetFieldValueFromString(): " + ErrorMsg;
							return false;
						}
						fValue = System.DateTime.Parse(strValue);
						result = true;
						break;
					default:
						return false;						
				}
				return true;
			}
			catch (Exception e)
			{
				resultMessage = "Internal Error";
				ErrorMsg = "SetFieldValueFromString(): " + e;
				return false;
			}
		}

		// Checks to see if value can be assigned to field via SetFieldValueFromString()
		public bool CanSetFieldValueFromString(string FieldValue, ref bool result, ref string resultMessage)
		{			
			result = false;
			try
			{
				if(FType == FieldType.B)
				{
					resultMessage = "Internal error";
					ErrorMsg = "CanSetFieldValueFromString(): Field Type is Binary"
						+ " and does not support loading from string";
					return false;
				}
				if(FieldValue == null || FieldValue == "")		// Can only occur if AllowNULL = true
				{
					if(!FAllowNULL)
					{
						resultMessage = "Value must be set to something";
						ErrorMsg = "CanSetFieldValueFromString(): Field Value is NULL but NULL is not allowed";
						// Returning true with result false lets the caller show the specific "must
						// be set" message.
						return true;  // null validation has special error message - return true and result = false;
					}
					result = true;
					return true;
				}
				// Length Validation Checks 
				if(FMinLength != null && FMinLength != "")
				{
					if(!MiscFunc.IsInt(FMinLength))
					{
						resultMessage = "Internal Error";												// DB should never have bad values, so this is presumably internal
						ErrorMsg = "CanSetFieldValueFromString(): Minimum length [" + FMinLength + "] is not a valid length";
						// A limit that is not an integer still rejects the value, but as a
						// constraint failure and not as an internal error.
						return true; // We will return a result of FALSE which will get the generic Constraint 
						// validation error message ("Length not within constraints")
					}
					if(FieldValue.Length < Int32.Parse(FMinLength))
					{
						resultMessage = "Value [" + FieldValue + "] is less than the minimum allowed length [" + FMinLength + "]";
						ErrorMsg = "CanSetFieldValueFromString(): Value [" + FieldValue + "] is less than"
							+ " the minimum allowed length [" + FMinLength + "]";
						return true;
					}
				}
				if(FMaxLength != null && FMaxLength != "")
				{
					if(!MiscFunc.IsInt(FMaxLength))
					{
						resultMessage = "Internal Error";												// DB should never have bad values, so this is presumably internal
						ErrorMsg = "CanSetFieldValueFromString(): Maximum length [" + FMaxLength + "] is not a valid length";
						return true; // We will return a result of FALSE which will get the generic Constraint 
						// validation error message ("Length not within constraints")
					}
					if(FieldValue.Length > Int32.Parse(FMaxLength))
					{
						resultMessage = "Value [" + FieldValue + "] is greater than the maximum allowed length [" + FMaxLength + "]";
						ErrorMsg = "CanSetFieldValueFromString(): Value [" + FieldValue + "] is greater than"
							+ " the maximum allowed length [" + FMaxLength + "]";
						return true;
					}
				}

				switch (FType)
				{
					case (FieldType.I):
						if(!MiscFunc.IsInt(FieldValue))
						{
							resultMessage = "Value [" + FieldValue + "] is not an Integer";						
							ErrorMsg = "CanSetFieldValueFromString(): Field Value [" + FieldValue + "] is not an Integer";
							return true;
						}
						if(FMinValue != null && FMinValue != "")
						{
							if(!MiscFunc.IsInt(FMinValue))
							{
								resultMessage = "Internal Error";												// DB should never have bad values, so this is presumably internal
								ErrorMsg = "CanSetFieldValueFromString(): Minimum value [" + FMinValue + "] is not an Integer";
								return true; // We will return a result of FALSE which will get the generic Constraint 
								// validation error message ("value is not between Min and Max")
							}
							// Both sides were checked with IsInt first, so these parses are
							// expected to succeed. Any exception falls to the catch block and is
							// reported as an internal error.
							if(Int32.Parse(FieldValue) < Int32.Parse(FMinValue))
							{
								resultMessage = "Value [" + FieldValue + "] is less than the minimum allowed [" + FMinValue + "]";
								ErrorMsg = "CanSetFieldValueFromString(): Value [" + FieldValue + "] is less than"
									+ " the minimum allowed [" + FMinValue + "]";
								return true;
							}
						}
						if(FMaxValue != null && FMaxValue != "")
						{
							if(!MiscFunc.IsInt(FMaxValue))
							{
								resultMessage = "Internal Error";												// DB should never have bad values, so this is presumably internal
								ErrorMsg = "CanSetFieldValueFromString(): Maximum value [" + FMaxValue + "] is not an Integer";
								return true; // We will return a result of FALSE which will get the generic Constraint 
								// validation error message ("value is not between Min and Max")
							}
							if(Int32.Parse(FieldValue) > Int32.Parse(FMaxValue))
							{
								resultMessage = "Value [" + FieldValue + "] is greater than maximum allowed value [" + FMaxValue + "]";
								ErrorMsg = "CanSetFieldValueFromString(): Value [" + FieldValue + "] is greater than"
									+ " maximum allowed value [" + FMaxValue + "]";
								return true;
							}
						}
						result = true;	// All's well
						break;
					case (FieldType.N):
						if(!MiscFunc.IsDecimal(FieldValue))
						{
							resultMessage = "Field Value [" + FieldValue + "] is not a Decimal Number";						
							ErrorMsg = "CanSetFieldValueFromString(): Field Value [" + FieldValue + "] is not a Number";
							return true;
						}
						if(FMinValue != null && FMinValue != "")
						{
							if(!MiscFunc.IsDecimal(FMinValue))
							{
								resultMessage = "Internal Error";												// DB should never have bad values, so this is presumably internal
								ErrorMsg = "CanSetFieldValueFromString(): Minimum value [" + FMinValue + "] is not a Number";
								return true;
							}
							if(Decimal.Parse(FieldValue) < Decimal.Parse(FMinValue))
							{
								resultMessage = "Value [" + FieldValue + "] is less than the minimum allowed [" + FMinValue + "]";
								ErrorMsg = "CanSetFieldValueFromString(): " + resultMessage;
								return true;
							}
						}
						if(FMaxValue != null && FMaxValue != "")
						{
							if(!MiscFunc.IsDecimal(FMaxValue))
							{
								resultMessage = "Internal Error";												// DB should never have bad values, so this is presumably internal
								ErrorMsg = "CanSetFieldValueFromString(): Maximum value [" + FMaxValue + "] is not a Number";
								return true;
							}
							if(Decimal.Parse(FieldValue) > Decimal.Parse(FMaxValue))
							{
								resultMessage = "Value [" + FieldValue + "] is greater than the maximum allowed [" + FMaxValue + "]";
								ErrorMsg = "CanSetFieldValueFromString(): " + resultMessage;
								return true;
							}
						}
						result = true;	// All's well
						break;
					case (FieldType.S):
						// Text limits are compared in string order, not by length. For example,
						// with a minimum of "B", the value "Apple" is rejected.
						if(FMinValue != null && FMinValue != "" && (string.Compare(FieldValue, FMinValue) < 0))
						{
							resultMessage = "Value [" + FieldValue + "] less than the minimum allowed [" + FMinValue + "]";
							ErrorMsg = "CanSetFieldValueFromString(): " + resultMessage;
							return true;
						}
						if(FMaxValue != null && FMaxValue != "" && (string.Compare(FieldValue, FMaxValue) > 0))
						{
							resultMessage = "Value [" + FieldValue + "] is greater than the maximum allowed [" + FMaxValue + "]";
							ErrorMsg = "CanSetFieldValueFromString(): " + resultMessage;
							return true;
						}
						result = true;	// All's well
						break;
					case (FieldType.D):
					case (FieldType.T):
						// Limits may themselves be date functions such as $$TODAY. They are
						// evaluated on every check, so the allowed range moves with the clock.
						string minDateTime = FMinValue;
						string maxDateTime = FMaxValue;
						DateTime fieldDateTime = DateTime.Now;
						DateTime minDate = DateTime.Now;
						DateTime maxDate = DateTime.Now;
						bool fieldDateTimeValid = false;
						bool minDateTimevalid = false;
						bool maxDateTimevalid = false;

						if(!GetPossibleCurrentDateFuncVal2(FieldValue, ref fieldDateTimeValid, ref fieldDateTime))
						{
							ErrorMsg = "CanSetFieldValueFromString(): " + ErrorMsg;
							return false;
						}
						// An empty or unparsable limit leaves its valid flag false, and that bound
						// is then not applied.
						if(!GetPossibleCurrentDateFuncVal2(minDateTime, ref minDateTimevalid, ref minDate))
						{
							ErrorMsg = "CanSetFieldValueFromString(): " + ErrorMsg;
							return false;
						}
						if(!GetPossibleCurrentDateFuncVal2(maxDateTime, ref maxDateTimevalid, ref maxDate))
						{
							ErrorMsg = "CanSetFieldValueFromString(): " + ErrorMsg;
							return false;
						}

						// Field Value isn't a valid date
						if(!fieldDateTimeValid) 
						{
							resultMessage = "Field Value [" + FieldValue + "] is not a Date";                        
							ErrorMsg = "CanSetFieldValueFromString(): " + resultMessage;
							return true;
						}
						// Below min Date time
						if(minDateTimevalid && fieldDateTime < minDate)
						{
							resultMessage = "Value [" + FieldValue + "] is less than the minimum allowed [" + minDateTime + "]";
							ErrorMsg = "CanSetFieldValueFromString(): " + resultMessage;
							return true;
						}
						// Above max datetime
						if(maxDateTimevalid && fieldDateTime > maxDate)
						{
							resultMessage = "Value [" + FieldValue + "] is greater than the maximum allowed [" + maxDateTime + "]";
							ErrorMsg = "CanSetFieldValueFromString(): " + resultMessage;
							return true;
						}
						result = true;	// All's well
						break;
					default:
						return false;						
				}
				return true;
			}
			catch (Exception e)
			{
				resultMessage = "Internal Error";
				ErrorMsg = "CanSetFieldValueFromString(): " + e;
				return false;
			}
		}


		// Sets the value of the field (populate from the DB most of the time)
		// from a byte array using the pass by reference param 
		// to return the result and the resultmessage
		public bool SetFieldValueFromByte(byte[] FieldValue)
		{
			bool result = false;
			string resultMessage = "";

			if(!SetFieldValueFromByte(FieldValue, ref result, ref resultMessage)) return false;
			if(!result) return false;
			return true;
		}
		/// <summary>
		/// Uses the same three-way contract, with one difference: a null value that is not allowed,
		/// or a bad length limit, returns false and not true with result false.
		/// </summary>
		public bool CanSetFieldValueFromBytes(byte [] FieldValue, ref bool result, ref string resultMessage)
		{
			try
			{
				result = false;
				if(FType != FieldType.B)
				{
					resultMessage = "Internal Error";
					ErrorMsg = "SetFieldValueFromByte(): Field Type [" + FType.ToString() + "} and does not support loading from binary data";
					return true;
				}
				if(FieldValue == null)
				{
					if(FAllowNULL)
					{
						result = true;
						return true;
					}
					else
					{
						resultMessage = "Value must be set to something";
						ErrorMsg = "SetFieldValueFromByte(): Field Value is NULL but NULL is not allowed";
						return false;
					}
				}
				// Check min and max length validation
				if(FMinLength != null && FMinLength != "")
				{
					if(!MiscFunc.IsInt(FMinLength))
					{
						ErrorMsg = "SetFieldValueFromByte(): Minimum length [" + FMinLength + "] is not a valid length";
						return false;
					}
					// Length here is the number of bytes in the array.
					if(FieldValue.Length < Int32.Parse(FMinLength))
					{
						ErrorMsg = "SetFieldValueFromByte(): Value [" + FieldValue + "] is less than"
							+ " the minimum allowed length [" + FMinLength + "]";
						return false;
					}
				}
				if(FMaxLength != null && FMaxLength != "")
				{
					if(!MiscFunc.IsInt(FMaxLength))
					{
						ErrorMsg = "SetFieldValueFromByte(): Maximum length [" + FMaxLength + "] is not a valid length";
						return false;
					}
					if(FieldValue.Length > Int32.Parse(FMaxLength))
					{
						ErrorMsg = "CanSetFieldValueFromString():  Value [" + FieldValue + "] is more than"
							+ " the maximum allowed length [" + FMaxLength + "]";
						return false;
					}
				}
				result = true;
				return true;
			}
			catch (Exception e)
			{
				resultMessage = "Internal Error";
				ErrorMsg = "CanSetFieldValueFromString(): " + e;
				return false;
			}
		}
		public bool SetFieldValueFromByte(byte[] FieldValue, ref bool result, ref string resultMessage)
		{
			result = false;
			try
			{				
				if(!CanSetFieldValueFromBytes(FieldValue, ref result, ref resultMessage)) return false;
				if(!result) return true;
				// The caller's array is kept by reference. Later changes the caller makes to that
				// array show up in the field.
				FValueBin = FieldValue;		// The array reference is stored, not copied.
				result = true;
				return true;
			}
			catch (Exception e)
			{
				resultMessage = "Internal Error";
				ErrorMsg = "SetFieldValueFromByte(): " + e;
				return false;
			}
		}

		//Set the value of the field from another field.
		public bool SetFieldValueFromField(Field NewField, ref bool result, ref string resultMessage)
		{			
			result = false;
			try
			{
				string strValue = null;
				// The shortcuts for a null or empty value apply only when the source field allows
				// null. They set the value directly and skip this field's null rule.
				if(NewField.GetAllowNull()) 
				{
					if (NewField.GetFieldValue() == null)
					{
						FValue = null;
						FValueBin = null;
						result = true;
						return true;
					}
					if(NewField.FType != FieldType.B &&   NewField.GetFieldValue().ToString() == "")
					{
						FValue = (FType == FieldType.S) ? (object) "" : null;
						result = true;
						return true;
					}					
				}

				switch (NewField.GetFieldType())
				{
					case (FieldType.I):
						strValue = ((int) NewField.GetFieldValue()).ToString();
						break;
					case (FieldType.N):
						strValue = ((decimal) NewField.GetFieldValue()).ToString();
						break;
					case (FieldType.S):
						strValue = ((string) NewField.GetFieldValue()).ToString();
						break;
					case (FieldType.D):
						// This uses this field's dateFormat, not the source field's, so copying a
						// date-time into a date field drops the time of day.
						strValue = ((DateTime) NewField.GetFieldValue()).ToString(dateFormat);
						break;
					case (FieldType.T):
						strValue = ((DateTime) NewField.GetFieldValue()).ToString(dateFormat);
						break;														
					case (FieldType.B):
						if(FType != FieldType.B)
						{
							resultMessage = "Internal Error";
							ErrorMsg = "SetFieldValueFromField(): Cannot copy binary field data to Field Type [" 
								+ FType.ToString() + "]";
							// A type mismatch is reported as a rejected value: the return is true
							// with result false.
							return true;
						}
						return SetFieldValueFromByte((byte []) NewField.GetFieldValue(), ref result, ref resultMessage);
					default:
						resultMessage = "Internal Error";
						return false;			
				}
				return SetFieldValueFromString(strValue, ref result, ref resultMessage);
			}
			catch (Exception e)
			{
				resultMessage = "Internal Error";
				ErrorMsg = "SetFieldValueFromField(): " + e;
				return false;
			}
		}

		//This will return the Field Code of the field
		//Get the metadata of the field 
		public string GetFieldCode()
		{ return FCode; }


		//This will return the Field Description 
		//of the field.
		//Get the metadata of the field 
		public string GetFieldDesc()
		{ return FDescription; }
		
        
		// This is used for writing into other sources such as the FldDefRec and assigning field
		// values to buiding object property values/fields
		// Could be implimented more efficiently.
		// DO NOT USE WITH Binary fields!!! Will allways return FALSE
		public bool GetFieldValue(ref string StringValue)	
		{
			try
			{
				StringValue = null;		// This index is stored as NULL in the DB
				switch (FType)
				{
					case (FieldType.I):
						if(FValue != null)
						{
							StringValue = ((int) FValue).ToString();
							// Integers are zero-padded to the minimum length. For example, 42 with
							// a minimum length of 5 becomes "00042".
							if(FMinLength != null && FMinLength != "")
								StringValue = StringValue.PadLeft(Int32.Parse(FMinLength), '0');
						}
						break;
					case (FieldType.N):
						if(FValue != null)
							StringValue = ((decimal) FValue).ToString();
						break;					
					case (FieldType.S):
						if(FValue != null)
							StringValue = ((string) FValue).ToString();
						break;					
					case (FieldType.D):
						if(FValue != null)
							StringValue = ((DateTime) FValue).ToString(dateFormat);
						break;
					case (FieldType.T):
						if(FValue != null)
							StringValue = ((DateTime) FValue).ToString(dateFormat);
						break;
					case (FieldType.B):
						return false;
					default:
						return false;						
				}
				return true;
			}
			catch (Exception e)
			{
				ErrorMsg = "GetFieldValue(): " + e.ToString();
				return false;
			}
		}

		/// <summary>
		/// Returns the input unchanged when it is not a function. A date-time function is replaced
		/// by its evaluated value, formatted with dateFormat. Any other function is an error.
		/// </summary>
		private bool GetPossibleCurrentDateFuncVal(string possibleDateFunc, ref string result)
		{
			// 1. Pull out possible date/time Origin Function values - ie. null/empty fields will be ignored.
			object functionRetVal = null;
			OriginFunction.FunctionData fData = new OriginFunction.FunctionData();
			if(OriginFunction.GetFunctionData(possibleDateFunc, ref fData))
			{
				if (fData.functionType == OriginFunction.FunctionType.eOriginDateTime)
				{
					if(!OriginFunction.EvaluateFunction(possibleDateFunc, ref functionRetVal))
					{
						ErrorMsg = "GetPossibleCurrentDateFuncVal(): Value '" 
							+ possibleDateFunc + "' does not conform to the Origin Function format.";
						return false;
					}
				}
				else
				{
					ErrorMsg = "GetPossibleCurrentDateFuncVal(): Function '" + possibleDateFunc + "' is not supported";
					return false;
				}
				// 2. Copy evaluated function value to field (which will be parsed).
				result = ((DateTime) functionRetVal).ToString(dateFormat);
			}
			else 
				result = possibleDateFunc;
			return true;
		}
		/// <summary>
		/// Validates as a datetime before and/or after evaluating to a date time if onOriginFunction has a DateTime format
		/// If possible date format is unformatted, returns it as is.
		/// </summary>
		private bool GetPossibleCurrentDateFuncVal2(string possibleDateFunc, ref bool convertedToDate, ref DateTime resultDateTime)
		{
			// 1. Pull out possible date/time Origin Function values - ie. null/empty fields will be ignored.
			object functionRetVal = null;
			OriginFunction.FunctionData fData = new OriginFunction.FunctionData();
			convertedToDate = false;
			// Empty input means no limit or no value, and is not an error.
			if(string.IsNullOrEmpty(possibleDateFunc))
				return true;
			if(!OriginFunction.GetFunctionData(possibleDateFunc, ref fData)) 
			{
				// Parsing uses the current culture, so the accepted day and month order depends on
				// the thread culture.
				if(DateTime.TryParse(possibleDateFunc, out resultDateTime))
					convertedToDate = true;
				return true;
			}
			if (fData.functionType != OriginFunction.FunctionType.eOriginDateTime)
			{
				ErrorMsg = "GetPossibleCurrentDateFuncVal2(): Function '" + possibleDateFunc + "' is not supported";
				return false;
			}
			// 2. For valid dates, evaluate the datetime function and return actual value.
			if(!OriginFunction.EvaluateFunction(possibleDateFunc, ref functionRetVal))
			{
				ErrorMsg = "GetPossibleCurrentDateFuncVal2(): Value '" 
					+ possibleDateFunc + "' does not conform to the Origin Function format.";
				return false;
			}
			// 3. Copy evaluated function value to field (which will be parsed).
			convertedToDate = true;
			resultDateTime = (DateTime) functionRetVal;
			return true;
		}
	}
}
