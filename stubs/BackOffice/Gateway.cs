// Stand-in for the back office's gateway: GetData (messages to the device) and SendData2 (messages from it).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BackOffice
{
	/// <summary>
	/// The two transfer state machines. A request is (record number, transaction ID): record 1 with
	/// transaction 0 starts a transaction, record n > 0 continues it, record 0 commits it and record -1
	/// rolls it back. Refusals are negative numbers: -1 the account is refused, -2 the transaction is
	/// not open, -3 the record number and transaction ID do not go together.
	/// </summary>
	public class Gateway
	{
		const int AccountRefused = -1;
		const int TransactionNotOpen = -2;
		const int OutOfSequence = -3;

		readonly Accounts _accounts;
		readonly int _recordSize;

		public Gateway(Accounts accounts, int recordSize)
		{
			_accounts = accounts;
			_recordSize = recordSize;
		}

		/// <summary>
		/// Serves the account's to-device messages, one record of at most the record size per call,
		/// always as a DataSet with one OutgoingTransfers row that echoes the transaction ID. The
		/// messages leave to-device only on the commit; a roll back, or a new transaction started
		/// while one is open, offers them again.
		/// </summary>
		public void GetData(SoapRequest request)
		{
			string company = request.Text("company");
			string user = request.Text("user");
			int recordNo = request.Number("recordNo");
			int transID = request.Number("transID");
			request.Log = company + "/" + user + " (" + recordNo + "," + transID + ") -> ";

			Account account;
			if (_accounts.Check(company, user, request.Text("password"), out account) != ConnectDeviceReturnValue.Success)
			{
				AnswerRecord(request, AccountRefused, transID, null, null, null, "account refused");
				return;
			}

			// The open transaction: its ID on the first line, then the files it serves.
			string statePath = Path.Combine(account.Folder, "get-transaction.txt");
			List<string> open = File.Exists(statePath) ? File.ReadAllLines(statePath).ToList() : null;
			bool isOpen = open != null && transID > 0 && open[0] == transID.ToString();

			// A new transaction gives up one left open: its messages are offered again in the new one.
			if (recordNo == 1 && transID == 0)
			{
				List<string> files = Directory.GetFiles(account.ToDevice).Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal).ToList();
				if (files.Count == 0)
				{
					File.Delete(statePath);
					AnswerRecord(request, 0, 0, null, null, null, "nothing waiting");
					return;
				}
				transID = account.NewTransactionID();
				open = new[] { transID.ToString() }.Concat(files).ToList();
				File.WriteAllLines(statePath, open);
				isOpen = true;
			}

			if (recordNo > 0 && transID > 0)
			{
				if (!isOpen)
				{
					AnswerRecord(request, TransactionNotOpen, transID, null, null, null, "transaction not open");
					return;
				}
				int messageID;
				byte[] data;
				if (FindRecord(account, open.Skip(1).ToList(), recordNo, out messageID, out data))
					AnswerRecord(request, recordNo, transID, messageID, account.Settings["DestinationGatewayUser"], data,
						"message " + messageID + " (" + open[messageID] + "), " + data.Length + " bytes");
				else
					AnswerRecord(request, 0, transID, null, null, null, "no more records");
			}
			else if (recordNo == 0 && transID > 0)
			{
				// A commit of a transaction that is no longer open was committed before: the client
				// sends it again when it missed the answer.
				if (isOpen)
				{
					foreach (string file in open.Skip(1))
						File.Delete(Path.Combine(account.ToDevice, file));
					File.Delete(statePath);
				}
				AnswerRecord(request, 0, transID, null, null, null, isOpen ? "committed, " + (open.Count - 1) + " message(s) removed" : "committed before");
			}
			else if (recordNo == -1 && transID > 0)
			{
				if (isOpen)
					File.Delete(statePath);
				AnswerRecord(request, 0, transID, null, null, null, "rolled back");
			}
			else
				AnswerRecord(request, OutOfSequence, transID, null, null, null, "out of sequence");
		}

		/// <summary>
		/// Takes the pieces of the device's message: record 1 with transaction 0 opens a new
		/// transaction and answers its ID, later records answer the same ID, the commit joins the
		/// pieces of each message in record order and writes them to from-device, a roll back drops
		/// them.
		/// </summary>
		public void SendData2(SoapRequest request)
		{
			string company = request.Text("company");
			string user = request.Text("user");
			int recordNo = request.Number("recordNo");
			int transID = request.Number("transID");
			int messageID = request.Number("messageID");
			string destination = request.Text("destination");
			byte[] data = request.Bytes("messageData") ?? new byte[0];
			request.Log = company + "/" + user + " (" + recordNo + "," + transID + ")";
			if (recordNo > 0)
				request.Log += " message " + messageID + " to " + (destination ?? "(none)") + ", " + data.Length + " bytes";

			int result;
			Account account;
			if (_accounts.Check(company, user, request.Text("password"), out account) != ConnectDeviceReturnValue.Success)
				result = AccountRefused;
			else
			{
				string pieces = Path.Combine(account.Folder, "send-" + transID);
				bool isOpen = transID > 0 && Directory.Exists(pieces);
				if (recordNo == 1 && transID == 0)
				{
					result = account.NewTransactionID();
					pieces = Path.Combine(account.Folder, "send-" + result);
					Directory.CreateDirectory(pieces);
					File.WriteAllBytes(Path.Combine(pieces, recordNo.ToString("D8") + "-" + messageID), data);
				}
				else if (recordNo > 1 && transID > 0)
				{
					result = isOpen ? transID : TransactionNotOpen;
					if (isOpen)
						File.WriteAllBytes(Path.Combine(pieces, recordNo.ToString("D8") + "-" + messageID), data);
				}
				else if (recordNo == 0 && transID > 0)
				{
					// As for GetData, a commit that comes again is answered as done.
					if (isOpen)
					{
						Commit(account, transID, pieces);
						request.Log += " committed";
					}
					result = 0;
				}
				else if (recordNo == -1 && transID > 0)
				{
					if (isOpen)
						Directory.Delete(pieces, true);
					result = 0;
				}
				else
					result = OutOfSequence;
			}
			request.Answer("SendData2Result", result);
			request.Log += " -> " + result;
		}

		/// <summary>
		/// Joins the pieces of each message of the transaction into from-device/&lt;transaction&gt;-&lt;message&gt;.msg.
		/// </summary>
		void Commit(Account account, int transID, string pieces)
		{
			// Piece files are named <record number, 8 digits>-<message ID>, so name order is record order.
			IEnumerable<IGrouping<int, string>> messages = Directory.GetFiles(pieces)
				.OrderBy(path => Path.GetFileName(path), StringComparer.Ordinal)
				.GroupBy(path => int.Parse(Path.GetFileName(path).Split('-')[1]));
			foreach (IGrouping<int, string> message in messages)
			{
				using (FileStream joined = File.Create(Path.Combine(account.FromDevice, transID.ToString("D8") + "-" + message.Key.ToString("D8") + ".msg")))
				{
					foreach (string piece in message)
					{
						byte[] bytes = File.ReadAllBytes(piece);
						joined.Write(bytes, 0, bytes.Length);
					}
				}
				// The device numbers its messages on from the highest one received.
				if (message.Key >= account.Number("NextMessageID"))
					account.Settings["NextMessageID"] = (message.Key + 1).ToString();
			}
			account.Save();
			Directory.Delete(pieces, true);
		}

		/// <summary>
		/// Finds record recordNo of a download: each file cut into pieces of the record size (an
		/// empty file is one empty piece), files in the order given, records numbered from 1 on.
		/// The message ID is the file's place in the transaction, from 1 on.
		/// </summary>
		bool FindRecord(Account account, List<string> files, int recordNo, out int messageID, out byte[] data)
		{
			int recordsBefore = 0;
			for (int i = 0; i < files.Count; i++)
			{
				string path = Path.Combine(account.ToDevice, files[i]);
				long length = new FileInfo(path).Length;
				int records = Math.Max(1, (int)((length + _recordSize - 1) / _recordSize));
				if (recordNo <= recordsBefore + records)
				{
					byte[] bytes = File.ReadAllBytes(path);
					int start = (recordNo - recordsBefore - 1) * _recordSize;
					data = bytes.Skip(start).Take(_recordSize).ToArray();
					messageID = i + 1;
					return true;
				}
				recordsBefore += records;
			}
			messageID = 0;
			data = null;
			return false;
		}

		/// <summary>
		/// Answers GetDataResult: the XML schema and the diffgram of a DataSet with one
		/// OutgoingTransfers row, as a .NET DataSet writes them.
		/// </summary>
		static void AnswerRecord(SoapRequest request, int recordNo, int transID, int? messageID, string source, byte[] data, string log)
		{
			DataSet dataSet = new DataSet();
			DataTable table = dataSet.Tables.Add("OutgoingTransfers");
			table.Columns.Add("RecordNo", typeof(int));
			table.Columns.Add("TransactionID", typeof(int));
			table.Columns.Add("MessageID", typeof(int));
			table.Columns.Add("Source", typeof(string));
			table.Columns.Add("MessageData", typeof(byte[]));
			table.Rows.Add(recordNo, transID, (object)messageID ?? DBNull.Value, (object)source ?? DBNull.Value, (object)data ?? DBNull.Value);
			dataSet.AcceptChanges();

			StringWriter schema = new StringWriter();
			dataSet.WriteXmlSchema(schema);
			StringWriter diffgram = new StringWriter();
			dataSet.WriteXml(diffgram, XmlWriteMode.DiffGram);
			request.Answer("GetDataResult", new object[] { XElement.Parse(schema.ToString()), XElement.Parse(diffgram.ToString()) });
			request.Log += "(" + recordNo + "," + transID + ") " + log;
		}
	}
}
