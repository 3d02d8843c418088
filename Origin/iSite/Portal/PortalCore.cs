/*
 * Runs a resumable exchange with a gateway web service. GetData pulls records into incoming
 * staging rows and assembles them into inbox messages. SendData splits an outbox message into
 * size-limited records, sends them one by one and then asks the gateway to commit. Each direction
 * is a state machine whose state and transaction ID are stored after every change, so the next run
 * finishes, resumes or rolls back an interrupted transaction. Helpers report failure by leaving
 * text in the shared ErrorMessage store and returning false, and progress goes out through events
 * raised on thread-pool threads.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Threading;


namespace Origin.iSite.Portal
{
    /// <summary>
    /// Holds all per-instance state of the exchange: loaded settings, the last gateway answers and
    /// the error scratch text. GetData and SendData called on the same instance therefore share one
    /// settings load and one pair of access objects. Neither method takes arguments; everything
    /// they need comes from Initialise and from portal storage.
    /// </summary>
    public abstract class PortalCore  //abstract -- cannot be instantiated directly
    {
        /// <summary>
        /// Becomes true only at the very end of a fully successful LoadSettings. Until then every
        /// GetData or SendData call tries to load again. Nothing in this class sets it back to
        /// false, so an instance never reloads settings once they are loaded.
        /// </summary>
        private bool _settingsLoaded = false;
        #region LAST SERVER RESPONSE STORAGE
        /// <summary>
        /// Record number from the most recent Get response, written by ProcessGetRecordResponse.
        /// AttemptGetTransaction reads it after each processed response: any negative value ends
        /// the attempt as a gateway error or, for -100, as gateway busy.
        /// </summary>
        private int _serverRecordNo = 0;
        /// <summary>
        /// Transaction ID from the most recent Get response. ProcessGetRecordResponse compares it
        /// with the ID the client asked for to tell a new transaction, a continuation or a mismatch
        /// apart.
        /// </summary>
        private int _serverTransID = 0;
        /// <summary>
        /// Last answer from the gateway's send call. It is reset to -99 before each send, and -99
        /// sits outside every (-99, 0) error range check. A positive answer to record 1 carries a
        /// new transaction ID. SavePortalResult stores this value as the Send run result.
        /// </summary>
        private int _serverResponse = -99;
        /// <summary>
        /// Last Get response object, passed by ref through the attempt and finish steps, so it
        /// always ends up holding the latest answer. SavePortalResult stores its RecordNo as the
        /// Get run result, or -99 when no response was received.
        /// </summary>
        private GetDataResponse _getDataResponse;
        #endregion

        /// <summary>
        /// Instance-wide scratch text used to build chained error messages. Each message is later
        /// handed to Failure or ErrorMessage.SetLastError, and each failed follow-up step such as a
        /// close or rollback appends its own error text to it.
        /// </summary>
        private string _lclErrorMessage;

        #region EVENTS
        public delegate void ErrorOccurredEventHandler(string errorMessage);
        /// <summary>
        /// Raised by NotifyCallerOfError with text shaped "FuncName(): message". It is used for
        /// problems that do not stop the run, and sometimes for notices that are not errors at all,
        /// such as a server-side rollback. Handlers run on thread-pool threads and can fire after
        /// the calling method has returned.
        /// </summary>
        public event ErrorOccurredEventHandler ErrorOccurred;

        public delegate void ProgressInfoEventHandler(string infoMessage);
        /// <summary>
        /// Raised by NotifyCallerOfProgress with the same "FuncName(): message" shape, for
        /// milestones such as run start, retries and commits. As with ErrorOccurred, delivery is
        /// asynchronous and the order between messages is not guaranteed.
        /// </summary>
        public event ProgressInfoEventHandler ProgressInfo;
        #endregion

        /// <summary>
        /// When true, non-forced closes are skipped and the data connection stays open across
        /// helper calls until Close is called. When false, each helper closes the connection it
        /// opened.
        /// </summary>
        private bool _permanentDataAccessConnection = false;

        #region COMMON OBJECTS
        /// <summary>
        /// Filled in by LoadSettings. It supplies the credentials and company sent with every
        /// gateway call, the gateway address and timeout, NoOfRetries and RecordSizeLimit. The
        /// transfer methods dereference it, so it must be loaded before any attempt runs; GetData
        /// and SendData ensure this.
        /// </summary>
        private SettingsData _portalSettings;
        /// <summary>
        /// Storage layer for settings, staging tables, inbox and outbox. Every helper opens and
        /// closes it through OpenDataAccessConnection and CloseDataAccessConnection rather than
        /// calling Open and Close directly.
        /// </summary>
        private IPortalDataAccess _portalDataAccess;
        /// <summary>
        /// Gateway client. Only GetData and SendData calls are made through it during a run.
        /// LoadSettings pushes the address and timeout into it before the first call.
        /// </summary>
        private IGatewayAccess _gatewayAccess;
        #endregion

        //A properly constructed Database object (connected to a database)
        //A properly constructed GatewayAccess object (connected to a web service)
        #region CONSTRUCTORS
        public PortalCore()
        {
        }

        /// <summary>
        /// Creates a ready-to-use instance or throws. The exception message is the last error text
        /// recorded by the failed Initialise call.
        /// </summary>
        public PortalCore(
            PortalCoreArgs portalCoreArgs)
        {
            if(!Initialise(portalCoreArgs))
            {
                throw new Exception(GetLastError());
            }
        }

        /// <summary>
        /// Wires in both access objects and initialises them with their own argument sets. It
        /// returns false, with the reason in ErrorMessage, if either initialisation fails or
        /// anything throws. A null argument object is one such case, because its members are read
        /// inside the try. The parameterless constructor needs this call before GetData or
        /// SendData, since every step uses both objects.
        /// </summary>
        public bool Initialise(
            PortalCoreArgs /*IN*/ portalCoreArgs)
        {
            try
            {
                // Both fields are assigned before either object is initialised. If initialisation
                // then fails, the instance still holds the new, uninitialised objects.
                _portalDataAccess = portalCoreArgs.PortalDataAccess;
                _gatewayAccess = portalCoreArgs.GatewayAccess;

                // The data layer is initialised first. If it fails, the gateway object is never
                // initialised.
                if (!_portalDataAccess.Initialise(portalCoreArgs.PortalDataAccessArgs))
                {
                    return Failure("Initialise", "Initialise Portal Data Access failed with error: " + _portalDataAccess.GetLastError());
                }
                if (!_gatewayAccess.Initialise(portalCoreArgs.GatewayAccessArgs))
                {
                    return Failure("Initialise", "Initialise Gateway Access failed with error: " + _gatewayAccess.GetLastError());
                }
                return true;
            }
            catch (Exception ev)
            {
                return Failure("Initialise", ev);
            }
        }

        #endregion  //CONSTRUCTORS

        #region EXTERNAL OBJECTS
        /// <summary>
        /// Gives derived classes access to the data layer. The setter only swaps the reference; an
        /// object assigned here does not go through Initialise.
        /// </summary>
        protected IPortalDataAccess PortalDataAccess
        {
            get { return _portalDataAccess; }
            set { _portalDataAccess = value; }
        }

        /// <summary>
        /// Same as PortalDataAccess but for the gateway client. A replacement only receives the
        /// address and timeout if LoadSettings runs afterwards.
        /// </summary>
        protected IGatewayAccess GatewayAccess
        {
            get { return _gatewayAccess; }
            set { _gatewayAccess = value; }
        }
        #endregion  //EXTERNAL OBJECTS

        #region STATE MACHINE:PUBLIC
        #region COMMON
        /// <summary>
        /// Reads settings from portal storage into _portalSettings, then configures the gateway
        /// from them. The steps are: check that the store exists, open, load, close, then set the
        /// gateway address and timeout. Any failure returns false and leaves _settingsLoaded false,
        /// so the next run tries again.
        /// </summary>
        private bool LoadSettings()
        {
            try
            {
                bool dataStorageExists = false;
                string dataStoreName = "";
                // Existence is checked before opening a connection, so a missing store gives a
                // message naming the store instead of a generic open error.
                if (!_portalDataAccess.DataStorageExists(ref dataStorageExists, ref dataStoreName))
                {
                    return Failure("LoadSettings", _portalDataAccess.GetLastError());
                }
                if (!dataStorageExists)
                {
                    return Failure("LoadSettings", "Portal data storage does not exist (" + dataStoreName + ")");
                }

                if (!OpenDataAccessConnection())
                {
                    return Failure("LoadSettings", _portalDataAccess.GetLastError());
                }
                // The field itself is passed by ref, so the data layer fills in _portalSettings
                // directly.
                if (!_portalDataAccess.LoadSettings(ref _portalSettings))
                {
                    // The load error is captured before closing, because a failed close would
                    // replace the data layer's last error. Its text is then appended rather than
                    // lost.
                    _lclErrorMessage = _portalDataAccess.GetLastError();
                    if (!CloseDataAccessConnection())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
                    }
                    return Failure("LoadSettings", _lclErrorMessage);
                }
                if (!CloseDataAccessConnection())
                {
                    return Failure("LoadSettings", _portalDataAccess.GetLastError());
                }
                // The gateway is configured only after the settings were read and the connection
                // closed. The flag is set last, so an exception at any earlier point leaves the
                // instance marked as not loaded.
                _gatewayAccess.SetGatewayIPAddress(_portalSettings.IPAddress);
                _gatewayAccess.SetGatewayTimeout(_portalSettings.Timeout);
                _settingsLoaded = true;
                return true;
            }
            catch (System.Exception ev)
            {
                // The exception path also closes the connection, so a throw after
                // OpenDataAccessConnection does not leave it open.
                return ExceptionHandlerCloseDA("LoadSettings", ev);
            }
        }

        /// <summary>
        /// Builds a fresh SettingsData filled with fixed default values. Both transaction states
        /// are Normal with ID 0, both last results are -99, there are three retries, and debug
        /// logging and the simple connector are off. The caller's reference is replaced with the
        /// new object rather than filled in.
        /// </summary>
        private bool GetDefaultSettings(ref SettingsData defaultSettings)
        {
            try
            {
                defaultSettings = new SettingsData();
                defaultSettings.Company = "ExampleCompany";
                defaultSettings.Username = "portaluser";
                defaultSettings.Password = "PASSWORD_PLACEHOLDER";
                defaultSettings.IPAddress = "http://203.0.113.10/GatewayWebService/GatewayWebService.asmx";
                defaultSettings.RecordSizeLimit = 75000;
                defaultSettings.Timeout = 20000;
                defaultSettings.LogFileLocation = "";
                defaultSettings.GetTransactionState = TransactionState.Normal;
                defaultSettings.GetTransactionID = 0;
                defaultSettings.SendTransactionState = TransactionState.Normal;
                defaultSettings.SendTransactionID = 0;
                defaultSettings.DebugLogLevel = false;
                defaultSettings.UseSimpleHTTPConnector = false;
                defaultSettings.NoOfRetries = 3;
                defaultSettings.LastGetResult = -99;
                defaultSettings.LastSendResult = -99;
                return true;
            }
            catch (System.Exception ev)
            {
                return Failure("GetDefaultSettings", ev);
            }
        }


        #endregion //COMMON

        #region GET

        /// <summary>
        /// Looks up the staged outgoing row for one record number and returns its payload, message
        /// ID and destination for SendRecordToService. Exactly one row must match: zero matches, or
        /// two rows with the same record number, is a failure.
        /// </summary>
        private bool BuildOutgoingRecord(
            int recordNo,
            int TransID,
            ref int messageID,
            ref string destination,
            ref byte[] messageData)
        {
            try
            {
                if (!OpenDataAccessConnection())
                {
                    return Failure("BuildOutgoingRecord", _portalDataAccess.GetLastError());
                }

                List<OutgoingTransfersData> outgoingTransfersData = null;
                // Rows are selected by record number only. The record numbers come from
                // DeconstructMessages, which numbers them 1..N for the current transaction.
                if (!_portalDataAccess.LoadOutgoingTransfers(
                    recordNo,
                    ref outgoingTransfersData))
                {
                    _lclErrorMessage = _portalDataAccess.GetLastError();
                    if (!CloseDataAccessConnection())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
                    }
                    return Failure("BuildOutgoingRecord", _lclErrorMessage);
                }
                // The connection is closed before the row count is checked, so the count failure
                // below returns with nothing left open.
                if (!CloseDataAccessConnection())
                {
                    return Failure("BuildOutgoingRecord", _portalDataAccess.GetLastError());
                }
                // For example, if record 4 had been inserted twice, Count is 2 and the error reads
                // "Found 2 Outgoing Transfers with a Record No of 4. Expected 1".
                if (outgoingTransfersData.Count != 1)
                {
                    return Failure("BuildOutgoingRecord", string.Format("Cannot create message to send: Found {0} Outgoing Transfers with a Record No of {1}.  Expected 1"
                        , outgoingTransfersData.Count.ToString()
                        , recordNo.ToString()));
                }
                messageData = outgoingTransfersData[0].MessageData;
                messageID = outgoingTransfersData[0].MessageID;
                destination = outgoingTransfersData[0].Destination;
                return true;
            }
            catch (System.Exception ev)
            {
                return Failure("BuildOutgoingRecord", ev.ToString());
            }
        }

        /// <summary>
        /// Runs one Get cycle and returns a result code instead of throwing. The steps are: clear
        /// the stored result, load settings if needed, read the stored Get state, and finish a
        /// previous Failed or Succeeded transaction. It then attempts a new or resumed transaction,
        /// finishes it, saves the last gateway record number as the run result and sets the last
        /// error text. Each failing step appends its own error to a local message before returning.
        /// </summary>
        public GetSendResult GetData()
        {
            int transID = 0;
            TransactionState transState = TransactionState.Normal;
            GetSendResult getDataResult = GetSendResult.UnknownError;
            string lclErrorMessage;

            try
            {
                // Clearing comes first, so a stored result is never left over from the previous
                // run while this one is in progress. No run result is saved on this early exit.
                if (!ClearRunResult(TransactionType.Get))
                {
                    ErrorMessage.SetLastError("GetData", GetLastError());
                    return GetSendResult.ClearRunResultFailed;
                }
                // Settings are loaded once per instance. Later runs reuse _portalSettings even if
                // storage has changed.
                if (!_settingsLoaded)
                {
                    if (!LoadSettings())
                    {
                        lclErrorMessage = GetLastError();
                        // Even a failed run tries to record its outcome. Here _getDataResponse may
                        // still be null, in which case SavePortalResult stores -99.
                        if (!SavePortalResult(TransactionType.Get))
                        {
                            lclErrorMessage = lclErrorMessage + ", then failed to save 'Get' Portal Result with error: " + GetLastError();
                        }
                        ErrorMessage.SetLastError("GetData", lclErrorMessage);
                        return GetSendResult.LoadEnvironmentFailed;
                    }
                }

                NotifyCallerOfProgress("GetData", "##GetData Started");
                // The state is read fresh from storage on each run. Earlier runs, or steps in this
                // run, update it there and not in _portalSettings.
                if (!RetrieveTransactionState(
                    TransactionType.Get,
                    ref transState,
                    ref transID))
                {
                    lclErrorMessage = GetLastError();
                    if (!SavePortalResult(TransactionType.Get))
                    {
                        lclErrorMessage = lclErrorMessage + ", then failed to save 'Get' Portal Result with error: " + GetLastError();
                    }
                    ErrorMessage.SetLastError("GetData", lclErrorMessage);
                    return GetSendResult.RetrieveTransactionStateFailed;
                }

                // A Failed or Succeeded state means the previous transaction was never closed with
                // the gateway. It has to be finished, as a rollback or a commit request, before a
                // new one may start. Normal and Ongoing skip straight to AttemptGetTransaction.
                if (transState == TransactionState.Failed ||
                    transState == TransactionState.Succeeded)
                {
                    // FinishGetTransaction returns true even for bad outcomes and puts the outcome
                    // in getDataResult. A false return means it threw, and the branch at the else
                    // handles that.
                    if (FinishGetTransaction(
                        transState,
                        transID,
                        ref _getDataResponse,
                        ref getDataResult))
                    {
                        int previousTransID = transID;
                        switch (getDataResult)
                        {
                            // Busy, timeout and exception outcomes leave the stored Failed or
                            // Succeeded state untouched and stop the run. The next run will try to
                            // finish the same transaction again.
                            case GetSendResult.GatewayBusy:
                            case GetSendResult.Timeout:
                            case GetSendResult.Exception:
                            lclErrorMessage = string.Format("Failed to finish previous transaction (ID {0}) with result: {1} and error: {2}"
                                , transID.ToString()
                                , getDataResult.ToString()
                                , GetLastError());
                            if (!SavePortalResult(TransactionType.Get))
                            {
                                lclErrorMessage = lclErrorMessage + ", then failed to save 'Get' Portal Result with error: " + GetLastError();
                            }
                            ErrorMessage.SetLastError("GetData", lclErrorMessage);
                            return getDataResult;
                            // Any other outcome, such as Success, TransactionRolledBack or
                            // GatewayError, counts as the previous transaction being closed. The
                            // state is reset to Normal with ID 0 so the attempt below starts a new
                            // transaction. A failed store is only reported.
                            default:
                                transState = TransactionState.Normal;
                                transID = 0;
                                if (!StoreTransactionState(
                                    TransactionType.Get,
                                    transState,
                                    transID))
                                {
                                    NotifyCallerOfError("GetData", string.Format("StoreTransactionState failed for state '{0}' and Transaction ID {1} with error: {2}"
                                        , transState.ToString()
                                        , transID.ToString()
                                        , GetLastError()));
                                }
                                break;
                        }
                        // previousTransID was captured before transID was reset to 0, so these
                        // progress messages still name the transaction that was finished.
                        if(getDataResult == GetSendResult.Success)
                        {
                            NotifyCallerOfProgress("GetData", string.Format("Previous Transaction {0} completed with success."
                                , previousTransID.ToString()));
                        }
                        else 
                        {
                            NotifyCallerOfProgress("GetData", string.Format("Previous Transaction {0} completed with result {1} and error: {2}"
                                , previousTransID.ToString()
                                , getDataResult.ToString()
                                , GetLastError()));
                        }
                    }
                    else
                    {
                        // FinishGetTransaction returns false only from its catch block, which also
                        // sets getDataResult to Exception. That value is what gets returned here.
                        lclErrorMessage = string.Format("Failed to finish previous transaction (ID {0}) with error: {1}", transID.ToString(), GetLastError());
                        if (!SavePortalResult(TransactionType.Get))
                        {
                            lclErrorMessage = lclErrorMessage + ", then failed to save 'Get' Portal Result with error: " + GetLastError();
                        }
                        ErrorMessage.SetLastError("GetData", lclErrorMessage);
                        return getDataResult;
                    }
                }

                // A false return, meaning AttemptGetTransaction threw, is only reported. The run
                // carries on and the result code decides what happens next.
                if (!AttemptGetTransaction(ref transState, ref transID, ref _getDataResponse, ref getDataResult))
                {
                    NotifyCallerOfError("GetData", string.Format("AttemptGetTransaction failed with result: {0} and error: {1}"
                        , getDataResult.ToString()
                        , GetLastError()));
                }
                if (getDataResult != GetSendResult.Success)
                {
                    NotifyCallerOfError("GetData", string.Format("AttemptGetTransaction failed with result: {0} and error: {1}"
                        , getDataResult.ToString()
                        , GetLastError()));
                }
                // Gateway error, busy and timeout end the run before any finishing step.
                // AttemptGetTransaction has already stored Normal/0 for a gateway error. For busy
                // and timeout it left the state Ongoing, so the next run resumes from the next
                // unstaged record.
                switch (getDataResult)
                {
                    case GetSendResult.GatewayError:
                    case GetSendResult.GatewayBusy:
                    case GetSendResult.Timeout:
                        lclErrorMessage = string.Format("Get Transaction (ID {0}) failed with result: {1}"
                        , transID.ToString()
                        , getDataResult.ToString());
                        if (!SavePortalResult(TransactionType.Get))
                        {
                            lclErrorMessage = lclErrorMessage + ", then failed to save 'Get' Portal Result with error: " + GetLastError();
                        }
                        ErrorMessage.SetLastError("GetData", lclErrorMessage);
                        return getDataResult;
                }

                // Finishes what the attempt left behind. Succeeded sends record 0 to close the
                // transaction with the gateway, or short-circuits when the ID is 0; Failed sends
                // record -1 to have it rolled back.
                if (FinishGetTransaction(transState, transID, ref _getDataResponse, ref getDataResult))
                {

                    // As with the previous transaction, busy, timeout and exception keep the
                    // stored state for a retry on the next run. Every other outcome resets the
                    // state to Normal/0.
                    switch (getDataResult)
                    {
                        case GetSendResult.GatewayBusy:
                        case GetSendResult.Timeout:
                        case GetSendResult.Exception:
                            break;
                        default:
                            transState = TransactionState.Normal;
                            transID = 0;
                            if (!StoreTransactionState(
                                TransactionType.Get,
                                transState,
                                transID))
                            {
                                NotifyCallerOfError("GetData", string.Format("StoreTransactionState failed for state '{0}' and Transaction ID {1} with error: {2}"
                                    , transState.ToString()
                                    , transID.ToString()
                                    , GetLastError()));
                            }
                            break;
                    }
                    if (getDataResult == GetSendResult.Success)
                    {
                        // transID was reset to 0 in the default branch above, so a successful
                        // finish reports ID 0 here.
                        lclErrorMessage = string.Format("Finish Get Transaction (ID {0}) succeeded", transID.ToString());
                    }
                    else
                    {
                        lclErrorMessage = string.Format("Finish Get Transaction (ID {0}) failed with result {1} and error: {2}"
                        , transID.ToString()
                        , getDataResult.ToString()
                        , GetLastError());
                    }
                    // The run result is saved on every exit from this branch. It is taken from the
                    // last gateway response held in _getDataResponse.
                    if (!SavePortalResult(TransactionType.Get))
                    {
                        lclErrorMessage = lclErrorMessage + ", then failed to save 'Get' Portal Result with error: " + GetLastError();
                    }
                    ErrorMessage.SetLastError("GetData", lclErrorMessage);
                    return getDataResult;
                }
                else
                {
                    // Reached only when FinishGetTransaction threw. The run result is still saved
                    // before Exception is returned.
                    lclErrorMessage = string.Format("Finish Get Transaction (ID {0}) failed with error: {1}"
                        , transID.ToString()
                        , GetLastError());
                    if (!SavePortalResult(TransactionType.Get))
                    {
                        lclErrorMessage = lclErrorMessage + ", then failed to save 'Get' Portal Result with error: " + GetLastError();
                    }
                    ErrorMessage.SetLastError("GetData", lclErrorMessage);
                    return GetSendResult.Exception;
                }
            }
            catch (System.Exception ev)
            {
                // The full exception text, including its stack trace, becomes the last error. The
                // run result is still saved.
                lclErrorMessage = ev.ToString();
                if (!SavePortalResult(TransactionType.Get))
                {
                    lclErrorMessage = lclErrorMessage + ", then failed to save 'Get' Portal Result with error: " + GetLastError();
                }
                ErrorMessage.SetLastError("GetData", lclErrorMessage);
                return GetSendResult.Exception;
            }
        }

        //transState
        //  Normal
        //  Ongoing
        //transID
        //  ignore if Normal
        //  mostly 0 (zero - no messages)
        private bool AttemptGetTransaction(
            ref TransactionState transState,
            ref int transID,
            ref GetDataResponse getDataResponse,
            ref GetSendResult getDataResult)
        {
            // recordNo starts at 1 for a new transaction and is replaced when an Ongoing
            // transaction is resumed. transactionSuccess starts true; ProcessGetRecordResponse
            // clears it on refusals and mismatches, which ends the request loop.
            bool allRecordsRetrieved = false;
            int noOfRecords = 0;
            bool transactionSuccess = true;
            int recordNo = 1;
            try
            {
                string lclErrorMessage = "";
                // The last error is cleared, so any GetLastError read later in this attempt
                // reflects only errors raised during it.
                ErrorMessage.SetLastError("AttemptGetTransaction", "");

                // An interrupted transaction resumes after the highest record already staged
                // locally, not from record 1.
                if (transState == TransactionState.Ongoing)
                {
                    int totalRecordsToSend = 0;
                    if (!RetrieveTransactionPosition(TransactionType.Get, ref recordNo, ref transID, ref totalRecordsToSend))
                    {
                        lclErrorMessage = GetLastError();
                        if (!RollBackGetTransaction())
                        {
                            lclErrorMessage = lclErrorMessage + ", then failed to rollback Get Transaction with error: " + GetLastError();
                        }
                        // If the position cannot be worked out, the staged records are discarded
                        // and the state is stored as Failed. The finishing step then asks the
                        // gateway to roll the transaction back.
                        transState = TransactionState.Failed;
                        if (!StoreTransactionState(TransactionType.Get, transState, transID))
                        {
                            lclErrorMessage = lclErrorMessage + ", then failed to store TransactionState with error: " + GetLastError();
                        }
                        ErrorMessage.SetLastError("AttemptGetTransaction", lclErrorMessage);
                        getDataResult = GetSendResult.RetrieveTransactionPositionFailed;
                        // Returns true because the failure was handled. The caller reads the
                        // outcome from getDataResult.
                        return true;
                    }
                }

                // Ongoing is stored before the first request. If the process stops mid-transfer,
                // the next run takes the resume path above.
                transState = TransactionState.Ongoing;
                if (!StoreTransactionState(TransactionType.Get, transState, transID))
                {
                    NotifyCallerOfError("AttemptGetTransaction", string.Format("StoreTransactionState failed for state '{0}' and Transaction ID {1} with error: {2}"
                        , transState.ToString()
                        , transID.ToString()
                        , GetLastError()));
                }
                // One iteration requests one record, processes the answer, then moves on to the
                // next record number. It stops when the gateway reports no more records or the
                // response handler clears transactionSuccess.
                while (!allRecordsRetrieved && transactionSuccess)
                {
                    // The counter runs from NoOfRetries down to 0, so a record gets NoOfRetries +
                    // 1 attempts, with a two-second pause after each failed one. With NoOfRetries
                    // = 3 there are attempts at i = 3, 2, 1 and 0; if all fail, the loop leaves i
                    // at -1.
                    int i = _portalSettings.NoOfRetries;
                    for (; i > -1; i--)  //will break early if success
                    {
                        if (GetRecordFromService(recordNo, ref transID, ref getDataResponse, ref allRecordsRetrieved))
                        {
                            break;
                        }
                        else
                        {
                            NotifyCallerOfError("AttemptGetTransaction", GetLastError());
                            NotifyCallerOfProgress("AttemptGetTransaction", "Retry... Retries Left:  " + i.ToString());
                            Thread.Sleep(2000);
                        }
                    }
                    // Only transport failures, meaning an exception or a null response, use up
                    // retries. Once they are exhausted the result is Timeout and the stored state
                    // stays Ongoing for the next run.
                    if (i == -1)
                    {
                        getDataResult = GetSendResult.Timeout;
                        ErrorMessage.SetLastError("AttemptGetTransaction", string.Format("Failed to get records from web service '{0}' after {1} retries.  {2} record(s) retrieved"
                            , _portalSettings.IPAddress
                            , _portalSettings.NoOfRetries.ToString()
                            , noOfRecords.ToString()));
                        return true;
                    }
                    // A false return means the response could not be handled. Staged data may be
                    // inconsistent, so the state is stored as Failed and the finishing step
                    // requests a rollback.
                    if (!ProcessGetRecordResponse(recordNo, ref transID, ref getDataResponse, ref allRecordsRetrieved, ref transactionSuccess))
                    {
                        lclErrorMessage = GetLastError();
                        transState = TransactionState.Failed;  //contaminated transaction, should be rolled back
                        if (!StoreTransactionState(TransactionType.Get, transState, transID))
                        {
                            lclErrorMessage = lclErrorMessage + ", then failed to store TransactionState with error: " + GetLastError();
                        }
                        ErrorMessage.SetLastError("AttemptGetTransaction", lclErrorMessage);
                        getDataResult = GetSendResult.ProcessRecordResponseFailed;
                        return true;
                    }
                    if (!transactionSuccess)
                    {
                        NotifyCallerOfError("AttemptGetTransaction", GetLastError());
                    }
                    // Any negative record number from the gateway ends the attempt here, after
                    // ProcessGetRecordResponse has already handled it.
                    if (_serverRecordNo < 0)
                    {
                        // -100 is the busy answer: the state stays Ongoing and the transaction ID
                        // is kept, so a later run can continue. Any other negative value resets
                        // the stored state to Normal with ID 0.
                        if (_serverRecordNo != -100)
                        {
                            transState = TransactionState.Normal;
                            transID = 0;
                            lclErrorMessage = string.Format("Gateway Error");
                            if (!StoreTransactionState(TransactionType.Get, transState, transID))
                            {
                                lclErrorMessage = lclErrorMessage + ", then failed to store TransactionState with error: " + GetLastError();
                            }
                            getDataResult = GetSendResult.GatewayError;
                        }
                        else
                        {
                            lclErrorMessage = string.Format("Gateway Busy");
                            getDataResult = GetSendResult.GatewayBusy;
                        }
                        ErrorMessage.SetLastError("AttemptGetTransaction", lclErrorMessage);
                        return true;
                    }
                    // noOfRecords counts every processed response, including the final one that
                    // reports no more records. recordNo moves on to the next record to request.
                    noOfRecords++;
                    recordNo++;
                }
                // An ID of 0 after the loop means the gateway never opened a transaction, for
                // example when it answered the first request (1, 0) with (0, 0). Nothing was
                // staged, so Succeeded/0 is stored, and FinishGetTransaction reports "no messages"
                // without calling the gateway.
                if (transID == 0)
                {
                    transState = TransactionState.Succeeded;
                    if (!StoreTransactionState(TransactionType.Get, transState, transID))
                    {
                        NotifyCallerOfError("AttemptGetTransaction", GetLastError());
                    }
                    getDataResult = GetSendResult.Success;
                    return true;
                }
                // One is subtracted for the final "no more records" response. For example, three
                // stored records plus the closing response give noOfRecords = 4, and "3 record(s)
                // retrieved" is reported.
                NotifyCallerOfProgress("AttemptGetTransaction", string.Format("{0} record(s) retrieved", (noOfRecords - 1).ToString()));
                // Local assembly into the inbox happens before the gateway is told to commit. If
                // it fails, the staging rows are cleared and the state is stored as Failed, so the
                // finishing step asks the gateway to roll back.
                if (!CommitGetTransaction(transID))
                {
                    lclErrorMessage = string.Format("Commit Transaction (TransID {0} RecordNo {1}) failed with error: {2}", transID.ToString(), recordNo.ToString(), GetLastError());
                    if (!RollBackGetTransaction())
                    {                        
                        lclErrorMessage += string.Format(", then failed to rollback transaction with error: {0}", GetLastError());
                    }
                    transState = TransactionState.Failed;
                    if (!StoreTransactionState(TransactionType.Get, transState, transID))
                    {
                        lclErrorMessage = lclErrorMessage + ", then failed to store TransactionState with error: " + GetLastError();
                    }
                    ErrorMessage.SetLastError("AttemptGetTransaction", lclErrorMessage);
                    getDataResult = GetSendResult.CommitTransactionFailed;
                    return true;
                }
                else
                {
                    // Succeeded with the real transaction ID makes FinishGetTransaction send
                    // record 0, which closes the transaction on the gateway side.
                    transState = TransactionState.Succeeded;
                    if (!StoreTransactionState(TransactionType.Get, transState, transID))
                    {
                        NotifyCallerOfError("AttemptGetTransaction", "Success, but final StoreTransactionState failed with error: " + GetLastError());
                    }
                    getDataResult = GetSendResult.Success;
                    return true;
                }

            }
            catch (System.Exception ev)
            {
                // The result code is set before Failure so the caller sees Exception along with
                // the false return.
                getDataResult = GetSendResult.Exception;
                return Failure("AttemptGetTransaction", ev);
            }

        }

        //Transaction States:
        //  Normal
        //  Ongoing
        //  Failed
        private bool FinishGetTransaction(
            TransactionState transState,
            int transID,
            ref GetDataResponse getDataResponse,
            ref GetSendResult getDataResult)
        {
            // Record 0 is the closing request for a completed transaction. Record -1, used for the
            // Failed state, asks the gateway to roll it back. allRecordsRetrieved starts true
            // because nothing more is fetched here.
            int requestRecordNo = 0;
            bool allRecordsRetrieved = true;
            try
            {
                // A Succeeded state with ID 0 means no transaction was ever opened, so the gateway
                // is not contacted.
                if (transState == TransactionState.Succeeded &&
                    transID == 0)
                {//Nothing to do here - gateway thinks we have everything (need to prove the negative)
                    NotifyCallerOfProgress("FinishGetTransaction", string.Format("No messages were found to retrieve.", new object[] { }));
                    getDataResult = GetSendResult.Success;
                    return true;
                }

                if (transState == TransactionState.Failed)
                {
                    requestRecordNo = -1;
                }

                // The loop makes at most three requests with no pause between them. A transport
                // failure uses one up, and so does a response that matches none of the cases
                // below. After three, the result is Timeout.
                for (int i = 0; i < 3; i++) //Hardcoded retry maxiumum of 3, should equal NoOfRetries setting (maxRetry irrelavant if Record No = -1)
                {
                    if (GetRecordFromService(requestRecordNo, ref transID, ref getDataResponse, ref allRecordsRetrieved))
                    {
                        bool transactionSuccess = false;
                        // The response goes through the same handler as normal records. For
                        // request 0 or -1 it only records the values and may roll back local
                        // staging rows; it does not store any records.
                        if (!ProcessGetRecordResponse(requestRecordNo, ref transID, ref getDataResponse, ref allRecordsRetrieved, ref transactionSuccess))
                        {
                            ErrorMessage.SetLastError("FinishGetTransaction", GetLastError());
                            getDataResult = GetSendResult.Exception;
                            return true; //Function Success Exit Point
                        }

                        // The decision is based on the record number the gateway returned, read
                        // from the response rather than from _serverRecordNo.
                        int serverRecordNo = getDataResponse.RecordNo;
                        // For request 0, an answer of 0 means the gateway accepted the close.
                        if (requestRecordNo == 0 && serverRecordNo == 0)
                        {//Nothing to do here - gateway thinks we have everything (need to prove the negative)
                            getDataResult = GetSendResult.Success;
                            return true; //Function Success Exit Point
                        }
                        // The range excludes its bounds. For example, -5 gives GatewayError, while
                        // -99 and -100 fall through to later checks.
                        if (requestRecordNo == 0 && serverRecordNo > -99 && serverRecordNo < 0)
                        {//There's been a server error - bounce back
                            getDataResult = GetSendResult.GatewayError;
                            return true; //Function Success Exit Point
                        }

                        // For request -1, both an answer of 0 and an ordinary negative answer are
                        // treated as the transaction being rolled back.
                        if (requestRecordNo == -1 && serverRecordNo == 0)
                        {//Transaction successfully rolled back
                            getDataResult = GetSendResult.TransactionRolledBack;
                            return true; //Function Success Exit Point
                        }
                        if (requestRecordNo == -1 && serverRecordNo > -99 && serverRecordNo < 0)
                        {//Transaction successfully rolled back
                            getDataResult = GetSendResult.TransactionRolledBack;
                            return true; //Function Success Exit Point
                        }
                        // A busy answer to either request is returned as GatewayBusy. GetData then
                        // keeps the stored state, so the same finish is tried on the next run.
                        if (serverRecordNo == -100)
                        {
                            getDataResult = GetSendResult.GatewayBusy;
                            return true; //Function Success Exit Point
                        }

                    }
                    else
                    {
                        NotifyCallerOfError("FinishGetTransaction", GetLastError());
                    }
                }
                //3 Retries have failed
                getDataResult = GetSendResult.Timeout;
                // Three attempts without a decisive answer end here. The stored state is not
                // changed by this method.
                return true;
            }
            catch (System.Exception ev)
            {
                getDataResult = GetSendResult.Exception;
                // Failure's result is returned. This is the only false exit, and the caller treats
                // it as an Exception outcome.
                return Failure("FinishGetTransaction", ev); //Exception Handled, Function failed - bad news!
            }
        }

        //Transaction State:
        //  Success confirmed by service;
        private bool CommitGetTransaction(int transID)
        {
            try
            {
                // Assembles every staged message of the transaction into inbox rows. The inbox
                // insert happens inside one database transaction, and the staging rows are deleted
                // only after it commits.
                if (!OpenDataAccessConnection())
                {
                    return Failure("CommitGetTransaction", _portalDataAccess.GetLastError());
                }                

                //Extract message data (from incoming)
                List<IncomingTransfersData> incomingTransfersData = null;
                List<IncomingTransfersData> distinctIncomingTransfersData = null;

                // The distinct message ID and source pairs are read before the database
                // transaction begins. Each pair becomes one inbox message.
                if (!_portalDataAccess.LoadDistinctIncomingTransfers(ref distinctIncomingTransfersData))
                {
                    _lclErrorMessage = _portalDataAccess.GetLastError();
                    if (!CloseDataAccessConnection())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
                    }
                    return Failure("CommitGetTransaction", _lclErrorMessage);
                }                

                // The transaction name matches the name the catch block passes to
                // ExceptionHandlerRollbackTCloseDA. That handler can then find the open
                // transaction with IsInTransaction and roll it back.
                if (!_portalDataAccess.BeginTransaction("CommitGetTransaction"))
                {
                    _lclErrorMessage = _portalDataAccess.GetLastError();
                    if (!CloseDataAccessConnection())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
                    }
                    return Failure("CommitGetTransaction", _lclErrorMessage);
                }

                //Build inbox records
                List<InboxData> inboxData = new List<InboxData>();
                int distinctRecordsCoount = distinctIncomingTransfersData.Count;
                for (int i = 0; i < distinctRecordsCoount; i++)
                {
                    int messageID = distinctIncomingTransfersData[i].MessageID;
                    string source = distinctIncomingTransfersData[i].Source;

                    //Extract message data
                    incomingTransfersData = null;
                    // Fetches all staged records for one message of this transaction.
                    if (!_portalDataAccess.LoadIncomingTransfers(
                        messageID,
                        source,
                        transID,
                        ref incomingTransfersData))
                    {
                        _lclErrorMessage = _portalDataAccess.GetLastError();
                        if (!_portalDataAccess.RollbackTransaction("CommitGetTransaction"))
                        {
                            _lclErrorMessage = _lclErrorMessage + ", then failed to rollback with error: " + _portalDataAccess.GetLastError();
                        }
                        if (!CloseDataAccessConnection())
                        {
                            _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
                        }
                        return Failure("CommitGetTransaction", _lclErrorMessage);
                    }
                    // The records' bytes are joined in the order the data layer returns them. For
                    // example, a message staged as three records of 100, 100 and 40 bytes becomes
                    // one 240-byte inbox payload.
                    ByteHolder messageData = new ByteHolder();
                    int incomingRecordCount = incomingTransfersData.Count;
                    for (int j = 0; j < incomingRecordCount; j++)
                    {
                        messageData.AppendBytes(incomingTransfersData[j].MessageData);
                    }
                    InboxData ib = new InboxData();
                    ib.MessageID = messageID;
                    ib.Source = source;
                    ib.MessageData = messageData.GetBytes();
                    inboxData.Add(ib);
                }

                // All inbox rows are inserted in one call inside the transaction, so either every
                // message of the transaction lands in the inbox or, after rollback, none does.
                if (!_portalDataAccess.InsertInboxData(inboxData))
                {
                    _lclErrorMessage = _portalDataAccess.GetLastError();
                    if (!_portalDataAccess.RollbackTransaction("CommitGetTransaction"))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback with error: " + _portalDataAccess.GetLastError();
                    }
                    if (!CloseDataAccessConnection())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
                    }
                    return Failure("CommitGetTransaction", _lclErrorMessage);
                }
                
                // If the commit itself fails, a rollback is still attempted so the data layer is
                // not left with an open transaction.
                if (!_portalDataAccess.CommitTransaction("CommitGetTransaction"))
                {
                    _lclErrorMessage = _portalDataAccess.GetLastError();
                    if (!_portalDataAccess.RollbackTransaction("CommitGetTransaction"))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback with error: " + _portalDataAccess.GetLastError();
                    }
                    if (!CloseDataAccessConnection())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
                    }
                    return Failure("CommitGetTransaction", _lclErrorMessage);
                }

                // The staging rows are removed only after the inbox commit succeeds. A failure
                // before that point leaves them in place for a rollback or a resumed run.
                if (!_portalDataAccess.DeleteIncomingTransfers())
                {
                    _lclErrorMessage = _portalDataAccess.GetLastError();
                    if (!CloseDataAccessConnection())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
                    }
                    return Failure("CommitGetTransaction", _lclErrorMessage);
                }
                if (!CloseDataAccessConnection())
                {
                    return Failure("CommitGetTransaction", _portalDataAccess.GetLastError());
                }
                // The count reported is the number of distinct messages, not the number of
                // records.
                NotifyCallerOfProgress("CommitGetTransaction", string.Format("Transaction (ID {0}, {1} message(s)) Committed Successfully."
                    , transID.ToString()
                    , distinctRecordsCoount.ToString()));
                return true;
            }
            catch (System.Exception ev)
            {
                // Rolls back the named transaction if it is still open, closes the connection and
                // returns false.
                return ExceptionHandlerRollbackTCloseDA("CommitGetTransaction", ev);
            }
        }

        #endregion //GET

        #region SEND


        /// <summary>
        /// Runs one Send cycle and returns a result code instead of throwing. The steps are: clear
        /// the stored result, load settings if needed, read the stored Send state and finish a
        /// previous Failed or Succeeded transaction. It then attempts a send and finishes it, which
        /// commits locally on the gateway's "0" answer, and saves _serverResponse as the run
        /// result.
        /// </summary>
        public GetSendResult SendData()
        {
            // Sending always starts from record 1. AttemptSendTransaction replaces this with the
            // stored position when it resumes an Ongoing transaction.
            int recordNo = 1;
            int transID = 0;
            TransactionState transState = TransactionState.Normal;
            // Reset so that the saved run result reflects only answers received during this run.
            _serverResponse = -99;
            GetSendResult getSendResult = GetSendResult.UnknownError;

            try
            {
                if (!ClearRunResult(TransactionType.Send))
                {
                    ErrorMessage.SetLastError("SendData", GetLastError());
                    return GetSendResult.ClearRunResultFailed;
                }
                if (!_settingsLoaded)
                {
                    if (!LoadSettings())
                    {
                        _lclErrorMessage = GetLastError();
                        if (!SavePortalResult(TransactionType.Send))
                        {
                            _lclErrorMessage = _lclErrorMessage + ", then failed to save 'Send' Portal Result with error: " + GetLastError();
                        }
                        ErrorMessage.SetLastError("SendData", _lclErrorMessage);
                        return GetSendResult.LoadEnvironmentFailed;
                    }
                }

                NotifyCallerOfProgress("SendData", "##SendData Started");
                if (!RetrieveTransactionState(
                    TransactionType.Send,
                    ref transState,
                    ref transID))
                {
                    _lclErrorMessage = GetLastError();
                    if (!SavePortalResult(TransactionType.Send))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to save 'Send' Portal Result with error: " + GetLastError();
                    }
                    ErrorMessage.SetLastError("SendData", _lclErrorMessage);
                    return GetSendResult.RetrieveTransactionStateFailed;
                }

                // As in GetData, a transaction left Failed or Succeeded must be closed with the
                // gateway before new records are sent.
                if (transState == TransactionState.Failed ||
                    transState == TransactionState.Succeeded)
                {
                    if (FinishSendTransaction(transState, transID, ref getSendResult))
                    {
                        int previousTransID = transID;
                        switch (getSendResult)
                        {
                            // CommitTransactionFailed, Exception, GatewayBusy and Timeout stop the
                            // run. FinishSendTransaction has already attempted a rollback and
                            // reset for most of these cases.
                            case GetSendResult.CommitTransactionFailed:
                            case GetSendResult.Exception:
                            case GetSendResult.GatewayBusy:
                            case GetSendResult.Timeout:
                            _lclErrorMessage = string.Format("Failed to finish previous transaction (ID {0}) with result: {1} and error: {2}"
                                , transID.ToString()
                                , getSendResult.ToString()
                                , GetLastError());
                            if (!SavePortalResult(TransactionType.Send))
                            {
                                _lclErrorMessage = _lclErrorMessage + ", then failed to save 'Send' Portal Result with error: " + GetLastError();
                            }
                            ErrorMessage.SetLastError("SendData", _lclErrorMessage);
                            return getSendResult;
                            // Any other outcome closes the previous transaction. The state is
                            // reset to Normal/0 before the new attempt.
                            default:
                            transState = TransactionState.Normal;
                            transID = 0;
                            if (!StoreTransactionState(
                                TransactionType.Send,
                                transState,
                                transID))
                            {
                                NotifyCallerOfError("SendData", string.Format("StoreTransactionState failed for state '{0}' and Transaction ID {1} with error: {2}"
                                    , transState.ToString()
                                    , transID.ToString()
                                    , GetLastError()));
                            }
                            break;
                        }
                        if (getSendResult == GetSendResult.Success)
                        {
                            NotifyCallerOfProgress("SendData", string.Format("Previous Transaction {0} completed with success."
                                , previousTransID.ToString()));
                        }
                        else
                        {
                            // Outcomes such as TransactionRolledBack or GatewayError are logged,
                            // and the run continues with a new transaction.
                            NotifyCallerOfProgress("SendData", string.Format("Previous Transaction {0} completed with result {1} and error: {2} but will continue anyway."
                                , previousTransID.ToString()
                                , getSendResult.ToString()
                                , GetLastError()));
                        }
                    }
                    else
                    {
                        // FinishSendTransaction returns false when it threw, or when a response
                        // could not be processed. Either way the run ends as Exception.
                        _lclErrorMessage = string.Format("Failed to finish previous transaction (ID {0}) with error: {1}", transID.ToString(), GetLastError());
                        if (!SavePortalResult(TransactionType.Send))
                        {
                            _lclErrorMessage = _lclErrorMessage + ", then failed to save 'Send' Portal Result with error: " + GetLastError();
                        }
                        ErrorMessage.SetLastError("SendData", _lclErrorMessage);
                        return GetSendResult.Exception;
                    }
                }

                // AttemptSendTransaction returns false only from its catch block. Every handled
                // problem comes back as true with a non-Success code.
                if (!AttemptSendTransaction(ref transState, recordNo, ref transID, ref getSendResult))
                {
                    _lclErrorMessage = GetLastError();
                    if (!SavePortalResult(TransactionType.Send))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to save 'Send' Portal Result with error: " + GetLastError();
                    }
                    ErrorMessage.SetLastError("SendData", _lclErrorMessage);
                    return GetSendResult.Exception;
                }
                // Any non-Success outcome ends the run. The error text was already set by the
                // attempt, so it is reused here as the start of the message.
                if (getSendResult != GetSendResult.Success)
                {
                    _lclErrorMessage = GetLastError();
                    if (!SavePortalResult(TransactionType.Send))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to save 'Send' Portal Result with error: " + GetLastError();
                    }
                    ErrorMessage.SetLastError("SendData", _lclErrorMessage);
                    return getSendResult;
                }

                // On a normal successful attempt, the state is Succeeded with the gateway's
                // transaction ID. The finish sends record 0, and a "0" answer triggers
                // CommitSendTransaction, which deletes the sent outbox items.
                if (FinishSendTransaction(transState, transID, ref getSendResult))
                {
                    // For the outcomes listed here the run stops. All other outcomes reset the
                    // stored state to Normal/0 before the result is saved.
                    switch (getSendResult)
                    {
                        case GetSendResult.CommitTransactionFailed:
                        case GetSendResult.Exception:
                        case GetSendResult.GatewayBusy:
                        case GetSendResult.Timeout:
                        _lclErrorMessage = string.Format("Finish Send Transaction (ID {0}) failed with result {1} and error: {2}"
                            , transID.ToString()
                            , getSendResult.ToString()
                            , GetLastError());
                        if (!SavePortalResult(TransactionType.Send))
                        {
                            _lclErrorMessage = _lclErrorMessage + ", then failed to save 'Send' Portal Result with error: " + GetLastError();
                        }
                        ErrorMessage.SetLastError("SendData", _lclErrorMessage);
                        return getSendResult;
                        default:
                            transState = TransactionState.Normal;
                            transID = 0;
                            if (!StoreTransactionState(
                                TransactionType.Send,
                                transState,
                                transID))
                            {
                                NotifyCallerOfError("SendData", string.Format("StoreTransactionState failed for state '{0}' and Transaction ID {1} with error: {2}"
                                    , transState.ToString()
                                    , transID.ToString()
                                    , GetLastError()));
                            }
                            break;
                    }
                    if (getSendResult == GetSendResult.Success)
                    {
                        _lclErrorMessage = string.Format("Finish Send Transaction (ID {0}) succeeded", transID.ToString());
                    }
                    else
                    {
                        _lclErrorMessage = string.Format("Finish Send Transaction (ID {0}) failed with result {1} and error: {2}"
                        , transID.ToString()
                        , getSendResult.ToString()
                        , GetLastError());
                    }
                    if (!SavePortalResult(TransactionType.Send))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to save 'Send' Portal Result with error: " + GetLastError();
                    }
                    ErrorMessage.SetLastError("SendData", _lclErrorMessage);
                    return getSendResult;
                }
                else
                {
                    _lclErrorMessage = string.Format("Finish Send Transaction (ID {0}) failed with error: {1}"
                        , transID.ToString()
                        , GetLastError());
                    if (!SavePortalResult(TransactionType.Send))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to save 'Send' Portal Result with error: " + GetLastError();
                    }
                    ErrorMessage.SetLastError("SendData", _lclErrorMessage);
                    return GetSendResult.Exception;
                }
            }
            catch (System.Exception ev)
            {
                // The exception text becomes the last error, and the run result is still saved.
                _lclErrorMessage = ev.ToString();
                if (!SavePortalResult(TransactionType.Send))
                {
                    _lclErrorMessage = _lclErrorMessage + ", then failed to save 'Send' Portal Result with error: " + GetLastError();
                }
                ErrorMessage.SetLastError("SendData", _lclErrorMessage);
                return GetSendResult.Exception;
            }
        }

        //Transaction States:
        //  Normal
        //  Ongoing
        private bool AttemptSendTransaction(
            ref TransactionState transState,
            int recordNo,
            ref int transID,
            ref GetSendResult getSendResult)
        {
            // The total is set either by RetrieveTransactionPosition, when resuming, or by
            // DeconstructMessages, when starting fresh. The send loop below runs until recordNo
            // goes past it.
            int totalRecordsToSend = 0;
            // The default outcome is UnknownError, so a path that forgets to set a result is
            // visible to the caller.
            getSendResult = GetSendResult.UnknownError;

            try
            {
                // Resuming recomputes both the next unsent record number and the total from the
                // staged rows.
                if (transState == TransactionState.Ongoing)
                {
                    if (!RetrieveTransactionPosition(TransactionType.Send, ref recordNo, ref transID, ref totalRecordsToSend))
                    {
                        _lclErrorMessage = GetLastError();
                        // The local staging rows are dropped without resetting the ID, because the
                        // state is stored as Failed with that ID right after. The finishing step
                        // then asks the gateway to roll back.
                        if (!RollBackSendTransaction(transID, false))
                        {
                            _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Send Transaction with error: " + GetLastError();
                        }
                        transState = TransactionState.Failed;
                        if (!StoreTransactionState(TransactionType.Send, transState, transID))
                        {
                            _lclErrorMessage = _lclErrorMessage + ", then failed to store TransactionState with error: " + GetLastError();
                        }
                        ErrorMessage.SetLastError("AttemptSendTransaction", _lclErrorMessage);
                        getSendResult = GetSendResult.RetrieveTransactionPositionFailed;
                        return true;
                    }
                }
                // A fresh transaction stages the next outbox message, but only if there is one.
                if (transState == TransactionState.Normal)
                {
                    bool recordExists = false;
                    if (!_portalDataAccess.OutboxDataExists(ref recordExists))
                    {
                        ErrorMessage.SetLastError("AttemptSendTransaction", _portalDataAccess.GetLastError());
                        getSendResult = GetSendResult.Exception;
                        return true;
                    }
                    // With nothing to send, Succeeded/0 is stored and Success is returned.
                    // FinishSendTransaction then short-circuits on ID 0 without contacting the
                    // gateway.
                    if (!recordExists)
                    {
                        transState = TransactionState.Succeeded;
                        if (!StoreTransactionState(TransactionType.Send, transState, transID))
                        {
                            ErrorMessage.SetLastError("AttemptSendTransaction", GetLastError());
                        }
                        getSendResult = GetSendResult.Success;
                        return true;
                    }
                    else
                    {
                        // Splits the outbox message into numbered staging rows and sets
                        // totalRecordsToSend.
                        if (!DeconstructMessages(ref totalRecordsToSend))
                        {
                            ErrorMessage.SetLastError("AttemptSendTransaction", GetLastError());
                            getSendResult = GetSendResult.DeconstructMessagesFailed;
                            return true;
                        }
                    }
                }



                // Ongoing is stored before any record goes out, so an interruption resumes at the
                // next unsent record.
                transState = TransactionState.Ongoing;
                if (!StoreTransactionState(TransactionType.Send, transState, transID))
                {
                    _lclErrorMessage = GetLastError();
                    if (!RollBackSendTransaction(transID, false))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Send Transaction with error: " + GetLastError();
                    }
                    ErrorMessage.SetLastError("AttemptSendTransaction", _lclErrorMessage);
                    getSendResult = GetSendResult.Exception;
                    return true;
                }
                // A position past record 1 needs a transaction ID to continue. For example,
                // recordNo 3 with transID 0 cannot be resumed, so the staging rows are dropped and
                // Exception is returned.
                if (recordNo != 1 && transID == 0)
                {
                    _lclErrorMessage = string.Format("Attempting to start a new transaction (ID {0}) with record number {1}", transID, recordNo);
                    if (!RollBackSendTransaction(transID, false))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Send Transaction with error: " + GetLastError();
                    }
                    ErrorMessage.SetLastError("AttemptSendTransaction", _lclErrorMessage);
                    getSendResult = GetSendResult.Exception;
                    return true;
                }
                // Sends records recordNo..totalRecordsToSend in order. For example, resuming at 3
                // of 5 sends 3, 4 and 5.
                while (recordNo <= totalRecordsToSend)
                {
                    // Same retry scheme as the Get loop: NoOfRetries + 1 attempts with two-second
                    // pauses, and i ends at -1 only when every attempt failed.
                    int i = _portalSettings.NoOfRetries;
                    for (; i > -1; i--)  //will break early if success
                    {
                        if (SendRecordToService(recordNo,
                            ref transID,
                            ref _serverResponse))
                        {
                            break;
                        }
                        else
                        {
                            NotifyCallerOfError("AttemptSendTransaction", GetLastError());
                            NotifyCallerOfProgress("AttemptSendTransaction", "Retry... Retries Left:  " + i.ToString());
                            Thread.Sleep(2000);
                        }
                    }
                    // recordNo - 1 is the number of records sent successfully. The state stays
                    // Ongoing, so the next run resumes at the failed record.
                    if (i == -1)
                    {
                        getSendResult = GetSendResult.Timeout;
                        ErrorMessage.SetLastError("AttemptSendTransaction", string.Format("Failed to send records to web service after {0} retries.  {1} records sent"
                            , _portalSettings.NoOfRetries.ToString()
                            , (recordNo - 1).ToString()));
                        return true;
                    }
                    // Handles the gateway's answer: it takes the new transaction ID from the first
                    // answer, marks rows sent, and rolls back on refusals. A false return means
                    // the answer could not be handled, so the state is stored as Failed.
                    if (!ProcessSendRecordResponse(
                        recordNo,
                        ref transID,
                        ref transState,
                        _serverResponse
                        ))
                    {
                        _lclErrorMessage = GetLastError();
                        transState = TransactionState.Failed;
                        if (!StoreTransactionState(TransactionType.Send, transState, transID))
                        {
                            _lclErrorMessage = _lclErrorMessage + ", then failed to store TransactionState with error: " + GetLastError();
                        }
                        ErrorMessage.SetLastError("AttemptSendTransaction", _lclErrorMessage);
                        getSendResult = GetSendResult.ProcessRecordResponseFailed;
                        return true;
                    }
                    // A negative answer ends the attempt after ProcessSendRecordResponse has
                    // already reacted to it, usually by dropping the staging rows.
                    if (_serverResponse < 0)
                    {
                        // -100 keeps the stored Ongoing state and ID. Every other negative answer
                        // resets the stored state to Normal/0.
                        if (_serverResponse != -100)  //This is the only scenario where we leave state as it is.  Ongoing.
                        {
                            transState = TransactionState.Normal;
                            transID = 0;
                            _lclErrorMessage = string.Format("Gateway Error");
                            if (!StoreTransactionState(TransactionType.Send, transState, transID))
                            {
                                _lclErrorMessage = _lclErrorMessage + ", then failed to store TransactionState with error: " + GetLastError();
                            }
                            getSendResult = GetSendResult.GatewayError;
                        }
                        else
                        {
                            _lclErrorMessage = string.Format("Gateway Busy");
                            getSendResult = GetSendResult.GatewayBusy;
                        }
                        ErrorMessage.SetLastError("AttemptSendTransaction", _lclErrorMessage);
                        return true;
                    }
                    recordNo++;
                }
                // Every record was accepted. Succeeded with the transaction ID makes the finishing
                // step send record 0 to commit.
                transState = TransactionState.Succeeded;
                if (!StoreTransactionState(TransactionType.Send, transState, transID))
                {
                    NotifyCallerOfError("AttemptSendTransaction", "Success, but final StoreTransactionState failed with error: " + GetLastError());
                }
                getSendResult = GetSendResult.Success;
                return true;

            }
            catch (System.Exception ev)
            {
                // Any exception turns the attempt into a false return with Exception as the
                // result.
                getSendResult = GetSendResult.Exception;
                return Failure("AttemptSendTransaction", ev);
            }
        }

        //Transaction State Possibilities:
        //  Normal
        //      No records were found to send, therefore there is nothing to do
        //      (Only scenario where transID may be 0 at this step)
        //  Succeeded
        //      Success confirmed by service; records are all sent
        //  Failed
        //      Records may be part/or all sent, but at some point the server returned error(s)
        //      This overrides the gateway busy response
        //  (Ongoing is not possible as this function only gets called to close off the previous transaction)
        private bool FinishSendTransaction(
            TransactionState transState,
            int transID,
            ref GetSendResult getSendResult)
        {
            // Answers from the previous step must not be taken for this finish's answer, so
            // _serverResponse is reset to -99.
            _serverResponse = -99;
            int recordNo = 0;
            getSendResult = GetSendResult.UnknownError;

            try
            {
                // A Succeeded state with ID 0 comes from an empty outbox. _serverResponse is set
                // to 0 so that 0 is saved as the run result.
                if (transState == TransactionState.Succeeded &&
                    transID == 0)
                {//Nothing to do here - gateway thinks we have nothing to send 
                    NotifyCallerOfProgress("FinishSendTransaction", string.Format("No messages were found to send.", new object[] { }));
                    _serverResponse = 0;
                    getSendResult = GetSendResult.Success;
                    return true;
                }

                // Record -1 asks the gateway to roll back. The default record 0 asks it to commit.
                if (transState == TransactionState.Failed)
                {
                    recordNo = -1;
                }

                // Up to three requests with no pause. A transport failure, or an answer that
                // matches none of the branches below, uses one up.
                for (int i = 0; i < 3; i++) //Hardcoded retry maxiumum of 3, should equal NoOfRetries setting (maxRetry irrelavant if Record No = -1)
                {
                    if (SendRecordToService(recordNo,
                        ref transID,
                        ref _serverResponse))
                    {
                        // For record 0 and answer 0, the handler runs CommitSendTransaction. If
                        // that fails, this method returns false and SendData reports Exception.
                        if (!ProcessSendRecordResponse(
                            recordNo,
                            ref transID,
                            ref transState,
                            _serverResponse
                            ))
                        {
                            getSendResult = GetSendResult.Exception;
                            return Failure("FinishSendTransaction", GetLastError()); //Exception Handled, Function failed - bad news!
                        }

                        // With record 0, an answer of 0 reaching this point means the local commit
                        // already ran inside ProcessSendRecordResponse.
                        if (recordNo >= 0 && _serverResponse == 0)
                        {//Success
                            getSendResult = GetSendResult.Success;
                            return true; //Function Success Exit Point
                        }
                        // The gateway confirmed the rollback. The local staging rows are dropped
                        // and the state is reset to Normal/0; the outbox items stay for a later
                        // send.
                        if (_serverResponse == 0 && recordNo == -1)
                        {
                            getSendResult = GetSendResult.TransactionRolledBack;
                            if (!RollBackSendTransaction(transID, true))
                            {
                                NotifyCallerOfError("FinishSendTransaction", string.Format("Rollback failed for ServerResponse {0}, RecordNo {1} with error: {2}",
                                    _serverResponse.ToString(),
                                    recordNo.ToString(),
                                    GetLastError()));
                            }
                            return true; //Function Success Exit Point - transaction rolled back successfully
                        }
                        // The gateway refused the commit. The result is CommitTransactionFailed,
                        // and the rollback with reset means the outbox message is sent again in a
                        // later transaction.
                        if (_serverResponse > -99 && _serverResponse < 0 && recordNo == 0)
                        {//Last message threw error aswell!! (Commit Error)
                            _lclErrorMessage = string.Format("Server reported an error when asked to commit");
                            getSendResult = GetSendResult.CommitTransactionFailed;
                            if (!RollBackSendTransaction(transID, true))
                            {
                                _lclErrorMessage = _lclErrorMessage + "then failed to roll back with error: " + GetLastError();
                                NotifyCallerOfError("FinishSendTransaction", string.Format("Rollback failed for ServerResponse {0}, RecordNo {1} with error: {2}"
                                    , _serverResponse.ToString()
                                    , recordNo.ToString()
                                    , GetLastError()));
                            }
                            ErrorMessage.SetLastError("FinishSendTransaction", _lclErrorMessage);
                            return true; //Function Success Exit Point
                        }
                        // A refused rollback is still treated as rolled back locally. The staging
                        // rows are dropped and the state is reset, so the transaction is not
                        // retried.
                        if (_serverResponse > -99 && _serverResponse < 0 && recordNo == -1)
                        {
                            getSendResult = GetSendResult.TransactionRolledBack;
                            if (!RollBackSendTransaction(transID, true))
                            {
                                NotifyCallerOfError("FinishSendTransaction", string.Format("Rollback failed for ServerResponse {0}, RecordNo {1} with error: {2}"
                                    , _serverResponse.ToString()
                                    , recordNo.ToString()
                                    , GetLastError()));
                            }
                            return true; //Function Success Exit Point - something else went wrong in the rollback transaction - bad news!
                        }
                        // On a busy answer the local staging rows are dropped and the state is
                        // reset as well. The outbox message is staged again on a later run.
                        if (_serverResponse == -100)
                        {
                            getSendResult = GetSendResult.GatewayBusy;
                            if (!RollBackSendTransaction(transID, true))
                            {
                                NotifyCallerOfError("FinishSendTransaction", string.Format("Rollback failed for ServerResponse {0}, RecordNo {1} with error: {2}"
                                    , _serverResponse.ToString()
                                    , recordNo.ToString()
                                    , GetLastError()));
                            }
                            return true; //Function Success Exit Point
                        }


                    }
                    else
                    {
                        NotifyCallerOfError("FinishSendTransaction", GetLastError());
                    }
                }
                //3 Retries have failed
                getSendResult = GetSendResult.Timeout;
                // After three inconclusive attempts, the local transaction is rolled back and
                // reset so the next run starts clean.
                if (!RollBackSendTransaction(transID, true))
                {
                    NotifyCallerOfError("FinishSendTransaction", string.Format("Rollback failed for ServerResponse {0}, RecordNo {1} with error: {2}"
                        , _serverResponse.ToString()
                        , recordNo.ToString()
                        , GetLastError()));
                }
                return true; //Function Success Exit Point
            }
            catch (System.Exception ev)
            {
                // The exception path also drops the staging rows and resets the state before
                // returning false.
                getSendResult = GetSendResult.Exception;
                _lclErrorMessage = ev.ToString();
                if (!RollBackSendTransaction(transID, true))
                {
                    _lclErrorMessage = _lclErrorMessage +
                        ", then failed to rollback send transaction with error: " + GetLastError();
                }
                return Failure("FinishSendTransaction", _lclErrorMessage); //Exception Handled, Function failed - bad news!
            }
        }

        #endregion //SEND

        #endregion

        #region STATE MACHINE DATA ACCESS
        //Transaction State:
        //  Normal or Ongoing or Failed (valid)
        private bool RetrieveTransactionState(
            TransactionType transType,
            ref TransactionState transState,
            ref int transID)
        {
            try
            {
                if (!OpenDataAccessConnection())
                {
                    return Failure("RetrieveTransactionState", _portalDataAccess.GetLastError());
                }
                SettingsData settings = null;
                // The state is read from storage, not from _portalSettings. Updates made during
                // runs go straight to storage and never into the in-memory copy.
                if (!_portalDataAccess.LoadSettings(ref settings))
                {
                    throw new Exception(_portalDataAccess.GetLastError());
                }
                // Only Get and Send are handled. For any other type both outputs keep the values
                // the caller passed in.
                switch (transType)
                {
                    case TransactionType.Get:
                        transState = settings.GetTransactionState;
                        transID = settings.GetTransactionID;
                        break;
                    case TransactionType.Send:
                        transState = settings.SendTransactionState;
                        transID = settings.SendTransactionID;
                        break;
                }
                if (!CloseDataAccessConnection())
                {
                    return Failure("RetrieveTransactionState", _portalDataAccess.GetLastError());
                }
                return true;
            }
            catch (System.Exception ev)
            {
                return ExceptionHandlerCloseDA("RetrieveTransactionState", ev);
            }
        }

        /// <summary>
        /// Works out where an interrupted transaction should continue. For Send it returns the
        /// first unsent staged record and the total number of staged records. For Get it returns
        /// the record after the highest one already staged. transID is not changed.
        /// </summary>
        private bool RetrieveTransactionPosition(
            TransactionType transType,
            ref int recordNo, //send - will be 1
            ref int transID,  //send, get
            ref int totalRecordsToSend)//send. get - will be 1
        {
            int totalNoOfRecords = 0;
            bool recordRetrieved = false;
            int recordNoCount;


            try
            {
                if (!OpenDataAccessConnection())
                {
                    return Failure("RetrieveTransactionState", _portalDataAccess.GetLastError());
                }
                if (transType == TransactionType.Send)
                {
                    List<OutgoingTransfersData> outgoingTransfersData = null;
                    if (!_portalDataAccess.LoadOutgoingTransfers(ref outgoingTransfersData))
                    {
                        throw new Exception(_portalDataAccess.GetLastError());
                    }
                    // Every staged row counts towards the total, sent or not, because the send
                    // loop runs up to the highest record number.
                    totalRecordsToSend = outgoingTransfersData.Count;
                    if (totalRecordsToSend == 0)
                    {
                        throw new Exception("No records to send");
                    }

                    // Scans rows in the order returned until the first unsent one. For example,
                    // with Sent flags [true, true, false, false] the scan stops at index 2 with
                    // totalNoOfRecords = 3, and that row's RecordNo is used.
                    do
                    {
                        recordRetrieved = outgoingTransfersData[totalNoOfRecords].Sent;
                        totalNoOfRecords++;
                    }
                    while (recordRetrieved && totalNoOfRecords < totalRecordsToSend);
                    if (!recordRetrieved)
                    {
                        recordNo = outgoingTransfersData[totalNoOfRecords - 1].RecordNo;
                        NotifyCallerOfProgress("RetrieveTransactionState", string.Format("Retrieved Transaction (ID {0}) Next Record {1}", transID.ToString(), recordNo.ToString()));
                        if (!CloseDataAccessConnection())
                        {
                            return Failure("RetrieveTransactionState", _portalDataAccess.GetLastError());
                        }
                        return true;
                    }
                    else
                    {
                        // If every staged row is already marked sent, there is nothing to resume.
                        // The exception becomes a false return, and AttemptSendTransaction then
                        // rolls back and marks the transaction Failed.
                        throw new Exception("All messages in OutgoingTransfers have alredy been sent");
                    }
                }
                else //Get
                {
                    recordRetrieved = false;
                    recordNoCount = 0;
                    if (!_portalDataAccess.LoadMaxRecordNoFromIncomingTransfers(ref recordRetrieved, ref recordNoCount))
                    {
                        throw new Exception(_portalDataAccess.GetLastError());
                    }
                    // With no staged records the request starts at 1. Otherwise it continues after
                    // the highest staged record; for example, a highest record of 4 gives 5.
                    if (!recordRetrieved)
                    {
                        recordNo = 1;
                    }
                    else
                    {
                        recordNo = recordNoCount + 1;
                    }
                    if (!CloseDataAccessConnection())
                    {
                        return Failure("RetrieveTransactionState", _portalDataAccess.GetLastError());
                    }
                    return true;
                }
            }
            catch (System.Exception ev)
            {
                return ExceptionHandlerCloseDA("RetrieveTransactionState", ev);
            }
        }

        /// <summary>
        /// Turns the first outbox message into numbered staging rows of at most RecordSizeLimit
        /// bytes, all inside one database transaction. The number of rows becomes totalNoOfRecords.
        /// Any failure rolls back that transaction, so no partial set of rows is left.
        /// </summary>
        private bool DeconstructMessages(ref int totalNoOfRecords)
        {
            try
            {
                if (!OpenDataAccessConnection())
                {
                    return Failure("DeconstructMessages", _portalDataAccess.GetLastError());
                }

                // Old staging rows are checked first. Orphans stop the run, and otherwise all rows
                // are cleared so record numbers start again at 1.
                if (!HandleLeftoverOutgoingTransfersRecords())
                {
                    throw new Exception(GetLastError());
                }

                List<OutboxData> outboxData;
                OutboxData temp = null;
                // Only the first outbox item is loaded, so each send transaction carries one
                // message. Further outbox messages are picked up by later runs after
                // CommitSendTransaction has deleted this one.
                if (!_portalDataAccess.LoadFirstOutboxDataItem(
                            ref temp
                            ))
                {
                    throw new Exception(_portalDataAccess.GetLastError());
                }
                outboxData = new List<OutboxData>(1);
                outboxData.Add(temp);

                OutgoingTransfersData outgoingTransfersData;
                int msgID;
                string destination;

                int OutboxDataCoount = outboxData.Count;
                // Record numbers run 1..N across the whole transaction; this is the range the send
                // loop iterates over.
                totalNoOfRecords = 0;
                if (!_portalDataAccess.BeginTransaction("DeconstructMessages"))
                {
                    throw new Exception(_portalDataAccess.GetLastError());
                }
                for (int i = 0; i < OutboxDataCoount; i++)
                {
                    byte[] fullMessageData = null;
                    msgID = outboxData[i].MessageID;
                    destination = outboxData[i].Destination;

                    fullMessageData = outboxData[i].MessageData;

                    int chunkStart = 0;
                    int chunkEnd = 0;
                    int lastChunkLength = fullMessageData.Length;
                    int numberOfRecordsForMsg = 1;

                    // Messages longer than the limit are cut into full chunks plus a remainder.
                    // With a limit of 1000, a 2500-byte message gives 2 full chunks plus 500
                    // bytes, so 3 records. A 3000-byte message has no remainder, so the last chunk
                    // is a full 1000 and there are 3 records.
                    if (fullMessageData.Length > _portalSettings.RecordSizeLimit)
                    {
                        numberOfRecordsForMsg = fullMessageData.Length / _portalSettings.RecordSizeLimit;
                        lastChunkLength = fullMessageData.Length % _portalSettings.RecordSizeLimit;
                        if (lastChunkLength != 0)
                        {
                            numberOfRecordsForMsg++;
                        }
                        else
                        {
                            lastChunkLength = _portalSettings.RecordSizeLimit;
                        }

                        for (int k = 0; k < numberOfRecordsForMsg; k++)
                        {
                            // Only the last chunk uses lastChunkLength; every earlier chunk is
                            // exactly RecordSizeLimit bytes long.
                            if (k == (numberOfRecordsForMsg - 1))
                            {
                                chunkEnd = chunkStart + lastChunkLength;
                            }
                            else
                            {
                                chunkEnd = chunkStart + _portalSettings.RecordSizeLimit;
                            }
                            // Each record gets its own copy of its slice, and chunkStart then
                            // moves to where this slice ended.
                            byte[] messageData = new byte[(chunkEnd - chunkStart)];
                            Buffer.BlockCopy(fullMessageData, chunkStart, messageData, 0, (chunkEnd - chunkStart));
                            chunkStart = chunkEnd;
                            totalNoOfRecords++;

                            outgoingTransfersData = new OutgoingTransfersData();
                            outgoingTransfersData.MessageID = msgID;
                            outgoingTransfersData.Destination = destination;
                            outgoingTransfersData.MessageData = messageData;
                            // The transaction ID is left at 0 here. UpdateOutgoingTransfersSent is
                            // given the ID once the gateway has answered for the record.
                            outgoingTransfersData.TransactionID = 0; //not assigned yet
                            outgoingTransfersData.RecordNo = totalNoOfRecords;
                            outgoingTransfersData.Sent = false;

                            if (!_portalDataAccess.InsertOutgoingTransfersData(outgoingTransfersData))
                            {
                                throw new Exception(_portalDataAccess.GetLastError());
                            }
                        }
                    }
                    else
                    {
                        // A message no longer than the limit, including one exactly at the limit,
                        // becomes a single record that carries the original byte array.
                        totalNoOfRecords++;
                        outgoingTransfersData = new OutgoingTransfersData();
                        outgoingTransfersData.MessageID = msgID;
                        outgoingTransfersData.Destination = destination;
                        outgoingTransfersData.MessageData = fullMessageData;
                        outgoingTransfersData.TransactionID = 0; //not assigned yet
                        outgoingTransfersData.RecordNo = totalNoOfRecords;
                        outgoingTransfersData.Sent = false;
                        if (!_portalDataAccess.InsertOutgoingTransfersData(outgoingTransfersData))
                        {
                            throw new Exception(string.Format("Cannot add desconstructed message {0} record no 1 to outgoing transfers"
                                , (i + 1).ToString()
                                , _portalDataAccess.GetLastError()));
                        }
                    }
                }
                // The staging rows become visible only after this commit. The exception path rolls
                // back the named transaction.
                if (!_portalDataAccess.CommitTransaction("DeconstructMessages"))
                {
                    throw new Exception(_portalDataAccess.GetLastError());
                }
                return true;
            }
            catch (System.Exception ev)
            {
                return ExceptionHandlerRollbackTCloseDA("DeconstructMessages", ev);
            }
        }

        /// <summary>
        /// Checks that earlier staging rows can be safely discarded, then deletes all of them. Any
        /// orphaned message ID, as reported by the data layer, makes this fail, and the count and
        /// first ID go into the error text.
        /// </summary>
        private bool HandleLeftoverOutgoingTransfersRecords()
        {
            try
            {
                List<int> distinctOrphanedMessageIDs = null;
                if (!_portalDataAccess.LoadOrphanedMessageIDsFromOutgoingTransfers(ref distinctOrphanedMessageIDs))
                {
                    return Failure("HandleLeftoverOutgoingTransfersRecords", _portalDataAccess.GetLastError());
                }
                if (distinctOrphanedMessageIDs.Count > 0)
                {
                    return Failure("HandleLeftoverOutgoingTransfersRecords", distinctOrphanedMessageIDs.Count.ToString() +
                        " orphaned message(s) found in the OutgoingTransfers table (not equivalent to number of rows).  First orphaned message ID is " +
                        distinctOrphanedMessageIDs[0].ToString());
                }
                // Deleting every staging row before new ones are inserted makes the record
                // numbering of the new transaction start from 1.
                if (!_portalDataAccess.DeleteOutgoingTransfers())
                {
                    return Failure("HandleLeftoverOutgoingTransfersRecords", _portalDataAccess.GetLastError());
                }
                return true;
            }
            catch (System.Exception ev)//Assume it's a code fault
            {
                return Failure("HandleLeftoverOutgoingTransfersRecords", ev.ToString());
            }
        }

        /// <summary>
        /// Makes one gateway send call and writes the gateway's integer answer to serverResponse.
        /// Positive record numbers send the staged row's payload. Record 0 (commit) and -1
        /// (rollback) send no payload: message ID 0, an empty destination and null data.
        /// </summary>
        private bool SendRecordToService(
            int recordNo,
            ref int transID,
            ref int serverResponse)
        {
            try
            {
                string destination = "";

                // The field is reset before the call, so a failed attempt does not leave the
                // previous answer visible through _serverResponse.
                _serverResponse = -99;

                int messageID = 0;
                byte[] messageData = null;
                if (recordNo > 0)
                {
                    if (!BuildOutgoingRecord(
                        recordNo,
                        transID,
                        ref messageID,
                        ref destination,
                        ref messageData))
                    {
                        return Failure("SendRecordToService", GetLastError());
                    }
                }

                // Credentials and company come from the loaded settings. An exception here becomes
                // a false return, and the retry loops count that as one failed attempt.
                serverResponse = _gatewayAccess.SendData(
                    _portalSettings.Username,
                    _portalSettings.Password,
                    _portalSettings.Company,
                    recordNo,
                    transID,
                    messageID,
                    destination,
                    messageData);
                return true;
            }
            catch (System.Exception ev)
            {
                return Failure("SendRecordToService", ev.ToString());
            }
        }

        /// <summary>
        /// Drops every incoming staging row so the next Get transaction starts collecting from
        /// record 1. It does not change the stored state.
        /// </summary>
        private bool RollBackGetTransaction()
        {
            try
            {
                if (!OpenDataAccessConnection())
                {
                    return Failure("RollBackGetTransaction", _portalDataAccess.GetLastError());
                }
                if (!_portalDataAccess.DeleteIncomingTransfers())
                {
                    _lclErrorMessage = _portalDataAccess.GetLastError();
                    if (!CloseDataAccessConnection())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
                    }
                    return Failure("RollBackGetTransaction", _lclErrorMessage);
                }
                if (!CloseDataAccessConnection())
                {
                    return Failure("RollBackGetTransaction", _portalDataAccess.GetLastError());
                }
                NotifyCallerOfProgress("RollBackGetTransaction", "RollBack Get Transaction completed");
                return true;
            }
            catch (System.Exception ev)
            {
                return Failure("RollBackGetTransaction", ev);
            }
        }

        /// <summary>
        /// Drops the staged outgoing rows for the transaction. When resetSendTransID is true it
        /// also stores Normal/0 for Send. Outbox items are not touched, so the message is staged
        /// and sent again later.
        /// </summary>
        private bool RollBackSendTransaction(
            int transID,
            bool resetSendTransID)
        {
            try
            {
                if (!OpenDataAccessConnection())
                {
                    return Failure("RollBackSendTransaction", _portalDataAccess.GetLastError());
                }
                if (!_portalDataAccess.DeleteOutgoingTransfers(transID, 0))
                {
                    _lclErrorMessage = _portalDataAccess.GetLastError();
                    if (!CloseDataAccessConnection())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
                    }
                    return Failure("RollBackSendTransaction", _lclErrorMessage);
                }
                // Callers pass false when they store a different state right afterwards, such as
                // Failed. They pass true when the transaction should be forgotten entirely.
                if (resetSendTransID)
                {
                    if (!StoreTransactionState(TransactionType.Send, TransactionState.Normal, 0))
                    {
                        NotifyCallerOfError("RollBackSendTransaction", GetLastError());
                    }
                }
                if (!CloseDataAccessConnection())
                {
                    return Failure("RollBackSendTransaction", _portalDataAccess.GetLastError());
                }
                NotifyCallerOfProgress("RollBackSendTransaction", string.Format("RollBack Send Transaction (ID {0}) completed"
                    , transID));
                return true;
            }
            catch (System.Exception ev)
            {
                return Failure("RollBackSendTransaction", ev);
            }
        }

        //Transaction State
        //  Success confirmed by service, so state goes back to zero
        private bool CommitSendTransaction(int transID)
        {
            // Runs after the gateway accepted the commit. Inside one database transaction it
            // deletes the outbox items of the messages sent, deletes their staging rows and resets
            // the Send state to Normal/0.
            try
            {
                if (!OpenDataAccessConnection())
                {
                    return Failure("CommitSendTransaction", _portalDataAccess.GetLastError());
                }
                if (!_portalDataAccess.BeginTransaction("CommitSendTransaction"))
                {
                    throw new Exception(_portalDataAccess.GetLastError());
                }

                //Get DISTINCT Message IDs from OutgoingTransfers
                List<int> Msgids = null;
                // Only messages that were staged under this transaction ID have their outbox items
                // deleted.
                if (!_portalDataAccess.LoadDistinctMessageIDsFromOutgoingTransfers(
                    transID,
                     ref Msgids))
                {
                    throw new Exception(_portalDataAccess.GetLastError());
                }

                foreach (int msgID in Msgids)
                {
                    //Delete all outboxdata items
                    if (!_portalDataAccess.DeleteOutboxDataItem(
                        msgID))
                    {
                        throw new Exception(_portalDataAccess.GetLastError());
                    }
                }

                //Delete all outgoingtransfers
                if (!_portalDataAccess.DeleteOutgoingTransfers(
                    transID,
                    0))
                {
                    throw new Exception(_portalDataAccess.GetLastError());
                }

                //Revert State back to 0
                if (!StoreTransactionState(
                    TransactionType.Send,
                    TransactionState.Normal,
                    0))
                {//if this falls over - the next thing gonna happen is the same transaction
                    // If the state cannot be reset, the whole local commit is rolled back. The
                    // transaction then stays Succeeded, and the next run tries to finish it again.
                    throw new Exception(string.Format("Could not update the transaction state from {0} to 0 (zero).  with error: {1}"
                    , transID.ToString(), GetLastError()));
                }
                if (!_portalDataAccess.CommitTransaction("CommitSendTransaction"))
                {
                    throw new Exception(_portalDataAccess.GetLastError());
                }
                if (!CloseDataAccessConnection())
                {
                    return Failure("CommitSendTransaction", _portalDataAccess.GetLastError());
                }
                NotifyCallerOfProgress("CommitSendTransaction", string.Format("CommitSendTransaction(): {0} Completed", transID.ToString()));
                return true;
            }
            catch (System.Exception ev)
            {
                return ExceptionHandlerRollbackTCloseDA("CommitSendTransaction", ev);
            }
        }

        //Transaction State storage - NO Translation - use before saving to store representation of state
        private bool StoreTransactionState(
            TransactionType transType,
            TransactionState transState,      //client portal transaction state
            int transID)
        {
            // There is no try block here. An unexpected TransactionType, or a throw from the data
            // layer, propagates to the calling method's own catch.
            bool DAStatus;
            if (!OpenDataAccessConnection())
            {
                return Failure("StoreTransactionState", _portalDataAccess.GetLastError());
            }

            // Get and Send keep separate state and ID pairs. Each call writes both values of the
            // chosen pair together.
            switch (transType)
            {
                case TransactionType.Get:
                    DAStatus = _portalDataAccess.UpdateGetTransactionSettings(transID, transState);
                    break;
                case TransactionType.Send:
                    DAStatus = _portalDataAccess.UpdateSendTransactionSettings(transID, transState);
                    break;
                default:
                    throw new Exception("Unhandled case '" + transType.ToString() + "'");
            }

            if (!DAStatus)
            {
                _lclErrorMessage = _portalDataAccess.GetLastError();
                if (!CloseDataAccessConnection())
                {
                    _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
                }
                return Failure("StoreTransactionState", _lclErrorMessage);
            }
            if (!CloseDataAccessConnection())
            {
                return Failure("StoreTransactionState", _portalDataAccess.GetLastError());
            }
            return true;
        }
        #endregion //STATE MACHINE DATA ACCESS

        #region STATE MACHINE METHODS

        //GetDataResponse will be ready to bounce straight back to the caller - no need to do or 
        //store anything else!
        private bool GetRecordFromService(
            int requestRecordNo,
            ref int requestTransID,
            ref GetDataResponse getDataResponse,
            ref bool allRecordsRetrieved)
        {
            try
            {
                // Requests one record, identified by the record number and transaction ID, with
                // the configured credentials. Record 0 and -1 are used for closing and rollback
                // requests.
                getDataResponse = _gatewayAccess.GetData(
                    _portalSettings.Username,
                    _portalSettings.Password,
                    _portalSettings.Company,
                    requestRecordNo,
                    requestTransID);
                // A null answer counts as a failed attempt, so the retry loops try again.
                if (getDataResponse == null)
                {
                    return Failure("GetRecordFromService", "GetData failed (returned null)");
                }
                return true;
            }
            catch (System.Exception ev)
            {
                return Failure("GetRecordFromService", ev);
            }
        }

        private bool ProcessGetRecordResponse(
            int requestRecordNo,
            ref int requestTransID,
            ref GetDataResponse getDataResponse,
            ref bool allRecordsRetrieved,
            ref bool transactionSuccess)
        {
            try
            {
                // The answer is saved to the shared fields first, then matched against the request
                // in the order of the checks below, and the first match wins. Most mismatches roll
                // back the staging rows and clear transactionSuccess while still returning true. A
                // false return is reserved for unhandled pairs and failed writes.
                _serverRecordNo = getDataResponse.RecordNo;
                _serverTransID = getDataResponse.TransactionID;

                //Checking for command integrity - ie the answers are what they should be
                if (requestRecordNo == 1 && requestTransID == 0 && _serverRecordNo == 1 && _serverTransID > 0) //NEW TRANSACTION
                {//New Transaction Started
                    // The new ID exists only in this response. It is passed back by ref and stored
                    // as Ongoing immediately, so a crash after this point can resume the
                    // transaction.
                    requestTransID = _serverTransID; //have to give this back to the caller so they can store it - this is first and only chance to get the new trans id.
                    if (!StoreTransactionState(TransactionType.Get, TransactionState.Ongoing, requestTransID))
                    {
                        NotifyCallerOfError("ProcessGetRecordResponse", GetLastError());
                    }
                    if (!StoreRetrievedRecord(getDataResponse))
                    {
                        _lclErrorMessage = GetLastError();
                        if (!RollBackGetTransaction())
                        {
                            _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Get Transaction with error: " + GetLastError();
                        }
                        transactionSuccess = false;
                        return Failure("ProcessGetRecordResponse", _lclErrorMessage);
                    }
                    return true;
                }
                // A normal continuation: the gateway returned the record asked for under the same
                // transaction, so it is staged.
                if (requestRecordNo > 0 && requestTransID > 0 && requestRecordNo == _serverRecordNo && requestTransID == _serverTransID) //CONTINUED ANSWER
                {//Continuing with specified transaction - normal operation
                    if (!StoreRetrievedRecord(getDataResponse))
                    {
                        _lclErrorMessage = GetLastError();
                        if (!RollBackGetTransaction())
                        {
                            _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Get Transaction with error: " + GetLastError();
                        }
                        transactionSuccess = false;
                        return Failure("ProcessGetRecordResponse", _lclErrorMessage);
                    }
                    return true;
                }
                // Record 0 under the same transaction means there are no more records. This ends
                // AttemptGetTransaction's loop.
                if (requestRecordNo > 0 && requestTransID > 0 && requestTransID == _serverTransID && _serverRecordNo == 0) //LAST RECORD #1 ANSWER
                {//No more records to get - transaction complete
                    allRecordsRetrieved = true;
                    return true;
                }
                // Answer to a closing request, record 0: there is nothing to store and the flags
                // are left as they are.
                if (requestRecordNo == 0 && requestTransID > 0 && requestTransID == _serverTransID && _serverRecordNo == 0) //LAST RECORD #2
                {//No records to get - transaction complete
                    return true;
                }
                // The gateway confirmed a rollback request, record -1. transactionSuccess is
                // cleared, but the staging rows are not touched here.
                if (requestRecordNo == -1 && requestTransID > 0 && requestTransID == _serverTransID && _serverRecordNo == 0) //LAST RECORD #3 ANSWER
                {//Rolled back transaction; nothing done
                    transactionSuccess = false;
                    return true;
                }
                // The first request of a new transaction found nothing. The transaction ID stays
                // 0, which AttemptGetTransaction reads as "no messages".
                if (requestRecordNo == 1 && requestTransID == 0 && _serverRecordNo == 0 && _serverTransID == 0) //FIRST GET FOR TRANSACTION HAS ANSWERED AND THERE'S NOOTHING TO GET
                {//No records to get - transaction complete
                    allRecordsRetrieved = true;
                    return true;
                }
                // An error answer in the (-99, 0) range to a record request under a known
                // transaction. The staging rows are discarded, and the error is left in the
                // last-error text instead of being returned as false.
                if (requestRecordNo > 0 && requestTransID > 0 && _serverRecordNo > -99 && _serverRecordNo < 0 &&
                    requestTransID == _serverTransID) //ERROR (NEGATIVE) ANSWER
                {//Server has reported an error
                    _lclErrorMessage = string.Format("Server has refused request ({0},{1}) with result: {2}"
                        , requestRecordNo.ToString()
                        , requestTransID.ToString()
                        , _serverRecordNo.ToString());
                    if (!RollBackGetTransaction())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Get Transaction with error: " + GetLastError();
                    }
                    transactionSuccess = false;
                    ErrorMessage.SetLastError("ProcessGetRecordResponse", _lclErrorMessage);
                    return true;
                }
                // The same transaction but a different record number, for example asking for 3 and
                // receiving 5. The staged data cannot be trusted, so it is discarded.
                if (requestRecordNo > 0 && requestRecordNo != _serverRecordNo &&
                    requestTransID > 0 && requestTransID == _serverTransID) //DISAGREE ON RECORD NO ANSWER
                {//Server and client do not agree with Record No
                    _lclErrorMessage = "Record Number received from the server is incorrect";
                    if (!RollBackGetTransaction())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Get Transaction with error: " + GetLastError();
                    }
                    transactionSuccess = false;
                    ErrorMessage.SetLastError("ProcessGetRecordResponse", _lclErrorMessage);
                    return true;
                }
                // The right record number under another transaction ID is treated like a record
                // mismatch: the staging rows are discarded and transactionSuccess is cleared.
                if (requestRecordNo > 0 && requestRecordNo == _serverRecordNo &&
                    requestTransID > 0 && requestTransID != _serverTransID) //DISAGREE ON TRANS ID ANSWER
                {//Server and client do not agree with Trans ID
                    _lclErrorMessage = "Transaction ID received from the server is incorrect";
                    if (!RollBackGetTransaction())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Get Transaction with error: " + GetLastError();
                    }
                    transactionSuccess = false;
                    ErrorMessage.SetLastError("ProcessGetRecordResponse", _lclErrorMessage);
                    return true;
                }
                // The gateway refused to open a new transaction. The rollback just clears any
                // leftover staging rows.
                if (requestRecordNo == 1 && requestTransID == 0 && _serverRecordNo > -99 && _serverRecordNo < 0 &&
                    _serverTransID == 0) //ERROR (NEGATIVE) ON STARTING NEW TRANSACTION ANSWER
                {//Server has reported an error
                    _lclErrorMessage = string.Format("Server has refused new transaction request (1,0) with result: {0}"
                            , _serverRecordNo.ToString());
                    if (!RollBackGetTransaction())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Get Transaction with error: " + GetLastError();
                    }
                    transactionSuccess = false;
                    ErrorMessage.SetLastError("ProcessGetRecordResponse", _lclErrorMessage);
                    return true;
                }
                // A busy answer is not rolled back, so the staged records and the Ongoing state
                // survive for a later retry.
                if (_serverRecordNo == -100) //SERVER BUSY TYPE ERROR ANSWER
                {//Server has reported an error
                    _lclErrorMessage = string.Format("Server has refused request ({0},{1}) with: {2} (Request Already in progress)"
                        , requestRecordNo.ToString()
                        , requestTransID.ToString()
                        , _serverRecordNo.ToString());
                    transactionSuccess = false;
                    ErrorMessage.SetLastError("ProcessGetRecordResponse", _lclErrorMessage);
                    return true;
                }
                // Any other negative answer causes a rollback of the staging rows.
                // transactionSuccess is not cleared here; AttemptGetTransaction stops on the
                // negative _serverRecordNo instead.
                if (_serverRecordNo < 0) //just a plain normal negative answer
                {//Server has reported an error, that's not got a weird fault with it - plain old normal negative answer
                    _lclErrorMessage = string.Format("Server found error: {0}"
                        , _serverRecordNo.ToString());
                    if (!RollBackGetTransaction())
                    {
                        _lclErrorMessage = _lclErrorMessage + string.Format(", then failed to rollback Get Transaction (ID {0}) when client requested record {1}.  Rollback error was: {2}"
                            , requestTransID.ToString()
                            , requestRecordNo.ToString()
                            , GetLastError());
                        return Failure("ProcessGetRecordResponse", _lclErrorMessage);
                    }
                    NotifyCallerOfError("ProcessGetRecordResponse", _lclErrorMessage);
                    return true;
                }
                else
                {//Unhandled case.....
                    // No known combination matched. The pair is logged with all four numbers, the
                    // staging rows are discarded and false is returned.
                    _lclErrorMessage = string.Format("Unhandled case.  ReqRN: {0} ReqTID: {1} ResRN: {2} ResTID: {3} "
                        , requestRecordNo.ToString()
                        , requestTransID.ToString()
                        , _serverRecordNo.ToString()
                        , _serverTransID.ToString());
                    if (!RollBackGetTransaction())
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Get Transaction with error: " + GetLastError();
                    }
                    transactionSuccess = false;
                    return Failure("ProcessGetRecordResponse", _lclErrorMessage);
                }
            }
            catch (Exception ev)
            {
                _lclErrorMessage = ev.ToString();
                if (!RollBackGetTransaction())
                {
                    _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Get Transaction with error: " + GetLastError();
                }
                return Failure("ProcessGetRecordResponse", _lclErrorMessage);
            }
        }

        //Transaction State remains Ongoing
        private bool StoreRetrievedRecord(
            GetDataResponse getDataResponse)//passing in to take contents
        {
            try
            {
                if (!OpenDataAccessConnection())
                {
                    return Failure("StoreRetrievedRecord", _portalDataAccess.GetLastError());
                }

                // Copies the response into a staging row, keeping the gateway's transaction ID and
                // record number. RetrieveTransactionPosition later resumes from the highest stored
                // record number, and CommitGetTransaction gathers rows by transaction ID.
                IncomingTransfersData incomingTransfersData = new IncomingTransfersData();
                incomingTransfersData.MessageID = getDataResponse.MessageID;
                incomingTransfersData.Source = getDataResponse.Source;
                incomingTransfersData.MessageData = getDataResponse.MessageData;
                incomingTransfersData.TransactionID = getDataResponse.TransactionID;
                incomingTransfersData.RecordNo = getDataResponse.RecordNo;

                if (!_portalDataAccess.InsertIncomingTransfersData(incomingTransfersData))
                {
                    throw new Exception(_portalDataAccess.GetLastError());
                }
                if (!CloseDataAccessConnection())
                {
                    return Failure("StoreRetrievedRecord", _portalDataAccess.GetLastError());
                }
                return true;
            }
            catch (System.Exception ev)
            {
                return ExceptionHandlerCloseDA("StoreRetrievedRecord", ev);
            }
        }

        //Transaction States:
        //  Normal
        //  Ongoing
        //  Failed
        private bool ProcessSendRecordResponse(
            int recordNo,                   //as sent      - has to be passed in as if a record is not sent, GetLastError has to be passed up the stack
            ref int transID,                //as sent      - has to be passed in as if a record is not sent, GetLastError has to be passed up the stack
            ref TransactionState transState,   //client portal transaction state
            int serverResponse              //status delivered from server - has to be passed in as if a record is not sent, GetLastError has to be passed up the stack
            )
        {
            try
            {
                // The first record of a new transaction is answered with a positive number that
                // becomes the transaction ID. It is stored as Ongoing right away, because this
                // answer is the only place it appears.
                if (recordNo == 1 && transID == 0 && serverResponse > 0)  //NEW TRANSACTION STARTED #1 ANSWER
                {//New transaction started
                    // The ref parameter carries the new ID back to the send loop. Later records
                    // are sent under it and their answers are compared with it.
                    transID = serverResponse; //We need to store this - first and only chance to state with
                    if (!StoreTransactionState(TransactionType.Send, TransactionState.Ongoing, transID))
                    {
                        NotifyCallerOfError("ProcessSendRecordResponse", GetLastError());
                    }
                    if (!SetRecordToSent(recordNo, transID))
                    {
                        _lclErrorMessage = string.Format("Cannot set record to sent for TransID {0}, RecordNo {1} with ERROR: {2}"
                            , transID.ToString()
                            , recordNo.ToString()
                            , GetLastError());
                        if (!RollBackSendTransaction(transID, false))
                        {
                            _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Send Transaction with error: " + GetLastError();
                        }
                        return Failure("ProcessSendRecordResponse", _lclErrorMessage);
                    }
                    return true;
                }
                // A later record is acknowledged by echoing the transaction ID. For example,
                // sending record 2 under ID 15 expects the answer 15.
                if (recordNo > 1 && transID == serverResponse) //CONTINUED ANSWER
                {//Continuing with current transaction - normal operation
                    if (!SetRecordToSent(recordNo, transID))
                    {
                        _lclErrorMessage = string.Format("Cannot set record to sent for TransID {0}, RecordNo {1}", transID.ToString(), recordNo.ToString());
                        if (!RollBackSendTransaction(transID, false))
                        {
                            _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Send Transaction with error: " + GetLastError();
                        }
                        return Failure("ProcessSendRecordResponse", _lclErrorMessage);
                    }
                    return true;
                }
                // A "0" answer to the commit request, record 0, triggers the local commit that
                // deletes the sent outbox items and resets the state.
                if (recordNo == 0 && transID > 0 && serverResponse == 0) //LAST RECORD ANSWER
                {//No more records to send - try to commit previous transaction
                    if (!CommitSendTransaction(transID))
                    {
                        return Failure("ProcessSendRecordResponse", string.Format("Failed to commit Send Transaction for TransID {0}, RecordNo {1} with error: {2}"
                            , transID.ToString()
                            , recordNo.ToString()
                            , GetLastError()));
                    }
                    return true;
                }
                // A "0" answer to a rollback request is only reported. FinishSendTransaction then
                // drops the staging rows itself.
                if (recordNo == -1 && transID > 0 && serverResponse == 0) //ROLL BACK ANSWER
                {//Rolled back transaction; nothing done
                    NotifyCallerOfError("ProcessSendRecordResponse", "Server rolled back Transaction:" + transID.ToString()); //This is not an error. Just notifying caller
                    return true;
                }
                // The gateway refused to start a transaction. The staging rows are dropped, and
                // the outbox message remains for a later run.
                if (recordNo == 1 && transID == 0 && serverResponse > -99 && serverResponse < 0) //ERROR (ANSWER) WHEN STARTING TRANSACTION NEGATIVE 
                {//Trying to start a transaction went wrong on the server
                    _lclErrorMessage = string.Format("Server has refused request ({0}, {1}) with result: {2}"
                            , recordNo.ToString()
                            , transID.ToString()
                            , serverResponse.ToString());
                    if (!RollBackSendTransaction(transID, false))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Send Transaction with error: " + GetLastError();
                        return Failure("ProcessSendRecordResponse", _lclErrorMessage);
                    }
                    NotifyCallerOfError("ProcessSendRecordResponse", _lclErrorMessage);
                    return true;
                }
                // A refusal part-way through a transaction drops the staging rows and stores
                // Normal with the current ID. The transaction is then abandoned rather than
                // resumed.
                if (recordNo > 1 && transID > 0 && serverResponse > -99 && serverResponse < 0) //ERROR (ANSWER) IN MIDDLE OF TRANSACTION
                {//Trying to continue a transaction went wrong on the server
                    _lclErrorMessage = string.Format("Server has refused request ({0}, {1}) with result: {2}"
                            , recordNo.ToString()
                            , transID.ToString()
                            , serverResponse.ToString());
                    if (!RollBackSendTransaction(transID, false))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Send Transaction with error: " + GetLastError();
                        return Failure("ProcessSendRecordResponse", _lclErrorMessage);
                    }
                    transState = TransactionState.Normal;
                    if (!StoreTransactionState(TransactionType.Send, transState, transID))
                    {
                        NotifyCallerOfError("ProcessSendRecordResponse", GetLastError());
                    }
                    return true;
                }
                // A refused commit drops the staging rows here. FinishSendTransaction then reports
                // CommitTransactionFailed and resets the state.
                if (recordNo == 0 && transID > 0 && serverResponse > -99 && serverResponse < 0) //COMMIT FAILED ANSWER
                {//Fell down on commit (rollback overrode this)
                    _lclErrorMessage = string.Format("Server has refused request ({0}, {1}) with result: {2}"
                            , recordNo.ToString()
                            , transID.ToString()
                            , serverResponse.ToString());
                    if (!RollBackSendTransaction(transID, false))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Send Transaction with error: " + GetLastError();
                        return Failure("ProcessSendRecordResponse", _lclErrorMessage);
                    }
                    return true;
                }
                // A refused rollback is only reported. The caller still treats the transaction as
                // rolled back.
                if (recordNo == -1 && transID > 0 && serverResponse > -99 && serverResponse < 0) //ERROR IN ROLLBACK ANSWER
                {//Cannot Roll-Back - Fell over comprehensively error
                    NotifyCallerOfError("ProcessSendRecordResponse", string.Format("Server has refused rollback request ({0},{1}) with result: {2}"
                            , recordNo.ToString()
                            , transID.ToString()
                            , serverResponse.ToString()));
                    return true;
                }
                // A busy answer does nothing locally here. The callers decide whether to keep the
                // Ongoing state or roll back.
                if (serverResponse == -100) //SERVER BUSY TYPE ERROR ANSWER
                {//Server is busy - rolled back transaction
                    NotifyCallerOfError("ProcessSendRecordResponse", string.Format("Server has refused request ({0},{1}) with result: {2} (Request already in progress)"
                            , recordNo.ToString()
                            , transID.ToString()
                            , serverResponse.ToString()));
                    return true;
                }
                // Any other answer in the (-99, 0) range rolls back the staging rows. A failed
                // rollback turns it into a false return.
                if (serverResponse > -99 && serverResponse < 0) //JUST A NORMAL NEGATIVE ANSWER
                {//Normal error returned from the server - Roll-Back
                    _lclErrorMessage = string.Format("Unknown error from Server: {0}"
                        , serverResponse.ToString());
                    if (!RollBackSendTransaction(transID, false))
                    {
                        _lclErrorMessage = _lclErrorMessage + ", then failed to rollback Send Transaction with error: " + GetLastError();
                        return Failure("ProcessSendRecordResponse", _lclErrorMessage);
                    }
                    NotifyCallerOfError("ProcessSendRecordResponse", _lclErrorMessage);
                    return true;
                }
                // Any pair not matched above, such as a positive answer to record 0, is a false
                // return that includes the request and the answer.
                return Failure("ProcessSendRecordResponse", string.Format("Message and Server Response pair are unknown. Request ({0}, {1}), Server Response: {2}"
                    , recordNo.ToString()
                    , transID.ToString()
                    , serverResponse.ToString()));
            }
            catch (Exception ev)
            {//How can this happen - Assume Code Fault - Bad News!
                return Failure("ProcessSendRecordResponse", ev);
            }
        }

        //KEEPS Transaction State as Ongoing - to continue where sending was left off
        private bool SetRecordToSent(
            int recordNo,
            int transID)
        {
            try
            {
                if (!OpenDataAccessConnection())
                {
                    return Failure("SetRecordToSent", _portalDataAccess.GetLastError());
                }
                // Marks one staged row as sent under the transaction. RetrieveTransactionPosition
                // uses these flags to find where a resumed send continues.
                if (!_portalDataAccess.UpdateOutgoingTransfersSent(
                    0,
                    recordNo,
                    transID,
                    true))
                {
                    throw new Exception(_portalDataAccess.GetLastError());
                }
                if (!CloseDataAccessConnection())
                {
                    return Failure("SetRecordToSent", _portalDataAccess.GetLastError());
                }
                return true;
            }
            catch (System.Exception ev)
            {
                return ExceptionHandlerCloseDA("SetRecordToSent", ev);
            }
        }

        private bool SavePortalResult(
            TransactionType transType)
        {
            try
            {
                if (!OpenDataAccessConnection())
                {
                    return Failure("SavePortalResult", _portalDataAccess.GetLastError());
                }
                bool DAStatus;
                switch (transType)
                {
                    case TransactionType.Get:
                        // The Get result is the record number of the last gateway response, or -99
                        // when no response was received. It is stored with the local time of the
                        // save.
                        int getResultToSave = -99;
                        if (_getDataResponse != null)
                        {
                            getResultToSave = _getDataResponse.RecordNo;
                        }
                        DAStatus = _portalDataAccess.UpdateGetResultSettings(getResultToSave, DateTime.Now);
                        break;
                    case TransactionType.Send:
                        // The Send result is the last send answer, which includes -99 when no
                        // answer arrived in this run.
                        DAStatus = _portalDataAccess.UpdateSendResultSettings(_serverResponse, DateTime.Now);
                        break;
                    default:
                        throw new Exception("Unhandled case '" + transType.ToString() + "'");
                }

                if (!DAStatus)
                {
                    throw new Exception(_portalDataAccess.GetLastError());
                }
                if (!CloseDataAccessConnection())
                {
                    return Failure("SavePortalResult", _portalDataAccess.GetLastError());
                }
                return true;
            }
            catch (System.Exception ev)
            {
                return ExceptionHandlerCloseDA("SavePortalResult", ev);
            }
        }

        private bool ClearRunResult(
            TransactionType transType)
        {
            try
            {
                if (!OpenDataAccessConnection())
                {
                    return Failure("ClearRunResult", _portalDataAccess.GetLastError());
                }
                bool DAStatus;
                // Clears only the result of the direction about to run, so the other direction's
                // last result is kept.
                switch (transType)
                {
                    case TransactionType.Get:
                        DAStatus = _portalDataAccess.ClearGetResultSettings();
                        break;
                    case TransactionType.Send:
                        DAStatus = _portalDataAccess.ClearSendResultSettings();
                        break;
                    default:
                        throw new Exception("Unhandled case '" + transType.ToString() + "'");
                }

                if (!DAStatus)
                {
                    throw new Exception(_portalDataAccess.GetLastError());
                }
                if (!CloseDataAccessConnection())
                {
                    return Failure("ClearRunResult", _portalDataAccess.GetLastError());
                }
                return true;
            }
            catch (System.Exception ev)
            {
                return ExceptionHandlerCloseDA("ClearRunResult", ev);
            }
        }

        #endregion //STATE MACHINE METHODS

        #region UTILITIES 
        //always rolls back a transaction - always closes
        private bool ExceptionHandlerRollbackTCloseDA(
            string funcName,
            Exception ev)
        {
            // Starts the message with the full exception text. The rollback and close steps after
            // it each append their own error if they fail.
            _lclErrorMessage = ev.ToString();
            // A rollback is only attempted for a transaction the data layer reports as open under
            // this name, so it does not touch a transaction that was never begun.
            if (_portalDataAccess.IsInTransaction(funcName))
            {
                if (!_portalDataAccess.RollbackTransaction(funcName))
                {
                    _lclErrorMessage = _lclErrorMessage + ", then failed to rollback with error: " + _portalDataAccess.GetLastError();
                }
            }
            if (!CloseDataAccessConnection())
            {
                _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
            }
            return Failure(funcName, _lclErrorMessage);
        }

        //always closes
        private bool ExceptionHandlerCloseDA(
            string funcName,
            Exception ev)
        {
            // Like the handler above but without a rollback. It is used by helpers that never
            // begin a database transaction.
            _lclErrorMessage = ev.ToString();
            if (!CloseDataAccessConnection())
            {
                _lclErrorMessage = _lclErrorMessage + ", then failed to close data connection with error: " + _portalDataAccess.GetLastError();
            }
            return Failure(funcName, _lclErrorMessage);
        }

        private bool OpenDataAccessConnection()
        {
            // An already open connection is reused. This lets nested helpers work on the
            // connection their caller opened.
            if (_portalDataAccess.IsOpen())
            {
                return true;
            }
            else
            {
                return _portalDataAccess.Open();
            }
        }

        private bool CloseDataAccessConnection()
        {
            return CloseDataAccessConnection(false);
        }

        private bool CloseDataAccessConnection(bool forceClose)
        {
            // Unless forced, a permanent connection is left open. Closing a connection that is
            // already closed succeeds, so repeated closes are harmless.
            if (_permanentDataAccessConnection && !forceClose)
            {
                return true;
            }
            else
            {
                if (!_portalDataAccess.IsOpen())
                {
                    return true;
                }
                return _portalDataAccess.Close();
            }
        }

        /// <summary>
        /// Public shutdown that always closes the data connection, even when the
        /// permanent-connection flag is set.
        /// </summary>
        public bool Close()
        {
            return CloseDataAccessConnection(true);
        }

        public void NotifyCallerOfError(string funcName, string message)
        {
            // The event is raised on a thread-pool thread, so a slow handler does not hold up the
            // transfer. Messages may arrive out of order and after the run has finished.
            System.Threading.ThreadPool.QueueUserWorkItem(
            func =>
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(string.Format("{0}(): {1}", funcName, message));
                }
            });
        }

        private void NotifyCallerOfProgress(string funcName, string message)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(
            func =>
            {
                if (ProgressInfo != null)
                {
                    ProgressInfo(string.Format("{0}(): {1}", funcName, message));
                }
            });
        }

        /// <summary>
        /// Passes the function name and message to the shared ErrorMessage store. Callers use this
        /// on failure paths and return its result.
        /// </summary>
        private bool Failure(string funcName, string message)
        {
            return ErrorMessage.Failure(funcName, message);
        }

        private bool Failure(string funcName, Exception ev)
        {
            return ErrorMessage.Failure(funcName, ev);
        }

        /// <summary>
        /// Reads the shared last-error text. Many methods call it right after a failed step to
        /// build their own, longer message.
        /// </summary>
        public String GetLastError()
        {
            return ErrorMessage.GetLastError();
        }
        #endregion UTILITIES
    }
}
