/*
 * Builds the fixed set of outbound message templates for one client and registers each one with
 * that client's entry in _clientList. Every template is assembled the same way. Fields are added
 * to the shared FieldArray fa, and a clone of fa becomes a Record in the shared RecordArray ra. fa
 * is then cleared for the next record, and after the last record a clone of ra is wrapped in a
 * Message and passed to AddMessageTemplate before both buffers are cleared. recordNo restarts at 1
 * for each template, while fieldNo keeps counting across all of them; versions are read from
 * outgoingVersions by fixed positions 0 to 24, and from outgoingLocalVersions[0] for the last
 * template. Any exception stops the build and is handed to Failure, and templates already added
 * stay registered.
 */
using System;
using Origin.GenLib;
using Origin.iSite.Messaging;

namespace Origin.iJob2.Model
{
	/// <summary> Messaging methods for this project. </summary>
	public partial class Messaging
	{
		/// <summary> Create the outbound message templates for the given client. </summary>
		/// <param name="clientType"> The type of the client. </param>
		/// <returns> True if successful, false if not. </returns>
		private bool CreateOutboundMessageTemplates(ClientType clientType)
		{
			#region Acknowledge Job Item Message Template

			// One try block wraps every template. If any step throws, such as indexing the client
			// list, reading a version slot or building a field, every later template is skipped
			// and the method returns whatever Failure gives back. Templates added before the throw
			// are not taken out again here.
			try
    		{
                // The enum value of clientType is used directly as the index into _clientList. For
                // example, a client type whose underlying value is 3 has all of its templates
                // added to _clientList[3]. The same index is used by every AddMessageTemplate call
                // below.
                int clientID = (int) clientType;

				// ttStr stays unassigned until the Abort Job region sets it. The Complete Job, Job
				// V01, Job V02 and Job V03 regions read it, so they must stay after that
				// assignment, or C#'s definite-assignment rule stops the method from compiling.
				string ttStr; // temporary string

				// Both acknowledgement strings are worked out once and then shared by every
				// ACKCODE field in this method. As a result, every acknowledgement template offers
				// the same pair of values, and a change to GetAcknowledgementTypeString reaches
				// all of them at once.
				string ajiAckSuccess = GetAcknowledgementTypeString(AcknowledgementTypes.Success);
				// ajiAckFail is only ever passed in the slot right after ajiAckSuccess. That
				// pairing follows the same order as the fixed pairs "ABRT"/"RAIS", "M"/"R" and
				// "AM"/"PM" used by other fields.
				string ajiAckFail = GetAcknowledgementTypeString(AcknowledgementTypes.Error);

				// fieldNo is never reset within the method. Each Add takes the current value and
				// moves it on by one, so the field numbers of each template continue from where
				// the previous template stopped. No two fields built in one call share a number.
				int fieldNo = 1;
				// recordNo goes back to 1 at the start of each template. The header therefore
				// always takes record number 1, and the body records that follow take 2, 3 and 4
				// in the order they are added.
				int recordNo = 1;

				// Create Message Template data
				FieldArray fa = new FieldArray();
				// fa and ra are scratch buffers reused by every template. A template starts
				// correctly only when both are empty, which the Clear calls at the end of each
				// region make sure of. The same is true of fa between the records of one template.
				RecordArray ra = new RecordArray();	

                // not a virtual message - no standardRecordNo or baseMessageType

				// Acknowledge Job Item data
				string ajiMsgTypeStr = GetModuleAndMessageNo(OMNumbers.AckJobItem);
				// This template reads position 0 of outgoingVersions, and each later template
				// reads the next position, up to 24 for Workflow Status Change. The array
				// therefore needs at least 25 entries; reading past its end throws into the catch.
				string ajiMsgTypeVersionStr = outgoingVersions[0];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,ajiMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, ajiMsgTypeStr, ajiMsgTypeStr, ajiMsgTypeStr.Length.ToString(), ajiMsgTypeStr.Length.ToString(),false, ajiMsgTypeStr));
				// The version field uses the version string as its fixed value and sets both
				// length arguments to 4. In the type field above, by contrast, both length
				// arguments come from the type string's own length: a 5-character type string
				// gives "5","5".
				fa.Add(new Field( fieldNo++,ajiMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, ajiMsgTypeVersionStr, ajiMsgTypeVersionStr, "4","4",false,ajiMsgTypeVersionStr));
				// The header record uses the message type string as its record type and sits at
				// level 1. It receives fa.Clone() rather than fa itself, because fa is cleared on
				// the next line and refilled with the body fields.
				ra.Add(new Record(recordNo++,ajiMsgTypeStr,1,"iSite Acknowledge Job Item Header",false,false,fa.Clone()));
				// Clearing fa here stops the two header fields from also turning up in the body
				// record built next.
				fa.Clear();

