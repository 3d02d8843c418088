using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Database;
using Origin.iJob2.DataAccess;
using Origin.iJob2.Model;
using Origin.iSite.Portal;
using Xunit;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace App.Tests
{
	// A fresh data folder for the app's files, set as the phone's data folder for one test, and the
	// app's BusLogic on it; the database and the folder go when the test ends.
	internal sealed class PhoneFolder : IDisposable
	{
		// The database name that GlobalData.InitialiseBusLogic gives BusLogic.
		public const string DBPath = "MideZoDB";

		// A server address on this machine where nothing listens.
		public const string ClosedPort = "http://127.0.0.1:9/";

		private readonly string _path = Path.Combine(Path.GetTempPath(), "app-tests-" + Path.GetRandomFileName());

		public PhoneFolder()
		{
			Directory.CreateDirectory(_path);
			Context.DataDirectory = _path;
		}

		// BusLogic built the way GlobalData.InitialiseBusLogic builds it.
		public BusLogic StartBusLogic()
		{
			return new BusLogic(new BusLogicSettings { DBContext = new Context(), DBPath = DBPath });
		}

		// BusLogic with the app's two server addresses pointed at the servers through its own settings
		// calls, and one-second passes of the message service.
		public BusLogic StartBusLogic(string deviceServiceURL, string gatewayURL)
		{
			BusLogic busLogic = StartBusLogic();
			Assert.True(busLogic.UpdateMainSetting("DeviceWSURL", deviceServiceURL), busLogic.GetLastError());
			Assert.True(busLogic.UpdateMainSetting("IMSWorkInterval", 1), busLogic.GetLastError());
			PortalSettings portal = busLogic.iJob2Settings.portalSettings;
			portal.GatewayServerIP = gatewayURL;
			Assert.True(busLogic.UpdatePortalSettings(portal), busLogic.GetLastError());
			Assert.True(busLogic.LoadiJob2Settings(), busLogic.GetLastError());
			return busLogic;
		}

		// A second open helper on the app's database (its own connection).
		public iJobDBOpenHelper OpenHelper()
		{
			return new iJobDBOpenHelper(new Context(), DBPath, iJobDBOpenHelper.SupportedDBVersion);
		}

		// Puts rows into the portal inbox through the portal's store, as its Get does.
		public void PutInInbox(params byte[][] rows)
		{
			PortalDataAccessSQLite store = new PortalDataAccessSQLite(OpenHelper());
			List<InboxData> inbox = rows.Select((row, i) => new InboxData { MessageID = i + 1, Source = "SERVER", MessageData = row }).ToList();
			Assert.True(store.InsertInboxData(inbox), store.GetLastError());
		}

		public void PutInInbox(params string[] rows)
		{
			PutInInbox(rows.Select(Encoding.UTF8.GetBytes).ToArray());
		}

		// The portal outbox, oldest row first: destination, send reference and message text.
		public List<string[]> OutboxRows()
		{
			List<string[]> rows = new List<string[]>();
			using (ICursor cursor = OpenHelper().ReadableDatabase.RawQuery("SELECT Destination, SendReference, MessageData FROM PTOutbox ORDER BY MessageID", null))
			{
				while (cursor.MoveToNext())
					rows.Add(new[] { cursor.GetString(0), cursor.GetString(1), Encoding.UTF8.GetString(cursor.GetBlob(2)) });
			}
			return rows;
		}

		// The outbox row under the send reference, once the app's message service has put it there.
		public string[] Sent(string reference)
		{
			string[] row = null;
			Assert.True(Poll(() => (row = OutboxRows().FirstOrDefault(r => r[1] == reference)) != null, 30), "Nothing sent as " + reference);
			return row;
		}

		public int InboxCount()
		{
			using (ICursor cursor = OpenHelper().ReadableDatabase.RawQuery("SELECT COUNT(*) FROM PTInbox", null))
			{
				cursor.MoveToFirst();
				return cursor.GetInt(0);
			}
		}

		// A message's text: its records, one a line.
		public static string Lines(params string[] lines)
		{
			return string.Join("\r\n", lines);
		}

		// Checks the condition on the test's thread until it holds; false when the seconds pass first.
		public static bool Poll(Func<bool> condition, int seconds)
		{
			Stopwatch waited = Stopwatch.StartNew();
			while (!condition())
			{
				if (waited.Elapsed > TimeSpan.FromSeconds(seconds))
					return false;
				Thread.Sleep(100);
			}
			return true;
		}

		public void Dispose()
		{
			new Context().DeleteDatabase(DBPath);
			Directory.Delete(_path, true);
		}
	}
}
