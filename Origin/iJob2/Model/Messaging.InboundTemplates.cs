/*
 * Registers on the inbound client the layouts of 25 message types, one region each. Each region
 * fills a shared FieldArray with Field entries and turns it into a Record, gathers the records in
 * a shared RecordArray, and hands a clone of that array to a new Message. Both arrays are cleared
 * after each clone, so one template's fields and records never run into the next. fieldNo counts
 * across all regions, from 1 up to 449, while recordNo goes back to 1 at the start of each region,
 * so every header is record 1. Each region reads its own fixed index of incomingVersions, from 0
 * to 24, and an exception anywhere ends the run in Failure.
 */
using System;
using Origin.GenLib;
using Origin.iSite.Messaging;

namespace Origin.iJob2.Model
{
	/// <summary> Messaging methods for this project. </summary>
	public partial class Messaging
	{
		/// <summary>
		/// Create the templates of the messages that the server sends to the device (SJ2-001 to
		/// SJ2-025) on the inbound client. Each template ID is the message number, which is the
		/// source ID of the matching translation in CreateInboundMessageTranslations, and each body
		/// record is laid out as ProcessiJob2ServerMessage and its handlers read it.
		/// </summary>
		/// <returns> True if successful, false if not. </returns>
		private bool CreateInboundMessageTemplates()
		{
			// All 25 registrations share this one try. A throw in any region, such as an index
			// past the end of incomingVersions, skips every later region, and the method returns
			// whatever Failure gives. Nothing here removes the templates that were added before
			// the throw.
			try
			{
				// The reader matches a message on the code of its header record, then each line on the
				// code of the next template record: a record that allows multiple may repeat, one that
				// allows zero may be left out, and each line must have exactly the fields of its
				// record. A field that may be empty must allow null; a Number field holds the int that
				// the handlers cast GetFieldValue() to. A Drawing field is sent as <length>,<bytes>,
				// or as two empty fields when it is empty.

				// A body record's code is that of its acknowledgement without ACK (A for AACK, L for
				// LACK, J, G, R, T, CJA, RJT, US, JF, NC, NR, AP, BLI); 'E' records give a count,
				// details start with 'A' and documents are 'D'; item records add 'I' to their header
				// record's code.

				// fieldNo keeps rising across all templates; recordNo restarts at 1 for each template.
				int fieldNo = 1;
				// This starting value is never read: every region sets recordNo back to 1 before
				// its header, and the header takes 1 and moves it on to 2.
				int recordNo = 1;

				// fa and ra are reused for every template, so each Record and Message takes a Clone().
				FieldArray fa = new FieldArray();
				// The records of the template being built collect here. Each region ends by giving
				// ra.Clone() to the Message and then clearing ra. Without that clear, the next
				// template would start with this one's records ahead of its own header.
				RecordArray ra = new RecordArray();

				#region New Job Item Message Template

				// The New Job Item header becomes record 1 and its A record becomes record 2.
				// recordNo is 3 when the region ends, which is why the next region resets it.
				recordNo = 1;

				// New Job Item data
				string njiMsgTypeStr = GetModuleAndMessageNo(IMNumbers.JobItem);
				// Index 0 belongs to New Job Item, and each later region names its own index
				// directly, up to 24 for Update Job Template V04. Moving a region therefore does
				// not change which version it reads, but incomingVersions must hold at least 25
				// entries.
				string njiMsgTypeVersionStr = incomingVersions[0];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, njiMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, njiMsgTypeStr, njiMsgTypeStr, njiMsgTypeStr.Length.ToString(), njiMsgTypeStr.Length.ToString(), false, njiMsgTypeStr));
				// Both header fields are pinned the same way. The type field gets the type string
				// as both value bounds, its length as both length limits and the string itself as
				// the last argument. This field does the same with the version string and a length
				// of 4 either way. For this first template they take field numbers 1 and 2.
				fa.Add(new Field(fieldNo++, njiMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, njiMsgTypeVersionStr, njiMsgTypeVersionStr, "4", "4", false, njiMsgTypeVersionStr));
				// The header uses the message type string as its record code and 1 as its third
				// argument; only headers get 1 in this method, and later records get 2 or 3. False
				// for both repeat and absence means the header appears exactly once.
				ra.Add(new Record(recordNo++, njiMsgTypeStr, 1, "iSite New Job Item Header", false, false, fa.Clone()));
				// Clearing fa after each Record takes its clone starts the next record from no
				// fields. Without it, the A record would also list the two header fields and hold
				// eight fields instead of six.
				fa.Clear();

				// Create New Job Item data
				// One record per job item; ProcessJobItemMessage stores every record after the header,
				// so the record may repeat but must appear at least once.
				fa.Add(new Field(fieldNo++, njiMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "A", "A", "1", "1", false, "A"));
				// The message ID must be present but has no lower length bound, only an upper
				// bound of 20. Every MSGID in this method has these limits except the two Basic
				// List Item ones, which set a lower bound of 1.
				fa.Add(new Field(fieldNo++, njiMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The item code takes 1 to 20 characters, the same limits as the JOBITEMCODE of
				// the job and template detail records.
				fa.Add(new Field(fieldNo++, njiMsgTypeStr + " JOBITEMCODE", "Job Item Code", FieldType.Text, false, null, null, "1", "20", false));
				// The name may run to 255 characters, the widest upper limit given to any Text
				// field in this method; fields with no upper limit pass null instead.
				fa.Add(new Field(fieldNo++, njiMsgTypeStr + " JOBITEMNAME", "Job Item Name", FieldType.Text, false, null, null, "1", "255", false));
				// The data type code is one to three characters long and cannot be null.
				fa.Add(new Field(fieldNo++, njiMsgTypeStr + " DATATYPE", "Data Type", FieldType.Text, false, null, null, "1", "3", false));
				// List code is the only field of this record that allows null. When present it
				// takes 1 to 20 characters, like the LISTCODE of the New List record.
				fa.Add(new Field(fieldNo++, njiMsgTypeStr + " LISTCODE", "List Code", FieldType.Text, true, null, null, "1", "20", false));
				// This record holds field numbers 3 to 8, so fieldNo is 9 when the region ends and
				// the New List header starts from there.
				ra.Add(new Record(recordNo++, "A", 2, "iSite New Job Item", true, false, fa.Clone()));
				// fa is emptied again so the next region's header starts from no fields.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.JobItem), njiMsgTypeStr, "iSite New Job Item", 1, 1, ra.Clone()));
				// Emptying ra lets the New List template begin with its own header as its first
				// record.
				ra.Clear();

				#endregion

				#region New List Message Template

				// recordNo stood at 3 here. Putting it back to 1 makes the New List header record
				// 1, while fieldNo carries on at 9.
				recordNo = 1;

				// New List data
				string nlMsgTypeStr = GetModuleAndMessageNo(IMNumbers.List);
				// Index 1 supplies the New List version.
				string nlMsgTypeVersionStr = incomingVersions[1];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, nlMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, nlMsgTypeStr, nlMsgTypeStr, nlMsgTypeStr.Length.ToString(), nlMsgTypeStr.Length.ToString(), false, nlMsgTypeStr));
				// The header fields are numbers 9 and 10, after the 8 fields of New Job Item. One
				// more field in that earlier template would move both of these, and every later
				// field number, up by one.
				fa.Add(new Field(fieldNo++, nlMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, nlMsgTypeVersionStr, nlMsgTypeVersionStr, "4", "4", false, nlMsgTypeVersionStr));
				// As with every header, the record code is the message type string and the record
				// may occur only once.
				ra.Add(new Record(recordNo++, nlMsgTypeStr, 1, "iSite New List Header", false, false, fa.Clone()));
				// Cleared so that the L record begins with no fields.
				fa.Clear();