				// Create Acknowledge Job Item data
				fa.Add(new Field(fieldNo++, ajiMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"AACK","AACK","4","4",false,"AACK"));
				// MSGID gives null as its lower length argument and only "20" as its upper one.
				// The ATTRIBID field that follows gives "1" for the lower bound.
				fa.Add(new Field(fieldNo++, ajiMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, ajiMsgTypeStr + " ATTRIBID", "Job Item ID" ,FieldType.Text,false,null,null,"1","20",false));
				// The shared success and failure strings go into the two slots where other fields
				// carry their fixed value pairs. The length arguments are fixed at "4","4"
				// whatever those strings contain.
				fa.Add(new Field( fieldNo++, ajiMsgTypeStr + " ACKCODE", "Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				// maxAcknowledgeNotesLength is turned into text at the moment this line runs. The
				// template therefore keeps the limit in force at build time, and changing the
				// value later does not alter templates that are already registered.
				fa.Add(new Field( fieldNo++, ajiMsgTypeStr + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, and its record type is the same "AACK"
				// literal that its RECTYPE field carries. Both boolean flags are false, as on
				// every header record and on every single-body template.
				ra.Add(new Record(recordNo++,"AACK",2,"iSite Acknowledge Job Item",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckJobItem),ajiMsgTypeStr,"iSite Acknowledge Job Item",1,1,ra.Clone()));

				// fa and ra are cleared only after AddMessageTemplate has been given ra.Clone().
				// That order leaves both buffers empty for the Acknowledge List template that
				// follows.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Acknowledge List Message Template

				// Only recordNo is reset here. fieldNo carries on from the last Acknowledge Job
				// Item field, so this template's first field takes the next number after that one.
				recordNo			 = 1;

				// Acknowledge List data
				string alMsgTypeStr = GetModuleAndMessageNo(OMNumbers.AckList);
				// Position 1 of outgoingVersions supplies this template's version.
				string alMsgTypeVersionStr = outgoingVersions[1];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,alMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, alMsgTypeStr, alMsgTypeStr, alMsgTypeStr.Length.ToString(), alMsgTypeStr.Length.ToString(),false, alMsgTypeStr));
				// The version field has the same shape as in the previous template: the version
				// string fills every value slot, and both length arguments are 4.
				fa.Add(new Field( fieldNo++,alMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, alMsgTypeVersionStr, alMsgTypeVersionStr, "4","4",false,alMsgTypeVersionStr));
				// The header record is number 1, at level 1, with the message type string as its
				// record type.
				ra.Add(new Record(recordNo++,alMsgTypeStr,1,"iSite Acknowledge List Header",false,false,fa.Clone()));
				// Clearing fa here means the body record below starts with only its own fields.
				fa.Clear();

				// Create Acknowledge List data
				fa.Add(new Field(fieldNo++, alMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"LACK","LACK","4","4",false,"LACK"));
				fa.Add(new Field(fieldNo++, alMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				// LISTID has no lower length argument. This differs from ATTRIBID in the
				// Acknowledge Job Item template, where the lower bound is "1"; the upper bound is
				// 20 in both.
				fa.Add(new Field(fieldNo++, alMsgTypeStr + " LISTID", "List ID",FieldType.Text,false,null,null,null,"20",false));
				// The same shared acknowledgement pair is used again, so this template accepts
				// exactly the same ACKCODE values as the previous one.
				fa.Add(new Field( fieldNo++, alMsgTypeStr + " ACKCODE", "Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				fa.Add(new Field( fieldNo++, alMsgTypeStr + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, tagged "LACK" to match its RECTYPE
				// field.
				ra.Add(new Record(recordNo++,"LACK",2,"iSite Acknowledge List",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckList),alMsgTypeStr,"iSite Acknowledge List",1,1,ra.Clone()));

				// Both buffers are cleared once the template has been handed over, ready for the
				// Acknowledge Job template.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Acknowledge Job Message Template

				// The record count starts again at 1; the field count continues to climb.
				recordNo			 = 1;

				// Acknowledge Job data
				string ajMsgTypeStr = GetModuleAndMessageNo(OMNumbers.AckJob);
				// Position 2 of outgoingVersions supplies this template's version.
				string ajMsgTypeVersionStr = outgoingVersions[2];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,ajMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, ajMsgTypeStr, ajMsgTypeStr, ajMsgTypeStr.Length.ToString(), ajMsgTypeStr.Length.ToString(),false, ajMsgTypeStr));
				fa.Add(new Field( fieldNo++,ajMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, ajMsgTypeVersionStr, ajMsgTypeVersionStr, "4","4",false,ajMsgTypeVersionStr));
				// The header record is number 1, at level 1, keyed by the message type string.
				ra.Add(new Record(recordNo++,ajMsgTypeStr,1,"iSite Acknowledge Job Header",false,false,fa.Clone()));
				fa.Clear();

				// Create Acknowledge Job data
				fa.Add(new Field(fieldNo++, ajMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"JACK","JACK","4","4",false,"JACK"));
				fa.Add(new Field(fieldNo++, ajMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				// JOBREFERENCE allows between 1 and 20 characters. The same bounds are used for
				// JOBREFERENCE in every template below that has one.
				fa.Add(new Field(fieldNo++, ajMsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				// STATUSCODE takes the fixed pair "ABRT" and "RAIS", each four characters long, in
				// the slots where the acknowledgement templates put the shared success and failure
				// strings.
				fa.Add(new Field(fieldNo++, ajMsgTypeStr + " STATUSCODE", "Status Code" ,FieldType.Text,false,"ABRT","RAIS","4","4",false));
				// This ACKCODE field carries the label "Job Item Code" but takes the same shared
				// success and failure strings as the other ACKCODE fields.
				fa.Add(new Field( fieldNo++, ajMsgTypeStr + " ACKCODE", "Job Item Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				// The notes limit comes from maxAcknowledgeNotesLength, so these notes share their
				// upper bound with every ACKNOTES field in this method.
				fa.Add(new Field( fieldNo++, ajMsgTypeStr + " ACKNOTES","Job Item Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, keyed by "JACK".
				ra.Add(new Record(recordNo++,"JACK",2,"iSite Acknowledge Job",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckJob),ajMsgTypeStr,"iSite Acknowledge Job",1,1,ra.Clone()));

				// The buffers are emptied before the Acknowledge Cancel Job template starts.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Acknowledge Job Cancel Message Template

				// The record numbering starts again at 1; fieldNo keeps its running value.
				recordNo			= 1;

				// Acknowledge Job Cancel data
				string ajcMsgTypeStr      = GetModuleAndMessageNo(OMNumbers.AckCancelJob);
				// Position 3 of outgoingVersions supplies this template's version.
				string ajcMsgTypeVersionStr = outgoingVersions[3];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,ajcMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, ajcMsgTypeStr, ajcMsgTypeStr, ajcMsgTypeStr.Length.ToString(), ajcMsgTypeStr.Length.ToString(),false, ajcMsgTypeStr));
				fa.Add(new Field( fieldNo++,ajcMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, ajcMsgTypeVersionStr, ajcMsgTypeVersionStr, "4","4",false,ajcMsgTypeVersionStr));
				// The header record is number 1, at level 1.
				ra.Add(new Record(recordNo++,ajcMsgTypeStr,1,"iSite Acknowledge Cancel Job Header",false,false,fa.Clone()));
				fa.Clear();

				// Create Job Acknowledge Cancel data
				fa.Add(new Field(fieldNo++, ajcMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"CACK","CACK","4","4",false,"CACK"));
				fa.Add(new Field(fieldNo++, ajcMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, ajcMsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				// The same fixed "ABRT"/"RAIS" pair is used as in the Acknowledge Job template.
				fa.Add(new Field(fieldNo++, ajcMsgTypeStr + " STATUSCODE", "Status Code" ,FieldType.Text,false,"ABRT","RAIS","4","4",false));
				fa.Add(new Field( fieldNo++, ajcMsgTypeStr + " ACKCODE", "Job Item Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				fa.Add(new Field( fieldNo++, ajcMsgTypeStr + " ACKNOTES","Job Item Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, keyed by "CACK".
				ra.Add(new Record(recordNo++,"CACK",2,"iSite Acknowledge Cancel Job",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckCancelJob),ajcMsgTypeStr,"iSite Acknowledge Cancel Job",1,1,ra.Clone()));

				// Both buffers are cleared so the Abort Job template starts empty.
				fa.Clear();
				ra.Clear();

				#endregion

                #region Abort Job Message Template

                // recordNo is reset for the Abort Job template.
                recordNo           = 1;

                // Abort Job data
                string rajMsgTypeStr      = GetModuleAndMessageNo(OMNumbers.AbortJob);
                // Position 4 of outgoingVersions supplies this template's version.
                string rajMsgTypeVersionStr = outgoingVersions[4];

                // Create record 1 (header) of the message template
                fa.Add(new Field(fieldNo++,rajMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, rajMsgTypeStr, rajMsgTypeStr, rajMsgTypeStr.Length.ToString(), rajMsgTypeStr.Length.ToString(),false, rajMsgTypeStr));
                fa.Add(new Field( fieldNo++,rajMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, rajMsgTypeVersionStr, rajMsgTypeVersionStr, "4","4",false,rajMsgTypeVersionStr));
                // The header record is number 1, at level 1, and takes the same description as the
                // body record added later.
                ra.Add(new Record(recordNo++,rajMsgTypeStr,1,"iSite Abort Job",false,false,fa.Clone()));
                // fa is emptied before the abort body fields are added.
                fa.Clear();

                // Create Abort Job data
                fa.Add(new Field(fieldNo++, rajMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"J","J","1","1",false,"J"));
                fa.Add(new Field(fieldNo++, rajMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
                fa.Add(new Field(fieldNo++, rajMsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
                // ABORTREASON must be present with 1 to 20 characters, while ABORTNOTES below
                // gives no lower bound and allows up to 255.
                fa.Add(new Field(fieldNo++, rajMsgTypeStr + " ABORTREASON", "Abort Reason" ,FieldType.Text,false,null,null,"1","20",false));
                fa.Add(new Field(fieldNo++, rajMsgTypeStr + " ABORTNOTES", "Abort Notes" ,FieldType.Text,true,null,null,null,"255",false));
                // ABORTSIGNATURE is a Drawing field with no length arguments at all, since no
                // bounds are passed for drawing fields anywhere in this method.
                fa.Add(new Field(fieldNo++, rajMsgTypeStr + " ABORTSIGNATURE", "Abort Signature" ,FieldType.Drawing,true,null,null,null,null,false));

                // The body record is number 2 at level 2, keyed by "J".
                ra.Add(new Record(recordNo++,"J",2,"iSite Abort Job",false,false,fa.Clone()));

                // Create Message
                _clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AbortJob),rajMsgTypeStr,"iSite Abort Job",1,1,ra.Clone()));
                // ttStr is set here, after the Abort Job template has already been added, so it
                // has no effect on that template. It is first read by the STARTTIME and FINISHTIME
                // fields of the Complete Job template.
                ttStr = Function.GetFunctionName(Function.FunctionType.CurrentDate);

                // Both buffers are cleared ahead of the Complete Job template.
                fa.Clear();
                ra.Clear();

                #endregion

				#region Complete Job Message Template

				// recordNo goes back to 1; this template builds three records, numbered 1 to 3.
				recordNo			= 1;

				// Complete Job data
				string ccMsgTypeStr = GetModuleAndMessageNo(OMNumbers.CompleteJob);
				// Position 5 of outgoingVersions supplies this template's version.
				string ccMsgTypeVersionStr = outgoingVersions[5];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,ccMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, ccMsgTypeStr, ccMsgTypeStr, ccMsgTypeStr.Length.ToString(), ccMsgTypeStr.Length.ToString(),false, ccMsgTypeStr));
				fa.Add(new Field( fieldNo++,ccMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, ccMsgTypeVersionStr, ccMsgTypeVersionStr, "4","4",false,ccMsgTypeVersionStr));
				// The header record is number 1, at level 1.
				ra.Add(new Record(recordNo++,ccMsgTypeStr,1,"Job Completed iSite Header",false,false,fa.Clone()));				
				// fa is cleared so that the job record begins with its own RECTYPE.
				fa.Clear();

				// Create Job data
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"J","J","1","1",false,"J"));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				// JOBREFERENCE, bounded at 1 to 20 characters, and JOBREF, which has no lower
				// bound and an upper bound of 100, both carry the label "Job Reference". Their
				// field names and bounds are what tell them apart.
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " STATUSCODE", "Status Code" ,FieldType.Text,false,"ABRT","RAIS","4","4",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " STATUSNOTES", "Status Notes" ,FieldType.Text,true,null,null,null,"255",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " JOBREF", "Job Reference" ,FieldType.Text,false,null,null,null,"100",false));
				// BLANKJOB is a Number field whose two value slots are "0" and "1" and whose
				// length is fixed at one digit.
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " BLANKJOB", "Blank Job" ,FieldType.Number,false,"0","1","1","1",false));
				// PROPDATE is a Date field with no value or length arguments.
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " PROPDATE", "Proposed Date",FieldType.Date,false,null,null,null,null,false));
				// APPOINT takes the fixed pair "AM" and "PM", each two characters long, which
				// gives the length arguments "2","2".
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " APPOINT", "Appointment Slot" ,FieldType.Text,true,"AM","PM","2","2",false));				
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " PROJECTNO", "Project No" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " SUBPROJECTNO", "Sub Project No" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " DEVELOPER", "Developer" ,FieldType.Text,true,null,null,"1","50",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " SITEADD1", "Site Address1" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " SITEADD2", "Site Address2" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " PLOTNO", "Plot No." ,FieldType.Text,true,null,null,"1","100",false));
				// UserField1 is the shortest free-text field in the job record, with an upper
				// bound of 10 characters.
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " UserField1", "User Field 1" ,FieldType.Text,true,null,null,"1","10",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " ADDRESS1", "Address1" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " ADDRESS2", "Address2" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " NOTES", "Notes" ,FieldType.Text,true,null,null,"1","255",false));
	            // This has to be a null string so GeneralLib.LocalUtilities.SetField() passes the 
	            // input time value to the field unchanged. The default format appears to be applied 
	            // otherwise which is UK date format: "uk"; therefore we have to send the unconverted 
	            // time so the UK date format doesn't truncate the hh:mm:ss time.
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " STARTTIME", "Entry Start Time" ,FieldType.Time,false,null,ttStr,null,null,false));	
				// FINISHTIME is built like STARTTIME: null in the slot before ttStr, and no length
				// arguments. Both fields therefore carry the same ttStr value.
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " FINISHTIME", "Entry Finish Time" ,FieldType.Time,false,null,ttStr,null,null,false));

				// The job record is number 2 at level 2, keyed by "J". Its description differs
				// from the header's even though both belong to this template.
				ra.Add(new Record(recordNo++,"J",2,"iSite Update Job Header",false,false,fa.Clone()));
				// fa is cleared before the job item record.
				fa.Clear();

				// Create Job Item data
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " RECTYPE", "Record Type" ,FieldType.Text,false,"A","A","1","1",false,"A"));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " JobItemID", "Job Item ID" ,FieldType.Text,false,null,null,"1","20",false));
				// MANDATORY takes the fixed pair "M" and "R", each one character long.
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " MANDATORY", "Mandatory" ,FieldType.Text,false,"M","R","1","1",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " MINVAL", "Min Value" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " MAXVAL", "Max Value" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " VALUETYPE", "Value Type" ,FieldType.Text,true,null,null,"1","20",false));
				// VALUE is a Drawing field, so, like the other drawing fields, it is given no
				// length bounds.
				fa.Add(new Field( fieldNo++, ccMsgTypeStr + " VALUE","Value" ,FieldType.Drawing,true,null,null,null,null,false));
				// These notes are limited by JobDetail.MaxNotesLength rather than
				// maxAcknowledgeNotesLength. The same rule holds for NOTES in the JD, JD2 and JD3
				// records of the later Job templates.
				fa.Add(new Field(fieldNo++, ccMsgTypeStr + " NOTES", "Notes" ,FieldType.Text,true,null,null,null,JobDetail.MaxNotesLength.ToString(),false));
				
				// The item record is number 3 at level 3, and its first flag is true. That flag is
				// true on detail and action records only; header and job records pass false.
				ra.Add(new Record(recordNo++,"A",3,"iSite Job Item",true,false,fa.Clone()));			

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.CompleteJob),ccMsgTypeStr,"iSite Complete Job",1,1,ra.Clone()));

				// Both buffers are cleared ahead of the Acknowledge Group Update template.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Acknowledge Group Update Message Template

				// Record numbering restarts for the Acknowledge Group Update template.
				recordNo			= 1;

				// Acknowledge Group Update data
				string agMsgTypeStr      = GetModuleAndMessageNo(OMNumbers.AckGroup);
				// Position 6 of outgoingVersions supplies this template's version.
				string agMsgTypeVersionStr = outgoingVersions[6];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,agMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, agMsgTypeStr, agMsgTypeStr, agMsgTypeStr.Length.ToString(), agMsgTypeStr.Length.ToString(),false, agMsgTypeStr));
				fa.Add(new Field( fieldNo++,agMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, agMsgTypeVersionStr, agMsgTypeVersionStr, "4","4",false,agMsgTypeVersionStr));
				// The header record is number 1, at level 1, and uses the same header description
				// as the Acknowledge List template.
				ra.Add(new Record(recordNo++,agMsgTypeStr,1,"iSite Acknowledge List Header",false,false,fa.Clone()));
				fa.Clear();

				// Create Acknowledge Group Update data
				fa.Add(new Field(fieldNo++, agMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"GACK","GACK","4","4",false,"GACK"));
				fa.Add(new Field(fieldNo++, agMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				// GROUPCODE requires 1 to 20 characters.
				fa.Add(new Field(fieldNo++, agMsgTypeStr + " GROUPCODE", "Group Code",FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, agMsgTypeStr + " ACKCODE", "Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				fa.Add(new Field(fieldNo++, agMsgTypeStr + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, keyed by "GACK".
				ra.Add(new Record(recordNo++,"GACK",2,"iSite Acknowledge Update Group",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckGroup),agMsgTypeStr,"iSite Acknowledge Update Group",1,1,ra.Clone()));

				// Both buffers are cleared before the Acknowledge Abort Reason Update template.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Acknowledge Abort Reason Update Message Template

				// recordNo is reset; fieldNo keeps climbing.
				recordNo			= 1;

				// Acknowledge Abort Reason Update data
				string aarMsgTypeStr      = GetModuleAndMessageNo(OMNumbers.AckAbortReason);
				// Position 7 of outgoingVersions supplies this template's version.
				string aarMsgTypeVersionStr = outgoingVersions[7];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,aarMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, aarMsgTypeStr, aarMsgTypeStr, aarMsgTypeStr.Length.ToString(), aarMsgTypeStr.Length.ToString(),false, aarMsgTypeStr));
				fa.Add(new Field( fieldNo++,aarMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, aarMsgTypeVersionStr, aarMsgTypeVersionStr, "4","4",false,aarMsgTypeVersionStr));
				ra.Add(new Record(recordNo++,aarMsgTypeStr,1,"iSite Acknowledge List Header",false,false,fa.Clone()));
				fa.Clear();

				// Create Acknowledge Abort Reason Update data
				fa.Add(new Field(fieldNo++, aarMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"RACK","RACK","4","4",false,"RACK"));
				fa.Add(new Field(fieldNo++, aarMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				// ABORTCODE allows 1 to 20 characters, the same bounds as ABORTREASON in the Abort
				// Job templates.
				fa.Add(new Field(fieldNo++, aarMsgTypeStr + " ABORTCODE", "Abort Code",FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, aarMsgTypeStr + " ACKCODE", "Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				fa.Add(new Field(fieldNo++, aarMsgTypeStr + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, keyed by "RACK".
				ra.Add(new Record(recordNo++,"RACK",2,"iSite Acknowledge Update Abort Reason",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckAbortReason),aarMsgTypeStr,"iSite Acknowledge Update Abort Reason",1,1,ra.Clone()));

				// The buffers are emptied before the Acknowledge Job Template Update template.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Acknowledge Job Template Update Message Template

				// Record numbering restarts for the Acknowledge Job Template Update template.
				recordNo			= 1;

				// Acknowledge Job Template Update data
				string ajtMsgTypeStr      = GetModuleAndMessageNo(OMNumbers.AckJobTemplate);
				// Position 8 of outgoingVersions supplies this template's version.
				string ajtMsgTypeVersionStr = outgoingVersions[8];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,ajtMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, ajtMsgTypeStr, ajtMsgTypeStr, ajtMsgTypeStr.Length.ToString(), ajtMsgTypeStr.Length.ToString(),false, ajtMsgTypeStr));
				fa.Add(new Field( fieldNo++,ajtMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, ajtMsgTypeVersionStr, ajtMsgTypeVersionStr, "4","4",false,ajtMsgTypeVersionStr));
				ra.Add(new Record(recordNo++,ajtMsgTypeStr,1,"iSite Acknowledge Update Template",false,false,fa.Clone()));
				fa.Clear();

				// Create Acknowledge Job Template Update data
				fa.Add(new Field(fieldNo++, ajtMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"TACK","TACK","4","4",false,"TACK"));
				fa.Add(new Field(fieldNo++, ajtMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				// TEMPLATECODE requires 1 to 20 characters. The Acknowledge Remove Job Template
				// body uses a field of the same name with the same bounds.
				fa.Add(new Field(fieldNo++, ajtMsgTypeStr + " TEMPLATECODE", "Template Code",FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ajtMsgTypeStr + " ACKCODE", "Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				fa.Add(new Field(fieldNo++, ajtMsgTypeStr + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, keyed by "TACK".
				ra.Add(new Record(recordNo++,"TACK",2,"iSite Acknowledge Update Template",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckJobTemplate),ajtMsgTypeStr,"iSite Acknowledge Update Job Template",1,1,ra.Clone()));

				// Both buffers are cleared before the Job Action Raised template.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Job Action Raised Message Template

				// recordNo is reset for the Job Action Raised template.
				recordNo			= 1;

				// Job Action Raised data
				string rajaMsgTypeStr      = GetModuleAndMessageNo(OMNumbers.JobActionRaised);
				// Position 9 of outgoingVersions supplies this template's version.
				string rajaMsgTypeVersionStr = outgoingVersions[9];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,rajaMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, rajaMsgTypeStr, rajaMsgTypeStr, rajaMsgTypeStr.Length.ToString(), rajaMsgTypeStr.Length.ToString(),false, rajaMsgTypeStr));
				fa.Add(new Field( fieldNo++,rajaMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, rajaMsgTypeVersionStr, rajaMsgTypeVersionStr, "4","4",false,rajaMsgTypeVersionStr));
				ra.Add(new Record(recordNo++,rajaMsgTypeStr,1,"Job Action Raised iSite Header",false,false,fa.Clone()));
				fa.Clear();

				// Create Job Action Raised data
				fa.Add(new Field(fieldNo++, rajaMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"K","K","1","1",false,"K"));
				fa.Add(new Field(fieldNo++, rajaMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, rajaMsgTypeStr + " JOBACTIONREFERENCE", "Job Action Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, rajaMsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				// JOBDETAILNO is a Number field with the value slots "1" and "999999999" and
				// length arguments "1" to "9". The nine-digit upper value fits exactly within the
				// nine-character limit.
				fa.Add(new Field(fieldNo++, rajaMsgTypeStr + " JOBDETAILNO", "Job Detail No" ,FieldType.Number,false,"1","999999999","1","9",false));
				fa.Add(new Field(fieldNo++, rajaMsgTypeStr + " PRIORITY", "Priority" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, rajaMsgTypeStr + " ACTIONREASON", "Action Reason",FieldType.Text,false,null,null,"1","255",false));
				// DATERAISED is a Time field with both length arguments fixed at 19. The Complete
				// Job STARTTIME and FINISHTIME fields, by contrast, pass no length arguments.
				fa.Add(new Field(fieldNo++, rajaMsgTypeStr + " DATERAISED", "Date Raised",FieldType.Time,false,null,null,"19","19",false));
				fa.Add(new Field(fieldNo++, rajaMsgTypeStr + " ACTIONREQUIRED", "Action Required",FieldType.Text,false,null,null,"1","255",false));
				// PHOTOGRAPH is an optional-looking Drawing field with no bounds. The JA, JA2 and
				// JA3 action records of the later Job templates end their common fields with the
				// same entry.
				fa.Add(new Field(fieldNo++, rajaMsgTypeStr + " PHOTOGRAPH", "Photograph" ,FieldType.Drawing,true,null,null,null,null,false));

				// The body record is number 2 at level 2, keyed by "K". The same fields later
				// reappear as the level-4 action record of the Job V01 template.
				ra.Add(new Record(recordNo++,"K",2,"iSite Job Action Raised",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.JobActionRaised),rajaMsgTypeStr,"iSite Job Action Raised",1,1,ra.Clone()));

				// The buffers are cleared before the Job Action Closed template.
				fa.Clear();
				ra.Clear();

				#endregion
				
				#region Job Action Closed Message Template

				// recordNo goes back to 1 for the Job Action Closed template.
				recordNo			= 1;

				// Job Action Closed data
				string rjacMsgTypeStr      = GetModuleAndMessageNo(OMNumbers.JobActionClosed);
				// Position 10 of outgoingVersions supplies this template's version.
				string rjacMsgTypeVersionStr = outgoingVersions[10];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,rjacMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, rjacMsgTypeStr, rjacMsgTypeStr, rjacMsgTypeStr.Length.ToString(), rjacMsgTypeStr.Length.ToString(),false, rjacMsgTypeStr));
				fa.Add(new Field(fieldNo++,rjacMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, rjacMsgTypeVersionStr, rjacMsgTypeVersionStr, "4","4",false,rjacMsgTypeVersionStr));
				ra.Add(new Record(recordNo++,rjacMsgTypeStr,1,"Job Action Closed iSite Header",false,false,fa.Clone()));
				fa.Clear();

				// Create Job Action Closed data
				fa.Add(new Field(fieldNo++, rjacMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"JAC","JAC","3","3",false,"JAC"));
				fa.Add(new Field(fieldNo++, rjacMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, rjacMsgTypeStr + " JOBACTIONREFERENCE", "Job Action Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, rjacMsgTypeStr + " CLOSUREDETAILS", "Closure Details",FieldType.Text,false,null,null,"1","255",false));
				// DATECLOSED uses the same fixed 19-character Time bounds as DATERAISED.
				fa.Add(new Field(fieldNo++, rjacMsgTypeStr + " DATECLOSED", "Date Closed",FieldType.Time,false,null,null,"19","19",false));
				// SIGNATURE and PHOTOGRAPH are both Drawing fields without bounds.
				fa.Add(new Field(fieldNo++, rjacMsgTypeStr + " SIGNATURE", "Signature",FieldType.Drawing,true,null,null,null,null,false));
				fa.Add(new Field(fieldNo++, rjacMsgTypeStr + " PHOTOGRAPH", "Photograph" ,FieldType.Drawing,true,null,null,null,null,false));

				// The body record is number 2 at level 2, keyed by "JAC".
				ra.Add(new Record(recordNo++,"JAC",2,"iSite Job Action Closed",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.JobActionClosed),rjacMsgTypeStr,"iSite Job Action Closed",1,1,ra.Clone()));

				// Both buffers are cleared before the Acknowledge Close Job Action template.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Acknowledge Job Action Close Message Template

				// Record numbering restarts here.
				recordNo			= 1;

				// Acknowledge Job Action Close data
				string ajacAckMsgTypeStr      = GetModuleAndMessageNo(OMNumbers.AckCloseJobAction);
				// Position 11 of outgoingVersions supplies this template's version.
				string ajacAckMsgTypeVersionStr = outgoingVersions[11];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,ajacAckMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, ajacAckMsgTypeStr, ajacAckMsgTypeStr, ajacAckMsgTypeStr.Length.ToString(), ajacAckMsgTypeStr.Length.ToString(),false, ajacAckMsgTypeStr));
				fa.Add(new Field( fieldNo++,ajacAckMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, ajacAckMsgTypeVersionStr, ajacAckMsgTypeVersionStr, "4","4",false,ajacAckMsgTypeVersionStr));
				ra.Add(new Record(recordNo++,ajacAckMsgTypeStr,1,"iSite Acknowledge Close Job Action",false,false,fa.Clone()));
				fa.Clear();

				// Create Acknowledge Job Action Close data
				fa.Add(new Field(fieldNo++, ajacAckMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"CJAACK","CJAACK","6","6",false,"CJAACK"));
				fa.Add(new Field(fieldNo++, ajacAckMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				// ACTIONREF is the reference field in this acknowledgement body and is bounded at
				// 1 to 20 characters.
				fa.Add(new Field(fieldNo++, ajacAckMsgTypeStr + " ACTIONREF", "Action Reference",FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ajacAckMsgTypeStr + " ACKCODE", "Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				fa.Add(new Field(fieldNo++, ajacAckMsgTypeStr + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, keyed by "CJAACK".
				ra.Add(new Record(recordNo++,"CJAACK",2,"iSite Acknowledge Close Job Action",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckCloseJobAction),ajacAckMsgTypeStr,"iSite Acknowledge Close Job Action",1,1,ra.Clone()));

				// The buffers are emptied before the Acknowledge Remove Job Template template.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Acknowledge Job Template Remove Message Template

				// recordNo is reset; fieldNo continues.
				recordNo			= 1;

				// Acknowledge Template Job Remove data
				string atrMsgTypeStr      = GetModuleAndMessageNo(OMNumbers.AckRemoveJobTemplate);
				// Position 12 of outgoingVersions supplies this template's version.
				string atrMsgTypeVersionStr = outgoingVersions[12];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,atrMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, atrMsgTypeStr, atrMsgTypeStr, atrMsgTypeStr.Length.ToString(), atrMsgTypeStr.Length.ToString(),false, atrMsgTypeStr));
				fa.Add(new Field( fieldNo++,atrMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, atrMsgTypeVersionStr, atrMsgTypeVersionStr, "4","4",false,atrMsgTypeVersionStr));
				ra.Add(new Record(recordNo++,atrMsgTypeStr,1,"iSite Acknowledge Remove Job Template",false,false,fa.Clone()));
				fa.Clear();

				// Create Acknowledge Template Job Remove data
				fa.Add(new Field(fieldNo++, atrMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"RJTACK","RJTACK","6","6",false,"RJTACK"));
				fa.Add(new Field(fieldNo++, atrMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, atrMsgTypeStr + " TEMPLATECODE", "Template Code" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, atrMsgTypeStr + " ACKCODE", "Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				fa.Add(new Field(fieldNo++, atrMsgTypeStr + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, keyed by "RJTACK".
				ra.Add(new Record(recordNo++,"RJTACK",2,"iSite Acknowledge Remove Job Template",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckRemoveJobTemplate),atrMsgTypeStr,"iSite Acknowledge Remove Job Template",1,1,ra.Clone()));

				// Both buffers are cleared before the Acknowledge Update Settings template.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Acknowledge Update User Settings Message Template

				// Record numbering restarts for the Acknowledge Update Settings template.
				recordNo			= 1;

				// Acknowledge Update User Settings data
				string atusMsgTypeStr      = GetModuleAndMessageNo(OMNumbers.AckUpdateSettings);
				// Position 13 of outgoingVersions supplies this template's version.
				string atusMsgTypeVersionStr = outgoingVersions[13];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,atusMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false, atusMsgTypeStr, atusMsgTypeStr, atusMsgTypeStr.Length.ToString(), atusMsgTypeStr.Length.ToString(),false, atusMsgTypeStr));
				fa.Add(new Field( fieldNo++,atusMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false, atusMsgTypeVersionStr, atusMsgTypeVersionStr, "4","4",false,atusMsgTypeVersionStr));
				ra.Add(new Record(recordNo++,atusMsgTypeStr,1,"iSite Acknowledge Update Settings",false,false,fa.Clone()));
				fa.Clear();

				// Create Acknowledge Update User Settings data
				fa.Add(new Field(fieldNo++, atusMsgTypeStr + " RECTYPE", "Record Type",FieldType.Text,false,"USACK","USACK","5","5",false,"USACK"));
				fa.Add(new Field(fieldNo++, atusMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, atusMsgTypeStr + " ACKCODE", "Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				fa.Add(new Field(fieldNo++, atusMsgTypeStr + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, keyed by "USACK".
				ra.Add(new Record(recordNo++,"USACK",2,"iSite Acknowledge Update Settings",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckUpdateSettings),atusMsgTypeStr,"iSite Acknowledge Update Settings",1,1,ra.Clone()));

				// The buffers are cleared before the Job V01 template.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Job V01 Message Template

				// recordNo restarts; this template builds four records, numbered 1 to 4.
				recordNo			= 1;

				// Complete Job V01 data
				string ifvbMsgTypeStr	 = GetModuleAndMessageNo(OMNumbers.CompleteJobV01);
				// Position 14 of outgoingVersions supplies this template's version.
				string ifvbMsgTypeVersionStr = outgoingVersions[14];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,ifvbMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false,ifvbMsgTypeStr,ifvbMsgTypeStr,ifvbMsgTypeStr.Length.ToString(),ifvbMsgTypeStr.Length.ToString(),false,ifvbMsgTypeStr));
				fa.Add(new Field(fieldNo++,ifvbMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false,ifvbMsgTypeVersionStr,ifvbMsgTypeVersionStr,"4","4",false,ifvbMsgTypeVersionStr));
				// The header record is number 1, at level 1.
				ra.Add(new Record(recordNo++,ifvbMsgTypeStr,1,"Job Completed V01 iSite Header",false,false,fa.Clone()));
				fa.Clear();

				// Create Job data
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"JH","JH","2","2",false,"JH"));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " STATUSCODE", "Status Code" ,FieldType.Text,false,"ABRT","RAIS","4","4",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " STATUSNOTES", "Status Notes" ,FieldType.Text,true,null,null,null,"255",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " JOBREF", "Job Reference" ,FieldType.Text,false,null,null,null,"100",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " BLANKJOB", "Blank Job" ,FieldType.Number,false,"0","1","1","1",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " PROPDATE", "Proposed Date",FieldType.Date,false,null,null,null,null,false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " APPOINT", "Appointment Slot" ,FieldType.Text,true,"AM","PM","2","2",false));				
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " PROJECTNO", "Project No" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " SUBPROJECTNO", "Sub Project No" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " DEVELOPER", "Developer" ,FieldType.Text,true,null,null,"1","50",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " SITEADD1", "Site Address1" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " SITEADD2", "Site Address2" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " PLOTNO", "Plot No." ,FieldType.Text,true,null,null,"1","100",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " UserField1", "User Field 1" ,FieldType.Text,true,null,null,"1","10",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " ADDRESS1", "Address1" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " ADDRESS2", "Address2" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " NOTES", "Notes" ,FieldType.Text,true,null,null,"1","255",false));
	            // Need this to be a null string so GeneralLib.LocalUtilities.SetField() passes the 
	            // input time value to the field unchanged. The default format appears to be applied 
	            // otherwise which is UK date format: "uk"; therefore we have to send the unconverted 
	            // time so the UK date format doesn't truncate the hh:mm:ss time.
	            fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " STARTTIME", "Entry Start Time" ,FieldType.Time,false,null,ttStr,null,null,false));	
				// FINISHTIME again shares ttStr with STARTTIME, so the Abort Job assignment has to
				// come before this region as well.
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " FINISHTIME", "Entry Finish Time" ,FieldType.Time,false,null,ttStr,null,null,false));
				// GPSDETAILS is the one field the JH record adds after the fields of the Complete
				// Job "J" record.
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " GPSDETAILS", "GPS Details" ,FieldType.Text,true,null,null,"1","255",false)); // Empty by default

				// The JH record is number 2 at level 2.
				ra.Add(new Record(recordNo++,"JH",2,"iSite Job Header",false,false,fa.Clone()));
				// fa is cleared before the detail record.
				fa.Clear();

				// Create Job Detail data
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"JD","JD","2","2",false,"JD"));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " JobItemID", "Job Item ID" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " MANDATORY", "Mandatory" ,FieldType.Text,false,"M","R","1","1",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " MINVAL", "Min Value" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " MAXVAL", "Max Value" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " VALUETYPE", "Value Type" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field( fieldNo++, ifvbMsgTypeStr + " VALUE","Value" ,FieldType.Drawing,true,null,null,null,null,false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " NOTES", "Notes" ,FieldType.Text,true,null,null,null,JobDetail.MaxNotesLength.ToString(),false));

				// The JD record is number 3 at level 3, with the first flag true and the second
				// false, as on the Complete Job "A" record.
				ra.Add(new Record(recordNo++,"JD",3,"iSite Job Detail",true,false,fa.Clone()));
				// fa is cleared before the action record.
				fa.Clear();

				// Create Job Action data
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"JA","JA","2","2",false,"JA"));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " JOBACTIONREFERENCE", "Job Action Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				// JOBDETAILNO keeps the same "1" to "999999999" range and one-to-nine-character
				// bounds as in the Job Action Raised template.
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " JOBDETAILNO", "Job Detail No" ,FieldType.Number,false,"1","999999999","1","9",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " PRIORITY", "Priority" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " ACTIONREASON", "Action Reason",FieldType.Text,false,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " DATERAISED", "Date Raised",FieldType.Time,false,null,null,"19","19",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " ACTIONREQUIRED", "Action Required",FieldType.Text,false,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, ifvbMsgTypeStr + " PHOTOGRAPH", "Photograph" ,FieldType.Drawing,true,null,null,null,null,false));

				// The JA record is number 4 at level 4, and both flags are true. Only the JA, JA2
				// and JA3 action records set the second flag.
				ra.Add(new Record(recordNo++,"JA",4,"iSite Job Action",true,true,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.CompleteJobV01),ifvbMsgTypeStr,"iSite Complete Job V01",1,1,ra.Clone()));

				// Both buffers are cleared before the Acknowledge Job Form template.
				fa.Clear();
				ra.Clear();

				#endregion

                #region Acknowledge Job Form Message Template

                // recordNo is reset for the Acknowledge Job Form template.
                recordNo			= 1;

                // Acknowledge Job Form Type data
                string jfVTMsgTypeStr	= GetModuleAndMessageNo(OMNumbers.AckJobForm);
                // Position 15 of outgoingVersions supplies this template's version.
                string jfVTMsgTypeVersionStr = outgoingVersions[15];

                // Create record 1 (header) of the message template
                fa.Add(new Field(fieldNo++,jfVTMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false,jfVTMsgTypeStr,jfVTMsgTypeStr,jfVTMsgTypeStr.Length.ToString(),jfVTMsgTypeStr.Length.ToString(),false,jfVTMsgTypeStr));
                fa.Add(new Field(fieldNo++,jfVTMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false,jfVTMsgTypeVersionStr,jfVTMsgTypeVersionStr,"4","4",false,jfVTMsgTypeVersionStr));
                ra.Add(new Record(recordNo++,jfVTMsgTypeStr,1,"iSite Acknowledge Job Form",false,false,fa.Clone()));
                fa.Clear();

                // Create Acknowledge Job Form data
                fa.Add(new Field(fieldNo++, jfVTMsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"JFACK","JFACK","5","5",false,"JFACK"));
                fa.Add(new Field(fieldNo++, jfVTMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
                // FORMCODE requires 1 to 20 characters.
                fa.Add(new Field(fieldNo++, jfVTMsgTypeStr + " FORMCODE", "Form Code",FieldType.Text,false,null,null,"1","20",false));
                fa.Add(new Field(fieldNo++, jfVTMsgTypeStr + " ACKCODE", "Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
                fa.Add(new Field(fieldNo++, jfVTMsgTypeStr + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

                // The body record is number 2 at level 2, keyed by "JFACK".
                ra.Add(new Record(recordNo++,"JFACK",2,"iSite Acknowledge Job Form",false,false,fa.Clone()));

                // Create Message
                _clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckJobForm),jfVTMsgTypeStr,"iSite Acknowledge Job Form",1,1,ra.Clone()));

                // The buffers are cleared before the nonconformance cause template.
                fa.Clear();
                ra.Clear();

                #endregion

				#region Acknowledge Nonconformance Cause Message Template

				// Record numbering restarts here.
				recordNo			= 1;

				// Acknowledge Nonconf Cause data
				string ncMsgTypeStr     = GetModuleAndMessageNo(OMNumbers.AckNonconfCause);
				// Position 16 of outgoingVersions supplies this template's version.
				string ncMsgTypeVersionStr = outgoingVersions[16];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,ncMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false,ncMsgTypeStr,ncMsgTypeStr,ncMsgTypeStr.Length.ToString(),ncMsgTypeStr.Length.ToString(),false,ncMsgTypeStr));
				fa.Add(new Field(fieldNo++,ncMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false,ncMsgTypeVersionStr,ncMsgTypeVersionStr,"4","4",false,ncMsgTypeVersionStr));
				ra.Add(new Record(recordNo++,ncMsgTypeStr,1,"iSite Acknowledge Nonconf. Cause",false,false,fa.Clone()));
				fa.Clear();

				// Create Acknowledge Nonconf Cause data
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"NCACK","NCACK","5","5",false,"NCACK"));
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " ACKCODE", "Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, keyed by "NCACK".
				ra.Add(new Record(recordNo++,"NCACK",2,"iSite Acknowledge Nonconf Cause",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckNonconfCause),ncMsgTypeStr,"iSite Acknowledge Nonconf Cause",1,1,ra.Clone()));

				// Both buffers are cleared before the nonconformance responsibility template.
				fa.Clear();
				ra.Clear();

				#endregion

                #region Acknowledge Nonconformance Respon. Message Template

                // recordNo is reset; fieldNo keeps its running value.
                recordNo			= 1;

                // Acknowledge Nonconf Respon. data
                string nrMsgTypeStr     = GetModuleAndMessageNo(OMNumbers.AckNonconfResp);
                // Position 17 of outgoingVersions supplies this template's version.
                string nrMsgTypeVersionStr = outgoingVersions[17];

                // Create record 1 (header) of the message template
                fa.Add(new Field(fieldNo++,nrMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false,nrMsgTypeStr,nrMsgTypeStr,nrMsgTypeStr.Length.ToString(),nrMsgTypeStr.Length.ToString(),false,nrMsgTypeStr));
                fa.Add(new Field(fieldNo++,nrMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false,nrMsgTypeVersionStr,nrMsgTypeVersionStr,"4","4",false,nrMsgTypeVersionStr));
                ra.Add(new Record(recordNo++,nrMsgTypeStr,1,"iSite Acknowledge Nonconf. Resp",false,false,fa.Clone()));
                fa.Clear();

                // Create Acknowledge Nonconf Respon. data
                fa.Add(new Field(fieldNo++, nrMsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"NRACK","NRACK","5","5",false,"NRACK"));
                fa.Add(new Field(fieldNo++, nrMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
                fa.Add(new Field(fieldNo++, nrMsgTypeStr + " ACKCODE", "Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
                fa.Add(new Field(fieldNo++, nrMsgTypeStr + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

                // The body record is number 2 at level 2, keyed by "NRACK".
                ra.Add(new Record(recordNo++,"NRACK",2,"iSite Acknowledge Nonconf Resp",false,false,fa.Clone()));

                // Create Message
                _clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckNonconfResp),nrMsgTypeStr,"iSite Acknowledge Nonconf Resp",1,1,ra.Clone()));

                // The buffers are emptied before the Acknowledge Action Priorities template.
                fa.Clear();
                ra.Clear();

                #endregion

				#region Acknowledge Action Priorities Message Template

				// Record numbering restarts for the Acknowledge Action Priorities template.
				recordNo			= 1;

				// Acknowledge Action Priorities data
				string apMsgTypeStr     = GetModuleAndMessageNo(OMNumbers.AckActionPriorities);
				// Position 18 of outgoingVersions supplies this template's version.
				string apMsgTypeVersionStr = outgoingVersions[18];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,apMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false,apMsgTypeStr,apMsgTypeStr,apMsgTypeStr.Length.ToString(),apMsgTypeStr.Length.ToString(),false,apMsgTypeStr));
				fa.Add(new Field(fieldNo++,apMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false,apMsgTypeVersionStr,apMsgTypeVersionStr,"4","4",false,apMsgTypeVersionStr));
				ra.Add(new Record(recordNo++,apMsgTypeStr,1,"iSite Acknowledge Action Priorities",false,false,fa.Clone()));
				fa.Clear();

				// Create Acknowledge Action Priorities data
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"APACK","APACK","5","5",false,"APACK"));
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " ACKCODE", "Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, keyed by "APACK".
				ra.Add(new Record(recordNo++,"APACK",2,"iSite Acknowledge Action Priorities",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckActionPriorities),apMsgTypeStr,"iSite Acknowledge Action Priorities",1,1,ra.Clone()));

				// Both buffers are cleared before the Job V02 template.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Job V02 Message Template

				// recordNo restarts; Job V02 builds four records, like Job V01.
				recordNo			= 1;

				// Complete Job V02 data
				string na2MsgTypeStr	 = GetModuleAndMessageNo(OMNumbers.CompleteJobV02);
				// Position 19 of outgoingVersions supplies this template's version.
				string na2MsgTypeVersionStr = outgoingVersions[19];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,na2MsgTypeStr + " Type","iSite Message Type",FieldType.Text,false,na2MsgTypeStr,na2MsgTypeStr,na2MsgTypeStr.Length.ToString(),na2MsgTypeStr.Length.ToString(),false,na2MsgTypeStr));
				fa.Add(new Field(fieldNo++,na2MsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false,na2MsgTypeVersionStr,na2MsgTypeVersionStr,"4","4",false,na2MsgTypeVersionStr));
				ra.Add(new Record(recordNo++,na2MsgTypeStr,1,"Job Completed V02 iSite Header",false,false,fa.Clone()));
				fa.Clear();

				// Create Job data
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"JH2","JH2","3","3",false,"JH2"));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " STATUSCODE", "Status Code" ,FieldType.Text,false,"ABRT","RAIS","4","4",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " STATUSNOTES", "Status Notes" ,FieldType.Text,true,null,null,null,"255",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " JOBREF", "Job Reference" ,FieldType.Text,false,null,null,null,"100",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " BLANKJOB", "Blank Job" ,FieldType.Number,false,"0","1","1","1",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " PROPDATE", "Proposed Date",FieldType.Date,false,null,null,null,null,false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " APPOINT", "Appointment Slot" ,FieldType.Text,true,"AM","PM","2","2",false));				
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " PROJECTNO", "Project No" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " SUBPROJECTNO", "Sub Project No" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " DEVELOPER", "Developer" ,FieldType.Text,true,null,null,"1","50",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " SITEADD1", "Site Address1" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " SITEADD2", "Site Address2" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " PLOTNO", "Plot No." ,FieldType.Text,true,null,null,"1","100",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " UserField1", "User Field 1" ,FieldType.Text,true,null,null,"1","10",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " ADDRESS1", "Address1" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " ADDRESS2", "Address2" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " NOTES", "Notes" ,FieldType.Text,true,null,null,"1","255",false));
	            // Need this to be a null string so GeneralLib.LocalUtilities.SetField() passes the 
	            // input time value to the field unchanged. The default format appears to be applied 
	            // otherwise which is UK date format: "uk"; therefore we have to send the unconverted 
	            // time so the UK date format doesn't truncate the hh:mm:ss time.
	            fa.Add(new Field(fieldNo++, na2MsgTypeStr + " STARTTIME", "Entry Start Time" ,FieldType.Time,false,null,ttStr,null,null,false));	
				// FINISHTIME reads ttStr in the same slot as STARTTIME above it.
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " FINISHTIME", "Entry Finish Time" ,FieldType.Time,false,null,ttStr,null,null,false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " GPSDETAILS", "GPS Details" ,FieldType.Text,true,null,null,"1","255",false)); // Empty by default

				// The JH2 record is number 2 at level 2.
				ra.Add(new Record(recordNo++,"JH2",2,"iSite Job Header",false,false,fa.Clone()));
				fa.Clear();

				// Create Job Detail data
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"JD2","JD2","3","3",false,"JD2"));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " JobItemID", "Job Item ID" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " MANDATORY", "Mandatory" ,FieldType.Text,false,"M","R","1","1",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " MINVAL", "Min Value" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " MAXVAL", "Max Value" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " VALUETYPE", "Value Type" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field( fieldNo++, na2MsgTypeStr + " VALUE","Value" ,FieldType.Drawing,true,null,null,null,null,false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " NOTES", "Notes" ,FieldType.Text,true,null,null,null,JobDetail.MaxNotesLength.ToString(),false));

				// The JD2 record is number 3 at level 3, with the first flag true.
				ra.Add(new Record(recordNo++,"JD2",3,"iSite Job Detail",true,false,fa.Clone()));
				fa.Clear();

				// Create Job Action data
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"JA2","JA2","3","3",false,"JA2"));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " JOBACTIONREFERENCE", "Job Action Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " JOBDETAILNO", "Job Detail No" ,FieldType.Number,false,"1","999999999","1","9",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " PRIORITY", "Priority" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " ACTIONREASON", "Action Reason",FieldType.Text,false,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " DATERAISED", "Date Raised",FieldType.Time,false,null,null,"19","19",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " ACTIONREQUIRED", "Action Required",FieldType.Text,false,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " PHOTOGRAPH", "Photograph" ,FieldType.Drawing,true,null,null,null,null,false));
				// NCCAUSECODE and NCRESPCODE have no lower length bound and allow up to 20
				// characters. NCREQDDATE after them is a Time field with no bounds.
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " NCCAUSECODE", "Cause Code" ,FieldType.Text,true,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " NCRESPCODE", "Responsibility Code" ,FieldType.Text,true,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, na2MsgTypeStr + " NCREQDDATE", "Required Date" ,FieldType.Time,true,null,null,null,null,false));

				// The JA2 record is number 4 at level 4, with both flags true.
				ra.Add(new Record(recordNo++,"JA2",4,"iSite Job Action",true,true,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.CompleteJobV02),na2MsgTypeStr,"iSite Complete Job V02",1,1,ra.Clone()));

				// The buffers are cleared before the Job V03 template.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Job V03 Message Template

				// recordNo is reset for Job V03, which again builds four records.
				recordNo			= 1;

				// Complete Job V03 data
				string na3MsgTypeStr	 = GetModuleAndMessageNo(OMNumbers.CompleteJobV03);
				// Position 20 of outgoingVersions supplies this template's version.
				string na3MsgTypeVersionStr = outgoingVersions[20];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,na3MsgTypeStr + " Type","iSite Message Type",FieldType.Text,false,na3MsgTypeStr,na3MsgTypeStr,na3MsgTypeStr.Length.ToString(),na3MsgTypeStr.Length.ToString(),false,na3MsgTypeStr));
				fa.Add(new Field(fieldNo++,na3MsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false,na3MsgTypeVersionStr,na3MsgTypeVersionStr,"4","4",false,na3MsgTypeVersionStr));
				ra.Add(new Record(recordNo++,na3MsgTypeStr,1,"Job Completed V03 iSite Header",false,false,fa.Clone()));
				fa.Clear();

				// Create Job data
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"JH3","JH3","3","3",false,"JH3"));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " STATUSCODE", "Status Code" ,FieldType.Text,false,"ABRT","RAIS","4","4",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " STATUSNOTES", "Status Notes" ,FieldType.Text,true,null,null,null,"255",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " JOBREF", "Job Reference" ,FieldType.Text,false,null,null,null,"100",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " BLANKJOB", "Blank Job" ,FieldType.Number,false,"0","1","1","1",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " PROPDATE", "Proposed Date",FieldType.Date,false,null,null,null,null,false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " APPOINT", "Appointment Slot" ,FieldType.Text,true,"AM","PM","2","2",false));				
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " PROJECTNO", "Project No" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " SUBPROJECTNO", "Sub Project No" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " DEVELOPER", "Developer" ,FieldType.Text,true,null,null,"1","50",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " SITEADD1", "Site Address1" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " SITEADD2", "Site Address2" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " PLOTNO", "Plot No." ,FieldType.Text,true,null,null,"1","100",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " UserField1", "User Field 1" ,FieldType.Text,true,null,null,"1","10",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " ADDRESS1", "Address1" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " ADDRESS2", "Address2" ,FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " NOTES", "Notes" ,FieldType.Text,true,null,null,"1","255",false));
	            // Need this to be a null string so GeneralLib.LocalUtilities.SetField() passes the 
	            // input time value to the field unchanged. The default format appears to be applied 
	            // otherwise which is UK date format: "uk"; therefore we have to send the unconverted 
	            // time so the UK date format doesn't truncate the hh:mm:ss time.
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " STARTTIME", "Entry Start Time" ,FieldType.Time,false,null,ttStr,null,null,false));	
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " FINISHTIME", "Entry Finish Time" ,FieldType.Time,false,null,ttStr,null,null,false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " GPSDETAILS", "GPS Details" ,FieldType.Text,true,null,null,"1","255",false)); // Empty by default
	            // USERNAME must be present with 1 to 20 characters. The same bounds are used in
	            // Abort Job V01, Job Action Closed V01 and Workflow Status Change.
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " USERNAME", "User Name", FieldType.Text, false, null, null, "1", "20", false));
		        // The three COMPR fields are Text with no value or length arguments, so no bounds
		        // are set for them.
		        fa.Add(new Field(fieldNo++, na3MsgTypeStr + " COMPR1", "Complete Reserved1", FieldType.Text, true, null, null, null, null, false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " COMPR2", "Complete Reserved2", FieldType.Text, true, null, null, null, null, false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " COMPR3", "Complete Reserved3", FieldType.Text, true, null, null, null, null, false));

				// The JH3 record is number 2 at level 2.
				ra.Add(new Record(recordNo++,"JH3",2,"iSite Job Header",false,false,fa.Clone()));
				fa.Clear();

				// Create Job Detail data
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"JD3","JD3","3","3",false,"JD3"));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " JobItemID", "Job Item ID" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " MANDATORY", "Mandatory" ,FieldType.Text,false,"M","R","1","1",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " MINVAL", "Min Value" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " MAXVAL", "Max Value" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " VALUETYPE", "Value Type" ,FieldType.Text,true,null,null,"1","20",false));
				fa.Add(new Field( fieldNo++, na3MsgTypeStr + " VALUE","Value" ,FieldType.Drawing,true,null,null,null,null,false));
				fa.Add(new Field(fieldNo++, na3MsgTypeStr + " NOTES", "Notes" ,FieldType.Text,true,null,null,null,JobDetail.MaxNotesLength.ToString(),false));
	            // VALUECHANGEDTIME is a Time field with no length arguments, the same form as
	            // NCREQDDATE.
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " VALUECHANGEDTIME", "Value Changed Time", FieldType.Time, true, null, null, null, null, false));
		        fa.Add(new Field(fieldNo++, na3MsgTypeStr + " COMPJDR1", "CJ Detail Reserved1", FieldType.Text, true, null, null, null, null, false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " COMPJDR2", "CJ Detail Reserved2", FieldType.Text, true, null, null, null, null, false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " COMPJDR3", "CJ Detail Reserved3", FieldType.Text, true, null, null, null, null, false));

				// The JD3 record is number 3 at level 3, with the first flag true.
				ra.Add(new Record(recordNo++,"JD3",3,"iSite Job Detail",true,false,fa.Clone()));
				fa.Clear();

	            // Create Job Action data
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "JA3", "JA3", "3", "3", false, "JA3"));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " JOBACTIONREFERENCE", "Job Action Reference", FieldType.Text, false, null, null, "1", "20", false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " JOBREFERENCE", "Job Reference", FieldType.Text, false, null, null, "1", "20", false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " JOBDETAILNO", "Job Detail No", FieldType.Number, false, "1", "999999999", "1", "9", false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " PRIORITY", "Priority", FieldType.Text, false, null, null, "1", "20", false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " ACTIONREASON", "Action Reason", FieldType.Text, false, null, null, "1", "255", false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " DATERAISED", "Date Raised", FieldType.Time, false, null, null, "19", "19", false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " ACTIONREQUIRED", "Action Required", FieldType.Text, false, null, null, "1", "255", false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " PHOTOGRAPH", "Photograph", FieldType.Drawing, true, null, null, null, null, false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " NCCAUSECODE", "Cause Code", FieldType.Text, true, null, null, null, "20", false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " NCRESPCODE", "Responsibility Code", FieldType.Text, true, null, null, null, "20", false));
	            fa.Add(new Field(fieldNo++, na3MsgTypeStr + " NCREQDDATE", "Required Date", FieldType.Time, true, null, null, null, null, false));

	            // The JA3 record is number 4 at level 4, with both flags true.
	            ra.Add(new Record(recordNo++, "JA3", 4, "iSite Job Action", true, true, fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.CompleteJobV03),na3MsgTypeStr,"iSite Complete Job V03",1,1,ra.Clone()));

				// Both buffers are cleared before the Abort Job V01 template.
				fa.Clear();
				ra.Clear();

				#endregion

                #region Abort Job V01 Message Template

                // recordNo goes back to 1 for Abort Job V01.
                recordNo           = 1;

                // Abort Job V01 data
                string rajaMsgTypeVMStr	 = GetModuleAndMessageNo(OMNumbers.AbortJobV01);
                // Position 21 of outgoingVersions supplies this template's version.
                string rajaMsgTypeVersionVMStr = outgoingVersions[21];

                // Create record 1 (header) of the message template
                fa.Add(new Field(fieldNo++,rajaMsgTypeVMStr + " Type","iSite Message Type",FieldType.Text,false,rajaMsgTypeVMStr,rajaMsgTypeVMStr,rajaMsgTypeVMStr.Length.ToString(),rajaMsgTypeVMStr.Length.ToString(),false,rajaMsgTypeVMStr));
                fa.Add(new Field(fieldNo++,rajaMsgTypeVMStr + " Version","iSite Message Type Version",FieldType.Text,false,rajaMsgTypeVersionVMStr,rajaMsgTypeVersionVMStr,"4","4",false,rajaMsgTypeVersionVMStr));
                // The header record is number 1, at level 1.
                ra.Add(new Record(recordNo++,rajaMsgTypeVMStr,1,"iSite Abort Job V01",false,false,fa.Clone()));
                fa.Clear();

                // Create Abort Job data
                fa.Add(new Field(fieldNo++, rajaMsgTypeVMStr + " RECTYPE","Record Type",FieldType.Text,false,"JAH","JAH","3","3",false,"JAH"));
                fa.Add(new Field(fieldNo++, rajaMsgTypeVMStr + " MSGID",  "Message ID",FieldType.Text,false,null,null,null,"20",false));
                fa.Add(new Field(fieldNo++, rajaMsgTypeVMStr + " JOBREFERENCE", "Job Reference" ,FieldType.Text,false,null,null,"1","20",false));
                fa.Add(new Field(fieldNo++, rajaMsgTypeVMStr + " ABORTREASON", "Abort Reason" ,FieldType.Text,false,null,null,"1","20",false));
                fa.Add(new Field(fieldNo++, rajaMsgTypeVMStr + " ABORTNOTES", "Abort Notes" ,FieldType.Text,true,null,null,null,"255",false));
                fa.Add(new Field(fieldNo++, rajaMsgTypeVMStr + " ABORTSIGNATURE", "Abort Signature" ,FieldType.Drawing,true,null,null,null,null,false));
                // USERNAME, ABORTPHOTO, ABORTGPS and the three reserved fields are the additions
                // over the Abort Job body. ABORTPHOTO is the only one of them that is a Drawing.
                fa.Add(new Field(fieldNo++, rajaMsgTypeVMStr + " USERNAME", "User Name" ,FieldType.Text,false,null,null,"1","20",false));
                fa.Add(new Field(fieldNo++, rajaMsgTypeVMStr + " ABORTPHOTO", "Abort Photograph" ,FieldType.Drawing,true,null,null,null,null,false));
                fa.Add(new Field(fieldNo++, rajaMsgTypeVMStr + " ABORTGPS", "Abort GPS Details" ,FieldType.Text,true,null,null,"1","255",false));
                fa.Add(new Field(fieldNo++, rajaMsgTypeVMStr + " ABORTR1", "Abort Reserved1" ,FieldType.Text,true,null,null,null,null,false));
                fa.Add(new Field(fieldNo++, rajaMsgTypeVMStr + " ABORTR2", "Abort Reserved2" ,FieldType.Text,true,null,null,null,null,false));
                fa.Add(new Field(fieldNo++, rajaMsgTypeVMStr + " ABORTR3", "Abort Reserved3" ,FieldType.Text,true,null,null,null,null,false));

                // The body record is number 2 at level 2, keyed by "JAH".
                ra.Add(new Record(recordNo++,"JAH",2,"iSite Abort Job",false,false,fa.Clone()));

                // Registration follows the same pattern as the other templates: the number comes
                // from GetMessageNoFromMessageType, and the two numeric arguments are 1 and 1.
                _clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AbortJobV01),rajaMsgTypeVMStr,"iSite Abort Job V01",1,1,ra.Clone()));

                // The buffers are cleared before the Job Action Closed V01 template.
                fa.Clear();
                ra.Clear();

                #endregion

				#region Job Action Closed V01 Message Template

				// Record numbering restarts here.
				recordNo			= 1;

				// Job Action Closed V01 data
				string rjacMsgTypeVMStr      = GetModuleAndMessageNo(OMNumbers.JobActionClosedV01);
				// Position 22 of outgoingVersions supplies this template's version.
				string rjacMsgTypeVersionVMStr = outgoingVersions[22];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,rjacMsgTypeVMStr + " Type","iSite Message Type",FieldType.Text,false, rjacMsgTypeVMStr, rjacMsgTypeVMStr, rjacMsgTypeVMStr.Length.ToString(), rjacMsgTypeVMStr.Length.ToString(),false, rjacMsgTypeVMStr));
				fa.Add(new Field(fieldNo++,rjacMsgTypeVMStr + " Version","iSite Message Type Version",FieldType.Text,false, rjacMsgTypeVersionVMStr, rjacMsgTypeVersionVMStr, "4","4",false,rjacMsgTypeVersionVMStr));
				ra.Add(new Record(recordNo++,rjacMsgTypeVMStr,1,"Job Action Closed V01 iSite Header",false,false,fa.Clone()));
				fa.Clear();

				// Create Job Action Closed V01 data
				fa.Add(new Field(fieldNo++, rjacMsgTypeVMStr + " RECTYPE", "Record Type",FieldType.Text,false,"JAC1","JAC1","4","4",false,"JAC1"));
				fa.Add(new Field(fieldNo++, rjacMsgTypeVMStr + " MSGID", "Message ID",FieldType.Text,false,null,null,null,"20",false));
				fa.Add(new Field(fieldNo++, rjacMsgTypeVMStr + " JOBACTIONREFERENCE", "Job Action Reference" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, rjacMsgTypeVMStr + " CLOSUREDETAILS", "Closure Details",FieldType.Text,false,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, rjacMsgTypeVMStr + " DATECLOSED", "Date Closed",FieldType.Time,false,null,null,"19","19",false));
				fa.Add(new Field(fieldNo++, rjacMsgTypeVMStr + " SIGNATURE", "Signature",FieldType.Drawing,true,null,null,null,null,false));
				fa.Add(new Field(fieldNo++, rjacMsgTypeVMStr + " PHOTOGRAPH", "Photograph" ,FieldType.Drawing,true,null,null,null,null,false));
				// USERNAME, GPSDETAILS and JACR1 to JACR3 follow the fields carried over from the
				// Job Action Closed body.
				fa.Add(new Field(fieldNo++, rjacMsgTypeVMStr + " USERNAME", "User Name" ,FieldType.Text,false,null,null,"1","20",false));
				fa.Add(new Field(fieldNo++, rjacMsgTypeVMStr + " GPSDETAILS", "GPS Details",FieldType.Text,true,null,null,"1","255",false));
				fa.Add(new Field(fieldNo++, rjacMsgTypeVMStr + " JACR1", "JAC Reserved1" ,FieldType.Text,true,null,null,null,null,false));
				fa.Add(new Field(fieldNo++, rjacMsgTypeVMStr + " JACR2", "JAC Reserved2" ,FieldType.Text,true,null,null,null,null,false));
				fa.Add(new Field(fieldNo++, rjacMsgTypeVMStr + " JACR3", "JAC Reserved3" ,FieldType.Text,true,null,null,null,null,false));

				// The body record is number 2 at level 2, keyed by "JAC1".
				ra.Add(new Record(recordNo++,"JAC1",2,"iSite Job Action Closed",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.JobActionClosedV01),rjacMsgTypeVMStr,"iSite Job Action Closed V01",1,1,ra.Clone()));

				// Both buffers are cleared before the Acknowledge Basic List Item template.
				fa.Clear();
				ra.Clear();

				#endregion

				#region Acknowledge Basic List Item Message Template

				// recordNo is reset for the Acknowledge Basic List Item template.
				recordNo			= 1;

				// Acknowledge Basic List Item data
				string blxName			= GetModuleAndMessageNo(OMNumbers.AckBasicListItem);
				// Position 23 of outgoingVersions supplies this template's version.
				string blxVersion		= outgoingVersions[23];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,blxName + " Type","iSite Message Type",FieldType.Text,false, blxName, blxName, blxName.Length.ToString(), blxName.Length.ToString(),false, blxName));
				fa.Add(new Field(fieldNo++,blxName + " Version","iSite Message Type Version",FieldType.Text,false, blxVersion, blxVersion, "4","4",false,blxVersion));
				ra.Add(new Record(recordNo++,blxName,1,"iSite Acknowledge Basic List Item",false,false,fa.Clone()));
				fa.Clear();

				// Create Acknowledge Basic List Item data
				fa.Add(new Field(fieldNo++, blxName + " RECTYPE", "Record Type" , FieldType.Text,false,"BLIACK","BLIACK","6","6",false,"BLIACK"));
				// This MSGID gives "1" as its lower length bound, whereas the MSGID fields earlier
				// in the method pass null there.
				fa.Add(new Field(fieldNo++, blxName + " MSGID", "Message ID",FieldType.Text,false,null,null,"1","20",false));
				// LISTNAME allows up to 50 characters. Together with CODE, it identifies the
				// acknowledged item.
				fa.Add(new Field(fieldNo++, blxName + " LISTNAME", "List Name",FieldType.Text,false,null,null,"1","50",false));
				fa.Add(new Field(fieldNo++, blxName + " CODE", "Code",FieldType.Text,false,null,null,"1","20",false)); 
				fa.Add(new Field( fieldNo++,blxName + " ACKCODE","Acknowledge Code",FieldType.Text,false,ajiAckSuccess,ajiAckFail,"4","4",false));
				fa.Add(new Field( fieldNo++, blxName + " ACKNOTES","Acknowledge Notes",FieldType.Text,true,null,null,null,maxAcknowledgeNotesLength.ToString(),false)); // Empty by default

				// The body record is number 2 at level 2, keyed by "BLIACK".
				ra.Add(new Record(recordNo++,"BLIACK",2,"iSite Acknowledge Basic List Item",false,false,fa.Clone()));

				// Create Message
				_clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.AckBasicListItem),blxName,"iSite Acknowledge Basic List Item",1,1,ra.Clone()));
				// The buffers are emptied before the Workflow Status Change template.
				fa.Clear();
				ra.Clear();

				#endregion

                #region Workflow Status Change Message Template

                // Record numbering restarts for Workflow Status Change.
                recordNo           = 1;

                // Workflow Status Change data
                string wStatusMsgTypeStr      = GetModuleAndMessageNo(OMNumbers.WorkflowStatusChange);
                // Position 24, the last position read from outgoingVersions, supplies this
                // template's version.
                string wStatusMsgVersionStr = outgoingVersions[24];

                // Create record 1 (header) of the message template
                fa.Add(new Field(fieldNo++,wStatusMsgTypeStr + " Type","iSite Message Type",FieldType.Text,false,wStatusMsgTypeStr,wStatusMsgTypeStr,wStatusMsgTypeStr.Length.ToString(),wStatusMsgTypeStr.Length.ToString(),false,wStatusMsgTypeStr));
                fa.Add(new Field(fieldNo++,wStatusMsgTypeStr + " Version","iSite Message Type Version",FieldType.Text,false,wStatusMsgVersionStr,wStatusMsgVersionStr,"4","4",false,wStatusMsgVersionStr));
                ra.Add(new Record(recordNo++,wStatusMsgTypeStr,1,"iSite Workflow Status Change",false,false,fa.Clone()));
                fa.Clear();

                // Create Workflow Status Change data
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " RECTYPE","Record Type",FieldType.Text,false,"WSC","WSC","3","3",false,"WSC"));
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " MSGID", "Message ID",FieldType.Text,false,null,null,"1","20",false));
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " OBJREFERENCE", "Object Reference",FieldType.Text,false,null,null,"1","20",false));
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " STREAM", "Stream",FieldType.Text,false,null,null,"1","50",false));
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " OLDSTATUSCODE", "Old Status Code",FieldType.Text,false,null,null,"1","20",false));
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " NEWSTATUSCODE", "New Status Code",FieldType.Text,false,null,null,"1","20",false));
                // CHANGETIME uses the same fixed 19-character Time bounds as DATERAISED and
                // DATECLOSED.
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " CHANGETIME", "Change Time", FieldType.Time,false,null,null,"19","19",false));                
                // EXTRAINFO allows up to 511 characters, the largest upper bound set on any text
                // field in this method.
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " EXTRAINFO", "Extra Info",FieldType.Text,true,null,null,"1","511",false));
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " USERNAME", "User Name" ,FieldType.Text,false,null,null,"1","20",false));
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " GPSDETAILS", "GPS Details" ,FieldType.Text,true,null,null,"1","255",false)); // Empty by default
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " WSCR1", "WSC Reserved1" ,FieldType.Text,true,null,null,null,null,false));
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " WSCR2", "WSC Reserved2" ,FieldType.Text,true,null,null,null,null,false));
                // WSCR3 is a Drawing field, unlike WSCR1 and WSCR2, which are Text fields.
                fa.Add(new Field(fieldNo++, wStatusMsgTypeStr + " WSCR3", "WSC Reserved3 B" ,FieldType.Drawing,true,null,null,null,null,false));

                // The body record is number 2 at level 2, keyed by "WSC".
                ra.Add(new Record(recordNo++,"WSC",2,"iSite Workflow Status Change",false,false,fa.Clone()));

                // Create Message
                _clientList[clientID].AddMessageTemplate(new Message(GetMessageNoFromMessageType(OMNumbers.WorkflowStatusChange),wStatusMsgTypeStr,"iSite Workflow Status Change",1,1,ra.Clone()));

                // Both buffers are cleared before Connect Now. That template adds only a header,
                // so the buffers must start empty for it to contain nothing else.
                fa.Clear();
                ra.Clear();

				#endregion

				#region Connect Now Message Template

				// This message carries only the header record.

                recordNo           = 1;

                // The type is taken from DOMNumbers rather than OMNumbers, and the version below
                // from outgoingLocalVersions rather than outgoingVersions. Adding an outgoing
                // template therefore leaves this index at 0.
                string noName			= GetModuleAndMessageNo(DOMNumbers.ConnectNow);
                // Position 0 of outgoingLocalVersions supplies this template's version.
                string noVersion		= outgoingLocalVersions[0];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++,noName + " Type","iSite Message Type",FieldType.Text,false, noName, noName, noName.Length.ToString(), noName.Length.ToString(),false, noName));
				// The version field follows the same form as in every other header: the version
				// string fills every value slot, and both length arguments are 4.
				fa.Add(new Field(fieldNo++,noName + " Version","iSite Message Type Version",FieldType.Text,false, noVersion, noVersion, "4","4",false,noVersion));

                // No fa.Clear and no second Record follow, so ra holds only this header when it is
                // cloned into the Message.
                ra.Add(new Record(recordNo++,noName,1,"iSite Connect Now",false,false,fa.Clone()));

                // Create Message
				//  For connect now messages, template number set to matching type number. 
                _clientList[clientID].AddMessageTemplate(new Message(GetTemplateID(DOMNumbers.ConnectNow),noName,"iSite Connect Now",-1,-1,ra.Clone()));

				#endregion

				// true is returned once every template has been added without an exception. The
				// buffers are not cleared after Connect Now because they are local and go out of
				// scope here.
				return true;
			} 

			catch (Exception excp) { return Failure("CreateOutboundMessageTemplates(): ",excp); }
		}
	} // end of partial class
} // end of namespace
