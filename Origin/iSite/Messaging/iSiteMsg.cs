using System;
using System.Text;
using System.IO;
using System.IO.IsolatedStorage;

using Origin.GenLib;
using System.Reflection;

namespace Origin.iSite.Messaging
{
    // =======================================================================================
    /// <summary>
    /// Behavior object for iSite messages. 
    /// </summary>
    public class iSiteMsg
    {
        // ------------------------------------------------------------------------
        #region Private members
        // ------------------------------------------------------------------------
        private BinaryReader                    BinReader;
        /// <summary>
        /// Either supplied by the caller or created by Open for a memory or new-file write.
        /// </summary>
        private BinaryWriter                    BinWriter;
        private IsolatedStorageFile             isoStore;
        private IsolatedStorageFileStream       FStream;
        private MemoryStream                    MemWriter;

        /// <summary>
        /// Only one operation may be open at a time; every Open refuses unless this is None, and
        /// Close resets it.
        /// </summary>
        private iSiteMsgOperation               CurrentOpenType;
        private Encoding                        encoding;
        private CSV                             CSVReader;          
        /// <summary>
        /// Field separator and the two line ends written between records; CompatibleNewLine gives a
        /// bare LF in place of CRLF.
        /// </summary>
        private const string                    FieldSeperator      = ",";
        private const string                    StandardNewLineConstant    = "\r\n";
        private const string                    CompatibleNewLineConstant  = "\n";