				// Create New List data
				fa.Add(new Field(fieldNo++, nlMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "L", "L", "1", "1", false, "L"));
				// Same message ID limits as in the job item record: required, at most 20
				// characters, no lower bound.
				fa.Add(new Field(fieldNo++, nlMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The list code here names the list as a whole. Each LI record repeats a list code
				// in its own LISTCODE field, with the same 1 to 20 character limits.
				fa.Add(new Field(fieldNo++, nlMsgTypeStr + " LISTCODE", "List Code", FieldType.Text, false, null, null, "1", "20", false));
				// The L record holds fields 11 to 13. It is record 2 and must appear exactly once,
				// before the count.
				ra.Add(new Record(recordNo++, "L", 2, "iSite New List", false, false, fa.Clone()));
				// Cleared before the count record is built.
				fa.Clear();

				// Create Number of List Items data
				// The 'E' record gives the number of item records that follow it.
				fa.Add(new Field(fieldNo++, nlMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				// The count is a Number with 0 as its lower value bound, no upper value bound and
				// 1 to 9 digits. The largest count that fits is therefore 999,999,999, which is
				// still below Int32.MaxValue of 2,147,483,647.
				fa.Add(new Field(fieldNo++, nlMsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// Unlike the E record of the New Job templates, this one passes false for absence,
				// so a list message must carry its count record. It holds fields 14 and 15.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of List Items", false, false, fa.Clone()));
				// Cleared before the item record is built.
				fa.Clear();

				// Create List Item data
				fa.Add(new Field(fieldNo++, nlMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "LI", "LI", "2", "2", false, "LI"));
				// Each item carries a list code as its second field, number 17, straight after
				// RECTYPE at 16.
				fa.Add(new Field(fieldNo++, nlMsgTypeStr + " LISTCODE", "List Code", FieldType.Text, false, null, null, "1", "20", false));
				// The item code is required and takes 1 to 20 characters.
				fa.Add(new Field(fieldNo++, nlMsgTypeStr + " CODE", "List Item Code", FieldType.Text, false, null, null, "1", "20", false));
				// The item text is required, one to 255 characters.
				fa.Add(new Field(fieldNo++, nlMsgTypeStr + " VALUE", "List Item Value", FieldType.Text, false, null, null, "1", "255", false));
				// Order number is a nullable Number here, so items may come without one. The
				// group, abort reason, nonconformity, priority and basic list item records make
				// the same field required.
				fa.Add(new Field(fieldNo++, nlMsgTypeStr + " ORDERNO", "Order No", FieldType.Number, true, null, null, "1", "9", false));
				// Item records get 3 as their third argument and true/false for repeat/absence, so
				// one or more LI lines follow the count. Fields 16 to 20 leave fieldNo at 21.
				ra.Add(new Record(recordNo++, "LI", 3, "iSite List Item", true, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.List), nlMsgTypeStr, "iSite New List", 1, 1, ra.Clone()));
				// Leaves ra empty for the New Job header.
				ra.Clear();

				#endregion

				#region New Job Message Template

				// Reset so the New Job header is record 1 again; fieldNo stands at 21.
				recordNo = 1;

				// New Job data
				string njMsgTypeStr = GetModuleAndMessageNo(IMNumbers.Job);
				// Index 2 supplies the New Job version.
				string njMsgTypeVersionStr = incomingVersions[2];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, njMsgTypeStr, njMsgTypeStr, njMsgTypeStr.Length.ToString(), njMsgTypeStr.Length.ToString(), false, njMsgTypeStr));
				// The New Job header fields are numbers 21 and 22.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, njMsgTypeVersionStr, njMsgTypeVersionStr, "4", "4", false, njMsgTypeVersionStr));
				// This template has four records: the header is record 1, and the J, E and detail
				// records follow as records 2, 3 and 4.
				ra.Add(new Record(recordNo++, njMsgTypeStr, 1, "iSite New Job Header", false, false, fa.Clone()));
				// Cleared before the 19 fields of the job header.
				fa.Clear();

				// Create Job Header data
				// The job header carries the same fields, in the same order, as the header of the
				// Complete Job message, so a job received here can be sent back complete.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "J", "J", "1", "1", false, "J"));
				// The message ID is required, up to 20 characters. It sits second in the J record,
				// straight after RECTYPE, as it does in every body record that has one.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The job code is required here and again in every detail record, with the same 1
				// to 20 limits in both.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " JOBCODE", "Job Code", FieldType.Text, false, null, null, "1", "20", false));
				// The status code must be exactly four characters long; CANC is one such value.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " STATUSCODE", "Status Code", FieldType.Text, false, null, null, "4", "4", false));
				// Status notes may be null and have no lower length bound, only an upper bound of
				// 255.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " STATUSNOTES", "Status Notes", FieldType.Text, true, null, null, null, "255", false));
				// Work type is required yet has no minimum length: its lower limit is left null
				// and its upper limit is 100.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " WORKTYPE", "Work Type", FieldType.Text, false, null, null, null, "100", false));
				// The filled job flag is a one-digit Number between 0 and 1.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " FILLEDJOBFLAG", "Filled Job Flag", FieldType.Number, false, "0", "1", "1", "1", false));
				// The proposed date is required. It has no value or length bounds, so how it is
				// read is left to the Date field type.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " PROPDATE", "Proposed Date", FieldType.Date, false, null, null, null, null, false));
				// Time of day may be null. When given, it is exactly two characters long, with AM
				// and PM as its two value bounds.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " TIMEOFDAY", "Time Of Day", FieldType.Text, true, "AM", "PM", "2", "2", false));
				// The project number and the sub-project number below are optional, each 1 to 20
				// characters.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " PROJECTNO", "Project No", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " SUBPROJECTNO", "Sub Project No", FieldType.Text, true, null, null, "1", "20", false));
				// The developer name may be up to 50 characters.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " DEVELOPER", "Developer Name", FieldType.Text, true, null, null, "1", "50", false));
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " SITEADD1", "Site Address1", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " SITEADD2", "Site Address2", FieldType.Text, true, null, null, "1", "255", false));
				// The plot number allows up to 100 characters, and the meter point reference below
				// allows at most 10.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " PLOTNO", "Plot No.", FieldType.Text, true, null, null, "1", "100", false));
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " MPR", "Meter Point Reference", FieldType.Text, true, null, null, "1", "10", false));
				// The two TAS address lines have the same limits as the site address lines.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " TASADD1", "TAS Address1", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " TASADD2", "TAS Address2", FieldType.Text, true, null, null, "1", "255", false));
				// Extra info is the last of the 19 header fields. New Job V03 later appends its
				// document link after it.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " EXTRAINFO", "Extra Info", FieldType.Text, true, null, null, "1", "255", false));
				// The J record holds field numbers 23 to 41 and must appear exactly once.
				ra.Add(new Record(recordNo++, "J", 2, "iSite Job Header", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of Job Details data
				// A cancel (status CANC) carries only the job header, so the 'E' record and the
				// details may be absent; ProcessJobMessage checks them for an update.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				// Same count layout as New List: a Number of at least 0 with up to nine digits.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// Passing true for absence lets a job message end after the J record. Of all the
				// count records in this method, only those of the four New Job templates allow
				// this.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of Job Details", false, true, fa.Clone()));
				// Cleared before the detail record.
				fa.Clear();

				// Create Job Detail data
				// The item value is binary, as the value of a JobDetail and the VALUE of Complete Job.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "A", "A", "1", "1", false, "A"));
				// Each detail carries the job code again, so a detail line names its job itself.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " JOBCODE", "Job Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " JOBITEMCODE", "Job Item Code", FieldType.Text, false, null, null, "1", "20", false));
				// Group code is optional, 1 to 20 characters, the same limits as the required
				// GROUPCODE of the Update Group record.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " GROUPCODE", "Group Code", FieldType.Text, true, null, null, "1", "20", false));
				// Mandatory is a single required character, with M and R given as its value
				// bounds.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " MANDATORY", "Mandatory", FieldType.Text, false, "M", "R", "1", "1", false));
				// The minimum and the maximum value limits arrive as optional Text of 1 to 20
				// characters, not as Number fields.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " MINVAL", "Min Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " MAXVAL", "Max Value", FieldType.Text, true, null, null, "1", "20", false));
				// The dependency is an optional Number of up to nine digits.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " ITEMDEPENDANCY", "Item Dependancy", FieldType.Number, true, null, null, "1", "9", false));
				// The dependency value may be null and has no length limits at all.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " DEPENDANCYVALUE", "Dependancy Value", FieldType.Text, true, null, null, null, null, false));
				// Item value is field 53 of this template. Like DEFAULTVALUE of Update Group, it
				// is a nullable Drawing field.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " ITEMVALUE", "Item Value", FieldType.Drawing, true, null, null, null, null, false));
				// The upper length of the notes comes from JobDetail.MaxNotesLength when the
				// template is built, so changing that constant changes what this template accepts.
				// There is no lower limit.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " NOTES", "Notes", FieldType.Text, true, null, null, null, JobDetail.MaxNotesLength.ToString(), false));
				// Job action values are optional and have no length limits.
				fa.Add(new Field(fieldNo++, njMsgTypeStr + " JOBACTIONVALUES", "Job Action Values", FieldType.Text, true, null, null, null, null, false));
				// The detail fields are 44 to 55. True for both repeat and absence lets a job
				// carry any number of details, including none.
				ra.Add(new Record(recordNo++, "A", 3, "iSite Job Detail", true, true, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.Job), njMsgTypeStr, "iSite New Job", 1, 1, ra.Clone()));
				// Leaves ra empty for the Update Group header.
				ra.Clear();

				#endregion

				#region Update Group Message Template

				// Reset for the Update Group header; fieldNo is 56.
				recordNo = 1;

				// Update Group data
				string ugMsgTypeStr = GetModuleAndMessageNo(IMNumbers.Group);
				// Index 3 supplies the Update Group version.
				string ugMsgTypeVersionStr = incomingVersions[3];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, ugMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, ugMsgTypeStr, ugMsgTypeStr, ugMsgTypeStr.Length.ToString(), ugMsgTypeStr.Length.ToString(), false, ugMsgTypeStr));
				// The header fields are numbers 56 and 57.
				fa.Add(new Field(fieldNo++, ugMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, ugMsgTypeVersionStr, ugMsgTypeVersionStr, "4", "4", false, ugMsgTypeVersionStr));
				// Record 1 of the two records in this template.
				ra.Add(new Record(recordNo++, ugMsgTypeStr, 1, "iSite Update Group Header", false, false, fa.Clone()));
				// Cleared before the group record.
				fa.Clear();

				// Create Update Group data
				// ProcessGroupMessage needs exactly one group record.
				fa.Add(new Field(fieldNo++, ugMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "G", "G", "1", "1", false, "G"));
				// The message ID has the same limits as elsewhere.
				fa.Add(new Field(fieldNo++, ugMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The group code is required here, 1 to 20 characters, while the GROUPCODE on job
				// and template details is optional.
				fa.Add(new Field(fieldNo++, ugMsgTypeStr + " GROUPCODE", "Group Code", FieldType.Text, false, null, null, "1", "20", false));
				// The group name may be up to 255 characters and cannot be null.
				fa.Add(new Field(fieldNo++, ugMsgTypeStr + " GROUPNAME", "Group Name", FieldType.Text, false, null, null, "1", "255", false));
				// Order number must be present for a group, unlike the nullable ORDERNO of list
				// items and template headers.
				fa.Add(new Field(fieldNo++, ugMsgTypeStr + " ORDERNO", "Order No", FieldType.Number, false, null, null, "1", "9", false));
				// Enabled is a one-digit Number between 0 and 1. Every ENABLED, ISDEFAULT and
				// FILLEDJOBFLAG field in this method uses this layout.
				fa.Add(new Field(fieldNo++, ugMsgTypeStr + " ENABLED", "Enabled", FieldType.Number, false, "0", "1", "1", "1", false));
				// The default value is a nullable Drawing field, so it travels in the same form as
				// the item value of a detail.
				fa.Add(new Field(fieldNo++, ugMsgTypeStr + " DEFAULTVALUE", "Default Value", FieldType.Drawing, true, null, null, null, null, false));
				// The group record holds fields 58 to 64, which leaves fieldNo at 65 for the
				// Update Abort Reason header.
				ra.Add(new Record(recordNo++, "G", 2, "iSite Update Group", false, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.Group), ugMsgTypeStr, "iSite Update Group", 1, 1, ra.Clone()));
				// Leaves ra empty for the abort reason header.
				ra.Clear();

				#endregion

				#region Update Abort Reason Message Template

				// Reset for Update Abort Reason; fieldNo is 65.
				recordNo = 1;

				// Update Abort Reason data
				string uarMsgTypeStr = GetModuleAndMessageNo(IMNumbers.AbortReason);
				// Index 4 supplies the Update Abort Reason version.
				string uarMsgTypeVersionStr = incomingVersions[4];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, uarMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, uarMsgTypeStr, uarMsgTypeStr, uarMsgTypeStr.Length.ToString(), uarMsgTypeStr.Length.ToString(), false, uarMsgTypeStr));
				// The header fields are numbers 65 and 66.
				fa.Add(new Field(fieldNo++, uarMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, uarMsgTypeVersionStr, uarMsgTypeVersionStr, "4", "4", false, uarMsgTypeVersionStr));
				// The header again occurs exactly once.
				ra.Add(new Record(recordNo++, uarMsgTypeStr, 1, "iSite Update Abort Reason Header", false, false, fa.Clone()));
				// Cleared before the R record.
				fa.Clear();

				// Create Update Abort Reason data
				fa.Add(new Field(fieldNo++, uarMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "R", "R", "1", "1", false, "R"));
				// The message ID follows the usual limits.
				fa.Add(new Field(fieldNo++, uarMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The abort code is required, 1 to 20 characters.
				fa.Add(new Field(fieldNo++, uarMsgTypeStr + " ABORTCODE", "Abort Code", FieldType.Text, false, null, null, "1", "20", false));
				// The description is required, one to 255 characters.
				fa.Add(new Field(fieldNo++, uarMsgTypeStr + " DESCRIPTION", "Description", FieldType.Text, false, null, null, "1", "255", false));
				// Order number is required for abort reasons.
				fa.Add(new Field(fieldNo++, uarMsgTypeStr + " ORDERNO", "Order No", FieldType.Number, false, null, null, "1", "9", false));
				// Enabled uses the same one-digit 0 to 1 layout as the group record.
				fa.Add(new Field(fieldNo++, uarMsgTypeStr + " ENABLED", "Enabled", FieldType.Number, false, "0", "1", "1", "1", false));
				// The R record holds fields 67 to 72 and occurs exactly once, so each message
				// carries one abort reason.
				ra.Add(new Record(recordNo++, "R", 2, "iSite Update Abort Reason", false, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.AbortReason), uarMsgTypeStr, "iSite Update Abort Reason", 1, 1, ra.Clone()));
				// Leaves ra empty for the job template header.
				ra.Clear();

				#endregion

				#region Update Job Template Message Template

				// Reset for Update Job Template; fieldNo is 73.
				recordNo = 1;

				// Update Job Template data
				string ujtMsgTypeStr = GetModuleAndMessageNo(IMNumbers.JobTemplate);
				// Index 5 supplies the Update Job Template version.
				string ujtMsgTypeVersionStr = incomingVersions[5];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, ujtMsgTypeStr, ujtMsgTypeStr, ujtMsgTypeStr.Length.ToString(), ujtMsgTypeStr.Length.ToString(), false, ujtMsgTypeStr));
				// The header fields are numbers 73 and 74.
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, ujtMsgTypeVersionStr, ujtMsgTypeVersionStr, "4", "4", false, ujtMsgTypeVersionStr));
				// This template has four records: the header, T, E and the details.
				ra.Add(new Record(recordNo++, ujtMsgTypeStr, 1, "iSite Update Job Template Header", false, false, fa.Clone()));
				// Cleared before the T record.
				fa.Clear();

				// Create Job Template Header data
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "T", "T", "1", "1", false, "T"));
				// The message ID follows the usual limits.
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The template code, 1 to 20 characters, is repeated in every detail record of
				// this template.
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " TEMPLATECODE", "Template Code", FieldType.Text, false, null, null, "1", "20", false));
				// The description is required, up to 255 characters.
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " DESCRIPTION", "Description", FieldType.Text, false, null, null, "1", "255", false));
				// A template's order number may be null.
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " ORDERNO", "Order No", FieldType.Number, true, null, null, "1", "9", false));
				// Enabled is one digit, 0 or 1.
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " ENABLED", "Enabled", FieldType.Number, false, "0", "1", "1", "1", false));
				// The T record holds fields 75 to 80 and appears once, as record 2.
				ra.Add(new Record(recordNo++, "T", 2, "iSite Job Template Header", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of Job Template Details data
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				// The count record holds fields 81 and 82.
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// Unlike New Job, the template count record may not be left out.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of Job Template Details", false, false, fa.Clone()));
				// Cleared before the detail record.
				fa.Clear();

				// Create Job Template Detail data
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "A", "A", "1", "1", false, "A"));
				// Each template detail carries the template code where a job detail carries the
				// job code.
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " TEMPLATECODE", "Template Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " JOBITEMCODE", "Job Item Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " GROUPCODE", "Group Code", FieldType.Text, true, null, null, "1", "20", false));
				// The mandatory, minimum, maximum and dependency fields carry the same limits as
				// in the New Job detail.
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " MANDATORY", "Mandatory", FieldType.Text, false, "M", "R", "1", "1", false));
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " MINVAL", "Min Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " MAXVAL", "Max Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " ITEMDEPENDANCY", "Item Dependancy", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " DEPENDANCYVALUE", "Dependancy Value", FieldType.Text, true, null, null, null, null, false));
				// The item value is a nullable Drawing field, as in the job detail.
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " ITEMVALUE", "Item Value", FieldType.Drawing, true, null, null, null, null, false));
				// A template detail ends at the job action values and has no NOTES field. So from
				// JOBACTIONVALUES on, each field sits one position earlier than in the job detail:
				// 10 here against 11 there.
				fa.Add(new Field(fieldNo++, ujtMsgTypeStr + " JOBACTIONVALUES", "Job Action Values", FieldType.Text, true, null, null, null, null, false));
				// The template details are fields 83 to 93. True for repeat but false for absence
				// means a template must bring at least one detail, unlike a job.
				ra.Add(new Record(recordNo++, "A", 3, "iSite Job Template Detail", true, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.JobTemplate), ujtMsgTypeStr, "iSite Update Job Template", 1, 1, ra.Clone()));
				// Leaves ra empty for the Close Job Action header.
				ra.Clear();

				#endregion

				#region Close Job Action Message Template

				// No handler processes this message; the layout is the plainest one that fits
				// InCloseJobActionFieldIndices and its acknowledgement (CJAACK).

				recordNo = 1;

				// Close Job Action data
				string cjaMsgTypeStr = GetModuleAndMessageNo(IMNumbers.CloseJobAction);
				// Index 6 supplies the Close Job Action version; recordNo was reset just before.
				string cjaMsgTypeVersionStr = incomingVersions[6];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, cjaMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, cjaMsgTypeStr, cjaMsgTypeStr, cjaMsgTypeStr.Length.ToString(), cjaMsgTypeStr.Length.ToString(), false, cjaMsgTypeStr));
				// The header fields are numbers 94 and 95.
				fa.Add(new Field(fieldNo++, cjaMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, cjaMsgTypeVersionStr, cjaMsgTypeVersionStr, "4", "4", false, cjaMsgTypeVersionStr));
				// Record 1 of the two records in this template.
				ra.Add(new Record(recordNo++, cjaMsgTypeStr, 1, "iSite Close Job Action Header", false, false, fa.Clone()));
				// Cleared before the CJA record.
				fa.Clear();

				// Create Close Job Action data
				fa.Add(new Field(fieldNo++, cjaMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "CJA", "CJA", "3", "3", false, "CJA"));
				// The message ID follows the usual limits.
				fa.Add(new Field(fieldNo++, cjaMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The job action code is required, 1 to 20 characters.
				fa.Add(new Field(fieldNo++, cjaMsgTypeStr + " JOBACTIONCODE", "Job Action Code", FieldType.Text, false, null, null, "1", "20", false));
				// Closure details must hold at least one character and at most 255.
				fa.Add(new Field(fieldNo++, cjaMsgTypeStr + " CLOSUREDETAILS", "Closure Details", FieldType.Text, false, null, null, "1", "255", false));
				// The closure date is the one Time field in this method and must be exactly 19
				// characters long. The job's proposed date, by contrast, is a Date with no length
				// limits.
				fa.Add(new Field(fieldNo++, cjaMsgTypeStr + " CLOSUREDATE", "Closure Date", FieldType.Time, false, null, null, "19", "19", false));
				// Fields 96 to 100 form a single required CJA record.
				ra.Add(new Record(recordNo++, "CJA", 2, "iSite Close Job Action", false, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.CloseJobAction), cjaMsgTypeStr, "iSite Close Job Action", 1, 1, ra.Clone()));
				// Leaves ra empty for the Remove Job Template header.
				ra.Clear();

				#endregion

				#region Remove Job Template Message Template

				// No handler processes this message; the layout is the plainest one that fits
				// InRemoveJobTemplateFieldIndices and its acknowledgement (RJTACK).

				recordNo = 1;

				// Remove Job Template data
				string rjtMsgTypeStr = GetModuleAndMessageNo(IMNumbers.RemoveJobTemplate);
				// Index 7 supplies the Remove Job Template version.
				string rjtMsgTypeVersionStr = incomingVersions[7];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, rjtMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, rjtMsgTypeStr, rjtMsgTypeStr, rjtMsgTypeStr.Length.ToString(), rjtMsgTypeStr.Length.ToString(), false, rjtMsgTypeStr));
				// The header fields are numbers 101 and 102.
				fa.Add(new Field(fieldNo++, rjtMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, rjtMsgTypeVersionStr, rjtMsgTypeVersionStr, "4", "4", false, rjtMsgTypeVersionStr));
				// Record 1 of the two records in this template.
				ra.Add(new Record(recordNo++, rjtMsgTypeStr, 1, "iSite Remove Job Template Header", false, false, fa.Clone()));
				// Cleared before the RJT record.
				fa.Clear();

				// Create Remove Job Template data
				fa.Add(new Field(fieldNo++, rjtMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "RJT", "RJT", "3", "3", false, "RJT"));
				// The message ID follows the usual limits.
				fa.Add(new Field(fieldNo++, rjtMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The template to remove is named by a required reference with the same 1 to 20
				// limits as a template code.
				fa.Add(new Field(fieldNo++, rjtMsgTypeStr + " JOBTEMPLATEREF", "Job Template Reference", FieldType.Text, false, null, null, "1", "20", false));
				// The RJT record holds fields 103 to 105 and appears exactly once.
				ra.Add(new Record(recordNo++, "RJT", 2, "iSite Remove Job Template", false, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.RemoveJobTemplate), rjtMsgTypeStr, "iSite Remove Job Template", 1, 1, ra.Clone()));
				// Leaves ra empty for the New List V01 header.
				ra.Clear();

				#endregion

				#region New List V01 Message Template

				// Reset for New List V01; fieldNo is 106.
				recordNo = 1;

				// New List V01 data
				string nl1MsgTypeStr = GetModuleAndMessageNo(IMNumbers.ListV01);
				// Index 8 supplies the New List V01 version.
				string nl1MsgTypeVersionStr = incomingVersions[8];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, nl1MsgTypeStr, nl1MsgTypeStr, nl1MsgTypeStr.Length.ToString(), nl1MsgTypeStr.Length.ToString(), false, nl1MsgTypeStr));
				// The header fields are numbers 106 and 107.
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, nl1MsgTypeVersionStr, nl1MsgTypeVersionStr, "4", "4", false, nl1MsgTypeVersionStr));
				// This header is registered under its own message number, beside the plain New
				// List template.
				ra.Add(new Record(recordNo++, nl1MsgTypeStr, 1, "iSite New List V01 Header", false, false, fa.Clone()));
				// Cleared before the L record.
				fa.Clear();

				// Create New List data
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "L", "L", "1", "1", false, "L"));
				// The L and count records keep the New List layout unchanged.
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " LISTCODE", "List Code", FieldType.Text, false, null, null, "1", "20", false));
				// The L record holds fields 108 to 110.
				ra.Add(new Record(recordNo++, "L", 2, "iSite New List", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of List Items data
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				// The count layout is again at least 0 with up to nine digits.
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// The count record holds fields 111 and 112 and must be present.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of List Items", false, false, fa.Clone()));
				// Cleared before the item record.
				fa.Clear();

				// Create List Item data
				// V01 adds the sublist code at the end of each item record.
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "LI", "LI", "2", "2", false, "LI"));
				// The item fields up to ORDERNO are those of New List, so positions 0 to 4
				// (RECTYPE counts as 0) match between the two versions.
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " LISTCODE", "List Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " CODE", "List Item Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " VALUE", "List Item Value", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " ORDERNO", "Order No", FieldType.Number, true, null, null, "1", "9", false));
				// The sublist code sits at position 5. It is optional, 1 to 20 characters like a
				// list code.
				fa.Add(new Field(fieldNo++, nl1MsgTypeStr + " SUBLISTCODE", "Sublist Code", FieldType.Text, true, null, null, "1", "20", false));
				// The item records hold fields 113 to 118, one or more per message.
				ra.Add(new Record(recordNo++, "LI", 3, "iSite List Item", true, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.ListV01), nl1MsgTypeStr, "iSite New List V01", 1, 1, ra.Clone()));
				// Leaves ra empty for the New Job V01 header.
				ra.Clear();

				#endregion

				#region New Job V01 Message Template

				// Reset for New Job V01; fieldNo is 119.
				recordNo = 1;

				// New Job V01 data
				string nj1MsgTypeStr = GetModuleAndMessageNo(IMNumbers.JobV01);
				// Index 9 supplies the New Job V01 version.
				string nj1MsgTypeVersionStr = incomingVersions[9];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, nj1MsgTypeStr, nj1MsgTypeStr, nj1MsgTypeStr.Length.ToString(), nj1MsgTypeStr.Length.ToString(), false, nj1MsgTypeStr));
				// The header fields are numbers 119 and 120.
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, nj1MsgTypeVersionStr, nj1MsgTypeVersionStr, "4", "4", false, nj1MsgTypeVersionStr));
				// This template again has header, J, E and detail records.
				ra.Add(new Record(recordNo++, nj1MsgTypeStr, 1, "iSite New Job V01 Header", false, false, fa.Clone()));
				// Cleared before the job header.
				fa.Clear();

				// Create Job Header data
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "J", "J", "1", "1", false, "J"));
				// The J record matches the New Job one field for field, with numbers 121 to 139.
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " JOBCODE", "Job Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " STATUSCODE", "Status Code", FieldType.Text, false, null, null, "4", "4", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " STATUSNOTES", "Status Notes", FieldType.Text, true, null, null, null, "255", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " WORKTYPE", "Work Type", FieldType.Text, false, null, null, null, "100", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " FILLEDJOBFLAG", "Filled Job Flag", FieldType.Number, false, "0", "1", "1", "1", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " PROPDATE", "Proposed Date", FieldType.Date, false, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " TIMEOFDAY", "Time Of Day", FieldType.Text, true, "AM", "PM", "2", "2", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " PROJECTNO", "Project No", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " SUBPROJECTNO", "Sub Project No", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " DEVELOPER", "Developer Name", FieldType.Text, true, null, null, "1", "50", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " SITEADD1", "Site Address1", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " SITEADD2", "Site Address2", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " PLOTNO", "Plot No.", FieldType.Text, true, null, null, "1", "100", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " MPR", "Meter Point Reference", FieldType.Text, true, null, null, "1", "10", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " TASADD1", "TAS Address1", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " TASADD2", "TAS Address2", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " EXTRAINFO", "Extra Info", FieldType.Text, true, null, null, "1", "255", false));
				// Exactly one job header per message.
				ra.Add(new Record(recordNo++, "J", 2, "iSite Job Header", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of Job Details data
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				// The count has the usual Number layout.
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// As in New Job, the count record may be left out; it holds fields 140 and 141.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of Job Details", false, true, fa.Clone()));
				// Cleared before the detail record.
				fa.Clear();

				// Create Job Detail data
				// V01 adds the length and format fields (12 to 15) to each detail.
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "A", "A", "1", "1", false, "A"));
				// Positions 0 to 11 are those of the New Job detail.
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " JOBCODE", "Job Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " JOBITEMCODE", "Job Item Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " GROUPCODE", "Group Code", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " MANDATORY", "Mandatory", FieldType.Text, false, "M", "R", "1", "1", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " MINVAL", "Min Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " MAXVAL", "Max Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " ITEMDEPENDANCY", "Item Dependancy", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " DEPENDANCYVALUE", "Dependancy Value", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " ITEMVALUE", "Item Value", FieldType.Drawing, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " NOTES", "Notes", FieldType.Text, true, null, null, null, JobDetail.MaxNotesLength.ToString(), false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " JOBACTIONVALUES", "Job Action Values", FieldType.Text, true, null, null, null, null, false));
				// The minimum and maximum lengths are optional Numbers of up to nine digits.
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " MINLENGTH", "Min Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " MAXLENGTH", "Max Length", FieldType.Number, true, null, null, "1", "9", false));
				// The format expression and its helper text are optional and have no length
				// limits.
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " FORMATEXPRESSION", "Format Expression", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj1MsgTypeStr + " FORMATHELPER", "Format Helper", FieldType.Text, true, null, null, null, null, false));
				// The detail fields are 142 to 157. Any number of details may follow, including
				// none.
				ra.Add(new Record(recordNo++, "A", 3, "iSite Job Detail", true, true, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.JobV01), nj1MsgTypeStr, "iSite New Job V01", 1, 1, ra.Clone()));
				// Leaves ra empty for the template V01 header.
				ra.Clear();

				#endregion

				#region Update Job Template V01 Message Template

				// Reset for Update Job Template V01; fieldNo is 158.
				recordNo = 1;

				// Update Job Template V01 data
				string ujt1MsgTypeStr = GetModuleAndMessageNo(IMNumbers.JobTemplateV01);
				// Index 10 supplies the Update Job Template V01 version.
				string ujt1MsgTypeVersionStr = incomingVersions[10];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, ujt1MsgTypeStr, ujt1MsgTypeStr, ujt1MsgTypeStr.Length.ToString(), ujt1MsgTypeStr.Length.ToString(), false, ujt1MsgTypeStr));
				// The header fields are numbers 158 and 159.
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, ujt1MsgTypeVersionStr, ujt1MsgTypeVersionStr, "4", "4", false, ujt1MsgTypeVersionStr));
				// The header occurs exactly once.
				ra.Add(new Record(recordNo++, ujt1MsgTypeStr, 1, "iSite Update Job Template V01 Header", false, false, fa.Clone()));
				// Cleared before the T record.
				fa.Clear();

				// Create Job Template Header data
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "T", "T", "1", "1", false, "T"));
				// The T and count records match Update Job Template, with fields 160 to 167.
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " TEMPLATECODE", "Template Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " DESCRIPTION", "Description", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " ORDERNO", "Order No", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " ENABLED", "Enabled", FieldType.Number, false, "0", "1", "1", "1", false));
				// The T record appears once.
				ra.Add(new Record(recordNo++, "T", 2, "iSite Job Template Header", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of Job Template Details data
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// The count record is required here, as in the plain template message.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of Job Template Details", false, false, fa.Clone()));
				// Cleared before the detail record.
				fa.Clear();

				// Create Job Template Detail data
				// V01 adds the length and format fields (11 to 14) to each detail.
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "A", "A", "1", "1", false, "A"));
				// Positions 0 to 10 match the plain template detail.
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " TEMPLATECODE", "Template Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " JOBITEMCODE", "Job Item Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " GROUPCODE", "Group Code", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " MANDATORY", "Mandatory", FieldType.Text, false, "M", "R", "1", "1", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " MINVAL", "Min Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " MAXVAL", "Max Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " ITEMDEPENDANCY", "Item Dependancy", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " DEPENDANCYVALUE", "Dependancy Value", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " ITEMVALUE", "Item Value", FieldType.Drawing, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " JOBACTIONVALUES", "Job Action Values", FieldType.Text, true, null, null, null, null, false));
				// The minimum and maximum lengths are optional Numbers of up to nine digits.
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " MINLENGTH", "Min Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " MAXLENGTH", "Max Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " FORMATEXPRESSION", "Format Expression", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt1MsgTypeStr + " FORMATHELPER", "Format Helper", FieldType.Text, true, null, null, null, null, false));
				// The detail fields are 168 to 182, and at least one detail is required.
				ra.Add(new Record(recordNo++, "A", 3, "iSite Job Template Detail", true, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.JobTemplateV01), ujt1MsgTypeStr, "iSite Update Job Template V01", 1, 1, ra.Clone()));
				// Leaves ra empty for the Update Settings header.
				ra.Clear();

				#endregion

				#region Update Settings Message Template

				// No handler processes this message; the layout is the plainest one that fits
				// InUpdateSettingsFieldIndices, InUpdateSettingsItemFieldIndices and USACK.

				recordNo = 1;

				// Update Settings data
				string usMsgTypeStr = GetModuleAndMessageNo(IMNumbers.UpdateSettings);
				// Index 11 supplies the Update Settings version.
				string usMsgTypeVersionStr = incomingVersions[11];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, usMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, usMsgTypeStr, usMsgTypeStr, usMsgTypeStr.Length.ToString(), usMsgTypeStr.Length.ToString(), false, usMsgTypeStr));
				// The header fields are numbers 183 and 184.
				fa.Add(new Field(fieldNo++, usMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, usMsgTypeVersionStr, usMsgTypeVersionStr, "4", "4", false, usMsgTypeVersionStr));
				// Record 1 of the three records in this template.
				ra.Add(new Record(recordNo++, usMsgTypeStr, 1, "iSite Update Settings Header", false, false, fa.Clone()));
				// Cleared before the US record.
				fa.Clear();

				// Create Update Settings data
				fa.Add(new Field(fieldNo++, usMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "US", "US", "2", "2", false, "US"));
				// Besides its code, the US record carries only the message ID.
				fa.Add(new Field(fieldNo++, usMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The US record holds fields 185 and 186 and appears once.
				ra.Add(new Record(recordNo++, "US", 2, "iSite Update Settings", false, false, fa.Clone()));
				// Cleared before the setting record.
				fa.Clear();

				// Create Update Settings Item data
				fa.Add(new Field(fieldNo++, usMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "USI", "USI", "3", "3", false, "USI"));
				// The setting name is required, 1 to 50 characters.
				fa.Add(new Field(fieldNo++, usMsgTypeStr + " SETTINGNAME", "Setting Name", FieldType.Text, false, null, null, "1", "50", false));
				// The setting value may be null and has no length limits.
				fa.Add(new Field(fieldNo++, usMsgTypeStr + " SETTINGVALUE", "Setting Value", FieldType.Text, true, null, null, null, null, false));
				// No count record comes before the settings: USI records follow US directly, any
				// number of them including none. They hold fields 187 to 189.
				ra.Add(new Record(recordNo++, "USI", 3, "iSite Update Settings Item", true, true, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.UpdateSettings), usMsgTypeStr, "iSite Update Settings", 1, 1, ra.Clone()));
				// Leaves ra empty for the Job Form header.
				ra.Clear();

				#endregion

				#region Job Form Message Template

				// No handler processes this message; the layout is the plainest one that fits
				// InJobFormFieldIndices and its acknowledgement (JFACK).

				recordNo = 1;

				// Job Form data
				string jfMsgTypeStr = GetModuleAndMessageNo(IMNumbers.JobForm);
				// Index 12 supplies the Job Form version.
				string jfMsgTypeVersionStr = incomingVersions[12];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, jfMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, jfMsgTypeStr, jfMsgTypeStr, jfMsgTypeStr.Length.ToString(), jfMsgTypeStr.Length.ToString(), false, jfMsgTypeStr));
				// The header fields are numbers 190 and 191.
				fa.Add(new Field(fieldNo++, jfMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, jfMsgTypeVersionStr, jfMsgTypeVersionStr, "4", "4", false, jfMsgTypeVersionStr));
				// Record 1 of the two records in this template.
				ra.Add(new Record(recordNo++, jfMsgTypeStr, 1, "iSite Job Form Header", false, false, fa.Clone()));
				// Cleared before the JF record.
				fa.Clear();

				// Create Job Form data
				fa.Add(new Field(fieldNo++, jfMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "JF", "JF", "2", "2", false, "JF"));
				// The message ID follows the usual limits.
				fa.Add(new Field(fieldNo++, jfMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The form code is required, 1 to 20 characters.
				fa.Add(new Field(fieldNo++, jfMsgTypeStr + " CODE", "Form Code", FieldType.Text, false, null, null, "1", "20", false));
				// It carries a template code with the same 1 to 20 limits as TEMPLATECODE
				// elsewhere.
				fa.Add(new Field(fieldNo++, jfMsgTypeStr + " JOBTEMPLATECODE", "Job Template Code", FieldType.Text, false, null, null, "1", "20", false));
				// The form definition needs at least one character and has no upper length limit.
				// It is the only field in this method with a lower bound but no upper one.
				fa.Add(new Field(fieldNo++, jfMsgTypeStr + " FORMDEFINITION", "Form Definition", FieldType.Text, false, null, null, "1", null, false));
				// The description is required, up to 255 characters.
				fa.Add(new Field(fieldNo++, jfMsgTypeStr + " DESCRIPTION", "Description", FieldType.Text, false, null, null, "1", "255", false));
				// A single JF record holds fields 192 to 197, with no item records after it.
				ra.Add(new Record(recordNo++, "JF", 2, "iSite Job Form", false, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.JobForm), jfMsgTypeStr, "iSite Job Form", 1, 1, ra.Clone()));
				// Leaves ra empty for the Nonconf. Causes header.
				ra.Clear();

				#endregion

				#region Nonconf. Causes Message Template

				// Reset for Nonconf. Causes; fieldNo is 198.
				recordNo = 1;

				// Nonconf. Causes data
				string ncMsgTypeStr = GetModuleAndMessageNo(IMNumbers.NonconfCause);
				// Index 13 supplies the Nonconf. Causes version.
				string ncMsgTypeVersionStr = incomingVersions[13];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, ncMsgTypeStr, ncMsgTypeStr, ncMsgTypeStr.Length.ToString(), ncMsgTypeStr.Length.ToString(), false, ncMsgTypeStr));
				// The header fields are numbers 198 and 199.
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, ncMsgTypeVersionStr, ncMsgTypeVersionStr, "4", "4", false, ncMsgTypeVersionStr));
				// This template has header, NC, E and item records.
				ra.Add(new Record(recordNo++, ncMsgTypeStr, 1, "iSite Nonconf. Causes Header", false, false, fa.Clone()));
				// Cleared before the NC record.
				fa.Clear();

				// Create Nonconf. Causes data
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "NC", "NC", "2", "2", false, "NC"));
				// The NC record carries only the message ID after its code.
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The NC record holds fields 200 and 201 and appears once.
				ra.Add(new Record(recordNo++, "NC", 2, "iSite Nonconf. Causes", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of Items data
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				// The count has the usual Number layout.
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// The count record must be present, as in the list templates; it holds fields 202
				// and 203.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of Items", false, false, fa.Clone()));
				// Cleared before the item record.
				fa.Clear();

				// Create Nonconf. Cause data
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "NCI", "NCI", "3", "3", false, "NCI"));
				// The cause code is required, 1 to 20 characters.
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " CODE", "Code", FieldType.Text, false, null, null, "1", "20", false));
				// The cause text is required, one to 255 characters.
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " VALUE", "Value", FieldType.Text, false, null, null, "1", "255", false));
				// Order number is required for each cause.
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " ORDERNO", "Order No", FieldType.Number, false, null, null, "1", "9", false));
				// Enabled is one digit, 0 or 1.
				fa.Add(new Field(fieldNo++, ncMsgTypeStr + " ENABLED", "Enabled", FieldType.Number, false, "0", "1", "1", "1", false));
				// NCI records hold fields 204 to 208 and may repeat or be absent. So a message
				// with a count record and no causes still matches, unlike New List, where at least
				// one LI is required.
				ra.Add(new Record(recordNo++, "NCI", 3, "iSite Nonconf. Cause", true, true, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.NonconfCause), ncMsgTypeStr, "iSite Nonconf. Causes", 1, 1, ra.Clone()));
				// Leaves ra empty for the Nonconf. Resps. header.
				ra.Clear();

				#endregion

				#region Nonconf. Resps. Message Template

				// Reset for Nonconf. Resps.; fieldNo is 209.
				recordNo = 1;

				// Nonconf. Resps. data
				string nrMsgTypeStr = GetModuleAndMessageNo(IMNumbers.NonconfResp);
				// Index 14 supplies the Nonconf. Resps. version.
				string nrMsgTypeVersionStr = incomingVersions[14];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, nrMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, nrMsgTypeStr, nrMsgTypeStr, nrMsgTypeStr.Length.ToString(), nrMsgTypeStr.Length.ToString(), false, nrMsgTypeStr));
				// The header fields are numbers 209 and 210.
				fa.Add(new Field(fieldNo++, nrMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, nrMsgTypeVersionStr, nrMsgTypeVersionStr, "4", "4", false, nrMsgTypeVersionStr));
				// The layout after the header mirrors Nonconf. Causes, with NR and NRI codes.
				ra.Add(new Record(recordNo++, nrMsgTypeStr, 1, "iSite Nonconf. Resps. Header", false, false, fa.Clone()));
				// Cleared before the NR record.
				fa.Clear();

				// Create Nonconf. Resps. data
				fa.Add(new Field(fieldNo++, nrMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "NR", "NR", "2", "2", false, "NR"));
				// Only the message ID follows the record code.
				fa.Add(new Field(fieldNo++, nrMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The NR record holds fields 211 and 212 and appears once.
				ra.Add(new Record(recordNo++, "NR", 2, "iSite Nonconf. Resps.", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of Items data
				fa.Add(new Field(fieldNo++, nrMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				// The count has the usual Number layout.
				fa.Add(new Field(fieldNo++, nrMsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// The count record is required; it holds fields 213 and 214.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of Items", false, false, fa.Clone()));
				// Cleared before the item record.
				fa.Clear();

				// Create Nonconf. Resp. data
				fa.Add(new Field(fieldNo++, nrMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "NRI", "NRI", "3", "3", false, "NRI"));
				// The item code is required, 1 to 20 characters.
				fa.Add(new Field(fieldNo++, nrMsgTypeStr + " CODE", "Code", FieldType.Text, false, null, null, "1", "20", false));
				// The item text is required, one to 255 characters.
				fa.Add(new Field(fieldNo++, nrMsgTypeStr + " VALUE", "Value", FieldType.Text, false, null, null, "1", "255", false));
				// Order number is required.
				fa.Add(new Field(fieldNo++, nrMsgTypeStr + " ORDERNO", "Order No", FieldType.Number, false, null, null, "1", "9", false));
				// Enabled is one digit, 0 or 1.
				fa.Add(new Field(fieldNo++, nrMsgTypeStr + " ENABLED", "Enabled", FieldType.Number, false, "0", "1", "1", "1", false));
				// NRI records hold fields 215 to 219, any number of them including none.
				ra.Add(new Record(recordNo++, "NRI", 3, "iSite Nonconf. Resp.", true, true, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.NonconfResp), nrMsgTypeStr, "iSite Nonconf. Resps.", 1, 1, ra.Clone()));
				// Leaves ra empty for the Action Priorities header.
				ra.Clear();

				#endregion

				#region Action Priorities Message Template

				// Reset for Action Priorities; fieldNo is 220.
				recordNo = 1;

				// Action Priorities data
				string apMsgTypeStr = GetModuleAndMessageNo(IMNumbers.ActionPriorities);
				// Index 15 supplies the Action Priorities version.
				string apMsgTypeVersionStr = incomingVersions[15];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, apMsgTypeStr, apMsgTypeStr, apMsgTypeStr.Length.ToString(), apMsgTypeStr.Length.ToString(), false, apMsgTypeStr));
				// The header fields are numbers 220 and 221.
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, apMsgTypeVersionStr, apMsgTypeVersionStr, "4", "4", false, apMsgTypeVersionStr));
				// The layout after the header mirrors the two nonconformity templates, with AP and
				// API codes.
				ra.Add(new Record(recordNo++, apMsgTypeStr, 1, "iSite Action Priorities Header", false, false, fa.Clone()));
				// Cleared before the AP record.
				fa.Clear();

				// Create Action Priorities data
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "AP", "AP", "2", "2", false, "AP"));
				// Only the message ID follows the record code.
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				// The AP record holds fields 222 and 223 and appears once.
				ra.Add(new Record(recordNo++, "AP", 2, "iSite Action Priorities", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of Items data
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				// The count has the usual Number layout.
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// The count record is required; it holds fields 224 and 225.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of Items", false, false, fa.Clone()));
				// Cleared before the item record.
				fa.Clear();

				// Create Action Priority data
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "API", "API", "3", "3", false, "API"));
				// The priority code is required, 1 to 20 characters.
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " CODE", "Code", FieldType.Text, false, null, null, "1", "20", false));
				// The priority text is required, one to 255 characters.
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " VALUE", "Value", FieldType.Text, false, null, null, "1", "255", false));
				// Order number is required.
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " ORDERNO", "Order No", FieldType.Number, false, null, null, "1", "9", false));
				// Enabled is one digit, 0 or 1.
				fa.Add(new Field(fieldNo++, apMsgTypeStr + " ENABLED", "Enabled", FieldType.Number, false, "0", "1", "1", "1", false));
				// API records hold fields 226 to 230, any number of them including none.
				ra.Add(new Record(recordNo++, "API", 3, "iSite Action Priority", true, true, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.ActionPriorities), apMsgTypeStr, "iSite Action Priorities", 1, 1, ra.Clone()));
				// Leaves ra empty for the New List V02 header.
				ra.Clear();

				#endregion

				#region New List V02 Message Template

				// ProcessListMessage reads V02 exactly as V01, so the layout is that of V01.

				recordNo = 1;

				// New List V02 data
				string nl2MsgTypeStr = GetModuleAndMessageNo(IMNumbers.ListV02);
				// Index 16 supplies the New List V02 version; recordNo was reset just before.
				string nl2MsgTypeVersionStr = incomingVersions[16];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, nl2MsgTypeStr, nl2MsgTypeStr, nl2MsgTypeStr.Length.ToString(), nl2MsgTypeStr.Length.ToString(), false, nl2MsgTypeStr));
				// The header fields are numbers 231 and 232.
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, nl2MsgTypeVersionStr, nl2MsgTypeVersionStr, "4", "4", false, nl2MsgTypeVersionStr));
				// V02 gets its own header and message number.
				ra.Add(new Record(recordNo++, nl2MsgTypeStr, 1, "iSite New List V02 Header", false, false, fa.Clone()));
				// Cleared before the L record.
				fa.Clear();

				// Create New List data
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "L", "L", "1", "1", false, "L"));
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " LISTCODE", "List Code", FieldType.Text, false, null, null, "1", "20", false));
				// The L record holds fields 233 to 235.
				ra.Add(new Record(recordNo++, "L", 2, "iSite New List", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of List Items data
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// The count record holds fields 236 and 237 and is required.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of List Items", false, false, fa.Clone()));
				// Cleared before the item record.
				fa.Clear();

				// Create List Item data
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "LI", "LI", "2", "2", false, "LI"));
				// Positions 0 to 5, SUBLISTCODE included, are the same as in V01.
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " LISTCODE", "List Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " CODE", "List Item Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " VALUE", "List Item Value", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " ORDERNO", "Order No", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, nl2MsgTypeStr + " SUBLISTCODE", "Sublist Code", FieldType.Text, true, null, null, "1", "20", false));
				// The item records hold fields 238 to 243, one or more per message.
				ra.Add(new Record(recordNo++, "LI", 3, "iSite List Item", true, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.ListV02), nl2MsgTypeStr, "iSite New List V02", 1, 1, ra.Clone()));
				// Leaves ra empty for the New Job V02 header.
				ra.Clear();

				#endregion

				#region New Job V02 Message Template

				// ProcessJobMessage reads V02 exactly as V01, so the layout is that of V01.

				recordNo = 1;

				// New Job V02 data
				string nj2MsgTypeStr = GetModuleAndMessageNo(IMNumbers.JobV02);
				// Index 17 supplies the New Job V02 version.
				string nj2MsgTypeVersionStr = incomingVersions[17];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, nj2MsgTypeStr, nj2MsgTypeStr, nj2MsgTypeStr.Length.ToString(), nj2MsgTypeStr.Length.ToString(), false, nj2MsgTypeStr));
				// The header fields are numbers 244 and 245.
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, nj2MsgTypeVersionStr, nj2MsgTypeVersionStr, "4", "4", false, nj2MsgTypeVersionStr));
				// V02 has its own header and message number.
				ra.Add(new Record(recordNo++, nj2MsgTypeStr, 1, "iSite New Job V02 Header", false, false, fa.Clone()));
				// Cleared before the job header.
				fa.Clear();

				// Create Job Header data
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "J", "J", "1", "1", false, "J"));
				// The job header is field for field the V01 one.
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " JOBCODE", "Job Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " STATUSCODE", "Status Code", FieldType.Text, false, null, null, "4", "4", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " STATUSNOTES", "Status Notes", FieldType.Text, true, null, null, null, "255", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " WORKTYPE", "Work Type", FieldType.Text, false, null, null, null, "100", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " FILLEDJOBFLAG", "Filled Job Flag", FieldType.Number, false, "0", "1", "1", "1", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " PROPDATE", "Proposed Date", FieldType.Date, false, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " TIMEOFDAY", "Time Of Day", FieldType.Text, true, "AM", "PM", "2", "2", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " PROJECTNO", "Project No", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " SUBPROJECTNO", "Sub Project No", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " DEVELOPER", "Developer Name", FieldType.Text, true, null, null, "1", "50", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " SITEADD1", "Site Address1", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " SITEADD2", "Site Address2", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " PLOTNO", "Plot No.", FieldType.Text, true, null, null, "1", "100", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " MPR", "Meter Point Reference", FieldType.Text, true, null, null, "1", "10", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " TASADD1", "TAS Address1", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " TASADD2", "TAS Address2", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " EXTRAINFO", "Extra Info", FieldType.Text, true, null, null, "1", "255", false));
				// The J record holds fields 246 to 264.
				ra.Add(new Record(recordNo++, "J", 2, "iSite Job Header", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of Job Details data
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// The count record, fields 265 and 266, may be left out, as in the other New Job
				// templates.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of Job Details", false, true, fa.Clone()));
				// Cleared before the detail record.
				fa.Clear();

				// Create Job Detail data
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "A", "A", "1", "1", false, "A"));
				// Positions 0 to 15 are those of the V01 detail.
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " JOBCODE", "Job Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " JOBITEMCODE", "Job Item Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " GROUPCODE", "Group Code", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " MANDATORY", "Mandatory", FieldType.Text, false, "M", "R", "1", "1", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " MINVAL", "Min Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " MAXVAL", "Max Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " ITEMDEPENDANCY", "Item Dependancy", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " DEPENDANCYVALUE", "Dependancy Value", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " ITEMVALUE", "Item Value", FieldType.Drawing, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " NOTES", "Notes", FieldType.Text, true, null, null, null, JobDetail.MaxNotesLength.ToString(), false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " JOBACTIONVALUES", "Job Action Values", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " MINLENGTH", "Min Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " MAXLENGTH", "Max Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " FORMATEXPRESSION", "Format Expression", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj2MsgTypeStr + " FORMATHELPER", "Format Helper", FieldType.Text, true, null, null, null, null, false));
				// The detail fields are 267 to 282, any number including none.
				ra.Add(new Record(recordNo++, "A", 3, "iSite Job Detail", true, true, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.JobV02), nj2MsgTypeStr, "iSite New Job V02", 1, 1, ra.Clone()));
				// Leaves ra empty for the template V02 header.
				ra.Clear();

				#endregion

				#region Update Job Template V02 Message Template

				// ProcessJobTemplateMessage reads V02 exactly as V01, so the layout is that of V01.

				recordNo = 1;

				// Update Job Template V02 data
				string ujt2MsgTypeStr = GetModuleAndMessageNo(IMNumbers.JobTemplateV02);
				// Index 18 supplies the Update Job Template V02 version.
				string ujt2MsgTypeVersionStr = incomingVersions[18];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, ujt2MsgTypeStr, ujt2MsgTypeStr, ujt2MsgTypeStr.Length.ToString(), ujt2MsgTypeStr.Length.ToString(), false, ujt2MsgTypeStr));
				// The header fields are numbers 283 and 284.
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, ujt2MsgTypeVersionStr, ujt2MsgTypeVersionStr, "4", "4", false, ujt2MsgTypeVersionStr));
				// V02 has its own header and message number.
				ra.Add(new Record(recordNo++, ujt2MsgTypeStr, 1, "iSite Update Job Template V02 Header", false, false, fa.Clone()));
				// Cleared before the T record.
				fa.Clear();

				// Create Job Template Header data
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "T", "T", "1", "1", false, "T"));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " TEMPLATECODE", "Template Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " DESCRIPTION", "Description", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " ORDERNO", "Order No", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " ENABLED", "Enabled", FieldType.Number, false, "0", "1", "1", "1", false));
				// The T record holds fields 285 to 290.
				ra.Add(new Record(recordNo++, "T", 2, "iSite Job Template Header", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of Job Template Details data
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// The count record, fields 291 and 292, is required.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of Job Template Details", false, false, fa.Clone()));
				// Cleared before the detail record.
				fa.Clear();

				// Create Job Template Detail data
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "A", "A", "1", "1", false, "A"));
				// Positions 0 to 14 are those of the template V01 detail.
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " TEMPLATECODE", "Template Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " JOBITEMCODE", "Job Item Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " GROUPCODE", "Group Code", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " MANDATORY", "Mandatory", FieldType.Text, false, "M", "R", "1", "1", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " MINVAL", "Min Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " MAXVAL", "Max Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " ITEMDEPENDANCY", "Item Dependancy", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " DEPENDANCYVALUE", "Dependancy Value", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " ITEMVALUE", "Item Value", FieldType.Drawing, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " JOBACTIONVALUES", "Job Action Values", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " MINLENGTH", "Min Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " MAXLENGTH", "Max Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " FORMATEXPRESSION", "Format Expression", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt2MsgTypeStr + " FORMATHELPER", "Format Helper", FieldType.Text, true, null, null, null, null, false));
				// The detail fields are 293 to 307, and at least one detail is required.
				ra.Add(new Record(recordNo++, "A", 3, "iSite Job Template Detail", true, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.JobTemplateV02), ujt2MsgTypeStr, "iSite Update Job Template V02", 1, 1, ra.Clone()));
				// Leaves ra empty for the New Job V03 header.
				ra.Clear();

				#endregion

				#region New Job V03 Message Template

				// Reset for New Job V03; fieldNo is 308.
				recordNo = 1;

				// New Job V03 data
				string nj3MsgTypeStr = GetModuleAndMessageNo(IMNumbers.JobV03);
				// Index 19 supplies the New Job V03 version.
				string nj3MsgTypeVersionStr = incomingVersions[19];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, nj3MsgTypeStr, nj3MsgTypeStr, nj3MsgTypeStr.Length.ToString(), nj3MsgTypeStr.Length.ToString(), false, nj3MsgTypeStr));
				// The header fields are numbers 308 and 309.
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, nj3MsgTypeVersionStr, nj3MsgTypeVersionStr, "4", "4", false, nj3MsgTypeVersionStr));
				// This template has five records: header, J, E, detail and document.
				ra.Add(new Record(recordNo++, nj3MsgTypeStr, 1, "iSite New Job V03 Header", false, false, fa.Clone()));
				// Cleared before the job header.
				fa.Clear();

				// Create Job Header data
				// V03 adds the job's document links at the end of the header.
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "J", "J", "1", "1", false, "J"));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " JOBCODE", "Job Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " STATUSCODE", "Status Code", FieldType.Text, false, null, null, "4", "4", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " STATUSNOTES", "Status Notes", FieldType.Text, true, null, null, null, "255", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " WORKTYPE", "Work Type", FieldType.Text, false, null, null, null, "100", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " FILLEDJOBFLAG", "Filled Job Flag", FieldType.Number, false, "0", "1", "1", "1", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " PROPDATE", "Proposed Date", FieldType.Date, false, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " TIMEOFDAY", "Time Of Day", FieldType.Text, true, "AM", "PM", "2", "2", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " PROJECTNO", "Project No", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " SUBPROJECTNO", "Sub Project No", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " DEVELOPER", "Developer Name", FieldType.Text, true, null, null, "1", "50", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " SITEADD1", "Site Address1", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " SITEADD2", "Site Address2", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " PLOTNO", "Plot No.", FieldType.Text, true, null, null, "1", "100", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " MPR", "Meter Point Reference", FieldType.Text, true, null, null, "1", "10", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " TASADD1", "TAS Address1", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " TASADD2", "TAS Address2", FieldType.Text, true, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " EXTRAINFO", "Extra Info", FieldType.Text, true, null, null, "1", "255", false));
				// The document link is position 19, after EXTRAINFO. It is optional and has no
				// length limits.
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " DOCUMENTLINK", "Document Link", FieldType.Text, true, null, null, null, null, false));
				// The J record grows to 20 fields, numbers 310 to 329.
				ra.Add(new Record(recordNo++, "J", 2, "iSite Job Header", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of Job Details data
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// The count record holds fields 330 and 331 and may again be left out.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of Job Details", false, true, fa.Clone()));
				// Cleared before the detail record.
				fa.Clear();

				// Create Job Detail data
				// From V03 a record whose type starts with 'A' is a detail; each detail gains its
				// document links at the end.
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "A", "A", "1", "1", false, "A"));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " JOBCODE", "Job Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " JOBITEMCODE", "Job Item Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " GROUPCODE", "Group Code", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " MANDATORY", "Mandatory", FieldType.Text, false, "M", "R", "1", "1", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " MINVAL", "Min Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " MAXVAL", "Max Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " ITEMDEPENDANCY", "Item Dependancy", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " DEPENDANCYVALUE", "Dependancy Value", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " ITEMVALUE", "Item Value", FieldType.Drawing, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " NOTES", "Notes", FieldType.Text, true, null, null, null, JobDetail.MaxNotesLength.ToString(), false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " JOBACTIONVALUES", "Job Action Values", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " MINLENGTH", "Min Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " MAXLENGTH", "Max Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " FORMATEXPRESSION", "Format Expression", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " FORMATHELPER", "Format Helper", FieldType.Text, true, null, null, null, null, false));
				// The document link is position 16, after FORMATHELPER, while the notes stay at
				// position 10.
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " DOCUMENTLINK", "Document Link", FieldType.Text, true, null, null, null, null, false));
				// The detail fields are 332 to 348, any number including none.
				ra.Add(new Record(recordNo++, "A", 3, "iSite Job Detail", true, true, fa.Clone()));
				// Cleared before the document record.
				fa.Clear();

				// Create Job Document data
				// Any other record after the 'E' record is a document. The reader only moves forward
				// through the template, so the documents follow the last detail.
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "D", "D", "1", "1", false, "D"));
				// A document repeats the job code, with the same 1 to 20 limits.
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " JOBCODE", "Job Code", FieldType.Text, false, null, null, "1", "20", false));
				// The file name is required, one to 255 characters.
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " FILENAME", "Filename", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " DESCRIPTION", "Description", FieldType.Text, false, null, null, "1", "255", false));
				// The retrieval method is required, one to four characters.
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " RETRIEVALMETHOD", "Retrieval Method", FieldType.Text, false, null, null, "1", "4", false));
				// The retrieval details are optional and unbounded.
				fa.Add(new Field(fieldNo++, nj3MsgTypeStr + " RETRIEVALDETAILS", "Retrieval Details", FieldType.Text, true, null, null, null, null, false));
				// Document records hold fields 349 to 354, any number including none.
				ra.Add(new Record(recordNo++, "D", 3, "iSite Job Document", true, true, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.JobV03), nj3MsgTypeStr, "iSite New Job V03", 1, 1, ra.Clone()));
				// Leaves ra empty for the template V03 header.
				ra.Clear();

				#endregion

				#region Update Job Template V03 Message Template

				// Reset for Update Job Template V03; fieldNo is 355.
				recordNo = 1;

				// Update Job Template V03 data
				string ujt3MsgTypeStr = GetModuleAndMessageNo(IMNumbers.JobTemplateV03);
				// Index 20 supplies the Update Job Template V03 version.
				string ujt3MsgTypeVersionStr = incomingVersions[20];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, ujt3MsgTypeStr, ujt3MsgTypeStr, ujt3MsgTypeStr.Length.ToString(), ujt3MsgTypeStr.Length.ToString(), false, ujt3MsgTypeStr));
				// The header fields are numbers 355 and 356.
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, ujt3MsgTypeVersionStr, ujt3MsgTypeVersionStr, "4", "4", false, ujt3MsgTypeVersionStr));
				// This template has five records: header, T, E, detail and document.
				ra.Add(new Record(recordNo++, ujt3MsgTypeStr, 1, "iSite Update Job Template V03 Header", false, false, fa.Clone()));
				// Cleared before the T record.
				fa.Clear();

				// Create Job Template Header data
				// V03 adds the template's document links at the end of the header.
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "T", "T", "1", "1", false, "T"));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " TEMPLATECODE", "Template Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " DESCRIPTION", "Description", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " ORDERNO", "Order No", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " ENABLED", "Enabled", FieldType.Number, false, "0", "1", "1", "1", false));
				// The document link is position 6, after ENABLED.
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " DOCUMENTLINK", "Document Link", FieldType.Text, true, null, null, null, null, false));
				// The T record holds fields 357 to 363.
				ra.Add(new Record(recordNo++, "T", 2, "iSite Job Template Header", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of Job Template Details data
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// The count record, fields 364 and 365, is required.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of Job Template Details", false, false, fa.Clone()));
				// Cleared before the detail record.
				fa.Clear();

				// Create Job Template Detail data
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "A", "A", "1", "1", false, "A"));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " TEMPLATECODE", "Template Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " JOBITEMCODE", "Job Item Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " GROUPCODE", "Group Code", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " MANDATORY", "Mandatory", FieldType.Text, false, "M", "R", "1", "1", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " MINVAL", "Min Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " MAXVAL", "Max Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " ITEMDEPENDANCY", "Item Dependancy", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " DEPENDANCYVALUE", "Dependancy Value", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " ITEMVALUE", "Item Value", FieldType.Drawing, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " JOBACTIONVALUES", "Job Action Values", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " MINLENGTH", "Min Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " MAXLENGTH", "Max Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " FORMATEXPRESSION", "Format Expression", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " FORMATHELPER", "Format Helper", FieldType.Text, true, null, null, null, null, false));
				// The document link is position 15, one earlier than in the V03 job detail,
				// because a template detail has no NOTES field.
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " DOCUMENTLINK", "Document Link", FieldType.Text, true, null, null, null, null, false));
				// The detail fields are 366 to 381, and at least one detail is required.
				ra.Add(new Record(recordNo++, "A", 3, "iSite Job Template Detail", true, false, fa.Clone()));
				// Cleared before the document record.
				fa.Clear();

				// Create Job Template Document data
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "D", "D", "1", "1", false, "D"));
				// Template documents carry the template code where job documents carry the job
				// code. The remaining four fields keep the same order and limits.
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " TEMPLATECODE", "Template Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " FILENAME", "Filename", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " DESCRIPTION", "Description", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " RETRIEVALMETHOD", "Retrieval Method", FieldType.Text, false, null, null, "1", "4", false));
				fa.Add(new Field(fieldNo++, ujt3MsgTypeStr + " RETRIEVALDETAILS", "Retrieval Details", FieldType.Text, true, null, null, null, null, false));
				// Document records hold fields 382 to 387, any number including none.
				ra.Add(new Record(recordNo++, "D", 3, "iSite Job Template Document", true, true, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.JobTemplateV03), ujt3MsgTypeStr, "iSite Update Job Template V03", 1, 1, ra.Clone()));
				// Leaves ra empty for the Basic List Item header.
				ra.Clear();

				#endregion

				#region Basic List Item Message Template

				// Reset for Basic List Item; fieldNo is 388.
				recordNo = 1;

				// Basic List Item data
				string bliMsgTypeStr = GetModuleAndMessageNo(IMNumbers.BasicListItem);
				// Index 21 supplies the Basic List Item version.
				string bliMsgTypeVersionStr = incomingVersions[21];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, bliMsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, bliMsgTypeStr, bliMsgTypeStr, bliMsgTypeStr.Length.ToString(), bliMsgTypeStr.Length.ToString(), false, bliMsgTypeStr));
				// The header fields are numbers 388 and 389.
				fa.Add(new Field(fieldNo++, bliMsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, bliMsgTypeVersionStr, bliMsgTypeVersionStr, "4", "4", false, bliMsgTypeVersionStr));
				// Record 1 of the two records in this template.
				ra.Add(new Record(recordNo++, bliMsgTypeStr, 1, "iSite Basic List Item Header", false, false, fa.Clone()));
				// Cleared before the BLI record.
				fa.Clear();

				// Create Basic List Item data
				// The list name is a BasicList.BasicListType name, for example AbortReason.
				fa.Add(new Field(fieldNo++, bliMsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "BLI", "BLI", "3", "3", false, "BLI"));
				// Here the message ID has a lower length bound of 1, as in Basic List Item V01,
				// where the other templates leave it null.
				fa.Add(new Field(fieldNo++, bliMsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, "1", "20", false));
				// The list name is required, 1 to 50 characters.
				fa.Add(new Field(fieldNo++, bliMsgTypeStr + " LISTNAME", "List Name", FieldType.Text, false, null, null, "1", "50", false));
				// The item code is required, 1 to 20 characters.
				fa.Add(new Field(fieldNo++, bliMsgTypeStr + " CODE", "Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, bliMsgTypeStr + " VALUE", "Value", FieldType.Text, false, null, null, "1", "255", false));
				// Order number is required.
				fa.Add(new Field(fieldNo++, bliMsgTypeStr + " ORDERNO", "Order No", FieldType.Number, false, null, null, "1", "9", false));
				// Enabled is one digit, 0 or 1.
				fa.Add(new Field(fieldNo++, bliMsgTypeStr + " ENABLED", "Enabled", FieldType.Number, false, "0", "1", "1", "1", false));
				// A single BLI record, fields 390 to 396, with no count record, so one message
				// carries one item.
				ra.Add(new Record(recordNo++, "BLI", 2, "iSite Basic List Item", false, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.BasicListItem), bliMsgTypeStr, "iSite Basic List Item", 1, 1, ra.Clone()));
				// Leaves ra empty for the New Job Item V01 header.
				ra.Clear();

				#endregion

				#region New Job Item V01 Message Template

				// Reset for New Job Item V01; fieldNo is 397.
				recordNo = 1;

				// New Job Item V01 data
				string nji1MsgTypeStr = GetModuleAndMessageNo(IMNumbers.JobItemV01);
				// Index 22 supplies the New Job Item V01 version.
				string nji1MsgTypeVersionStr = incomingVersions[22];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, nji1MsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, nji1MsgTypeStr, nji1MsgTypeStr, nji1MsgTypeStr.Length.ToString(), nji1MsgTypeStr.Length.ToString(), false, nji1MsgTypeStr));
				// The header fields are numbers 397 and 398.
				fa.Add(new Field(fieldNo++, nji1MsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, nji1MsgTypeVersionStr, nji1MsgTypeVersionStr, "4", "4", false, nji1MsgTypeVersionStr));
				// V01 has its own header and message number, beside plain New Job Item.
				ra.Add(new Record(recordNo++, nji1MsgTypeStr, 1, "iSite New Job Item V01 Header", false, false, fa.Clone()));
				// Cleared before the item record.
				fa.Clear();

				// Create New Job Item data
				// V01 adds the preset category and list code pairs at the end of each record.
				fa.Add(new Field(fieldNo++, nji1MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "A", "A", "1", "1", false, "A"));
				// Positions 0 to 5 match the plain job item record.
				fa.Add(new Field(fieldNo++, nji1MsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				fa.Add(new Field(fieldNo++, nji1MsgTypeStr + " JOBITEMCODE", "Job Item Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, nji1MsgTypeStr + " JOBITEMNAME", "Job Item Name", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, nji1MsgTypeStr + " DATATYPE", "Data Type", FieldType.Text, false, null, null, "1", "3", false));
				fa.Add(new Field(fieldNo++, nji1MsgTypeStr + " LISTCODE", "List Code", FieldType.Text, true, null, null, "1", "20", false));
				// The preset list codes are optional and unbounded, at position 6 after LISTCODE.
				fa.Add(new Field(fieldNo++, nji1MsgTypeStr + " PRESETLISTCODES", "Preset List Codes", FieldType.Text, true, null, null, null, null, false));
				// The item records hold fields 399 to 405. As in the plain template, there must be
				// one or more.
				ra.Add(new Record(recordNo++, "A", 2, "iSite New Job Item", true, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.JobItemV01), nji1MsgTypeStr, "iSite New Job Item V01", 1, 1, ra.Clone()));
				// Leaves ra empty for the Basic List Item V01 header.
				ra.Clear();

				#endregion

				#region Basic List Item V01 Message Template

				// Reset for Basic List Item V01; fieldNo is 406.
				recordNo = 1;

				// Basic List Item V01 data
				string bli1MsgTypeStr = GetModuleAndMessageNo(IMNumbers.BasicListItemV01);
				// Index 23 supplies the Basic List Item V01 version.
				string bli1MsgTypeVersionStr = incomingVersions[23];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, bli1MsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, bli1MsgTypeStr, bli1MsgTypeStr, bli1MsgTypeStr.Length.ToString(), bli1MsgTypeStr.Length.ToString(), false, bli1MsgTypeStr));
				// The header fields are numbers 406 and 407.
				fa.Add(new Field(fieldNo++, bli1MsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, bli1MsgTypeVersionStr, bli1MsgTypeVersionStr, "4", "4", false, bli1MsgTypeVersionStr));
				// V01 has its own header and message number.
				ra.Add(new Record(recordNo++, bli1MsgTypeStr, 1, "iSite Basic List Item V01 Header", false, false, fa.Clone()));
				// Cleared before the BLI record.
				fa.Clear();

				// Create Basic List Item data
				// V01 adds the default flag at the end of the record.
				fa.Add(new Field(fieldNo++, bli1MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "BLI", "BLI", "3", "3", false, "BLI"));
				// Positions 0 to 6 match the plain Basic List Item record.
				fa.Add(new Field(fieldNo++, bli1MsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, bli1MsgTypeStr + " LISTNAME", "List Name", FieldType.Text, false, null, null, "1", "50", false));
				fa.Add(new Field(fieldNo++, bli1MsgTypeStr + " CODE", "Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, bli1MsgTypeStr + " VALUE", "Value", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, bli1MsgTypeStr + " ORDERNO", "Order No", FieldType.Number, false, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, bli1MsgTypeStr + " ENABLED", "Enabled", FieldType.Number, false, "0", "1", "1", "1", false));
				// Is Default sits at position 7 and is required, with the same one-digit 0 to 1
				// layout as ENABLED.
				fa.Add(new Field(fieldNo++, bli1MsgTypeStr + " ISDEFAULT", "Is Default", FieldType.Number, false, "0", "1", "1", "1", false));
				// The single BLI record holds fields 408 to 415 and appears exactly once.
				ra.Add(new Record(recordNo++, "BLI", 2, "iSite Basic List Item", false, false, fa.Clone()));
				// Cleared before the next region begins.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.BasicListItemV01), bli1MsgTypeStr, "iSite Basic List Item V01", 1, 1, ra.Clone()));
				// Leaves ra empty for the template V04 header.
				ra.Clear();

				#endregion

				#region Update Job Template V04 Message Template

				// Reset for Update Job Template V04; fieldNo is 416.
				recordNo = 1;

				// Update Job Template V04 data
				string ujt4MsgTypeStr = GetModuleAndMessageNo(IMNumbers.JobTemplateV04);
				// Index 24 is the last one used, so incomingVersions needs at least 25 entries.
				string ujt4MsgTypeVersionStr = incomingVersions[24];

				// Create record 1 (header) of the message template
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " Type", "iSite Message Type", FieldType.Text, false, ujt4MsgTypeStr, ujt4MsgTypeStr, ujt4MsgTypeStr.Length.ToString(), ujt4MsgTypeStr.Length.ToString(), false, ujt4MsgTypeStr));
				// The header fields are numbers 416 and 417.
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " Version", "iSite Message Type Version", FieldType.Text, false, ujt4MsgTypeVersionStr, ujt4MsgTypeVersionStr, "4", "4", false, ujt4MsgTypeVersionStr));
				// This template has five records, as in template V03.
				ra.Add(new Record(recordNo++, ujt4MsgTypeStr, 1, "iSite Update Job Template V04 Header", false, false, fa.Clone()));
				// Cleared before the T record.
				fa.Clear();

				// Create Job Template Header data
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "T", "T", "1", "1", false, "T"));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " MSGID", "Message ID", FieldType.Text, false, null, null, null, "20", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " TEMPLATECODE", "Template Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " DESCRIPTION", "Description", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " ORDERNO", "Order No", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " ENABLED", "Enabled", FieldType.Number, false, "0", "1", "1", "1", false));
				// The T record matches template V03, document link included.
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " DOCUMENTLINK", "Document Link", FieldType.Text, true, null, null, null, null, false));
				// The T record holds fields 418 to 424.
				ra.Add(new Record(recordNo++, "T", 2, "iSite Job Template Header", false, false, fa.Clone()));
				// Cleared before the count record.
				fa.Clear();

				// Create Number of Job Template Details data
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "E", "E", "1", "1", false, "E"));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " NOOFRECORDS", "Number of Records", FieldType.Number, false, "0", null, "1", "9", false));
				// The count record, fields 425 and 426, is required.
				ra.Add(new Record(recordNo++, "E", 2, "iSite Number of Job Template Details", false, false, fa.Clone()));
				// Cleared before the detail record.
				fa.Clear();

				// Create Job Template Detail data
				// V04 adds the detail notes after the document links.
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "A", "A", "1", "1", false, "A"));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " TEMPLATECODE", "Template Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " JOBITEMCODE", "Job Item Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " GROUPCODE", "Group Code", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " MANDATORY", "Mandatory", FieldType.Text, false, "M", "R", "1", "1", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " MINVAL", "Min Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " MAXVAL", "Max Value", FieldType.Text, true, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " ITEMDEPENDANCY", "Item Dependancy", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " DEPENDANCYVALUE", "Dependancy Value", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " ITEMVALUE", "Item Value", FieldType.Drawing, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " JOBACTIONVALUES", "Job Action Values", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " MINLENGTH", "Min Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " MAXLENGTH", "Max Length", FieldType.Number, true, null, null, "1", "9", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " FORMATEXPRESSION", "Format Expression", FieldType.Text, true, null, null, null, null, false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " FORMATHELPER", "Format Helper", FieldType.Text, true, null, null, null, null, false));
				// The document link stays at position 15, as in template V03.
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " DOCUMENTLINK", "Document Link", FieldType.Text, true, null, null, null, null, false));
				// The notes are at position 16 and take their upper bound from
				// JobDetail.MaxNotesLength, as job detail notes do. In the job detail the notes
				// sit at position 10, so the two records do not line up by position from
				// JOBACTIONVALUES on.
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " NOTES", "Notes", FieldType.Text, true, null, null, null, JobDetail.MaxNotesLength.ToString(), false));
				// The detail fields are 427 to 443, and at least one detail is required.
				ra.Add(new Record(recordNo++, "A", 3, "iSite Job Template Detail", true, false, fa.Clone()));
				// Cleared before the document record.
				fa.Clear();

				// Create Job Template Document data
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " RECTYPE", "Record Type", FieldType.Text, false, "D", "D", "1", "1", false, "D"));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " TEMPLATECODE", "Template Code", FieldType.Text, false, null, null, "1", "20", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " FILENAME", "Filename", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " DESCRIPTION", "Description", FieldType.Text, false, null, null, "1", "255", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " RETRIEVALMETHOD", "Retrieval Method", FieldType.Text, false, null, null, "1", "4", false));
				fa.Add(new Field(fieldNo++, ujt4MsgTypeStr + " RETRIEVALDETAILS", "Retrieval Details", FieldType.Text, true, null, null, null, null, false));
				// Document fields 444 to 449 are the last numbers assigned, so fieldNo ends at
				// 450.
				ra.Add(new Record(recordNo++, "D", 3, "iSite Job Template Document", true, true, fa.Clone()));
				// Cleared after the last record.
				fa.Clear();

				// Create Message
				_clientList[InboundClientIndex].AddMessageTemplate(new Message(GetMessageNoFromMessageType(IMNumbers.JobTemplateV04), ujt4MsgTypeStr, "iSite Update Job Template V04", 1, 1, ra.Clone()));
				// Clearing ra after the last template leaves both shared arrays empty when the
				// method returns.
				ra.Clear();

				#endregion

				// Reached only when all 25 templates were added without an exception.
				return true;
			}
			catch (Exception excp) { return Failure("CreateInboundMessageTemplates(): ", excp); }
		}
	} // end of partial class
} // end of namespace
