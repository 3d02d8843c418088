/*
 * Exercises the messaging library's Client directly on the portal tables of one database. An
 * outbound client writes a filled message to the portal outbox, that text is put in the inbox, and
 * an inbound client reads it back into fields equal to those set and then commits the row away.
 * NewClient builds both clients from the same Template and a COPY translation. Each failing row is
 * checked for its error and then deleted, so the next row is read alone.
 */
using System.Collections.Generic;
using Android.Content;
using Origin.GenLib;
using Origin.iJob2.ModelAndroid;
using Origin.iSite.Messaging;
using Origin.iSite.Portal;
using Xunit;
using Record = Origin.iSite.Messaging.Record;

namespace App.Tests
{
	public class MessagingLibraryTests
	{
		// A message "TST-001" of a header record and one record "D" holding a date, a number, a text
		// and a binary field.
		private static Message Template()
		{
			FieldArray header = new FieldArray();
			header.Add(new Field(1, "TYPE", "Message Type", FieldType.S, false, null, null, "7", "7", false));
			header.Add(new Field(2, "VERSION", "Message Version", FieldType.S, false, null, null, "4", "4", false));
			FieldArray body = new FieldArray();
			body.Add(new Field(3, "RECTYPE", "Record Type", FieldType.S, false, null, null, "1", "1", false));
			body.Add(new Field(4, "VISITED", "Visit Date", FieldType.D, false, null, null, null, null, false));
			body.Add(new Field(5, "READING", "Meter Reading", FieldType.N, false, null, null, null, null, false));
			body.Add(new Field(6, "NOTE", "Note", FieldType.S, true, null, null, null, "255", false));
			body.Add(new Field(7, "PHOTO", "Photo", FieldType.B, true, null, null, null, null, false));
			RecordArray records = new RecordArray();
			records.Add(new Record(1, "TST-001", 1, "Header", false, false, header));
			records.Add(new Record(2, "D", 2, "Visit", false, false, body));
			return new Message(1, "TST-001", "Test visit", 1, 1, records);
		}

		// A client as Messaging makes them, with the test template and a COPY translation of it.
		private static Client NewClient(bool inbound, BusLogicDASQLiteCompact blda)
		{
			// The inbound client takes from the PORTAL and hands to the CALLER, and the outbound
			// one does the reverse; both get the shared data access, so one writes and the other
			// reads the same portal tables.
			Client client = inbound
				? new Client(1, "In", "Inbound", SDType.PORTAL, MessageProcessType.QUEUED, 0, null, new List<string> { "not", "needed" }, SDType.CALLER, 0, null, null)
				: new Client(2, "Out", "Outbound", SDType.CALLER, MessageProcessType.QUEUED, 0, null, null, SDType.PORTAL, 0, "", new List<string>());
			client.PortalAccess = blda;
			client.AddMessageTemplate(Template());
			client.AddTemplateTranslation(new TemplateTranslation(1, "Test visit", 1, 0, TranslateAction.COPY));
			return client;
		}

