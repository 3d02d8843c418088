/*
 * Drives the app's message service against a database in a PhoneFolder. Messages put in the inbox
 * become lists, questions, groups, templates and jobs, and each is acknowledged in the outbox;
 * faulty messages get error acknowledgements; completed or aborted jobs are written to the outbox,
 * and their transmit status moves from Sending to Sent. RunIMSUntil is the shared harness that
 * starts the service, polls a condition and stops it again. ProcessInbox builds on it with the
 * service's finished event, and TransmitStatusOf reloads a job header so each poll sees the stored
 * status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Origin.iJob2;
using Origin.iJob2.Model;
using Origin.iSite.Portal;
using Xunit;

namespace App.Tests
{
	public class MessagesTests
	{
		// Runs the app's message service, with a one-second pass and incoming processing enabled as
		// the diary enables it, until the condition holds; then stops it and waits for it to stop.
		private static void RunIMSUntil(BusLogic busLogic, Func<bool> condition)
		{
			Assert.True(busLogic.UpdateMainSetting("IMSWorkInterval", 1), busLogic.GetLastError());
			IMS ims = busLogic.IMS;
			ManualResetEventSlim stopped = new ManualResetEventSlim();
			// The handler is added before Start so that even a stop that comes quickly still sets
			// the event.
			ims.IMSStoppedEventHandler += (sender, e) => stopped.Set();
			Assert.True(ims.Start(), ims.GetLastError());
			Assert.True(ims.EnableIncomingMessageProcessing(), ims.GetLastError());
			try
			{
				Stopwatch waited = Stopwatch.StartNew();
				// Polls every 100 ms and gives up silently after 30 seconds; callers assert the
				// outcome themselves, so a timeout shows up in their asserts rather than here.
				while (!condition() && waited.Elapsed < TimeSpan.FromSeconds(30))
					Thread.Sleep(100);
			}
			finally
			{
				// Stopping in finally and waiting for the stopped event keeps a running pass from
				// overlapping whatever the test does next with the same database, even when the
				// condition throws.
				ims.Stop();
				Assert.True(stopped.Wait(TimeSpan.FromSeconds(30)));
			}
		}

		// Runs the message service until it has processed the whole inbox once.
		private static void ProcessInbox(BusLogic busLogic)
		{
			ManualResetEventSlim finished = new ManualResetEventSlim();
			// The handler is added before the run, and the assert after it catches the case where
			// the 30-second wait ran out before a full pass finished.
			busLogic.IMS.IMSProcessIncomingFinishedEventHandler += (sender, e) => finished.Set();
			RunIMSUntil(busLogic, () => finished.IsSet);
			Assert.True(finished.IsSet);
		}

		private static string Lines(params string[] lines)
		{
			// Records within a message row are separated by CRLF, as in every inbox and outbox row
			// these tests build or read.
			return string.Join("\r\n", lines);
		}

		[Fact]
		public void SetFromTheServerBecomesListItemGroupTemplateAndJob()
		{
			using (PhoneFolder folder = new PhoneFolder())
			{
				BusLogic busLogic = folder.StartBusLogic();
				// One inbox row holding five messages: each a header record (code, version) and its
				// body records; an empty binary field is written as two empty fields.
				folder.PutInInbox(Lines(
					"SJ2-002,1-00", "L,M1,COLOURS", "E,2", "LI,COLOURS,GR,Grey,1", "LI,COLOURS,BL,Blue,2",
					"SJ2-001,1-00", "A,M2,Q1,Meter colour,L,COLOURS",
					"SJ2-004,1-00", "G,M3,G1,Meter box,1,1,,",
					"SJ2-006,1-00", "T,M4,T1,Meter check,1,1", "E,1", "A,T1,Q1,G1,M,,,,,,,",
					"SJ2-003,1-00", "J,M5,J100,RAIS,,Gas,1,20/05/2024,,P1,,,1 High St,,Plot 4,,,,", "E,1", "A,J100,Q1,G1,M,,,,,,,,"));

				ProcessInbox(busLogic);

				List<JobHeader> jobs = null;
				Assert.True(busLogic.LoadJobHeaders(null, ref jobs), busLogic.GetLastError());
				Assert.Equal("J100", Assert.Single(jobs).GetCode());
				Assert.Equal("Gas", jobs[0].GetWorkType());
				// The proposed date field 20/05/2024 is read as day, month, year, which gives 20
				// May 2024.
				Assert.Equal(new DateTime(2024, 5, 20), jobs[0].GetProposedDate());
				List<JobTemplateHeader> templates = new List<JobTemplateHeader>();
				Assert.True(busLogic.LoadJobTemplateHeaders(ref templates), busLogic.GetLastError());
				Assert.Equal("Meter check", Assert.Single(templates).GetDescription());

				Job job = null;
				Assert.True(busLogic.LoadJob("J100", ref job), busLogic.GetLastError());
				JobDetail detail = job.GetJobDetail(0);
				JobItem item = null;
				// The job's one answer points at Q1, whose L makes it a list question; the
				// answer's M marks it mandatory and its G1 links the Meter box group, and the
				// COLOURS entries come back in the order of their records.
				Assert.True(busLogic.GetJobItemFromJobDetail(detail, ref item), busLogic.GetLastError());
				Assert.Equal(JobItem.ItemType.List, item.GetItemType());
				Assert.Equal(MandatoryState.Mandatory, detail.GetMandatoryState());
				string group = null;
				Assert.True(busLogic.GetGroupText(detail.GetGroupID(), ref group), busLogic.GetLastError());
				Assert.Equal("Meter box", group);
				List<ListItemToView> colours = null;
				Assert.True(busLogic.LoadListItems(item.GetListID(), false, ref colours), busLogic.GetLastError());
				Assert.Equal(new[] { "Grey", "Blue" }, colours.ConvertAll(colour => colour.Name));

				// All five acknowledgements share one outbox row in the order the messages
				// arrived. Each carries its own CJ2 header and echoes the message's M id and code
				// with ACKN; the job's acknowledgement also repeats its RAIS status.
				string[] outbox = Assert.Single(folder.OutboxRows());
				Assert.Equal(Lines(
					"CJ2-002,1-00", "LACK,M1,COLOURS,ACKN,",
					"CJ2-001,1-00", "AACK,M2,Q1,ACKN,",
					"CJ2-007,1-00", "GACK,M3,G1,ACKN,",
					"CJ2-009,1-00", "TACK,M4,T1,ACKN,",
					"CJ2-003,1-00", "JACK,M5,J100,RAIS,ACKN,"), outbox[2]);
			}
		}

		[Fact]
		public void FaultyMessageIsAnsweredWithAnErrorAndUnreadableRowIsDropped()
		{
			using (PhoneFolder folder = new PhoneFolder())
			{
				BusLogic busLogic = folder.StartBusLogic();
				// A row whose group record lacks its last field, then a set whose list counts three
				// items in its 'E' record but carries two.
				folder.PutInInbox(
					Lines("SJ2-004,1-00", "G,M1,G9,Short record,1,1"),
					Lines(
						"SJ2-002,1-00", "L,M2,SIZES", "E,3", "LI,SIZES,S,Small,1", "LI,SIZES,L,Large,2",
						"SJ2-001,1-00", "A,M3,Q2,Meter serial,C,",
						"SJ2-004,1-00", "G,M4,G1,Meter box,1,1,,"));

				ProcessInbox(busLogic);

				// The list whose item count disagrees is not stored, and neither is the group from
				// the unreadable first row; the question and group in the same row as the bad list
				// are stored all the same.
				int id = 0;
				Assert.True(busLogic.GetListIDOrMinus1FromCode("SIZES", ref id), busLogic.GetLastError());
				Assert.Equal(-1, id);
				Assert.True(busLogic.GetGroupIDOrMinus1FromCode("G9", ref id), busLogic.GetLastError());
				Assert.Equal(-1, id);
				Assert.True(busLogic.GetJobItemIDOrMinus1FromCode("Q2", ref id), busLogic.GetLastError());
				Assert.NotEqual(-1, id);
				Assert.True(busLogic.GetGroupIDOrMinus1FromCode("G1", ref id), busLogic.GetLastError());
				Assert.NotEqual(-1, id);

				// The six lines are three header and acknowledgement pairs, all for the second
				// row's messages: the unreadable first row gets no acknowledgement, and the bad
				// list gets ERRO with the number of items found and expected.
				string[] acks = Assert.Single(folder.OutboxRows())[2].Split("\r\n");
				Assert.Equal(6, acks.Length);
				Assert.StartsWith("LACK,M2,SIZES,ERRO,", acks[1]);
				Assert.Contains("2 list item records found.  Expected 3", acks[1]);
				Assert.Equal("AACK,M3,Q2,ACKN,", acks[3]);
				Assert.Equal("GACK,M4,G1,ACKN,", acks[5]);
				// Both rows leave the inbox; the unreadable one is dropped rather than kept for
				// another pass.
				Assert.Equal(0, folder.InboxCount());
			}
		}

		[Fact]
		public void CompletedAndAbortedJobsGoToTheOutboxAsMessages()
		{
			using (PhoneFolder folder = new PhoneFolder())
			{
				BusLogic busLogic = folder.StartBusLogic();
				// The destination setting becomes the first column of each outbox row.
				Assert.True(busLogic.UpdateMainSetting("PortalDestination", "DEMO"), busLogic.GetLastError());
				BusLogicTests.InsertTemplate(busLogic);
				Job done = BusLogicTests.NewJob(busLogic);
				Job dropped = BusLogicTests.NewJob(busLogic);
				BusLogicTests.Answer(busLogic, done, "Grey");
				BusLogicTests.Complete(busLogic, done);
				Assert.True(busLogic.AbortJob(dropped, new JobAbortInfo(0, 0, "NA", "No access")), busLogic.GetLastError());
				string doneCode = done.GetJobHeader().GetCode(), droppedCode = dropped.GetJobHeader().GetCode();

				// Waits until both jobs have been written out, which the status Sending marks.
				RunIMSUntil(busLogic, () => TransmitStatusOf(busLogic, doneCode) == TransmitStatus.Sending
					&& TransmitStatusOf(busLogic, droppedCode) == TransmitStatus.Sending);

				List<string[]> outbox = folder.OutboxRows();
				Assert.Equal(2, outbox.Count);
				// The completed job's row is keyed JC- plus its code and holds a CJ2-021 header, a
				// JH3 job header with COMP and a single JD3 answer; the aborted job's row is keyed
				// JA- and holds a CJ2-005 record with the abort code and text.
				Assert.Equal(new[] { "DEMO", "JC-" + doneCode }, outbox[0][..2]);
				string[] completed = outbox[0][2].Split("\r\n");
				Assert.Equal(3, completed.Length);
				Assert.Equal("CJ2-021,1-00", completed[0]);
				string[] header = completed[1].Split(',');
				Assert.Equal(new[] { "JH3", "V1", doneCode, "COMP" }, header[..4]);
				Assert.Equal("NoLogin", header[22]);
				string[] answer = completed[2].Split(',');
				Assert.Equal(new[] { "JD3", doneCode, "Q1", "M", "", "", "C", "4", "Grey", "" }, answer[..10]);
				// The answer's eleventh field is a timestamp in day, month, year and 24-hour time.
				Assert.True(DateTime.TryParseExact(answer[10], "dd/MM/yyyy HH:mm:ss", null, DateTimeStyles.None, out _));
				Assert.Equal(new[] { "DEMO", "JA-" + droppedCode, Lines("CJ2-005,1-00", "J,V1," + droppedCode + ",NA,No access,,") }, outbox[1]);

				// The portal removes a message from the outbox once the back office has it; on the
				// next start IMS marks that job sent.
				PortalDataAccessSQLite store = new PortalDataAccessSQLite(folder.OpenHelper());
				OutboxData first = null;
				Assert.True(store.LoadFirstOutboxDataItem(ref first), store.GetLastError());
				Assert.True(store.DeleteOutboxDataItem(first.MessageID), store.GetLastError());
				BusLogic restarted = folder.StartBusLogic();
				RunIMSUntil(restarted, () => TransmitStatusOf(restarted, doneCode) == TransmitStatus.Sent);
				Assert.Equal(TransmitStatus.Sent, TransmitStatusOf(restarted, doneCode));
				Assert.Equal(TransmitStatus.Sending, TransmitStatusOf(restarted, droppedCode));
			}
		}

		/// <summary>
		/// Reloads the header on every call, so polls see what the service has stored since the
		/// last one.
		/// </summary>
		private static TransmitStatus TransmitStatusOf(BusLogic busLogic, string jobCode)
		{
			JobHeader header = null;
			Assert.True(busLogic.LoadJobHeader(jobCode, ref header), busLogic.GetLastError());
			return header.GetTransmitStatus();
		}
	}
}
