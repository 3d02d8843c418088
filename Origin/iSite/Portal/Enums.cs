using System;

namespace Origin.iSite.Portal
{
	/// <summary>
	/// Enumerated constants for tables used by Portal class.
	/// </summary>
	public  enum PortalTable
	{
		Settings,
		Outbox,
		OutgoingTransfers,
		Inbox,
		IncomingTransfers
	};

	/// <summary>
	/// Enumerated constants for the 2 transaction types used in the Portal class.
	/// </summary>
	public enum TransactionType
	{
		Get,
		Send
	};

	/// <summary>
	/// Enumerated constants for GetResult
	/// </summary>
	public enum GetSendResult
	{
		// Gateway results
		Success								= 0,
		Timeout								= 1,
		/// <summary>
		/// Values are stored as integers in settings, so existing numbers must not be renumbered.
		/// </summary>
		GatewayError						= 2,

		// Data error results
		LoadEnvironmentFailed				= 3,
		RetrieveTransactionStateFailed		= 4,
		Exception							= 5,
		TransactionRolledBack				= 6,
		GatewayBusy							= 7,
		RetrieveTransactionPositionFailed	= 8,
		ProcessRecordResponseFailed			= 9,
		CommitTransactionFailed				= 10,
		ClearRunResultFailed				= 11,
		DeconstructMessagesFailed			= 12,
		GetMideZoSettingsFailed		= 13,

		/// <summary>
		/// Kept apart from the contiguous range so new codes can be added without colliding.
		/// </summary>
		UnknownError						= 999,

		SUCCESS								= Success
	}

	/// <summary>
	/// Enumerated constant values indicating state of transaction logging
	/// </summary>
	public enum TransactionState
	{
		/// <summary>
		/// No explicit values are set, so reordering these members changes any persisted integers.
		/// </summary>
		Normal,
		Failed,
		Succeeded,
		Ongoing
	};
}
