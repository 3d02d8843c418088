/*
 * Exercises BusLogic directly on a fresh PhoneFolder database, with no screens and no message
 * service. The helpers build on each other: InsertTemplate creates template T1, NewJob makes and
 * loads a job from it, and Answer then Complete fill the mandatory question and finish the job as
 * the job detail screen would. BackOfficeTests reuses Answer and Complete, so changing them
 * affects those tests too.
 */
using System.Collections.Generic;
using Origin.GenLib;
using Origin.iJob2;
using Origin.iJob2.Model;
using Xunit;

namespace App.Tests
{
	public class BusLogicTests
	{
		// A job template "T1" with one mandatory text question "Q1", inserted through BusLogic's calls.
		internal static void InsertTemplate(BusLogic busLogic)
		{
			// The item is inserted first because the template's question refers to it by numeric
			// ID, which is looked up from its code on the next lines.
			Assert.True(busLogic.InsertJobItem(new JobItem("Q1", "Meter colour", JobItem.ItemType.Characters, 0), null), busLogic.GetLastError());
			int itemID = 0;
			Assert.True(busLogic.GetJobItemIDFromCode("Q1", ref itemID), busLogic.GetLastError());
			// MandatoryState.Mandatory is what makes CompleteJob refuse a job from this template
			// until Answer has filled question 0.
			JobDetail question = new JobDetail(0, 0, itemID, 0, MandatoryState.Mandatory, null, null,
				new JobDetail.DependancyInfo(JobDetail.DependancyType.None, null), null, null, new List<string>(), -1, -1, null, null);
			Assert.True(busLogic.InsertOrUpdateJobTemplate(new JobTemplateHeader("V1", "T1", "Meter check", 1, true),
				new List<JobDetail> { question }, new List<JobDocument>(), new List<DocumentLinkInfo>()), busLogic.GetLastError());
		}

		// A new job from template T1, loaded as the diary opens it.
		internal static Job NewJob(BusLogic busLogic)
		{
			string code = null;
			// CreateNewJobFromTemplate returns the generated job code through ref, and LoadJob
			// uses it to read the whole job back.
			Assert.True(busLogic.CreateNewJobFromTemplate("T1", ref code), busLogic.GetLastError());
			Job job = null;
			Assert.True(busLogic.LoadJob(code, ref job), busLogic.GetLastError());
			return job;
		}

		// Answers the job's first question the way the job detail screen does.
		internal static void Answer(BusLogic busLogic, Job job, string text)
		{
			// JDI works on its CurrentJob, so this must be set before LoadNewJobDetail(0) selects
			// the first question.
			busLogic.JDI.CurrentJob = job;
			Assert.True(busLogic.JDI.LoadNewJobDetail(0), busLogic.JDI.GetLastError());
			busLogic.JDI.TextDetailInfo.TextValue = text;
			bool raise = false, delete = false, valid = false;
			string message = null;
			// The call's success and the answer's validity are reported separately: valid is
			// asserted next, with message as the text shown on failure.
			Assert.True(busLogic.JDI.ValidateAndSave(ref raise, ref delete, ref valid, ref message), busLogic.JDI.GetLastError());
			Assert.True(valid, message);
		}

		internal static void Complete(BusLogic busLogic, Job job)
		{
			CompleteJobFailureReason reason = CompleteJobFailureReason.NoFailure;
			string message = null;
			int index = -1;
			JobAction action = null;
			// CompleteJob can return true and still refuse the job, so reason must be checked as
			// well as the return value.
			Assert.True(busLogic.CompleteJob(job, null, ref reason, ref message, ref index, ref action), busLogic.GetLastError());
			Assert.Equal(CompleteJobFailureReason.NoFailure, reason);
		}