		/// <summary>
		/// The notes hold a comma and quotes, or a CRLF, which also separate fields and records in
		/// row text, so reading back equal text shows they survive the row format.
		/// </summary>
		[Theory]
		[InlineData("Side gate, \"blue\"")]
		[InlineData("Side gate\r\nblue")]
		public void MessageWrittenToThePortalReadsBackIntoEqualFields(string note)
		{
			using (PhoneFolder folder = new PhoneFolder())
			{
				BusLogicDASQLiteCompact blda = new BusLogicDASQLiteCompact(new Context(), PhoneFolder.DBPath);
				PortalDataAccessSQLite store = new PortalDataAccessSQLite(blda.DBHelper);
				// Binary content whose bytes must come back unchanged after passing through the
				// text row.
				byte[] photo = { 0, 1, 44, 13, 10, 34, 200, 255 };

				Client outbound = NewClient(false, blda);
				Message message = outbound.GetMessageTemplate(1).Clone();
				Assert.True(message.GetRecord(0).SetFieldValueFromString(0, "TST-001"));
				Assert.True(message.GetRecord(0).SetFieldValueFromString(1, "1-00"));
				Assert.True(message.GetRecord(1).SetFieldValueFromString(0, "D"));
				Assert.True(message.GetRecord(1).SetFieldValueFromString(1, "13/04/2024"));
				Assert.True(message.GetRecord(1).SetFieldValueFromString(2, "1234.5"));
				Assert.True(message.GetRecord(1).SetFieldValueFromString(3, note));
				Assert.True(message.GetRecord(1).GetField(4).SetFieldValueFromByte(photo));
				message.SetUserName("DEMO");
				Assert.True(outbound.AddInboundMessage(message));
				// The queued message is translated by COPY and written to the portal outbox, with
				// the user name set above as its destination.
				Assert.True(outbound.ProcessSourceMessages(0), outbound.GetLastError());

				OutboxData sent = null;
				Assert.True(store.LoadFirstOutboxDataItem(ref sent), store.GetLastError());
				Assert.Equal("DEMO", sent.Destination);
				// The written text goes into the inbox unchanged, so the inbound client parses
				// exactly what the outbound one wrote.
				folder.PutInInbox(sent.MessageData);

				Client inbound = NewClient(true, blda);
				Assert.True(inbound.ProcessSourceMessages(1), inbound.GetLastError());
				Assert.Equal(1, inbound.GetNoOfOutboundMessages());
				Record visit = inbound.GetOutboundMessage(0).GetRecord(1);
				Assert.Equal("13/04/2024", visit.GetField(1).GetFieldValueAsString());
				// The number field comes back as a decimal, so 1234.5 is compared as 1234.5m.
				Assert.Equal(1234.5m, (decimal)visit.GetField(2).GetFieldValue());
				Assert.Equal(note, visit.GetField(3).GetFieldValueAsString());
				Assert.Equal(photo, visit.GetField(4).GetFieldValueAsByteArray());

				// Committing removes the processed row from the portal inbox, which leaves it
				// empty.
				Assert.True(inbound.CommitPortalSourceItems(), inbound.GetLastError());
				int left = -1;
				Assert.True(blda.GetNumberOfPortalInboxMessages(ref left), blda.GetLastError());
				Assert.Equal(0, left);
			}
		}

		[Fact]
		public void LineThatDoesNotFitItsTemplateFailsTheRow()
		{
			using (PhoneFolder folder = new PhoneFolder())
			{
				BusLogicDASQLiteCompact blda = new BusLogicDASQLiteCompact(new Context(), PhoneFolder.DBPath);
				// Each row breaks its template in one way and is paired by index with the error
				// expected: an unknown message code, a D record short of fields, a field too many,
				// and a day that does not exist.
				string[] rows =
				{
					"TST-002,1-00\r\nD,13/04/2024,1,Note,,",
					"TST-001,1-00\r\nD,13/04/2024,1",
					"TST-001,1-00\r\nD,13/04/2024,1,Note,,,extra",
					"TST-001,1-00\r\nD,31/02/2024,1,Note,,",
				};
				string[] errors = { "does not match any template", "is not present", "more fields than template", "Cannot read field [2]" };

				for (int i = 0; i < rows.Length; i++)
				{
					folder.PutInInbox(rows[i]);
					// A new client is made for each row and the failed row is deleted afterwards,
					// so each pass sees only its own row; a failure yields no outbound message.
					Client inbound = NewClient(true, blda);
					Assert.False(inbound.ProcessSourceMessages(1));
					Assert.Contains(errors[i], inbound.GetLastError());
					Assert.Equal(0, inbound.GetNoOfOutboundMessages());
					Assert.True(inbound.DeletePortalSourceItems(1), inbound.GetLastError());
				}
			}
		}
	}
}