        /// <summary>
        /// Holds the text of the last failure; methods signal failure by returning false and leave
        /// the detail here.
        /// </summary>
        private string                          ErrorMsg;
        #endregion
        // ------------------------------------------------------------------------
        #region Constructors
        /// <summary>
        /// Constructor....
        /// </summary>
        public iSiteMsg()
        {
            // Starts closed with UTF-8 text and an empty error; the isolated store is taken for
            // this application up front for file operations.
            CurrentOpenType = iSiteMsgOperation.None;
            encoding        = Encoding.UTF8;
            CSVReader       = new CSV(default(CSVTextType));
            ErrorMsg        = "";

            // Get the application interface store 
            isoStore = IsolatedStorageFile.GetUserStoreForApplication();
        }
        #endregion
        // ------------------------------------------------------------------------
        #region Public Methods
        /// <summary>
        /// Set the input file for iSite file read operations.
        /// </summary>
        public bool SetBinaryReader(ref BinaryReader NewReader)
        {
            try
            {
                // Replaces the reader without changing the open state, and the CSV reader keeps
                // any stream it was given before.
                BinReader = NewReader;
                return true;
            }
            catch (Exception ex) 

            {
                ErrorMsg = "SetBinaryReader(): " + ex.ToString();
                return false;
            }

        }
        // ........................................................................
        /// <summary>
        /// Set the output file for iSite file write operations.
        /// </summary>
        public bool SetBinaryWriter(ref BinaryWriter NewWriter)
        {
            try
            {
                // Replaces the writer without changing the open state; Close still closes
                // whichever writer is current.
                BinWriter = NewWriter;
                return true;
            }
            catch (Exception ex)

            {
                ErrorMsg = "SetBinaryWriter(): " + ex.ToString();
                return false;
            }
        }
        // ........................................................................
        /// <summary>
        /// Open a binary reader as a message source.
        /// </summary>
        /// <param name="br">Open binary reader</param>
        public bool Open(BinaryReader br)
        {
            try
            {
                // Refuses if another operation is open, so a reader or writer already in use is
                // not silently replaced.
                if (CurrentOpenType != iSiteMsgOperation.None)
                {
                    ErrorMsg = "OpeniSiteFile(): Operation already open";
                    return false;
                }
                BinReader = br;
                // The CSV reader reads from the same stream, so CSV fields and raw binary reads
                // stay in step on one position.
                CSVReader.SetInputStream(ref BinReader);
                CurrentOpenType = iSiteMsgOperation.BinaryRead;
                return true;
            }
            catch (Exception ex) 
            {
                 ErrorMsg="OpeniSiteFile(): " + ex.ToString();
                return false;
            } 
        }
        // ........................................................................
        /// <summary>
        /// Open iSite message for write to memory.  Call prior to other operations
        /// </summary>
        /// <param name="OpenType">Open type, only memory write is supported</param>
        public bool Open(iSiteMsgOperation OpenType)
        {
            try
            {
                // Refuses if any operation is already open.
                if (CurrentOpenType != iSiteMsgOperation.None)
                {
                    ErrorMsg = "OpeniSiteFile(): Operation already open";
                    return false;
                }

                // Only MemoryWrite is accepted here; file operations need the overload taking a
                // file name.
                if (OpenType == iSiteMsgOperation.MemoryWrite)
                {
                    // A new memory buffer each time, so GetMemBytes starts empty after each Open.
                    MemWriter = new MemoryStream();
                    BinWriter = new BinaryWriter(MemWriter);
                    CurrentOpenType = iSiteMsgOperation.MemoryWrite;
                    return true;
                }
                else
                {
                    ErrorMsg = "Open(): Open Type not supported";
                    return false;
                }
            }
            catch (Exception ex) 
            {
                 ErrorMsg="OpeniSiteFile(): " + ex.ToString();
                return false;
            } 
        }
        // ........................................................................
        /// <summary>
        /// Open iSite message file for read/write.  Call prior to other operations
        /// </summary>
        /// <param name="FullFileName">Filename</param>
        /// <param name="OpenType">File read or new file write</param>
		public bool Open(string FullFileName, iSiteMsgOperation OpenType)
		{
            try
            {
                // Refuses if any operation is already open.
                if (CurrentOpenType != iSiteMsgOperation.None)
                {
                    ErrorMsg = "OpeniSiteFile(): Operation already open";
                    return false;
                }
                switch (OpenType)
                {
                    case iSiteMsgOperation.FileRead:
                        // Opens an existing file for read only; a missing file throws and becomes
                        // a false return with the error text.
                        FStream = new IsolatedStorageFileStream(FullFileName, FileMode.Open, FileAccess.Read, isoStore);
                        BinReader = new BinaryReader(FStream);
                        // Shares the reader with the CSV parser so text and length-prefixed binary
                        // reads advance the same stream.
                        CSVReader.SetInputStream(ref BinReader);
                        CurrentOpenType = iSiteMsgOperation.FileRead;
                        return true;

                    case iSiteMsgOperation.FileWriteNew:

                        // CreateNew fails if the file already exists, so an existing file is never
                        // overwritten.
                        FStream = new IsolatedStorageFileStream(FullFileName, FileMode.CreateNew, isoStore);
                        BinWriter = new BinaryWriter(FStream);
                        CurrentOpenType = iSiteMsgOperation.FileWriteNew;
                        return true;
                    default:
                        ErrorMsg = "OpeniSiteFile(): Unsupported Open Type";
                        return false;
                }
            }
            catch (Exception ex) 
            {
                 ErrorMsg="OpeniSiteFile(): " + ex.ToString();
                return false;


            } 
		}
        // ........................................................................
		/// <summary>
		/// Close iSite message
		/// </summary>
		public bool Close()
		{
			// Closing with nothing open is reported as an error, not ignored.
			if (CurrentOpenType == iSiteMsgOperation.None)
            {
                ErrorMsg = "OpeniSiteFile(): No operation to close";
                return false;
            }
            try
            {
                switch (CurrentOpenType)
                {
                    case iSiteMsgOperation.FileRead:
                        // Reader first, then the underlying file stream; the state goes back to
                        // None only on success.
                        BinReader.Close();
                        FStream.Close();
                        CurrentOpenType = iSiteMsgOperation.None;
                        return true;
                    case iSiteMsgOperation.FileWriteNew:
                        BinWriter.Close();
                        FStream.Close();
                        CurrentOpenType = iSiteMsgOperation.None;
                        return true;
                    case iSiteMsgOperation.MemoryWrite:
                        // After this, GetMemBytes still works, since a closed MemoryStream can
                        // still give ToArray; take the bytes before reopening.
                        BinWriter.Close();
                        MemWriter.Close();
                        CurrentOpenType = iSiteMsgOperation.None;
                        return true;
                    case iSiteMsgOperation.BinaryRead:
                        // Closing the reader also closes the caller's underlying stream.
                        BinReader.Close();
                        CurrentOpenType = iSiteMsgOperation.None;
                        return true;
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                ErrorMsg = "CloseiSiteFile(): " + ex.ToString();
                return false;
            }
        }
        // ........................................................................
        /// <summary>
        /// Get last error if error occured in this object.
        /// </summary>
        public string GetLastError()
        {
            return ErrorMsg;
        }
      
        // ........................................................................
        /// <summary>
        /// Write Field Seperator to binary stream.
        /// </summary>
        public void WriteFieldSeperator()
        {
            // Writes raw encoded bytes, not a length-prefixed string, so the output stays plain
            // text.
            BinWriter.Write(encoding.GetBytes(FieldSeperator));
        }
        // ........................................................................
        /// <summary>
        /// Write string to binary stream.  Test if contains a comma and wrap field in quotes if yes.
        /// </summary>
        /// <param name="TextString"></param>
        /// <returns></returns>
        public bool WriteStringBytes(string TextString)
        {
            // A null string writes nothing, so a null field leaves an empty slot between
            // separators.
            try{
                // UTF8 encoding. If string is NULL return - NULL fields have no Text
                if (TextString == null)
                    return true;
                // Only commas trigger quoting here; embedded quotes are not doubled, unlike
                // WriteFieldBytes for text fields.
                if (TextString.IndexOf(',') != -1)	// does the string contain the field seperator?
                {
                    TextString = "\""+TextString+"\"";	// enclose string in quotation marks - as per CSV spec
                }
                BinWriter.Write(encoding.GetBytes(TextString));
                return true;
            }
		    catch (Exception ex)
		    {
			    ErrorMsg = "WriteStringBytes(): " + ex.ToString();
			    return false;
		    }
        }

        public byte[] GetMemBytes()
        {
            // Needs MemWriter, which only exists after a MemoryWrite Open; otherwise this throws.
            return MemWriter.ToArray();
        }

        /// <summary>
        /// Writes with CRLF between records.
        /// </summary>
        public bool WriteMessageToMemory(Message messageToWrite)
        {
            return WriteMessageToMemory(messageToWrite, false);        
        }

        /// <summary>
        /// Appends one message to the memory buffer; successive calls produce one record per line
        /// with no trailing line end.
        /// </summary>
        public bool WriteMessageToMemory(Message messageToWrite, bool UseCompatibleNewLine)
        {
            // Read before the try, so a null message throws out of this method rather than
            // returning false.
            int recordCount = messageToWrite.GetRecordCount();
            int fieldCount = 0;
            string NewLineString = StandardNewLineConstant;

            try
            {
                if (UseCompatibleNewLine)
                {
                    NewLineString = CompatibleNewLineConstant;
                }
                // test if message already has contents, then put a newline
                if ((GetMemBytes().Length != 0) && (!WriteStringBytes(NewLineString)))
                    // Don't put a new line at the end of the file
                    return false;

                // Fields are separated by commas and records by the chosen line end, with none
                // after the last record.
                for (int recno = 0; recno < recordCount; recno++)
                {
                    Record messageRecord = messageToWrite.GetRecord(recno);
                    fieldCount = messageRecord.GetFieldCount();	// get no. of fields in record
                    for (int fieldno = 0; fieldno < fieldCount; fieldno++)
                    {
                        if (WriteFieldBytes(messageRecord.GetField(fieldno)) == false)
                        {
                            // Wraps the error set by WriteFieldBytes, so the inner message appears
                            // at the end.
                            ErrorMsg = "WriteMessageToMemory():  Cannot get bytes from Record [" + recno.ToString() + "], Field [" + fieldno.ToString() + "] error: " + this.ErrorMsg;
                            return false;	// error writing to file
                        }
                        if (fieldno < fieldCount - 1)		// if it's not the last field then write seperator
                        {
                            WriteFieldSeperator();	// write field seperator ONLY if not last field
                        }
                    }
                    // don't write newline after last record
                    if ((recno < recordCount - 1) && (!WriteStringBytes(NewLineString)))
                    {
                        return false;	// error writing to file
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMsg = "WriteMessageToMemory(): " + ex.ToString();
                return false;
            }
        }
        // ........................................................................
        /// <summary>
        /// Write Field to binary stream.
        /// </summary>
	    public bool WriteFieldBytes(Field field)
	    {
            try
            {
                // A field type not listed writes nothing and still reports success.
                switch (field.GetFieldType())
                {
                    case FieldType.I:
                        if (!field.IsNull())
                            BinWriter.Write(encoding.GetBytes(((int)field.GetFieldValue()).ToString()));
                        break;
                    case FieldType.N:
                        if (!field.IsNull())
                            BinWriter.Write(encoding.GetBytes(((decimal)field.GetFieldValue()).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                        break;
                    case FieldType.S:
                        if (!field.IsNull())
                        {
                            // Handle special CSV characters
                            string tmpText = (string)field.GetFieldValue();
                            // Records whether the value is already quoted, so a value holding both
                            // quotes and commas is not wrapped twice.
                            bool ReplacedQuote = false;

                            if (tmpText.IndexOf('"') != -1)
                            {
                                // CSV escaping: each quote is doubled and the whole value quoted,
                                // for example a"b becomes "a""b".
                                tmpText = tmpText.Replace("\"", "\"\"");
                                tmpText = '"' + tmpText + '"';
                                ReplacedQuote = true;
                            }
                            if ((!ReplacedQuote) && ((tmpText.IndexOf(',') != -1) || (tmpText.IndexOf('\n') != -1) || (tmpText.IndexOf('\r') != -1)))
                                tmpText = '"' + tmpText + '"';

                            BinWriter.Write(encoding.GetBytes(tmpText));
                        }
                        break;
                    case FieldType.D:
                        if (!field.IsNull())
                            BinWriter.Write(encoding.GetBytes(((DateTime)field.GetFieldValue()).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)));
                        break;
                    case FieldType.T:
                        if (!field.IsNull())
                            BinWriter.Write(encoding.GetBytes(((DateTime)field.GetFieldValue()).ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
                        break;
                    case FieldType.B:
                        // A null binary field writes an empty length then a separator, so the
                        // reader sees an empty length slot.
                        if (field.IsNull())			// if null write no length and no content
                        {
                        WriteFieldSeperator();
                        }
                        else
                        {
                            // Writes the length as text, then a separator, then the raw bytes, for
                            // example 3,xyz; the reader uses the length to know how many raw bytes
                            // to take.
                            BinWriter.Write(encoding.GetBytes(field.GetBinLength().ToString()));
                            WriteFieldSeperator();	// Placeholder for message length as reference					
                            BinWriter.Write((byte[])field.GetFieldValue());
                        }
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMsg = "WriteFieldBytes(): " + ex.ToString();
                return false;
            }
	    }
        // ........................................................................
        /// <summary>
        /// Read a field from the binary input stream.
        /// </summary>
	    public bool ReadField(ref Field NewField, ref bool endOfRecord)
	    {
            // read one field only
            switch (NewField.GetFieldType())
            {
                // All text-based types share one CSV read; conversion to the target type happens
                // in the field.
                case FieldType.I:
                case FieldType.N:
                case FieldType.S:
                case FieldType.D:
                case FieldType.T: 
                    if (!ReadCSVField(ref NewField, ref endOfRecord))
                        return false;
                    break;
                // Binary fields are length-prefixed because raw bytes may contain commas or line
                // ends.
                case FieldType.B:
                    // length prefixed binary data type
                    if (!ReadBinaryField(ref NewField, ref endOfRecord))
                        return false;
                    break;
                // An unlisted type fails instead of leaving the stream in an unknown position.
                default:
                    ErrorMsg = "Unknown Field Type";
                    return false;
            }
            return true;
	    }

        // ........................................................................
        /// <summary>
        /// Private method to read binary field.
        /// </summary>
        private bool ReadBinaryField(ref Field NewField, ref bool endOfRecord)
        {
            string tmpString = null;
            try
            {
                int     fieldLen;
                byte[]  fieldValue;
                FieldReadResult readStatus = FieldReadResult.FieldReadError;

                // must read out the length of the next binary field
                if (!CSVReader.ReadFieldFromStream(ref tmpString, ref endOfRecord, ref readStatus))
                {
                    ErrorMsg = "ReadBinaryField(): " + CSVReader.GetLastError();
                    return false;
                }

                // The length must come back as a value; a missing length is treated as corrupt
                // input.
                if (readStatus != FieldReadResult.Read)
                {
                    ErrorMsg = "ReadBinaryField(): Cannot read length variable for binary field";
                    return false;

                }
                // An empty length slot means a null binary value, and no bytes follow.
                if (tmpString == null) // the binary data is null!
                {
                    fieldValue = null;
                }
                else
                {
                    // convert pre octate length value to int
                    if (!MiscFunc.IsInt(tmpString))
                    {
                        ErrorMsg = "ReadBinaryField(): Definition [" + tmpString + "] for length of binary field is invalid";
                        return false;
                    }

                    fieldLen = System.Int32.Parse(tmpString);
                    // A negative length cannot be read, so it is rejected before allocating.
                    if (fieldLen < 0)
                    {
                        ErrorMsg = "ReadBinaryField(): Definition [" + tmpString + "] for length of binary field is invalid";
                        return false;
                    }

                    fieldValue = new Byte[fieldLen];			// allocate byte space so readbytes works
                    if (fieldLen > 0)
                    {
                        // ReadBytes may return fewer bytes than asked if the stream ends early;
                        // the shorter array is passed on as it is.
                        fieldValue = BinReader.ReadBytes(fieldLen);
                    }
                }
                // Test if binary stream is pointing to a field seperator and consume it as per CSV Spec
                if (!CSVReader.ReadFieldFromStream(ref tmpString, ref endOfRecord, ref readStatus))
                {
                    ErrorMsg = "ReadBinaryField(): " + CSVReader.GetLastError();
                    return false;
                }

                if (!NewField.SetFieldValueFromByte(fieldValue))
                {
                    ErrorMsg = "ReadBinaryField(): " + NewField.GetLastError();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMsg = "ReadBinaryField(): " + ex.ToString();
                return false;
            }
        }
        // ........................................................................
        /// <summary>
        /// Read a CSV field from binary stream.
        /// </summary>
        private bool ReadCSVField(ref Field NewField, ref bool endOfRecord)
        {
            try
            {
                string tmpString = null;
                FieldReadResult readStatus=FieldReadResult.FieldReadError;

                if (!CSVReader.ReadFieldFromStream(ref tmpString, ref endOfRecord, ref readStatus))
                {
                    ErrorMsg = "ReadCSVField(): " + CSVReader.GetLastError();
                    return false;
                }

                // A null CSV value replaces the caller's field reference with null, so callers
                // must check the field before using it.
                if (readStatus == FieldReadResult.EndOfStream)
                {
                    NewField = null;
                    return true;
                }
                // Any other status fails without setting an error message.
                if (readStatus != FieldReadResult.Read)
                {
                    return false;
                }
                
                if (readStatus == FieldReadResult.Read)
                {
                    if (!NewField.SetFieldValueFromString(tmpString))
                    {
                        ErrorMsg = "ReadCSVField(): " + NewField.GetLastError();
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMsg = "ReadField(): " + ex.ToString(); ;
                return false;
            }
        }
        // ........................................................................
        /// <summary>
        /// Get the next unique iSite filename.
        /// </summary>
        /// <param name="messageCode">The iSite message code of the data being exported e.g A012345</param>
        /// <param name="sequenceNo">The sequence number, increment each time an iSite export occurs.</param>
        /// <param name="fileExtension">The csv file extension e.g. '.csv'.</param>
        /// <returns>A string like '32201 20050324 183814 003.csv'</returns>
        public static string GetiSiteFileName(string messageCode, int sequenceNo, string fileExtension)
        {
            // For example code A012345, sequence 3 and ".csv" at 18:38:14 on 24 March 2005 give
            // "A012345 20050324 183814 003.csv"; two calls in the same second with the same
            // sequence give the same name.
            return messageCode + " "
                            + DateTime.Now.ToString("yyyyMMdd HHmmss")
                            + " "
                            + sequenceNo.ToString("D3")
                            + fileExtension;
        }
		// ..........................................................................
		/// <summary>
		/// Create a new iSite export file from a list of messages.  NOTE that the file will be created in the
        /// application's isolated storage.
		/// </summary>
		/// <param name="FullFileName">File to create.</param>
		/// <param name="MessagesToCreate">Array of messages to write to the file</param>
		/// <returns>True on success - False on failure</returns>
		public bool CreateiSiteFile(string FullFileName, // The full file name eg 32201_20050324 183814.csv
                                    MessageArray MessagesToCreate)
		{
			// (1) Create the new file and open it for write operations
            try
            {
                // Uses FileWriteNew, so this fails if the file exists or another operation is
                // already open.
                if (!Open(FullFileName, iSiteMsgOperation.FileWriteNew))
				{
					ErrorMsg = "CreateiSiteFile(): Cannot create file [" + FullFileName + "]";
					return false;
                }
				// (2) For each of the messages in the message array write the messages to the file
                int recno, fieldno, messageCount;
                int recordCount, fieldCount;

				// recno counts messages here, not records; curr_rec counts records inside each
				// message.
				for (messageCount=MessagesToCreate.Count, recno=0; recno < messageCount; recno++)
				{
						recordCount = MessagesToCreate[recno].GetRecordCount();	// get no. of recs
                        
                        // next loop records writing fields
                        for (int curr_rec=0; curr_rec < recordCount; curr_rec++)
						{
							Record currentRecord = MessagesToCreate[recno].GetRecord(curr_rec);

							fieldCount = currentRecord.GetFieldCount();	// get no. of fields in record
                            
                            for (fieldno=0; fieldno<fieldCount; fieldno++)
							{
                                Field currentField = currentRecord.GetField(fieldno);
								// On a write failure the method returns with the file still open,
								// so a later Open is refused until Close is called.
								if (!WriteFieldBytes(currentField))
								{
									return false;	// error writing to file
								}
								if (fieldno < fieldCount-1)		// if it's not the last field then write seperator
								{
									WriteFieldSeperator();	// write field seperator ONLY if not last field
								}
							}
							// CRLF between records, none after the last, so messages are joined
							// only by the line end written below.
							if ((curr_rec < recordCount-1) && (!WriteStringBytes(StandardNewLineConstant)))	// don't write newline after last record
							{
								return false;	// error writing to file
							}
						}
					
					// A line end between messages makes each record its own line across the whole
					// file with no trailing line end.
					if ((recno < messageCount-1) && (! WriteStringBytes(StandardNewLineConstant)))	// don't write newline after last message
					{
						return false;	// error writing to file
					}
				}
				// finished with the file, close it
				if (!Close())
				{
					ErrorMsg = "CreateiSiteFile(): Cannot close file [" + FullFileName + "]";
					return false;
				}
				return true;	// success
			} 
            catch (Exception ex)
            {
                ErrorMsg = "CreateiSiteFile(): " + ex.ToString();
                return false;
            }
		}
        #endregion
		// ..........................................................................
    }
}
