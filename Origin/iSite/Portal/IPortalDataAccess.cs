/*
 * Defines the storage contract behind the Portal: opening and closing the store, reading settings,
 * inbox, outbox and transfer rows, writing and deleting them, and grouping work in named
 * transactions. Members report their outcome through a bool return and pass loaded values back
 * through ref parameters, with GetLastError returning a string.
 */
using System;
using System.Collections.Generic;

namespace Origin.iSite.Portal
{
	/// <summary>
	/// Interface for accessing data storage used by the Portal.
	/// </summary>
	public interface IPortalDataAccess
	{
		bool Initialise(object objInitArgs);
		/// <summary>
		/// The returned bool and the exists flag are separate results, and diagnosticInfo is a
		/// further ref string beside them.
		/// </summary>
		bool DataStorageExists(ref bool exists, ref string diagnosticInfo);
		bool Open();
		bool IsOpen();
		bool Close();
		bool LoadSettings(ref SettingsData settings);
		bool LoadDistinctIncomingTransfers(ref List<IncomingTransfersData> incomingTransfers);
		bool LoadIncomingTransfers(int messageID, string source, int transID, ref List<IncomingTransfersData> incomingTransfers);
		/// <summary>
		/// valueFound is a separate ref flag beside maxRecordNo, so a maximum that was not found
		/// can be told apart from one that was.
		/// </summary>
		bool LoadMaxRecordNoFromIncomingTransfers(ref bool valueFound, ref int maxRecordNo);
		bool LoadOutgoingTransfers(ref List<OutgoingTransfersData> outgoingTransfers);
		bool LoadOutgoingTransfers(int recordNo, ref List<OutgoingTransfersData> outgoingTransfers);
		bool LoadDistinctMessageIDsFromOutgoingTransfers(int transID, ref List<int> messageIDs);
		bool LoadOrphanedMessageIDsFromOutgoingTransfers(ref List<int> messageIDs);
		bool LoadFirstOutboxDataItem(ref OutboxData outboxData);
		bool InsertInboxData(List<InboxData> inboxData);
		bool InsertIncomingTransfersData(IncomingTransfersData incomingTransfersDataItem);
		bool InsertOutgoingTransfersData(OutgoingTransfersData outgoingTransfersDataItem);
		bool UpdateGetTransactionSettings(int transID, TransactionState transState);
		bool UpdateSendTransactionSettings(int transID, TransactionState transState);
		bool ClearGetResultSettings();
		bool UpdateGetResultSettings(int lastGetResult, DateTime portalLastRan);
		bool ClearSendResultSettings();
		bool UpdateSendResultSettings(int lastSendResult, DateTime portalLastRan);
		bool UpdateOutgoingTransfersSent(int oldTransID, int recordNo, int newTransID, bool newSent);
		bool DeleteIncomingTransfers();
		bool DeleteOutgoingTransfers();
		bool DeleteOutgoingTransfers(int transID1, int transID2);
		bool DeleteOutboxDataItem(int messageID);
		bool OutboxDataExists(ref bool exists);
		/// <summary>
		/// Begin, rollback, commit and the in-transaction check each take a string identifier for
		/// the transaction.
		/// </summary>
		bool BeginTransaction(string uniqueTransactionID);
		bool RollbackTransaction(string uniqueTransactionID);
		bool CommitTransaction(string uniqueTransactionID);
		bool IsInTransaction(string uniqueTransactionID);
		string GetLastError();
	}
}