		[Fact]
		public void StartsOnANewDatabaseAndAgainOnTheSameOne()
		{
			using (PhoneFolder folder = new PhoneFolder())
			{
				BusLogic first = folder.StartBusLogic();
				Assert.Equal(DBVersionStatus.DatabaseCreated, first.DBVersionInfo.VersionStatus);
				Assert.Equal(17, first.DBVersionInfo.SupportedDBVersion);
				Assert.True(first.UpdateMainSetting("PortalDestination", "DEMO"), first.GetLastError());

				// A second start on the same folder finds the existing database instead of
				// creating one, and reads back the setting the first instance wrote.
				BusLogic second = folder.StartBusLogic();
				Assert.Equal(DBVersionStatus.DatabaseIsMostRecent, second.DBVersionInfo.VersionStatus);
				Assert.Equal("DEMO", second.iJob2Settings.portalDestination);
			}
		}

		[Fact]
		public void JobFromTemplateIsAnsweredAndCompletedAndAnotherAborted()
		{
			using (PhoneFolder folder = new PhoneFolder())
			{
				BusLogic busLogic = folder.StartBusLogic();
				InsertTemplate(busLogic);
				Job done = NewJob(busLogic);
				Job dropped = NewJob(busLogic);

				List<JobHeader> headers = null;
				Assert.True(busLogic.LoadJobHeaders(null, ref headers), busLogic.GetLastError());
				// The headers come back in the order the jobs were created: done, then dropped.
				Assert.Equal(new[] { done.GetJobHeader().GetCode(), dropped.GetJobHeader().GetCode() },
					headers.ConvertAll(header => header.GetCode()));

				Answer(busLogic, done, "Grey");
				Complete(busLogic, done);
				Assert.True(busLogic.AbortJob(dropped, new JobAbortInfo(0, 0, "NA", "No access")), busLogic.GetLastError());

				Job loaded = null;
				Assert.True(busLogic.LoadJob(done.GetJobHeader().GetCode(), ref loaded), busLogic.GetLastError());
				Assert.Equal(JobHeader.JobStatus.Completed, loaded.GetJobHeader().GetStatus());
				// With no message service running, both the completed and the aborted job stay
				// waiting to be sent.
				Assert.Equal(TransmitStatus.AwaitSending, loaded.GetJobHeader().GetTransmitStatus());
				Assert.Equal("Grey", MiscFunc.ByteArrayToString(loaded.GetJobDetail(0).GetFieldValueAsByteArray()));

				Assert.True(busLogic.LoadJob(dropped.GetJobHeader().GetCode(), ref loaded), busLogic.GetLastError());
				Assert.Equal(JobHeader.JobStatus.Aborted, loaded.GetJobHeader().GetStatus());
				Assert.Equal(TransmitStatus.AwaitSending, loaded.GetJobHeader().GetTransmitStatus());
				JobAbortInfo abortInfo = null;
				// Abort details are looked up by the job's numeric header ID, not by its code.
				Assert.True(busLogic.LoadJobAbortInfo(loaded.GetJobHeader().GetID(), ref abortInfo), busLogic.GetLastError());
				Assert.Equal("NA", abortInfo.AbortReasonCode);
			}
		}

		[Fact]
		public void CompletionWithAMandatoryQuestionUnansweredIsRefused()
		{
			using (PhoneFolder folder = new PhoneFolder())
			{
				BusLogic busLogic = folder.StartBusLogic();
				InsertTemplate(busLogic);
				Job job = NewJob(busLogic);

				CompleteJobFailureReason reason = CompleteJobFailureReason.NoFailure;
				string message = null;
				int index = -1;
				JobAction action = null;
				// True here only means the call ran; the refusal is carried in reason, index and
				// message.
				Assert.True(busLogic.CompleteJob(job, null, ref reason, ref message, ref index, ref action), busLogic.GetLastError());
				Assert.Equal(CompleteJobFailureReason.IncompleteDetail, reason);
				// Index 0 identifies the unanswered mandatory question, the template's only one.
				Assert.Equal(0, index);
				Assert.Contains("[Meter colour] is mandatory", message);

				JobHeader header = null;
				Assert.True(busLogic.LoadJobHeader(job.GetJobHeader().GetCode(), ref header), busLogic.GetLastError());
				// The refused completion leaves the stored job at Started.
				Assert.Equal(JobHeader.JobStatus.Started, header.GetStatus());
			}
		}
	}
}
