/*
 * Checks three parts of the job model without the app running: how a JobDetail judges a value
 * against its limits, lengths and format, how JobLogic decides from an earlier answer whether a
 * dependent detail applies, and how a GPS reading survives being written to text and read back
 * under a culture that uses a decimal comma. Detail builds each detail from fixed values except
 * the ones a case varies, and Accepted returns CanValueBeSet's verdict.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Origin.GenLib;
using Origin.iJob2;
using Xunit;

namespace App.Tests
{
	public class JobModelTests
	{
		/// <summary>
		/// Builds an optional detail on the given item and stores its answer as the bytes of value;
		/// cases without length or format rules leave the lengths at -1 and the format null.
		/// </summary>
		private static JobDetail Detail(int id, int jobItemID, string min, string max, JobDetail.DependancyInfo dependancy,
			string value, int minLength = -1, int maxLength = -1, string format = null, string formatHelper = null)
		{
			return new JobDetail(id, 1, jobItemID, 0, MandatoryState.Optional, min, max, dependancy,
				MiscFunc.StringToByteArray(value), null, new List<string>(), minLength, maxLength, format, formatHelper);
		}

		/// <summary>
		/// CanValueBeSet returns whether the check itself ran, which is asserted here; result holds
		/// whether the value is accepted, and message holds the reason when it is not.
		/// </summary>
		private static bool Accepted(JobDetail detail, JobItem.ItemType type, string value, out string message)
		{
			bool result = false;
			message = null;
			Assert.True(detail.CanValueBeSet(type, value, ref result, ref message));
			return result;
		}

		[Fact]
		public void CanValueBeSetAppliesLimitsLengthsAndFormat()
		{
			string message;
			// With limits of 1 to 10, 9.5 lies inside and 10.5 is 0.5 over the top, so it is
			// refused with a maximum message.
			JobDetail number = Detail(1, 1, "1", "10", new JobDetail.DependancyInfo(-2), null);
			Assert.True(Accepted(number, JobItem.ItemType.Number, "9.5", out message));
			Assert.False(Accepted(number, JobItem.ItemType.Number, "10.5", out message));
			Assert.Contains("greater than the maximum", message);

			// With a length of 2 to 5 and capitals only, ABCDEFG fails on its 7 characters and abc
			// fits the length but not the pattern; the refusal quotes the helper text.
			JobDetail code = Detail(2, 1, null, null, new JobDetail.DependancyInfo(-2), null, 2, 5, "^[A-Z]+$", "capital letters");
			Assert.True(Accepted(code, JobItem.ItemType.Characters, "ABC", out message));
			Assert.False(Accepted(code, JobItem.ItemType.Characters, "ABCDEFG", out message));
			Assert.False(Accepted(code, JobItem.ItemType.Characters, "abc", out message));
			Assert.Contains("capital letters", message);

			// The limits are dd/MM/yyyy dates: 13/04/2025 falls after the end of 2024, and
			// 31/02/2024 is refused because no such day exists.
			JobDetail date = Detail(3, 1, "01/01/2024", "31/12/2024", new JobDetail.DependancyInfo(-2), null);
			Assert.True(Accepted(date, JobItem.ItemType.Date, "13/04/2024", out message));
			Assert.False(Accepted(date, JobItem.ItemType.Date, "13/04/2025", out message));
			Assert.False(Accepted(date, JobItem.ItemType.Date, "31/02/2024", out message));
			Assert.Contains("not a valid date", message);
		}

		[Fact]
		public void DependantCriteriaMetFollowsLiteralAndFunction()
		{
			JobSpace jobSpace = new JobSpace();
			jobSpace.AddJobItem(new JobItem("Q1", "Question", JobItem.ItemType.Characters, 0));
			JobLogic jobLogic = new JobLogic(null, jobSpace);

			Job job = new Job();
			job.AddJobDetail(Detail(1, 0, null, null, new JobDetail.DependancyInfo(-2), "YES"));
			job.AddJobDetail(Detail(2, 0, null, null, new JobDetail.DependancyInfo(0, "YES"), null));
			// Details 1 and 2 both follow the first detail's answer, one through a literal and one
			// through a $$EXPR pattern, as the results swapping after that answer changes show.
			job.AddJobDetail(Detail(3, 0, null, null, new JobDetail.DependancyInfo(0, "$$EXPR(^N.*)"), null));

			bool met = false;
			Assert.True(jobLogic.DependantCriteriaMet(job, 1, ref met));
			Assert.True(met);
			Assert.True(jobLogic.DependantCriteriaMet(job, 2, ref met));
			Assert.False(met);

			// With the answer now NO, the literal YES no longer matches while ^N.* does, so the
			// two results swap.
			Assert.True(job.GetJobDetail(0).SetFieldValueFromByte(MiscFunc.StringToByteArray("NO")));
			Assert.True(jobLogic.DependantCriteriaMet(job, 1, ref met));
			Assert.False(met);
			Assert.True(jobLogic.DependantCriteriaMet(job, 2, ref met));
			Assert.True(met);
		}

		[Fact]
		public void GpsAnswerReadsBackOnADeviceWithADecimalComma()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// de-DE writes decimals with a comma, so the round trip has to hold with a comma as
			// the separator; the finally restores the culture so later tests run under the
			// original one.
			CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
			try
			{
				GPSInfo read = new GPSInfo(new GPSInfo(51.501, -0.142, 0, 5.5, false, true).GetDataAsString());
				Assert.Equal(51.501, read.latitude);
				Assert.Equal(-0.142, read.longitude);
				Assert.Equal(5.5, read.precision);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}
	}
}
