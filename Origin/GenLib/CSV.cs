/*
 * Reads and writes comma-separated text through one stateful object. Input comes from a file
 * opened through the FileIO helper, from a string copied into a MemoryStream, or from a caller's
 * BinaryReader, and CurrentInputType picks which one ReadFieldFromStream pulls bytes from.
 * ReadFieldFromStream is a character-level state machine that returns one field per call, and
 * ReadFieldsFromString and ReadFileLineFields call it repeatedly to split a whole line into a
 * list. Writing goes the other way: CreateCSVString joins fields with commas and applies the
 * quoting chosen by the CSVTextType given to the constructor, and WriteCSV and WriteLine pass the
 * result to FileIO. Most methods report failure by returning false and leaving a message for
 * GetLastError.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace Origin.GenLib
{
    /// <summary>
    /// Holds one input source at a time, and OpenFile or SetInputStream replace the previous source
    /// and clear readEndOfStream, so reads from two sources cannot be interleaved on one instance.
    /// </summary>
    public class CSV
    {
        /// <summary>
        /// Message from the most recent failure; only the constructor clears it, so after a
        /// successful call GetLastError can still return an older message.
        /// </summary>
        private string ErrorMsg;
        /// <summary>
        /// Created by SetInputStream(string) over the UTF-8 bytes of the input; each call replaces
        /// the previous stream.
        /// </summary>
        private MemoryStream MemReader;
        /// <summary>
        /// Caller's reader, stored by reference by SetInputStream(ref BinaryReader) and read from
        /// its BaseStream one byte at a time; this class never closes it.
        /// </summary>
        private BinaryReader BinReader;

        /// <summary>
        /// Chooses where ReadFieldFromStream reads bytes from; None, set by the constructor and by
        /// CloseFile, makes that method fail with an unknown-stream error.
        /// </summary>
        private CSVInputType CurrentInputType;

        /// <summary>
        /// Quoting rule used both when parsing, where NoTextQualification makes a double quote an
        /// ordinary character, and when WriteCSV and WriteLine build output.
        /// </summary>
        private CSVTextType TextQualType;

        /// <summary>
        /// Set once the end of input has been returned as a final field; after that
        /// ReadFieldFromStream reports EndOfStream until OpenFile or SetInputStream clears it. This
        /// gives the last field of the input one extra FieldReadOkay result before the end is
        /// signalled.
        /// </summary>
        private bool readEndOfStream;

        /// <summary>
        /// File reader and writer behind OpenFile, CloseFile, line reads, text-file byte reads and
        /// all writes; it lives as long as this object.
        /// </summary>
        private FileIO fio = new FileIO();

        /// <summary>
        /// Parser states: StartRead before any character, ReadField inside an unquoted value,
        /// ReadTextQualified inside quotes, EndTextQualified just after a quote that may close the
        /// field or start a doubled quote, and StartNewLine after a CR while waiting for its LF.
        /// </summary>
        private enum RFFSState
        {
            RFFSStartRead, RFFSReadField, RFFSReadTextQualified, RFFSEndTextQualified, RFFSStartNewLine
        }; // internal state for reading a field

        /// <summary>
        /// The text type stays fixed for the object's lifetime unless CommonConstructor is called
        /// again.
        /// </summary>
        public CSV(CSVTextType TextType)
        {
            CommonConstructor(TextType);
        }        

        /// <summary>
        /// Public, so calling it later resets the input type to None and clears the error without
        /// closing an open file.
        /// </summary>
        public void CommonConstructor(CSVTextType TextType)
        {
            CurrentInputType = CSVInputType.None;
            TextQualType = TextType;
            ErrorMsg = "";
        }

        /// <summary>
        /// Returns an empty string until some call has failed.
        /// </summary>
        public string GetLastError()
        {
            return ErrorMsg;
        }
        
        /// <summary>
        /// On failure the previous input type is left unchanged and the FileIO error text is kept
        /// in the message.
        /// </summary>
        public bool OpenFile(string FullPathFileName, OpenMode openMode)
        {       
            if (!fio.OpenFile(FullPathFileName, openMode))
            {
                ErrorMsg = "OpenFile(): IO Error " + fio.GetLastError();
                return false;
            }

            // Switching to TextFile makes ReadFieldFromStream read bytes through fio, and clearing
            // readEndOfStream lets the new file report its final field.
            CurrentInputType = CSVInputType.TextFile;
            readEndOfStream = false;

            return true;
        }
        
        public bool IsFileOpen()
        {
            return fio.IsOpen();
        }

        //
        //  Remove trailing new line character from text file
        //
        public bool RemoveTrailingNewLine(string FullFileName)
        {
            try
            {
                // Only the last two raw bytes are compared with CR LF; a file ending in a bare LF,
                // or in anything else, is left untouched. A file shorter than two bytes makes the
                // seek position negative, which throws and is returned as false.
                StreamReader sr = new StreamReader(FullFileName);
                Byte[] buffer = new Byte[2];
                sr.BaseStream.Position = sr.BaseStream.Length - 2;
                sr.BaseStream.Read(buffer, 0, 2);

                if (Encoding.UTF8.GetString(buffer, 0, buffer.Length) == "\r\n")
                {
                    // Rewinding the base stream before any read through the StreamReader means
                    // ReadToEnd starts from the first byte of the file.
                    sr.BaseStream.Position = 0;
                    // The whole text is read as characters, so the trailing CRLF is removed by
                    // character count.
                    string text = sr.ReadToEnd();
                    // The trimmed text goes to a sibling .tmp file first, so the original is
                    // deleted only after the new content has been written and flushed.
                    StreamWriter sw = new StreamWriter(FullFileName + ".tmp");
                    sw.Write(text.Substring(0, text.Length - 2));
                    sw.Flush();
                    // Writer and reader are both closed before the original is deleted and the
                    // .tmp file moved into its place, so no handle on either file is open during
                    // the swap.
                    sw.Close();
                    sr.Close();
                    File.Delete(FullFileName);
                    File.Move(FullFileName + ".tmp", FullFileName);

                    /* Need to do a double move to get case correct for the file name on Windows Filesystem which is case insensative */
                    File.Move(FullFileName, FullFileName + ".tmp");
                    File.Move(FullFileName + ".tmp", FullFileName);
                }
                else
                {
                    sr.Close();
                }

                // Returns true whether or not a CR LF was found; false means an exception, with
                // its details in the error message.
                return true;
            }
            catch (Exception ex)
            {
                ErrorMsg = "RemoveTrailingNewLine(): " + ex.ToString();
                return false;
            }
        }

        /// <summary>
        /// If FileIO cannot close the file, the input type stays TextFile.
        /// </summary>
        public bool CloseFile()
        {
            
            if (!fio.CloseFile())
            {
                ErrorMsg = "CloseFile(): IO Error " + fio.GetLastError();
                return false;
            }

            CurrentInputType = CSVInputType.None;
            return true;
        }

        /// <summary>
        /// Reads one line through fio, which is given CommentChar, and splits it into fields. A
        /// null line counts as success with Fields set to null, so callers must check Fields, not
        /// the return value, to detect the end. Fields must be non-null on entry because Clear is
        /// called on it; a null list throws and becomes false.
        /// </summary>
        public bool ReadFileLineFields(ref List<string> Fields, char CommentChar)
        {
            string Line = "";
            try
            {
                if (!fio.ReadFileLine(ref Line, CommentChar))
                {
                    ErrorMsg = "ReadFileLineFields(): " + fio.GetLastError();
                    return false;
                }

                if (Line == null)
                {
                    Fields = null;
                    return true;
                }

                // Clearing empties the caller's list even though ReadFieldsFromString then points
                // Fields at a new list.
                Fields.Clear();
                return ReadFieldsFromString(Line, ref Fields);
            }
            catch (Exception e)
            {
                ErrorMsg = "ReadLine(): " + e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Splits a string by calling ReadFieldFromStream until it reports EndOfStream, leaving
        /// CurrentInputType set to Memory afterwards. Newlines end a field just like commas, so
        /// "a\nb" gives a and b. Examples: "a,,b" gives a, null, b; "a," gives a then null, because
        /// the end of input yields one more field; an unquoted empty field is null while a quoted
        /// "" gives an empty string.
        /// </summary>
        public bool ReadFieldsFromString(string CSVFields, ref List<string> Fields)
        {
            try
            {
                string Field = "";

                // A null input is an error here, unlike ReadFileLineFields, which treats a null
                // line as the end.
                if (CSVFields == null)
                {
                    ErrorMsg = "ReadFieldsFromString(): Input string is null";
                    return false;
                }

                // The list is replaced, not filled, so a list the caller held before the call is
                // not modified here.
                Fields = new List<string>();

                // An empty string yields an empty list; without this check the end-of-input rule
                // would produce a single null field.
                if (CSVFields == "")
                {
                    return true;
                }

                // Replaces any current input source and clears readEndOfStream for the new string.
                SetInputStream(CSVFields);
                FieldReadResult fieldReadResult = FieldReadResult.FieldReadOkay;

                // A field is added only while FieldReadOkay comes back; the call that reports
                // EndOfStream leaves the loop without adding anything.
                while (fieldReadResult == FieldReadResult.FieldReadOkay)
                {
                    // A parse error has already set ErrorMsg, which is returned unchanged; fields
                    // read before it stay in the list.
                    if (!ReadFieldFromStream(ref Field, ref fieldReadResult))
                    {
                        return false;
                    }

                    if (fieldReadResult == FieldReadResult.FieldReadOkay)
                    {
                        Fields.Add(Field);
                    }
                }

                if (fieldReadResult == FieldReadResult.EndOfStream)
                {
                    return true;
                }
                else
                {
                    ErrorMsg = "ReadFieldsFromString(): Unexpected error trying to read field. Field " + (Fields.Count + 1).ToString();
                    return false;
                }
            }
            catch (Exception e)
            {
                ErrorMsg = "ReadFieldsFromString(): " + e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Setup an in memory stream for CSV input
        /// </summary>
        public bool SetInputStream(string CSVInput)
        {
            // The whole string is encoded to UTF-8 up front, and the parser later drops tabs and
            // every byte above 127, so non-ASCII characters disappear from the fields. A null
            // string throws here, as nothing in this method catches it.
            Encoding enc = Encoding.UTF8;
            MemReader = new MemoryStream(enc.GetBytes(CSVInput));
            CurrentInputType = CSVInputType.Memory;
            readEndOfStream = false;
            return true;
        }

        /// <summary>
        /// Setup BinaryReader as input stream for CSV reading
        /// </summary>
        public bool SetInputStream(ref BinaryReader br)
        {
            // Bytes are read from br.BaseStream starting at its current position, and that
            // position advances as fields are read.
            BinReader = br;
            CurrentInputType = CSVInputType.Binary;
            readEndOfStream = false;
            return true;
        }

        /// <summary>
        /// Reads one field and discards the end-of-record flag, so callers of this overload cannot
        /// tell a line break from a comma.
        /// </summary>
        public bool ReadFieldFromStream(ref string Field, ref FieldReadResult fieldReadResult)
        {
            bool endOfRecord = false;

            return ReadFieldFromStream(ref Field, ref endOfRecord, ref fieldReadResult);
         }

        //
        //	For multiple lines in Field
        //		Note:
        //				1. "123"	(without the parentheses) will be read as: <NO_PARENTHESES> 
        //				2. ""123""  (without the parentheses) will be read as: "123" 
        //				3. ""       (without the parentheses) will be read as: <EMPTY_STRING>
        //				4. \r\n     Is what we are expecting for a CRLF
        //
        public bool ReadFieldFromStream(ref string Field, ref bool endOfRecord, ref FieldReadResult fieldReadResult)
        {
            // The parser state is local, so each call starts fresh and must consume the whole
            // field, including its closing quote and separator, before returning.
            RFFSState readState = RFFSState.RFFSStartRead;
            // Stays null until a character is added, which is how an empty unquoted field comes
            // back as null.
            string outputField = null;
            endOfRecord = false;
            int nextByteFromStream;
            // Stream position after the byte just read, used only in error messages.
            long cursorPos = 0;
            char[] nextByte = new char[256];
            byte[] d = new byte[1];

            try
            {
                while (true)
                {
                    d = new byte[1];
                    nextByteFromStream = -1;

                    // Every source is read one byte at a time, and ReadByte returns -1 at the end
                    // of the stream.
                    switch (CurrentInputType)
                    {
                        case CSVInputType.Memory:
                            {
                                nextByteFromStream = MemReader.ReadByte();
                                cursorPos = MemReader.Position;
                                break;
                            }
                        case CSVInputType.TextFile:
                            {
                                nextByteFromStream = fio.Read();
                                cursorPos = fio.GetPosition();
                                break;
                            }
                        case CSVInputType.Binary:
                            {
                                nextByteFromStream = BinReader.BaseStream.ReadByte();
                                cursorPos = BinReader.BaseStream.Position;
                                break;
                            }
                        default:
                            {
                                ErrorMsg = "ReadFieldFromStream():  Unknown input stream type";
                                return false;
                            }
                    }

                    // Only bytes 32 to 127 plus LF and CR pass; any other byte, including tab and
                    // every byte of a multi-byte UTF-8 sequence, is skipped without ending the
                    // field.
                    if (nextByteFromStream != -1)
                    {
                        //
                        // Filter only desired characters : NOTE: <DQ = Double Quotes>, <SQ = Single Quotes>
                        //
                        if ((nextByteFromStream >= 32 && nextByteFromStream <= 127) || nextByteFromStream == 10 || nextByteFromStream == 13)
                        {
                            d[0] = (byte)nextByteFromStream; // legacy code compatible
                            // Each byte that passes is a single ASCII value, so decoding it gives
                            // exactly one char in nextByte[0].
                            nextByte = Encoding.UTF8.GetString(d, 0, 1).ToCharArray();
                        }
                        else
                        {
                            continue;
                        }
                    }

                    if (nextByteFromStream == -1 || nextByte.Length == 0)
                    {
                        // must be eof

                        if (readState == RFFSState.RFFSReadTextQualified)
                        {
                            // Input that ends inside an open quote is an error; the line number in
                            // the message comes from fio even when the input is a string or a
                            // BinaryReader.
                            ErrorMsg = "ReadFieldFromStream():  End of line [" + fio.GetCurrentLine().ToString() + "] and State is " + readState.ToString();
                            return false;
                        }

                        //
                        // If at the end of the file and we are not expecting more text, then at the end of the stream
                        //
                        if (!readEndOfStream)
                        {
                            // The first time the end of input is hit, whatever was collected,
                            // possibly null, comes back as the record's last field; the next call
                            // reports EndOfStream. For "a,b" the calls return a, then b at end of
                            // input, then EndOfStream.
                            Field = outputField;
                            fieldReadResult = FieldReadResult.FieldReadOkay;
                            endOfRecord = true;
                            readEndOfStream = true;
                        }
                        else
                        {
                            fieldReadResult = FieldReadResult.EndOfStream;
                        }

                        return true;
                    }

                    // A comma ends the current field unless it is inside quotes; after a lone CR
                    // it falls to the error case.
                    if (nextByte[0] == ',')
                    {
                        switch (readState)
                        {
                            case RFFSState.RFFSReadField:
                                {
                                    Field = outputField;
                                    readState = RFFSState.RFFSStartRead;
                                    fieldReadResult = FieldReadResult.FieldReadOkay;
                                    return true;
                                }
                            case RFFSState.RFFSStartRead:
                                {
                                    // A comma at the start, or two commas in a row, give a null
                                    // field.
                                    Field = null;
                                    fieldReadResult = FieldReadResult.FieldReadOkay;
                                    return true;
                                }
                            case RFFSState.RFFSReadTextQualified:
                                {
                                    outputField += nextByte[0];
                                    break;
                                }
                            case RFFSState.RFFSEndTextQualified:
                                {
                                    Field = outputField;
                                    readState = RFFSState.RFFSStartRead;
                                    fieldReadResult = FieldReadResult.FieldReadOkay;
                                    return true;
                                }
                            default:
                                {
                                    ErrorMsg = "ReadFieldFromCSV(): Cannot read. Unexpected Character ["
                                        + cursorPos.ToString() + "] is [" + nextByte[0].ToString()
                                        + "] and State is [" + readState.ToString() + "] at line ["
                                        + fio.GetCurrentLine().ToString() + "]";
                                    return false;
                                }
                        } // switch (readState)
                        // Only reached for a comma inside quotes, which was appended as text.
                        continue;
                    }
                    else if (nextByte[0] == '"' && TextQualType != CSVTextType.NoTextQualification)
                    {
                        // A quote only matters at the start of a field or inside a quoted one;
                        // after unquoted text, as in a"b, it is an error. Example: "x""y" becomes
                        // x"y, since the second quote enters EndTextQualified and the third
                        // appends a literal quote and reopens the field.
                        switch (readState)
                        {
                            case RFFSState.RFFSReadTextQualified:
                                {
                                    // Setting an empty string makes "" produce an empty string
                                    // rather than the null that an unquoted empty field gives.
                                    if (outputField == null)
                                        outputField = "";
                                    readState = RFFSState.RFFSEndTextQualified;
                                    break;
                                }
                            case RFFSState.RFFSStartRead:
                                {
                                    readState = RFFSState.RFFSReadTextQualified;
                                    break;
                                }
                            case RFFSState.RFFSEndTextQualified:
                                {
                                    outputField += "\"";
                                    readState = RFFSState.RFFSReadTextQualified;
                                    break;
                                }
                            default:
                                {
                                    ErrorMsg = "ReadFieldFromCSV(): Cannot read. Unexpected Character ["
                                        + cursorPos.ToString() + "] is [" + nextByte[0].ToString()
                                        + "] and State is [" + readState.ToString() + "] at line ["
                                        + fio.GetCurrentLine().ToString() + "]";
                                    return false;
                                }
                        } // switch (readState)
                        continue;
                    }
                    else if (nextByte[0] == '\r')
                    {
                        // A CR inside a quoted field is kept, so quoted fields can hold CRLF line
                        // breaks.
                        switch (readState)
                        {
                            case RFFSState.RFFSReadTextQualified:
                                {
                                    outputField += nextByte[0];
                                    break;
                                }
                            // Outside quotes a CR only waits for the LF that ends the record and
                            // is never added to the field; any other character after it falls to
                            // an error case.
                            case RFFSState.RFFSReadField:
                                {
                                    readState = RFFSState.RFFSStartNewLine;
                                    break;
                                }
                            case RFFSState.RFFSStartRead:
                                {
                                    readState = RFFSState.RFFSStartNewLine;
                                    break;
                                }
                            case RFFSState.RFFSEndTextQualified:
                                {
                                    readState = RFFSState.RFFSStartNewLine;
                                    break;
                                }
                            default:
                                {
                                    ErrorMsg = "ReadFieldFromStream():  Cannot read. Unexpected Character ["
                                        + cursorPos.ToString() + "] is [" + nextByte[0].ToString()
                                        + "] and State is [" + readState.ToString() + "] at line ["
                                        + fio.GetCurrentLine().ToString() + "]";
                                    return false;
                                }
                        } // switch (readState)
                        continue;
                    }
                    else if (nextByte[0] == '\n')
                    {
                        // Outside quotes an LF ends both the field and the record, whether or not
                        // a CR came before it.
                        switch (readState)
                        {
                            case RFFSState.RFFSReadTextQualified:
                                {
                                    outputField += nextByte[0];
                                    continue;
                                }
                            // A line break right at the start of a field returns a null field.
                            case RFFSState.RFFSStartRead:
                            case RFFSState.RFFSStartNewLine:
                                {
                                    Field = outputField;
                                    readState = RFFSState.RFFSStartRead;
                                    fieldReadResult = FieldReadResult.FieldReadOkay;
                                    endOfRecord = true;
                                    return true;
                                }
                            case RFFSState.RFFSEndTextQualified:
                                {
                                    Field = outputField;
                                    readState = RFFSState.RFFSStartRead;
                                    fieldReadResult = FieldReadResult.FieldReadOkay;
                                    endOfRecord = true;
                                    return true;
                                }
                            case RFFSState.RFFSReadField:
                                {
                                    Field = outputField;
                                    readState = RFFSState.RFFSStartRead;
                                    fieldReadResult = FieldReadResult.FieldReadOkay;
                                    endOfRecord = true;
                                    return true;
                                }
                            default:
                                {
                                    ErrorMsg = "ReadFieldFromStream():  Cannot read. Unexpected Character ["
                                        + cursorPos.ToString() + "] is [" + nextByte[0].ToString()
                                        + "] and State is [" + readState.ToString() + "] at line ["
                                        + fio.GetCurrentLine().ToString() + "]";
                                    return false;
                                }
                        } // switch (readState)
                    }

                    // default handler:
                    switch (readState)
                    {
                        case RFFSState.RFFSReadField:
                            {
                                outputField += nextByte[0];
                                break;
                            }
                        case RFFSState.RFFSReadTextQualified:
                            {
                                outputField += nextByte[0];
                                break;
                            }
                        // The first ordinary character of a field switches to unquoted reading;
                        // leading spaces are kept as part of the value.
                        case RFFSState.RFFSStartRead:
                            {
                                outputField += nextByte[0];
                                readState = RFFSState.RFFSReadField;
                                break;
                            }
                        // Ordinary text after a closing quote, as in "ab"c, or after a lone CR is
                        // rejected here.
                        default:
                            {
                                ErrorMsg = "ReadFieldFromStream():  Cannot read. Unexpected Character ["
                                    + cursorPos.ToString() + "] is [" + nextByte[0].ToString()
                                    + "] and State is [" + readState.ToString() + "] at line ["
                                    + fio.GetCurrentLine().ToString() + "]";
                                return false;
                            }
                    } // switch (readState)
                } // while (true)
            }
            catch (Exception e)
            {
                // Any exception while reading becomes a false return with its text in ErrorMsg.
                ErrorMsg = "ReadFieldFromStream():  Exception: " + e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Create string output for writing to CSV file
        /// </summary>
        public static bool CreateCSVString(String[] fields, CSVTextType qualificationType, ref String newCSVString, ref String ErrorMsg)
        {
            // Copies the array into a list and uses the list overload's quoting rules.
            return CreateCSVString(new List<string>(fields), qualificationType, ref newCSVString, ref ErrorMsg);
        }

        //
        //  Create string output for writing to CSV file
        //
        public static bool CreateCSVString(List<String> fields, CSVTextType qualificationType, ref String newCSVString, ref String ErrorMsg)
        {
            // Builds the line from one encoded value per field, joined by commas with none after
            // the last. Example with SemiTextQualified: a,b then c"d then null gives "a,b","c""d",
            // whose final value is empty.
            string fieldValue = null;
            // Marks a field already wrapped because it held a quote, so a field with both a quote
            // and a comma is wrapped only once.
            bool escapedComma = false;
            try
            {
                // Cleared first, so a null or empty list leaves an empty string.
                newCSVString = "";
                if (fields == null)
                {
                    ErrorMsg = "CreateCSVString(): The input Arraylist is null";
                    return false;
                }

                for (int i = 0; i < fields.Count; i++)
                {
                    if (fields[i] != null)
                    {
                        fieldValue = fields[i].ToString();
                    }
                    else
                    {
                        fieldValue = null;
                    }

                    escapedComma = false;
                    switch (qualificationType)
                    {
                        // Every field is wrapped, null becoming an empty quoted pair, and embedded
                        // quotes are doubled so the reader's EndTextQualified step can restore
                        // them.
                        case CSVTextType.TextQualified:
                            if (fieldValue != null)
                            {
                                if (fieldValue.IndexOf('"') != -1)
                                {
                                    fieldValue = fieldValue.Replace("\"", "\"\"");
                                }
                            }

                            fieldValue = "\"" + fieldValue + "\"";
                            break;
                        // Wraps only when needed: a quote in the value, or a comma, CR or LF. Null
                        // becomes an empty value.
                        case CSVTextType.SemiTextQualified:
                            if (fieldValue != null)
                            {
                                if (fieldValue.IndexOf('"') != -1)
                                {
                                    fieldValue = fieldValue.Replace("\"", "\"\"");
                                    fieldValue = "\"" + fieldValue + "\"";
                                    escapedComma = true;
                                }
                                if (!escapedComma && (fieldValue.IndexOf(',') != -1 || fieldValue.IndexOf('\n') != -1 || fieldValue.IndexOf('\r') != -1))
                                {
                                    // Fields that contain commas or line breaks are quoted.
                                    fieldValue = "\"" + fieldValue + "\"";
                                }
                            }
                            else
                            {
                                fieldValue = "";
                            }
                            break;
                        // Values are written as they are, so a comma, which would split the field
                        // on reading, is rejected; null adds nothing because concatenating a null
                        // string adds no characters.
                        case CSVTextType.NoTextQualification:
                            if (fieldValue != null && fieldValue.IndexOf(',') != -1)
                            {
                                ErrorMsg = "CreateCSVString(): Cannot write CSV text containing commas when text qualification is set to NONE";
                                return false;
                            }
                            break;
                    }

                    // A qualification type not handled above leaves the value unchanged.
                    newCSVString += fieldValue;
                    if (i != (fields.Count - 1))
                    {
                        newCSVString += ",";
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "CreateCSVString(): " + e.ToString();
                return false;
            }
        }
                
        //
        //	Write one field to the start of the next line
        //
        public bool WriteCSV(List<String> fields)
        {
            string newCSVString = null;

            try
            {
                // ErrorMsg is passed by reference, so the builder's message lands on this object
                // and is then prefixed with this method's name.
                if (!CreateCSVString(fields, TextQualType, ref newCSVString, ref ErrorMsg))
                {
                    ErrorMsg = "WriteCSV(): " + ErrorMsg;
                    return false;
                }

                // Writes through the file opened with OpenFile, using fio.Write where WriteLine
                // uses fio.WriteLine.
                if (!fio.Write(newCSVString))
                {
                    ErrorMsg = "WriteCSV(): Cannot write CSV line with error [" + fio.GetLastError() + "]";
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "ReadFieldFromCSV(): " + e.ToString();
                return false;
            }
        }

        //
        //	Write one field to the start of the next line with <CRLF>
        //
        public bool WriteLine(List<String> fields)
        {
            string newCSVString = null;

            try
            {
                // The quoting rule comes from the text type given to the constructor, the same one
                // used when reading.
                if (!CreateCSVString(fields, TextQualType, ref newCSVString, ref ErrorMsg))
                {
                    ErrorMsg = "WriteLine(): " + ErrorMsg;
                    return false;
                }

                if (!fio.WriteLine(newCSVString))
                {
                    ErrorMsg = "WriteLine(): Cannot write CSV line with error [" + fio.GetLastError() + "]";
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "ReadFieldFromCSV(): " + e.ToString();
                return false;
            }
        }

        /// <summary>
        /// With RemoveNonAscii set, the caller's list is changed in place before writing; null
        /// entries are left null.
        /// </summary>
        public bool WriteLine(List<String> fields, bool RemoveNonAscii)
        {
            try
            {
                if (RemoveNonAscii)
                {//include replacing invalid ascii characters with space
                    // Checked here because the loop indexes the list before WriteLine gets to
                    // check it.
                    if (fields == null)
                    {
                        ErrorMsg = "RemoveNonAscii - The input Arraylist is null";
                        return false;
                    }

                    for (int element = 0; element < fields.Count; element++)
                    {
                        if (fields[element] != null)
                        {
                            string fieldValue = fields[element].ToString();
                            // Each char outside U+0000 to U+007F becomes one space, so a value
                            // keeps its length; for example, café becomes caf followed by a space.
                            fields[element] = Regex.Replace(fieldValue, @"[^\u0000-\u007F]", " ");
                        }
                    }
                    return WriteLine(fields);
                }
                else
                {
                    return WriteLine(fields);
                }

            }
            catch (Exception e)
            {
                ErrorMsg = "Error in Removing non Ascii Characters " + e.ToString();
                return false;
            }
        }
    }
}
