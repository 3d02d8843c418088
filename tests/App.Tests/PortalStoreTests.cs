/*
 * Checks the portal's SQLite store together with the portal core. One test puts an outbox message
 * larger than the record size limit into the store and sends it to an in-memory gateway in
 * record-size chunks. The gateway hands the same chunks back on the next Get, so the inbox must
 * receive one whole message and no incoming transfer rows may remain. The other test checks that
 * incoming transfer rows inserted inside a rolled-back transaction, alone or nested under a
 * committed one, are not kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Origin.iJob2.ModelAndroid;
using Origin.iSite.Messaging.DataAccess;
using Origin.iSite.Portal;
using Xunit;

namespace App.Tests
{
	public class PortalStoreTests
	{
		// The portal as Portal.cs builds it, with the gateway handed in.
		private sealed class TestPortal : PortalCore
		{
			public TestPortal(PortalDataAccessSQLite store, IGatewayAccess gateway)
				: base(new PortalCoreArgs { PortalDataAccess = store, GatewayAccess = gateway })
			{
			}
		}

		// A gateway that keeps the records sent in one transaction and offers the same records back
		// to the next Get, in order, as one message.
		private sealed class EchoGateway : IGatewayAccess
		{
			/// <summary>
			/// Returned by SendData for any positive record number and by GetData for any record it
			/// holds.
			/// </summary>
			private const int TransID = 7;
			public readonly List<byte[]> Records = new List<byte[]>();

			public bool Initialise(object objInitArgs) => true;
			public void SetGatewayIPAddress(string newValue) { }
			public void SetGatewayTimeout(int newValue) { }
			public string GetLastError() => "";

			public int SendData(string user, string password, string company, int recordNo, int transID, int messageID, string destination, byte[] messageData)
			{
				// A record number of 0 or less is neither kept nor given a transaction.
				if (recordNo > 0)
					Records.Add(messageData);
				return recordNo > 0 ? TransID : 0;
			}

			public GetDataResponse GetData(string user, string password, string company, int recordNo, int transID)
			{
				// Record numbers are 1-based: with two records held, asking for record 3 or record
				// 0 gets RecordNo 0 and the caller's transaction ID back.
				if (recordNo < 1 || recordNo > Records.Count)
					return new GetDataResponse { RecordNo = 0, TransactionID = transID };
				return new GetDataResponse { RecordNo = recordNo, TransactionID = TransID, MessageID = 42, Source = "SERVER", MessageData = Records[recordNo - 1] };
			}
		}

		[Fact]
		public void OutboxMessageGoesInRecordSizeChunksAndComesBackWhole()
		{
			using (PhoneFolder folder = new PhoneFolder())
			{
				BusLogicDASQLiteCompact blda = new BusLogicDASQLiteCompact(new Context(), PhoneFolder.DBPath);
				PortalDataAccessSQLite store = new PortalDataAccessSQLite(blda.DBHelper);
				// Longer than the 1,000,000 bytes that the store reads from a blob per query.
				byte[] message = new byte[1050000];
				new Random(5).NextBytes(message);
				Assert.True(blda.InsertOutgoingPortalData("DEMO", message), blda.GetLastError());

				OutboxData kept = null;
				// The whole message must read back from the outbox before sending, despite the
				// per-query blob limit.
				Assert.True(store.LoadFirstOutboxDataItem(ref kept), store.GetLastError());
				Assert.Equal(message, kept.MessageData);

				EchoGateway gateway = new EchoGateway();
				TestPortal portal = new TestPortal(store, gateway);
				Assert.Equal(GetSendResult.Success, portal.SendData());
				SettingsData settings = null;
				Assert.True(store.LoadSettings(ref settings), store.GetLastError());
				int limit = settings.RecordSizeLimit;
				// The expected lengths are full records and then the remainder. For example, a
				// limit of 500000 would give 500000, 500000 and 50000 for these 1050000 bytes.
				Assert.Equal(Enumerable.Repeat(limit, message.Length / limit).Append(message.Length % limit), gateway.Records.Select(record => record.Length));
				bool outboxHasData = true;
				Assert.True(store.OutboxDataExists(ref outboxHasData), store.GetLastError());
				Assert.False(outboxHasData);

				Assert.Equal(GetSendResult.Success, portal.GetData());
				List<PortalInboxDataItem> inbox = null;
				Assert.True(blda.GetPortalInboxMessages(ref inbox), blda.GetLastError());
				Assert.Single(inbox);
				Assert.Equal("SERVER", inbox[0].Source);
				Assert.Equal(message, inbox[0].MessageData);
				List<IncomingTransfersData> transfers = null;
				// Once the chunks are put together into the inbox, no incoming transfer rows are
				// left.
				Assert.True(store.LoadDistinctIncomingTransfers(ref transfers), store.GetLastError());
				Assert.Empty(transfers);
			}
		}

		[Fact]
		public void TransactionNotMarkedSuccessfulLeavesNothingBehind()
		{
			using (PhoneFolder folder = new PhoneFolder())
			{
				PortalDataAccessSQLite store = new PortalDataAccessSQLite(folder.OpenHelper());
				IncomingTransfersData record = new IncomingTransfersData { Source = "SERVER", MessageID = 1, MessageData = new byte[] { 1 }, TransactionID = 7, RecordNo = 1 };
				List<IncomingTransfersData> stored = null;

				// Rolling back the only open transaction drops the insert.
				Assert.True(store.BeginTransaction("get"));
				Assert.True(store.InsertIncomingTransfersData(record), store.GetLastError());
				Assert.True(store.RollbackTransaction("get"));
				Assert.True(store.LoadDistinctIncomingTransfers(ref stored), store.GetLastError());
				Assert.Empty(stored);

				// The insert is made in an inner transaction that is rolled back. Committing the
				// outer "get" transaction afterwards does not bring the row back, and it closes
				// that transaction.
				Assert.True(store.BeginTransaction("get"));
				Assert.True(store.BeginTransaction("store record"));
				Assert.True(store.InsertIncomingTransfersData(record), store.GetLastError());
				Assert.True(store.RollbackTransaction("store record"));
				Assert.True(store.CommitTransaction("get"));
				Assert.False(store.IsInTransaction("get"));
				Assert.True(store.LoadDistinctIncomingTransfers(ref stored), store.GetLastError());
				Assert.Empty(stored);
			}
		}
	}
}
