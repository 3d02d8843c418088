/*
 * Runs a background worker that keeps local job records and a remote portal in step. Each timed
 * pass reloads flagged settings, processes inbound mailbox messages, packs complete, aborted and
 * closed-action records into outbound messages, and decides whether to start a portal run. Start
 * builds the BusLogicCore and Messaging objects and starts the worker; Stop only raises a flag
 * that the loop reads at the end of a pass, after which the worker tears itself down. Each portal
 * run happens on its own thread and hands its outcome back through _portalResult. Callers hear
 * about progress, errors and changes only through handler properties invoked on these background
 * threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Net;
using Origin.iSite.Messaging.DataAccess;
using Origin.iSite.Portal;
using Origin.iJob.ModelAndroid.DeviceService;
using System.ServiceModel;

namespace Origin.iJob2.Model
{
    /// <summary>
    /// Owns one worker thread for its lifetime, and uses a short-lived portal thread per portal
    /// run. The stop flag, the pending interval change and the incoming-processing enable check are
    /// taken under lock(this).
    /// </summary>
    public class IMS
    {
        /// <summary>
        /// Created in Start rather than in the constructor, and set to null by PerformStopActions,
        /// so any member that uses it needs Start to have run first.
        /// </summary>
        private BusLogicCore _busLogic;
        /// <summary>
        /// Built by InitialiseMessageHandling during Start; it is null before then and after stop,
        /// which the StopProcessingOnErrorIncoming setter checks for.
        /// </summary>
        private Messaging _messaging;
        /// <summary>
        /// Created in the constructor and started by Start; it runs IMSWorkEntryPoint until the
        /// stop flag is seen.
        /// </summary>
        private System.Threading.Thread _imsWorkEntryPointThread;
        /// <summary>
        /// Passed untouched into BusLogicCoreSettings when Start builds the bus logic.
        /// </summary>
        private Object _bldaArgs;
        private IMSMessageEventHandler _imsMessageHandler;
        private IMSStoppedEventHandler _imsStoppedEventHandler;
        private IMSErrorEventHandler _imsErrorHandler;
        private IMSDeviceDisconnectedEventHandler _imsDeviceDisconnectedEventHandler;
        private IMSDataChangedEventHandler _imsDataChangedHandler;
        private IMSProcessingMessagesStartedEventHandler _imsProcessIncomingStartedHandler;
        private IMSSingleMessageProcessedEventHandler _imsSingleMessageProcessedHandler;
        private IMSProcessingMessagesEventHandler _imsProcessIncomingFinishedHandler;
        /// <summary>
        /// When true, the next pass of the work loop does a full GetThenSend and clears the flag;
        /// the loop sets it at start-up and outside code can set it through DoRefresh.
        /// </summary>
        private bool _doRefresh;
        /// <summary>
        /// Outcome of one portal run as mapped by GetPortalResult. The GetDisabled forms mean no
        /// portal get was made; SendSuccess, GetAndSendSuccess and GetAndSendSuccessGetDisabled are
        /// the results that keep PerformPortalOperation repeating and trigger send notifications.
        /// </summary>
        private enum RunPortalResult { Failure, GetSuccess, SendSuccess, GetAndSendSuccess, GetDisabled, GetAndSendSuccessGetDisabled }
        private enum PortalOperation { Get, Send, GetThenSend }
        /// <summary>
        /// Handoff from the portal thread to RunPortal: reset to Failure before the thread starts,
        /// written by GetPortalResult, and read once Join returns.
        /// </summary>
        private RunPortalResult _portalResult;
        /// <summary>
        /// Time of the last regular get; CheckRegularConnect compares it against
        /// mRegularConnectInterval minutes, and the loop resets it only after a run that the
        /// regular get itself triggered.
        /// </summary>
        private DateTime _dtLastRegularGet;
        /// <summary>
        /// Time of the last unsent-jobs check; the loop resets it only after a run that the check
        /// triggered because unsent jobs were found.
        /// </summary>
        private DateTime _dtLastCheckForUnsentJobs;
        private IBusLogicDataAccess _blda;
        /// <summary>
        /// False until EnableIncomingMessageProcessing is called, so by default
        /// ProcessIncomingMessages returns without doing anything.
        /// </summary>
        private bool _incomingMessageProcessingEnabled;
        /// <summary>
        /// True while inbound sets are being processed; DisableIncomingMessageProcessing refuses
        /// while it is set.
        /// </summary>
        private bool _processingIncomingMessages;
        /// <summary>
        /// Set on any failure in ProcessIncomingMessages and never cleared in this class, so after
        /// one failure incoming processing stays off for the life of this instance.
        /// </summary>
        private bool _processIncomingMessagesFailed;
        /// <summary>
        /// Raised by ConfigChanged, without a lock, and consumed at the start of the next DoWork
        /// pass.
        /// </summary>
        private bool _configChanged;
        /// <summary>
        /// Raised by JobSpaceNeedsReloading and consumed, like _configChanged, at the start of the
        /// next DoWork pass.
        /// </summary>
        private bool _jobSpaceNeedsReloading;
        private bool _started;
        /// <summary>
        /// True from a successful Start until PerformStopActions finishes on the worker thread; it
        /// is read without a lock.
        /// </summary>
        public bool Started
        {
            get { return _started; }
        }
        /// <summary>
        /// Only reaches the messaging object when set after Start; InitialiseMessageHandling gives
        /// each new messaging object false.
        /// </summary>
        private bool _stopProcessingOnErrorIncoming = true;
        /// <summary>
        /// Pending change to the regular connect interval, handed from callers to the worker under
        /// lock(this); DoWork applies the new value on its next pass. The old value is kept for
        /// RevertRegularConnectInterval, with 0 meaning nothing to revert.
        /// </summary>
        private bool _pendingRegularConnectIntervalChange;
        private double _pendingRegularConnectIntervalOldValue;
        private double _pendingRegularConnectIntervalNewValue;
        /// <summary>
        /// Set by Stop under lock(this) and read by the worker only at the end of each pass.
        /// </summary>
        private bool _stopIMS;

        /// <summary>
        /// Only stores the data access objects and prepares the worker thread. The thread is not
        /// started, and the bus logic and messaging objects are not built, until Start.
        /// </summary>
        public IMS(BusLogicCore newBusLogic, IBusLogicDataAccess newBLDA, Object BLDAArgs)
        {
            _blda = newBLDA;
            _bldaArgs = BLDAArgs;
            _imsWorkEntryPointThread = new System.Threading.Thread(new ThreadStart(IMSWorkEntryPoint));
            _stopIMS = false;
        }

        /// <summary>
        /// Makes sure the mailbox folder tree exists in isolated storage, then builds the Messaging
        /// object over the Inbox folder and wires its error and per-message events into this
        /// class's own events. If any directory check or creation throws, the Failure result is
        /// returned and _messaging is not assigned.
        /// </summary>
        private bool InitialiseMessageHandling(IWP7PortalAccess portalAccess)
        {
            try
            {
                String workingDir;
                String workingDirOutbox;
                String workingDirOBTemp;
                String workingDirTmp;

                IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();

                // The root comes first so that the four subfolders created below sit under an
                // existing Mailbox folder.
                CheckOrCreateDirectory(isoFile, "Mailbox", "Root Mailbox");

                workingDir = Path.Combine("Mailbox", "Inbox");
                CheckOrCreateDirectory(isoFile, workingDir, "Inbox");

                workingDirOutbox = Path.Combine("Mailbox", "Outbox");
                CheckOrCreateDirectory(isoFile, workingDirOutbox, "Outbox");

                workingDirOBTemp = Path.Combine("Mailbox", "OutboxTemp");
                CheckOrCreateDirectory(isoFile, workingDirOBTemp, "Outbox Holding");

                workingDirTmp = Path.Combine("Mailbox", "Tmp");
                CheckOrCreateDirectory(isoFile, workingDirTmp, "Message Temp");

                // Only the Inbox path is handed to Messaging; the Outbox, OutboxTemp and Tmp
                // folders are just made to exist here.
                _messaging = new Messaging(_busLogic, workingDir, null, portalAccess);
                _messaging.OutboundMessageHandlingEnabled = true;
                // Starts at false whatever StopProcessingOnErrorIncoming holds; setting that
                // property after Start pushes the chosen value onto this object.
                _messaging.StopProcessingOnErrorIncoming = false;
                // Both handlers are removed again in PerformStopActions before the messaging
                // object is dropped.
                _messaging.MessagingErrorEventHandler += new MessagingErrorEventHandler(MessagingErrorOccurred);
                _messaging.SingleMessageProcessedEventHandler += new SingleMessageProcessedEventHandler(MessagingSingleMessageWasProcessed);

                return true;
            }
            catch (Exception e)
            {
                return Failure("InitialiseMessageHandling(): ", e);
            }
        }

        /// <summary>
        /// Creates the directory only when it is missing, and turns any failure into an exception
        /// that names the description and the path. A create failure is thrown inside the outer
        /// try, so it gets wrapped a second time: a failed Inbox create surfaces as "Failed to
        /// check Inbox directory ... Failed to create Inbox directory ...".
        /// </summary>
        private void CheckOrCreateDirectory(IsolatedStorageFile isoFile, String directory, String description)
        {
            try
            {
                if (isoFile.DirectoryExists(directory) == false)
                {
                    try
                    {
                        isoFile.CreateDirectory(directory);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Failed to create " + description + " directory '" + directory + "' with error: " + e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Failed to check " + description + " directory '" + directory + "' with error: " + e.ToString());
            }
        }

        /// <summary>
        /// Setting this to true from any thread makes the next pass do a full GetThenSend; no lock
        /// is taken.
        /// </summary>
        public bool DoRefresh
        {
            get { return _doRefresh; }
            set { _doRefresh = value; }
        }

        /// <summary>
        /// Each handler property holds one delegate, and each is invoked on the worker or portal
        /// thread, never on the caller's thread.
        /// </summary>
        public IMSMessageEventHandler IMSMessageEventHandler
        {
            get { return _imsMessageHandler; }
            set { _imsMessageHandler = value; }
        }

        /// <summary>
        /// Invoked by PerformStopActions after the messaging and bus logic objects have been
        /// dropped.
        /// </summary>
        public IMSStoppedEventHandler IMSStoppedEventHandler
        {
            get { return _imsStoppedEventHandler; }
            set { _imsStoppedEventHandler = value; }
        }

        /// <summary>
        /// Receives text formatted as "name(): message"; exceptions thrown by this handler are
        /// swallowed by ReportIMSError.
        /// </summary>
        public IMSErrorEventHandler IMSErrorEventHandler
        {
            get { return _imsErrorHandler; }
            set { _imsErrorHandler = value; }
        }

        /// <summary>
        /// Raised on the portal thread when the device is found Disconnected or is made
        /// Disconnected by a device ID mismatch.
        /// </summary>
        public IMSDeviceDisconnectedEventHandler IMSDeviceDisconnectedEventHandler
        {
            get { return _imsDeviceDisconnectedEventHandler; }
            set { _imsDeviceDisconnectedEventHandler = value; }
        }

        /// <summary>
        /// Raised with JobsSent after send notifications and with NewJobsInserted after incoming
        /// processing adds jobs.
        /// </summary>
        public IMSDataChangedEventHandler IMSDataChangedEventHandler
        {
            get { return _imsDataChangedHandler; }
            set { _imsDataChangedHandler = value; }
        }

        /// <summary>
        /// Given the total count of incoming message sets before processing begins.
        /// </summary>
        public IMSProcessingMessagesStartedEventHandler IMSProcessIncomingStartedEventHandler
        {
            get { return _imsProcessIncomingStartedHandler; }
            set { _imsProcessIncomingStartedHandler = value; }
        }

        /// <summary>
        /// Relays the Messaging object's per-message progress event.
        /// </summary>
        public IMSSingleMessageProcessedEventHandler IMSSingleMessageProcessedEventHandler
        {
            get { return _imsSingleMessageProcessedHandler; }
            set { _imsSingleMessageProcessedHandler = value; }
        }

        /// <summary>
        /// Raised after inbound processing returns, whether that processing succeeded or failed.
        /// </summary>
        public IMSProcessingMessagesEventHandler IMSProcessIncomingFinishedEventHandler
        {
            get { return _imsProcessIncomingFinishedHandler; }
            set { _imsProcessIncomingFinishedHandler = value; }
        }

        /// <summary>
        /// Stores the value and, when messaging already exists, applies it there at once; before
        /// Start only the stored value changes.
        /// </summary>
        public bool StopProcessingOnErrorIncoming
        {
            get { return _stopProcessingOnErrorIncoming; }
            set
            {
                _stopProcessingOnErrorIncoming = value;

                if (_messaging != null)
                {
                    _messaging.StopProcessingOnErrorIncoming = _stopProcessingOnErrorIncoming;
                }
            }
        }

        /// <summary>
        /// Builds the bus logic and messaging objects, then starts the worker thread, and returns
        /// true at once if already started. _started is set only after the thread has started, so
        /// on any failure it stays false and the Failure result is returned.
        /// </summary>
        public bool Start()
        {
            try
            {
                if (_started)
                {
                    // Already running - nothing to do
                    return true;
                }

                // Cleared so that a stop requested before this Start does not end the new loop on
                // its first pass.
                _stopIMS = false;

                // Create the bus logic
                BusLogicCoreSettings busLogicSettings = new BusLogicCoreSettings();
                busLogicSettings.BLDAArgs       = _bldaArgs;
                busLogicSettings.BLDA           = _blda;
                // Settings and data access all reach the rest of the class through this object.
                _busLogic = new BusLogicCore(busLogicSettings);

                // Initialise messaging
                if (InitialiseMessageHandling(_blda) == false)
                {
                    throw new Exception("IMS ctor error (Init Messaging): " + GetLastError());
                }

                _imsWorkEntryPointThread.Start();

                _started = true;
                return true;
            }
            catch (Exception e)
            {
                return Failure("Start", e);
            }
        }

        /// <summary>
        /// Only raises the stop flag. The worker sees it at the end of its current pass, after the
        /// sleep and any portal run, and then calls PerformStopActions itself; Stop does not wait
        /// for this, and Started stays true until then.
        /// </summary>
        public void Stop()
        {
            lock (this)
            {
                _stopIMS = true;
            }
        }

        /// <summary>
        /// Runs on the worker thread after the loop exits. It detaches the messaging event
        /// handlers, drops the messaging and bus logic objects, raises the stopped event and clears
        /// _started, in that order.
        /// </summary>
        private bool PerformStopActions()
        {
            try
            {
                if (_messaging != null)
                {
                    // Deregister (v v important, otherwise get handler invoked after IMS termination!)
                    _messaging.MessagingErrorEventHandler -= new MessagingErrorEventHandler(MessagingErrorOccurred);
                    _messaging.SingleMessageProcessedEventHandler -= new SingleMessageProcessedEventHandler(MessagingSingleMessageWasProcessed);

                    // Discard messaging
                    _messaging = null;
                }
                if (_busLogic != null)
                {
                    _busLogic = null;
                }
                if (_imsStoppedEventHandler != null)
                {
                    // Raised before _started is cleared, so a handler that reads Started still
                    // sees true.
                    _imsStoppedEventHandler.Invoke(this, new IMSMessageEventArgs("IMS has stopped"));
                }

                _started = false;

                return true;
            }
            catch (Exception e)
            {
                return Failure("PerformStopActions", e);
            }
        }

        /// <summary>
        /// Body of the worker thread. Each pass sleeps, runs DoWork, then picks at most one portal
        /// operation by priority: a full GetThenSend on refresh or after a run processed incoming
        /// messages, else whatever DoWork asked for, else the timed unsent-jobs and regular-connect
        /// checks. The stop flag is read only at the end of a pass, and an exception escaping the
        /// loop is reported without PerformStopActions running.
        /// </summary>
        private void IMSWorkEntryPoint()
        {
            try
            {
                bool doImmediateOperation;
                // Kept across passes; it only matters on a pass where doImmediateOperation ends up
                // true.
                PortalOperation portalOperation = PortalOperation.GetThenSend;
                bool portalOperationNeeded;
                bool doRegularGet;
                bool immediateUnsentCheck;
                // Set by a portal run that processed incoming messages, which forces a full
                // refresh on the next pass.
                bool incomingMessagesProcessed;

                portalOperationNeeded = doRegularGet = immediateUnsentCheck = incomingMessagesProcessed = false;
                // Both timers start now, so the first timed check falls one full interval after
                // start-up; a 15-minute regular connect interval first falls due about 15 minutes
                // in.
                _dtLastRegularGet = DateTime.Now;
                _dtLastCheckForUnsentJobs = DateTime.Now;

                // Know on startup immediately whether any completed or aborted jobs are already flagged as 'ready to send'
                if (CreateSendNotifications() == false)
                {
                    // A failed start-up notification check is reported but does not stop the loop.
                    ReportIMSError("IMSWorkEntryPoint", GetLastError());
                }

                // Forces the first pass to do a full GetThenSend.
                DoRefresh = true;

                while (true)
                {
                    // sIMSWorkInterval is in seconds, so 10 gives a 10000 ms sleep; it is read on
                    // every pass, so a reloaded setting applies from the next sleep.
                    Thread.Sleep(_busLogic.iJob2Settings.sIMSWorkInterval*1000);

                    doImmediateOperation = false;

                    // DoWork may set portalOperationNeeded and portalOperation; a failure is
                    // reported, and the pass goes on with whatever DoWork set before it failed.
                    if (DoWork(ref portalOperationNeeded, ref portalOperation) == false)
                    {
                        ReportIMSError("IMSWorkEntryPoint", GetLastError());
                    }

                    // Determine if a connection is needed to run the Portal...

                    if (DoRefresh || incomingMessagesProcessed)
                    {
                        // Full refresh on:
                        //      1. IMS Start-up or
                        //      2. Incoming messages having been processed by the last Portal operation
                        DoRefresh = false;
                        incomingMessagesProcessed = false;
                        // Any request from DoWork on this pass is folded into the full refresh.
                        portalOperationNeeded = false;
                        doImmediateOperation = true;
                        portalOperation = PortalOperation.GetThenSend;
                    }
                    else if (portalOperationNeeded == true)
                    {
                        // A condition exists that requires Portal operation eg outgoing messages created
                        portalOperationNeeded = false;
                        doImmediateOperation = true;
                    }
                    else
                    {
                        // The unsent-jobs check can set Send, and the regular connect check can
                        // then overwrite it with Get, so when both fall due on the same pass a Get
                        // runs. The connect check is skipped on any pass where the unsent check
                        // fails.
                        if (CheckRegularUnsentJobs(ref immediateUnsentCheck, ref portalOperation) == false)
                        {
                            ReportIMSError("IMSWorkEntryPoint", GetLastError());
                        }
                        else if (CheckRegularConnect(ref doRegularGet, ref portalOperation) == false)
                        {
                            ReportIMSError("IMSWorkEntryPoint", GetLastError());
                        }

                        // immediateUnsentCheck and doRegularGet are only ever set true by the
                        // checks, and they stay true until a portal run below clears them.
                        if (immediateUnsentCheck)
                        {
                            // Connect is needed because there are locally stored unsent jobs to be sent
                            doImmediateOperation = true;
                            ReportIMSMessage("Regular Connect due (for Unsent jobs)");
                        }

                        if (doRegularGet)
                        {
                            // Connect is needed because the Regular Connect interval is up
                            doImmediateOperation = true;
                            ReportIMSMessage("Regular Connect due (for Regularity)");
                        }
                    }

                    // Connection to Portal required?
                    if (doImmediateOperation)
                    {
                        // Incoming messages processed by this run make the next pass a full
                        // refresh.
                        if (ConnectRunPortalAndProcessIncoming(portalOperation, ref incomingMessagesProcessed) == false)
                        {
                            ReportIMSError("IMSWorkEntryPoint", GetLastError());
                        }

                        if (immediateUnsentCheck)
                        {
                            // Fresh check has been performed as a consequence of doing an immediate operation
                            immediateUnsentCheck = false;
                            // The unsent-jobs timer restarts only when the check found unsent
                            // jobs; if it found none, the check runs again on every later pass
                            // until it finds some.
                            _dtLastCheckForUnsentJobs = DateTime.Now;
                        }

                        if (doRegularGet)
                        {
                            // Fresh get has been performed as a consequence of doing an immediate operation
                            doRegularGet = false;
                            // The regular get timer likewise restarts only after a run that the
                            // timer triggered; runs caused by a refresh or by DoWork do not reset
                            // it.
                            _dtLastRegularGet = DateTime.Now;
                        }
                    }

                    // Uses the same lock as Stop, and comes after the portal run, so a stop never
                    // cuts a pass short.
                    lock (this)
                    {
                        if (_stopIMS == true)
                        {
                            ReportIMSMessage("IMS stop detected");
                            break;
                        }
                    }
                }

                // Reached only through the break above.
                if (PerformStopActions() == false)
                {
                    ReportIMSError("IMSWorkEntryPoint", "Unable to correctly stop IMS");
                }
                else
                {
                    ReportIMSMessage("IMS has stopped");
                }
            }
            catch (ThreadAbortException e)
            {
                // An abort is reported as a message only; PerformStopActions is not run on this
                // path or on the general exception path below.
                ReportIMSError("IMSWorkEntryPoint", e.Message);
            }
            catch (Exception e)
            {
                ReportIMSError("IMSWorkEntryPoint", e);
            }
        }

        /// <summary>
        /// One pass of local work in a fixed order: apply flagged settings and job space reloads,
        /// apply any pending regular connect interval, process incoming messages already in the
        /// mailbox, pack new complete and aborted jobs, then pack closed job actions. It requests
        /// GetThenSend when incoming messages were processed or any outbound message was created.
        /// It stops at the first failing step and returns the Failure result, leaving the later
        /// steps for the next pass.
        /// </summary>
        private bool DoWork(ref bool portalOperationNeeded, ref PortalOperation portalOperation)
        {
            try
            {
                int noOfMessagesProcessed;
                bool outgoingMessageCreated;
                bool abortMessageCreated;
                bool closeActionMessageCreated;

                // Cleared first, so a failing pass requests no portal operation unless a step
                // before the failure already set it.
                portalOperationNeeded = false;

                if (_configChanged)
                {
                    // The flag is cleared before the reload, so a failed reload is not retried
                    // until ConfigChanged is called again.
                    _configChanged = false;

                    if (_busLogic.LoadiJob2Settings() == false)
                    {
                        return Failure("DoWork", _busLogic.GetLastError());
                    }
                }

                if (_jobSpaceNeedsReloading)
                {
                    // Cleared before the reload for the same reason: a failed reload waits for
                    // another JobSpaceNeedsReloading call.
                    _jobSpaceNeedsReloading = false;

                    if (_busLogic.ReloadJobSpace() == false)
                    {
                        return Failure("DoWork", _busLogic.GetLastError());
                    }
                }

                // Pairs with the locks in ChangeRegularConnectIntervalNonPersist and
                // RevertRegularConnectInterval, so the flag and the new value are read together.
                // The change is made only to the in-memory settings.
                lock (this)
                {
                    if (_pendingRegularConnectIntervalChange)
                    {
                        _pendingRegularConnectIntervalChange = false;
                        // Applied after any settings reload earlier in this pass, so the pending
                        // value wins over the reloaded one.
                        _busLogic.iJob2Settings.mRegularConnectInterval = _pendingRegularConnectIntervalNewValue;
                    }
                }

                noOfMessagesProcessed = 0;
                if (ProcessIncomingMessages(ref noOfMessagesProcessed) == false)
                {
                    return Failure("DoWork", GetLastError());
                }

                // Any processed message means more may be waiting at the portal, so a get is
                // requested.
                if (noOfMessagesProcessed > 0)
                {
                    // Need to Get next batch
                    portalOperationNeeded = true;
                    portalOperation = PortalOperation.GetThenSend;
                }

                outgoingMessageCreated = false;
                // Complete jobs are packed before aborted ones; the two created flags are tested
                // together below.
                if (ProcessNewOutgoingJobs(JobHeader.JobStatus.Complete, ref outgoingMessageCreated) == false) // Must be completed...
                {
                    return Failure("DoWork", GetLastError());
                }

                abortMessageCreated = false;
                if (ProcessNewOutgoingJobs(JobHeader.JobStatus.Aborted, ref abortMessageCreated) == false) // ... and aborted jobs
                {
                    return Failure("DoWork", GetLastError());
                }

                closeActionMessageCreated = false;
                // Closed actions are packed last, after all job messages on this pass.
                if (ProcessClosedJobActions(ref closeActionMessageCreated) == false)
                {
                    return Failure("DoWork", GetLastError());
                }
 
                if (outgoingMessageCreated || abortMessageCreated || closeActionMessageCreated)
                {
                    // Need to Get/Send now
                    portalOperationNeeded = true;
                    portalOperation = PortalOperation.GetThenSend;
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("DoWork", e);
            }
        }

        /// <summary>
        /// Loads every job at the given status whose transmit status is AwaitSending, builds its
        /// outgoing message or messages, and packs each job into the outbox straight away. For each
        /// job, the PPI list returned by message creation is set as the portal processing input
        /// while ProcessOutboundMessages runs, and reset to null afterwards, failure included. Only
        /// Complete and Aborted are handled; any other status fails on the first job found.
        /// </summary>
        private bool ProcessNewOutgoingJobs(JobHeader.JobStatus jobStatus, ref bool outgoingMessageCreated)
        {
            try
            {
                // Examples of all new (unsent) jobs are those that have status 'Complete' and are Outbox 'Incomplete'.

                outgoingMessageCreated = false;

                List<JobHeader> jobHeaderList = null;
                if (_busLogic.LoadJobHeadersForStatus(jobStatus, TransmitStatus.AwaitSending, ref jobHeaderList) == false)
                {
                    return Failure("ProcessNewOutgoingJobs", _busLogic.GetLastError());
                }

                // A null or empty list means nothing to send, and outgoingMessageCreated stays
                // false.
                if (jobHeaderList == null)
                {
                    return true;
                }

                if (jobHeaderList.Count == 0)
                {
                    return true;
                }

                // Settings are reloaded before messages are built so that the message version
                // numbers used below are current.
                if (_busLogic.LoadiJob2Settings() == false)
                {
                    return Failure("ProcessNewOutgoingJobs", _busLogic.GetLastError());
                }

                foreach (JobHeader jobHeader in jobHeaderList)
                {
                    List<PPIItem> ppiList = null;

                    int jobID = jobHeader.GetID();
                    string jobCode = jobHeader.GetCode();

                    switch (jobStatus)
                    {
                        // A complete job is loaded in full by its code, its actions are loaded by
                        // the header ID, and all its completion messages are created together,
                        // filling ppiList.
                        case JobHeader.JobStatus.Complete:
                            List<JobAction> jobActionList;

                            Job job = null;
                            if (_busLogic.LoadJob(jobCode, ref job) == false)
                            {
                                return Failure("ProcessNewOutgoingJobs", _busLogic.GetLastError());
                            }

                            jobActionList = null;
                            if (_busLogic.LoadJobActions(job.GetJobHeader().GetID(), true, ref jobActionList) == false)
                            {
                                return Failure("ProcessNewOutgoingJobs", _busLogic.GetLastError());
                            }

                            if (_messaging.CreateAllCompleteJobMessages(job, jobActionList, _busLogic.iJob2Settings.completeJobMessageVersion, ref ppiList) == false)
                            {
                                return Failure("ProcessNewOutgoingJobs", _messaging.GetLastError());
                            }

                            break;

                        // An aborted job needs only its header and abort info for a single abort
                        // message.
                        case JobHeader.JobStatus.Aborted:

                            JobAbortInfo jobAbortInfo = null;
                            if (_busLogic.LoadJobAbortInfo(jobID, ref jobAbortInfo) == false)
                            {
                                return Failure("ProcessNewOutgoingJobs", _busLogic.GetLastError());
                            }

                            if (_messaging.CreateAbortJobMessage(jobHeader, jobAbortInfo, _busLogic.iJob2Settings.abortJobMessageVersion, ref ppiList) == false)
                            {
                                return Failure("ProcessNewOutgoingJobs", _messaging.GetLastError());
                            }

                            break;

                        // Reached only for a status other than Complete or Aborted, and only when
                        // jobs at that status were found.
                        default:
                            return Failure("ProcessNewOutgoingJobs", "Unhandled case '" + jobStatus.ToString() + "'");
                    }

                    // Flags all that the Outgoing Outbox (temp) table will now be populated with a message 
                    outgoingMessageCreated = true;

                    // Preset Job PPI file with journal information
                    if (_busLogic.SetPortalProcessingInput(ppiList) == false)
                    {
                        return Failure("ProcessNewOutgoingJobs", _busLogic.GetLastError());
                    }

                    // Pack job(s) for now - GETs and SENDs will arrive via the main thread
                    if (_messaging.ProcessOutboundMessages() == false)
                    {
                        // The input is reset even on failure so the PPI list is not left in place
                        // for the next packing; the reset's own result is ignored so the original
                        // error is the one reported.
                        _busLogic.SetPortalProcessingInput(null);  // ignore outcome on this final step
                        return Failure("ProcessNewOutgoingJobs", _messaging.GetLastError());
                    }

                    // Set PPI file to null
                    if (_busLogic.SetPortalProcessingInput(null) == false)
                    {
                        return Failure("ProcessNewOutgoingJobs", _busLogic.GetLastError());
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Same best-effort reset when any step above throws.
                _busLogic.SetPortalProcessingInput(null);  // ignore outcome on this final step

                return Failure("ProcessNewOutgoingJobs", e);
            }
        }

        /// <summary>
        /// Packs one JobActionClosed message for each closed action that is AwaitSending, loaded
        /// straight from the data access object. Each action gets a one-item PPI list holding its
        /// reference, set as the portal processing input around ProcessOutboundMessages and reset
        /// to null afterwards. closeActionMessageCreated is set only after every action has been
        /// packed, so an early failure leaves it false.
        /// </summary>
        private bool ProcessClosedJobActions(ref bool closeActionMessageCreated)
        {
            Int32 i;
            JobAction jobAction;
            List<JobAction> closedActionList = new List<JobAction>();
            // One list reused for every action; it is cleared before each add so it holds only the
            // current reference.
            List<PPIItem> ppi = new List<PPIItem>();
            try
            {
                if (_blda.LoadClosedActionsByTransmitStatus(ref closedActionList, TransmitStatus.AwaitSending) == false)
                {
                    return Failure("ProcessClosedJobActions", _busLogic.GetLastError());
                }

                // No closed actions: the flag stays as the caller set it.
                if (closedActionList.Count == 0)
                {
                    return true;
                }

                for (i = 0; i < closedActionList.Count; i++)
                {
                    jobAction = closedActionList[i];

                    if (_messaging.CreateJobActionClosedMessage(jobAction) == false)
                    {
                        return Failure("ProcessClosedJobActions", GetLastError());
                    }

                    ppi.Clear();
                    ppi.Add(new PPIItem(PPIType.JobActionClosed, jobAction.GetReference()));

                    if (_busLogic.SetPortalProcessingInput(ppi) == false)
                    {
                        return Failure("ProcessClosedJobActions", _busLogic.GetLastError());
                    }

                    if (_messaging.ProcessOutboundMessages() == false)
                    {
                        _busLogic.SetPortalProcessingInput(null);
                        return Failure("ProcessClosedJobActions", GetLastError());
                    }

                    if (_busLogic.SetPortalProcessingInput(null) == false)
                    {
                        return Failure("ProcessClosedJobActions", _busLogic.GetLastError());
                    }
                }

                closeActionMessageCreated = true;

                return true;
            }
            catch (Exception e)
            {
                // Ignore outcome
                _busLogic.SetPortalProcessingInput(null);

                return Failure("ProcessClosedJobActions", e);
            }
        }

        /// <summary>
        /// Once mCheckForUnsentJobsInterval minutes have passed since the last unsent check, counts
        /// jobs at Sending status and, if any exist, requests a Send-only operation. It never sets
        /// the flag false and never moves the timer; the caller resets both after a run. With a
        /// 5-minute interval the threshold is 5 × 60000 = 300000 ms.
        /// </summary>
        private bool CheckRegularUnsentJobs(ref bool portalOperationNeeded, ref PortalOperation portalOperation)
        {
            try
            {
                bool unsentJobsExist;

                // Regular check for unsent jobs needed?
                if ((DateTime.Now - _dtLastCheckForUnsentJobs).TotalMilliseconds >= _busLogic.iJob2Settings.mCheckForUnsentJobsInterval*60000)
                {
                    unsentJobsExist = false;
                    if (CheckForUnsentJobs(ref unsentJobsExist) == false)
                    {
                        return Failure("CheckRegularUnsentJobs", GetLastError());
                    }

                    if (unsentJobsExist)
                    {
                        // Application Send-only operation is required
                        portalOperationNeeded = true;
                        portalOperation = PortalOperation.Send;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("CheckRegularUnsentJobs", e);
            }
        }

        /// <summary>
        /// Requests a Get-only operation once mRegularConnectInterval minutes have passed since the
        /// last regular get. The interval is a double, so fractions work: 0.5 gives a 30000 ms
        /// threshold. Like the unsent check, it only ever sets the flag true and leaves the timer
        /// to the caller.
        /// </summary>
        private bool CheckRegularConnect(ref bool portalOperationNeeded, ref PortalOperation portalOperation)
        {
            try
            {
                // Regular Job Connect needed?
                if ((DateTime.Now - _dtLastRegularGet).TotalMilliseconds >= _busLogic.iJob2Settings.mRegularConnectInterval*60000.0)
                {
                    // Get is needed so that the Portal can reflect the device's presence
                    portalOperationNeeded = true;
                    portalOperation = PortalOperation.Get;
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("CheckRegularConnect", e);
            }
        }

        /// <summary>
        /// Reports whether at least one job is at TransmitStatus.Sending; a count of 0 leaves
        /// unsentJobsExist false.
        /// </summary>
        private bool CheckForUnsentJobs(ref bool unsentJobsExist)
        {
            try
            {
                unsentJobsExist = false;

                // One or more jobs ready to send?
                Int32 noUnsentJobs = 0;
                if (_busLogic.GetNumberOfJobsAtTransmitStatus(TransmitStatus.Sending, ref noUnsentJobs) == false)
                {
                    return Failure("CheckForUnsentJobs", _busLogic.GetLastError());
                }

                if (noUnsentJobs > 0)
                {
                    unsentJobsExist = true;
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("CheckForUnsentJobs", e);
            }
        }

        /// <summary>
        /// Only raises a flag, without a lock; the worker reloads settings at the start of its next
        /// DoWork pass.
        /// </summary>
        public void ConfigChanged()
        {
            _configChanged = true;
        }

        /// <summary>
        /// Only raises a flag; the worker reloads the job space at the start of its next DoWork
        /// pass.
        /// </summary>
        public void JobSpaceNeedsReloading()
        {
            _jobSpaceNeedsReloading = true;
        }

        /// <summary>
        /// Runs the requested portal operation and, for Get or GetThenSend, processes whatever
        /// inbound messages that run left in the mailbox. An empty portal username fails before any
        /// portal thread starts. The ref flag becomes true only when this call processed at least
        /// one message, which the worker uses to force a full refresh on the next pass.
        /// </summary>
        private bool ConnectRunPortalAndProcessIncoming(PortalOperation portalOperation, ref bool incomingMessagessProcessed)
        {
            try
            {
                int noOfMessagesProcessed;

                incomingMessagessProcessed = false;

                // Only an exactly empty username blocks the run.
                if (_busLogic.iJob2Settings.portalSettings.Username == "")
                {
                    return Failure("ConnectRunPortalAndProcessIncoming", "Portal Settings have not yet been populated");
                }   

                // Get/send any Portal messages as required
                if (PerformPortalOperation(portalOperation) == false)
                {
                    return Failure("ConnectRunPortalAndProcessIncoming", GetLastError());
                }

                // Process any such Portal ('incoming') messages
                if (portalOperation == PortalOperation.Get || portalOperation == PortalOperation.GetThenSend)
                {
                    noOfMessagesProcessed = 0;
                    if (ProcessIncomingMessages(ref noOfMessagesProcessed) == false)
                    {
                        return Failure("ConnectRunPortalAndProcessIncoming", GetLastError());
                    }

                    if (noOfMessagesProcessed > 0)
                    {
                        incomingMessagessProcessed = true;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("ConnectRunPortalAndProcessIncoming", e);
            }
        }

        private bool PerformPortalOperation(PortalOperation portalOperation)
        {
            try
            {
                // This method checks if any new outgoing records were made since the Portal timeout period was calculated
                // and the Portal actually performing the Get/Send operation.  If using single threads, this situation would
                // not arise (because outgoing messages created are always flushed before exiting), but in the multi-threaded
                // world, outgoing messages may be created at any time and not flushed before the Portal operation has
                // been performed.  In such cases, if new outgoing messages have arived, repeat the Portal operation.

                int timeoutPeriod;
                // Overwritten by RunPortal before it is read.
                RunPortalResult portalResult = RunPortalResult.GetAndSendSuccess;

                // Do the GET and step 1 of the SEND as a minimum, irrespective of whether any messages are present in the outbox
                if (RunPortal(portalOperation, ref portalResult) == false)
                {
                    return Failure("PerformPortalOperation", GetLastError());
                }

                // For operations that send, the run repeats while the last run's send succeeded
                // and the outbox still holds messages, with the timeout worked out again from the
                // remaining count each time. The loop ends when the outbox is empty or a run gives
                // a result with no send success, such as Failure, GetSuccess or GetDisabled.
                if (portalOperation == PortalOperation.GetThenSend || portalOperation == PortalOperation.Send)
                {
                    while (portalResult == RunPortalResult.GetAndSendSuccess || portalResult == RunPortalResult.SendSuccess || portalResult == RunPortalResult.GetAndSendSuccessGetDisabled)
                    {
                        int noOfOutboxMessages = 0;
                        if (_busLogic.GetNumberOfPortalOutboxMessages(ref noOfOutboxMessages) == false)
                        {
                            return Failure("PerformPortalOperation", "Failed to get number of outgoing messages with error: " + _busLogic.GetLastError());
                        }
                        else if (noOfOutboxMessages == 0)
                        {
                            // Done, no messages are in the outbox
                            return true;
                        }

                        timeoutPeriod = 0;
                        // The rerun's timeout comes from the count just read, with no second read
                        // of the outbox.
                        if (CalculateTimeoutPeriod(noOfOutboxMessages, ref timeoutPeriod) == false)
                        {
                            return Failure("PerformPortalOperation", GetLastError());
                        }

                        // More messages are ready to send in the Outbox: run the Portal operation again to catch them
                        if (RunPortal(portalOperation, timeoutPeriod, ref portalResult) == false)
                        {
                            return Failure("PerformPortalOperation", GetLastError());
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("PerformPortalOperation", e);
            }
        }

        /// <summary>
        /// Reads the current outbox count and derives the timeout from it through the other
        /// overload.
        /// </summary>
        private bool CalculateTimeoutPeriod(ref int msTimeoutPeriod)
        {
            try
            {
                // Calculate the new timeout periods
                int noOfOutboxMessages = 0;
                if (_busLogic.GetNumberOfPortalOutboxMessages(ref noOfOutboxMessages) == false)
                {
                    return Failure("CalculateTimeoutPeriod", "Failed to get number of outgoing records: " + _busLogic.GetLastError());
                }

                return CalculateTimeoutPeriod(noOfOutboxMessages, ref msTimeoutPeriod);
            }
            catch (Exception e)
            {
                return Failure("CalculateTimeoutPeriod", e);
            }
        }

        /// <summary>
        /// The timeout in milliseconds is a base plus a per-message allowance, both set in seconds.
        /// With sPortalTimeoutBase 30, sPortalTimeoutPerRecord 2 and 5 outbox messages it gives
        /// 30000 + 5 × 2000 = 40000 ms; an empty outbox gives just the base.
        /// </summary>
        private bool CalculateTimeoutPeriod(int noOfOutboxMessages, ref int msTimeoutPeriod)
        {
            try
            {
                msTimeoutPeriod = _busLogic.iJob2Settings.sPortalTimeoutBase*1000 +
                                    noOfOutboxMessages * (_busLogic.iJob2Settings.sPortalTimeoutPerRecord*1000);

                return true;
            }
            catch (Exception e)
            {
                return Failure("CalculateTimeoutPeriod", e);
            }
        }

        /// <summary>
        /// Sizes the timeout from the current outbox count, then runs the portal.
        /// </summary>
        private bool RunPortal(PortalOperation portalOperation, ref RunPortalResult portalResult)
        {
            try
            {
                int timeoutPeriod;

                timeoutPeriod = 0;
                if (CalculateTimeoutPeriod(ref timeoutPeriod) == false)
                {
                    return Failure("RunPortal", GetLastError());
                }

                return RunPortal(portalOperation, timeoutPeriod, ref portalResult);
            }
            catch (Exception e)
            {
                return Failure("RunPortal", e);
            }
        }

        /// <summary>
        /// Starts the portal run on a new thread, blocks until that thread finishes, then copies
        /// the result the thread left in _portalResult. The timeout only sets how often a wait
        /// message is reported: each time Join gives up after msPortalTimeout ms, the message is
        /// reported and the wait starts again, so the run is never abandoned. Any send-success
        /// result is followed by CreateSendNotifications.
        /// </summary>
        private bool RunPortal(PortalOperation portalOperation, int msPortalTimeout, ref RunPortalResult portalResult)
        {
            try
            {
                // Reset so that a portal thread ending in an exception before it sets a result
                // reads as Failure.
                _portalResult = RunPortalResult.Failure;

                // Run the Portal in a separate thread so that any timeout period can be set
                Thread portalThread = new Thread(new ParameterizedThreadStart(RunPortalEntryPoint));
                portalThread.Start(portalOperation);

                // Monitor portal's operation, report back if time is exceeded
                while (!portalThread.Join(msPortalTimeout))
                {
                    // Integer division gives whole seconds, so 40000 ms is reported as 40.
                    ReportIMSMessage("Join to Portal thread has timed out after " + (msPortalTimeout / 1000) + " seconds. Join to Portal thread will continue to run...");
                }

                // Reported whenever Join returns, whatever the portal thread's outcome.
                ReportIMSMessage("...Portal thread completed successfully");

                portalResult = _portalResult;

                // Get-only and failed results skip notifications, since nothing was sent.
                if (portalResult == RunPortalResult.SendSuccess || portalResult == RunPortalResult.GetAndSendSuccess || portalResult == RunPortalResult.GetAndSendSuccessGetDisabled)
                {
                    if (CreateSendNotifications() == false)
                    {
                        return Failure("RunPortal", GetLastError());
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("RunPortal", e);
            }
        }

        /// <summary>
        /// Body of the portal thread. It creates a portal and routes its progress and error events
        /// into IMS reports. For get operations it checks the device with the GetMideZoSettings web
        /// service and runs GetData only on a Success reply; for send operations it runs SendData.
        /// The get and send results go to GetPortalResult, which sets _portalResult for RunPortal,
        /// and an exception leaves the Failure value that RunPortal set.
        /// </summary>
        private void RunPortalEntryPoint(Object info)
        {
            try
            {
                Portal portal;

                PortalOperation portalOperation = (PortalOperation)info;
                GetSendResult getResult = GetSendResult.SUCCESS;
                GetSendResult sendResult = GetSendResult.SUCCESS;

                string gatewayWSReturn = string.Empty;
                string iJobBPLCWSReturn = string.Empty;
                // Raw integer reply from GetMideZoSettings, converted to ConnectDeviceReturnValue
                // below.
                int dodgyWS = 0;
                ConnectDeviceReturnValue webServiceOperationResult = ConnectDeviceReturnValue.Success;
                bool webServiceOperationSuccess = false;
                // Becomes true when no get reaches the portal (device not Connected, ID mismatch,
                // or an unknown reply), which makes GetPortalResult report a GetDisabled form.
                bool noPortalInteractionRequired = false;

                portal = null;

                if (_busLogic.CreatePortalInstance(ref portal) == false)
                {
                    ReportIMSError("RunPortalEntryPoint", "Failed to create portal instance with error: " + _busLogic.GetLastError());
                }

                // Register
                portal.ProgressInfo += new Portal.ProgressInfoEventHandler(this.portal_ProgressInfo);
                // These handlers run on this portal thread, so the IMS message and error handlers
                // can be invoked from it.
                portal.ErrorOccurred += new Portal.ErrorOccurredEventHandler(this.portal_ErrorOccurred);

                // GETs first
                if (portalOperation == PortalOperation.Get || portalOperation == PortalOperation.GetThenSend)
                {
                    // Only run GetData in Connected state
                    if (_busLogic.iJob2Settings.deviceConnectStatus == iJob2Settings.DeviceConnectStatus.Connected)
                    {
                        int noOfAttempts;
                        bool tryAgain;

                        // Request the device settings from the web service, retrying on failure
                        noOfAttempts = 0;
                        tryAgain = true;
                        // noOfAttempts <= 2 allows at most three calls, with a 5 second pause
                        // before the second and third. Exceptions and Gateway or iJobBPLC failure
                        // replies count as retryable attempts; a Success or DeviceIDMismatch
                        // reply, any other known reply, or an unknown value ends the loop at once.
                        while (tryAgain == true && noOfAttempts <= 2)
                        {
                            // Create delay with each successive call
                            if (noOfAttempts != 0)
                            {
                                Thread.Sleep(5000);
                            }

                            // A new client is created for every attempt, pointed at the configured
                            // device web service URL.
                            DeviceServiceSoapClient client = new DeviceServiceSoapClient(DeviceServiceSoapClient.EndpointConfiguration.DeviceServiceSoap12, _busLogic.iJob2Settings.deviceWSURL);

                            // Hard limit on the web service call so that it cannot hang
                            client.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(30 * 1000);

                            try
                            {
                                // Sends the portal company, username and password with the device
                                // ID; of the two ref strings, only iJobBPLCWSReturn is used, in
                                // the error text below.
                                dodgyWS = client.GetMideZoSettings(_busLogic.iJob2Settings.portalSettings.Company,
                                                                        _busLogic.iJob2Settings.portalSettings.Username,
                                                                        _busLogic.iJob2Settings.portalSettings.Password,
                                                                        _busLogic.iJob2Settings.deviceID.ToString(),
                                                                        ref gatewayWSReturn,
                                                                        ref iJobBPLCWSReturn);

                                webServiceOperationSuccess = true;
                            }
                            catch (WebException e)
                            {
                                webServiceOperationSuccess = false;

                                // WebException statuses are split into timeout, connect or
                                // name-resolution failure, and everything else, for the error text
                                // only; all three retry alike.
                                if (e.Status == WebExceptionStatus.Timeout)
                                {
                                    ReportIMSError("GetMideZoSettings", "Attempt " + (noOfAttempts + 1) + ": GetMideZoSettings request timed out");
                                }
                                else if (e.Status == WebExceptionStatus.ConnectFailure || e.Status == WebExceptionStatus.NameResolutionFailure)
                                {
                                    ReportIMSError("GetMideZoSettings", "Attempt " + (noOfAttempts + 1) + ": GetMideZoSettings request connect failed");
                                }
                                else
                                {
                                    ReportIMSError("GetMideZoSettings", "Attempt " + (noOfAttempts + 1) + ": GetMideZoSettings request has failed: " + e.ToString());
                                }

                                tryAgain = true;
                                noOfAttempts++;
                            }
                            catch (Exception e)
                            {
                                webServiceOperationSuccess = false;

                                ReportIMSError("GetMideZoSettings", "Attempt " + (noOfAttempts + 1) + ": GetMideZoSettings request has failed: " + e.ToString());

                                tryAgain = true;
                                noOfAttempts++;
                            }

                            // IsDefined rejects integers that name no member before TryParse
                            // converts the numeric string; an unknown value skips the portal get
                            // entirely.
                            if (webServiceOperationSuccess == true)
                            {
                                // Convert int.
                                if (Enum.IsDefined(typeof(ConnectDeviceReturnValue), dodgyWS) && Enum.TryParse<ConnectDeviceReturnValue>(dodgyWS.ToString(), out webServiceOperationResult))
                                {
                                    // A mismatch is treated like a disconnect: the status is set
                                    // to Disconnected in memory and saved as an integer main
                                    // setting, so later runs skip the get step while the status
                                    // stays that way.
                                    if (webServiceOperationResult == ConnectDeviceReturnValue.DeviceIDMismatch)
                                    {
                                        // DeviceID mismatch: no Portal interaction
                                        noPortalInteractionRequired = true;

                                        // Treat as 'disconnect' (even though this was an actual return from Gateway or iJobBPLC)
                                        _busLogic.iJob2Settings.deviceConnectStatus = iJob2Settings.DeviceConnectStatus.Disconnected;
                                        _busLogic.UpdateMainSetting("DeviceConnectStatus", (Int32)_busLogic.iJob2Settings.deviceConnectStatus);

                                        RaiseDeviceDisconnectedEvent("GetMideZoSettings: DeviceID mismatch detected");
                                        
                                        // Stop any retries
                                        tryAgain = false;
                                    }
                                    else if (webServiceOperationResult == ConnectDeviceReturnValue.Success)
                                    {
                                        // Cleared again in case an earlier attempt set it; only a
                                        // Success reply leads to GetData.
                                        noPortalInteractionRequired = false;

                                        // Work happens here!
                                        getResult = portal.GetData();
                                        // A failed GetData is reported, but the loop still ends
                                        // and SendData still runs.
                                        if (getResult != GetSendResult.SUCCESS)
                                        {
                                            // Ignore any error - design must allow for GetData to fail: eg HTTP GET was not available
                                            ReportIMSError("GetData", "GetData failed with error: " + portal.GetLastError());
                                        }

                                        // Done
                                        tryAgain = false;
                                    }
                                    else
                                    {
                                        // Other known replies record GetMideZoSettingsFailed, so
                                        // GetPortalResult sees the get as failed unless a later
                                        // retry ends in Success.
                                        ReportIMSError("GetMideZoSettings", "Attempt " + (noOfAttempts + 1) + ": GetMideZoSettings returned " + webServiceOperationResult.ToString() + ": " + dodgyWS.ToString() + iJobBPLCWSReturn);

                                        getResult = GetSendResult.GetMideZoSettingsFailed;

                                        // GatewayWSReturnedFailure || iJobBPLCWSReturnedFailure
                                        if (webServiceOperationResult == ConnectDeviceReturnValue.GatewayWSReturnedFailure ||
                                            webServiceOperationResult == ConnectDeviceReturnValue.iJobBPLCWSReturnedFailure)
                                        {
                                            tryAgain = true;
                                            noOfAttempts++;
                                        }
                                        else
                                        {
                                            // Everthing else is classed as a permanent failure
                                            tryAgain = false;
                                        }
                                    }
                                }
                                else
                                {
                                    tryAgain = false;
                                    noPortalInteractionRequired = true;
                                    ReportIMSError("RunPortalEntryPoint", "Unknown value returned from GetMideZoSettings: " + dodgyWS.ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        // Only a Disconnected status raises the disconnected event; any other
                        // status that is not Connected just skips the get.
                        if (_busLogic.iJob2Settings.deviceConnectStatus == iJob2Settings.DeviceConnectStatus.Disconnected)
                        {
                            RaiseDeviceDisconnectedEvent("RunPortalEntryPoint: Device was disconnected previously");
                        }

                        noPortalInteractionRequired = true;
                        ReportIMSMessage("RunPortalEntryPoint: Skipping call to GetMideZoSettings and GetData as device is not at status 'Connected'");
                    }
                }

                // Now SENDs
                if (portalOperation == PortalOperation.Send || portalOperation == PortalOperation.GetThenSend)
                {
                    // Do the actual work
                    sendResult = portal.SendData();
                    // SendData runs whatever the get step decided, so a GetThenSend still sends
                    // when the get was skipped or failed.
                    if (sendResult != GetSendResult.SUCCESS)
                    {
                        ReportIMSError("SendData", "SendData failed with error: " + portal.GetLastError());
                    }
                }

                // noPortalInteractionRequired is passed as the flag that selects the GetDisabled
                // results.
                GetPortalResult(noPortalInteractionRequired, portalOperation, getResult, sendResult);
            }
            catch (ThreadAbortException e)
            {
                ReportIMSError("RunPortalEntryPoint", e.Message);
            }
            catch (Exception e)
            {
                ReportIMSError("RunPortalEntryPoint", e);
            }
        }

        /// <summary>
        /// Raised with IMSErrorEventArgs carrying the reason text; nothing happens when no handler
        /// is attached.
        /// </summary>
        private void RaiseDeviceDisconnectedEvent(string message)
        {
            if (_imsDeviceDisconnectedEventHandler != null)
            {
                _imsDeviceDisconnectedEventHandler.Invoke(this, new IMSErrorEventArgs(message));
            }
        }

        /// <summary>
        /// Reads the in-memory connect status. It throws rather than returning a value when called
        /// before Start or after stop, when there is no bus logic or no settings object.
        /// </summary>
        public bool IsDisconnected
        {
            get
            {
                if (_busLogic == null)
                {
                    throw new Exception("IsDisconnected(): BusLogic instance is null");
                }
                if (_busLogic.iJob2Settings == null)
                {
                    throw new Exception("IsDisconnected(): BusLogic settings instance is null");
                }
                return _busLogic.iJob2Settings.deviceConnectStatus == iJob2Settings.DeviceConnectStatus.Disconnected;
            }
        }

        /// <summary>
        /// Maps the operation and the GetData and SendData results into _portalResult and reports a
        /// matching message. showGetDisabledMessage only matters in branches where the get result
        /// is SUCCESS, which is also its value when the get was skipped. For example, GetThenSend
        /// with the device Disconnected and SendData succeeding gives GetAndSendSuccessGetDisabled,
        /// which RunPortal still counts as a send success.
        /// </summary>
        private void GetPortalResult(bool showGetDisabledMessage, PortalOperation portalOperation, GetSendResult getResult, GetSendResult sendResult)
        {
            switch (portalOperation)
            {
                case PortalOperation.Get:
                    if (getResult == GetSendResult.SUCCESS)
                    {
                        if (showGetDisabledMessage)
                        {
                            ReportIMSMessage("Portal [GetData] did not run (Get disabled)");
                            _portalResult = RunPortalResult.GetDisabled;
                        }
                        else
                        {
                            ReportIMSMessage("Portal [GetData] ran successfully");
                            _portalResult = RunPortalResult.GetSuccess;
                        }
                    }
                    else
                    {
                        ReportIMSMessage("Portal [GetData] ran with errors");
                        _portalResult = RunPortalResult.Failure;
                    }
                    break;
                case PortalOperation.Send:
                    if (sendResult == GetSendResult.SUCCESS)
                    {
                        ReportIMSMessage("Portal [SendData] ran successfully");
                        _portalResult = RunPortalResult.SendSuccess;
                    }
                    else
                    {
                        ReportIMSMessage("Portal [SendData] ran with errors");
                        _portalResult = RunPortalResult.Failure;
                    }
                    break;
                case PortalOperation.GetThenSend:
                    if (getResult == GetSendResult.SUCCESS && sendResult == GetSendResult.SUCCESS)
                    {
                        if (showGetDisabledMessage)
                        {
                            ReportIMSMessage("Portal [GetData,SendData] ran successfully (Send Only, Get disabled)");
                            _portalResult = RunPortalResult.GetAndSendSuccessGetDisabled;
                        }
                        else
                        {
                            ReportIMSMessage("Portal [GetData,SendData] ran successfully");
                            _portalResult = RunPortalResult.GetAndSendSuccess;
                        }
                    }
                    else if (getResult == GetSendResult.SUCCESS && sendResult != GetSendResult.SUCCESS)
                    {
                        // The send failed here, so neither result carries a send success and
                        // PerformPortalOperation stops repeating.
                        if (showGetDisabledMessage)
                        {
                            ReportIMSMessage("Portal [GetData,SendData] send ran unsuccessfully (Get disabled)");
                            _portalResult = RunPortalResult.GetDisabled;
                        }
                        else
                        {
                            ReportIMSMessage("Portal [GetData,SendData] ran successfully (Get only)");
                            _portalResult = RunPortalResult.GetSuccess;
                        }
                    }
                    else if (getResult != GetSendResult.SUCCESS && sendResult == GetSendResult.SUCCESS)
                    {
                        // The get failed but the send worked, so this counts as a send success and
                        // notifications still follow.
                        ReportIMSMessage("Portal [GetData,SendData] ran successfully (Send only)");
                        _portalResult = RunPortalResult.SendSuccess;
                    }
                    else
                    {
                        ReportIMSMessage("Portal [GetData,SendData] ran with errors");
                        _portalResult = RunPortalResult.Failure;
                    }
                    break;
                default:
                    // PortalOperation has only three members, all handled above.
                    ReportIMSError("GetPortalResult", "Unhandled case '" + portalOperation.ToString() + "'");
                    _portalResult = RunPortalResult.Failure;
                    break;
            }
        }

        /// <summary>
        /// Relays portal progress text as an IMS message, on the portal thread.
        /// </summary>
        private void portal_ProgressInfo(String message)
        {
            ReportIMSMessage(message);
        }

        /// <summary>
        /// Relays portal errors under the name portal_ErrorOccurred.
        /// </summary>
        private void portal_ErrorOccurred(String message)
        {
            ReportIMSError("portal_ErrorOccurred", message);
        }

        /// <summary>
        /// Marks records as logically sent once their outbox messages are gone: closed actions
        /// first, then complete jobs, then aborted jobs. JobsSent is raised only when at least one
        /// complete or aborted job changed; changed closed actions raise nothing. Called at worker
        /// start-up and after every portal run whose send succeeded.
        /// </summary>
        private bool CreateSendNotifications()
        {
            try
            {
                bool sentCompletedJobs = false;
                bool sentAbortedJobs = false;

                if (CheckSentClosedActions() == false)
                {
                    return Failure("CreateSendNotifications", _busLogic.GetLastError());
                }

                if (CheckSentJobs(JobHeader.JobStatus.Complete, ref sentCompletedJobs) == false)
                {
                    return Failure("CreateSendNotifications", _busLogic.GetLastError());
                }

                if (CheckSentJobs(JobHeader.JobStatus.Aborted, ref sentAbortedJobs) == false)
                {
                    return Failure("CreateSendNotifications", _busLogic.GetLastError());
                }

                if (sentCompletedJobs || sentAbortedJobs)
                {
                    ReportIMSDataChanged(TypeOfDataChanged.JobsSent);
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("CreateSendNotifications", e);
            }
        }

        /// <summary>
        /// For each closed action at Sending status, looks for a remaining JobActionClosed outbox
        /// message keyed by its reference; when none is left, the action's closed transmit status
        /// becomes Outbox_Logical_Complete. Actions whose message is still in the outbox wait for a
        /// later call.
        /// </summary>
        private bool CheckSentClosedActions()
        {
            List<JobAction> jobActionList = new List<JobAction>();
            try
            {
                bool recordExists;

                if (_busLogic.LoadClosedActionsByTransmitStatus(ref jobActionList, TransmitStatus.Sending) == false)
                {
                    return Failure("CheckSentClosedActions", _busLogic.GetLastError());
                }

                if (jobActionList == null)
                {
                    return true;
                }

                foreach (JobAction jobAction in jobActionList)
                {
                    recordExists = false;
                    if (_busLogic.DoesOutboxMessageExist(PPIType.JobActionClosed, jobAction.GetReference(), ref recordExists) == false)
                    {
                        return Failure("CheckSentClosedActions", _busLogic.GetLastError());
                    }

                    if (recordExists == false)
                    {
                        if (_busLogic.UpdateActionTransmitStatus(jobAction.GetID(), TransmitStatus.Outbox_Logical_Complete, JobAction.TransmitStatusType.Closed) == false)
                        {
                            return Failure("CheckSentClosedActions", _busLogic.GetLastError());
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("CheckSentClosedActions", e);
            }
        }

        /// <summary>
        /// Maps the job status to its outbox message type. Then, for each unsent job code whose
        /// message no longer exists in the outbox, it moves the job to Outbox_Logical_Complete only
        /// if that is later than its current status. For complete jobs, each of the job's actions
        /// gets the same if-later update on its raised transmit status, and atLeastOneJobSent ends
        /// true if any job was updated.
        /// </summary>
        private bool CheckSentJobs(JobHeader.JobStatus jobStatus, ref bool atLeastOneJobSent)
        {
            try
            {
                List<String> jobCodeList;
                Boolean recordExists;
                PPIType ppiType;

                switch (jobStatus)
                {
                    case JobHeader.JobStatus.Complete:
                        ppiType = PPIType.JobComplete;
                        break;
                    case JobHeader.JobStatus.Aborted:
                        ppiType = PPIType.JobAbort;
                        break;
                    default:
                        return Failure("CheckSentJobs", "Job Status argument of '" + jobStatus.ToString() + "' is not supported");
                }

                // recordExists is reused for each job and overwritten by every
                // DoesOutboxMessageExist call.
                recordExists = atLeastOneJobSent = false;

                jobCodeList = null;
                if (_busLogic.GetUnsentJobReferences(jobStatus, ref jobCodeList) == false)
                {
                    return Failure("CheckSentJobs", _busLogic.GetLastError());
                }

                // A null list means nothing to check, and the ref flag stays false.
                if (jobCodeList == null)
                {
                    return true;
                }

                foreach (String jobCode in jobCodeList)
                {
                    if (_busLogic.DoesOutboxMessageExist(ppiType, jobCode, ref recordExists) == false)
                    {
                        return Failure("CheckSentJobs", _busLogic.GetLastError());
                    }

                    if (recordExists == false)
                    {
                        if (_busLogic.UpdateJobTransmitStatusIfLater(jobCode, TransmitStatus.Outbox_Logical_Complete) == false)
                        {
                            return Failure("CheckSentJobs", _busLogic.GetLastError());
                        }

                        // If completed job, also do a bulk update of all action transmit statuses
                        if (jobStatus == JobHeader.JobStatus.Complete)
                        {
                            // The action lookup needs the numeric ID, so the code is resolved
                            // first.
                            Int32 jobID = 0;
                            if (_busLogic.GetJobIDFromCode(jobCode, ref jobID) == false)
                            {
                                return Failure("CheckSentJobs", _busLogic.GetLastError());
                            }

                            List<JobAction> jobActionList = new List<JobAction>();
                            if (_busLogic.LoadJobActions(jobID, true, ref jobActionList) == false)
                            {
                                return Failure("CheckSentJobs", _busLogic.GetLastError());
                            }

                            foreach (JobAction jobAction in jobActionList)
                            {
                                if (_busLogic.UpdateActionTransmitStatusIfLater(jobAction.GetReference(), TransmitStatus.Outbox_Logical_Complete, JobAction.TransmitStatusType.Raised) == false)
                                {
                                    return Failure("CheckSentJobs", _busLogic.GetLastError());
                                }
                            }
                        }

                        atLeastOneJobSent = true;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("CheckSentJobs", e);
            }
        }

        /// <summary>
        /// Refuses while a processing run holds the busy flag, returning the Failure result;
        /// otherwise turns processing off for later passes. ProcessIncomingMessages sets the busy
        /// flag inside the same lock, so a disable cannot slip in between its check and the start
        /// of a run.
        /// </summary>
        public bool DisableIncomingMessageProcessing()
        {
            try
            {
                lock (this)
                {
                    if (_processingIncomingMessages)
                    {
                        return Failure("DisableIncomingMessageProcessing", "Incoming messages are being processed, and therefore the process cannot be disabled at this time.  Try again later.");
                    }
                    else
                    {
                        _incomingMessageProcessingEnabled = false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("DisableIncomingMessageProcessing", e);
            }
        }

        /// <summary>
        /// Turns processing on for the next call; it does not clear the failure flag, so processing
        /// stays off after an earlier failure.
        /// </summary>
        public bool EnableIncomingMessageProcessing()
        {
            try
            {
                lock (this)
                {
                    _incomingMessageProcessingEnabled = true;
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("EnableIncomingMessageProcessing", e);
            }
        }

        /// <summary>
        /// Processes every inbound message set now in the mailbox, but only when processing is
        /// enabled and has not failed before; otherwise it returns true with the count untouched.
        /// The run is bracketed by started and finished events, and NewJobsInserted is raised if
        /// any jobs were added. A count failure and a processing failure both set the failure flag,
        /// so either turns processing off for the rest of this instance.
        /// </summary>
        private bool ProcessIncomingMessages(ref int noOfMessagesProcessed)
        {
            Boolean runProcess = false;
            Boolean newJobsInserted;
            
            try
            {
                lock (this)
                {
                    // The check and the busy flag are set under one lock, so
                    // DisableIncomingMessageProcessing sees either no run or a run in progress.
                    if (_incomingMessageProcessingEnabled && (_processIncomingMessagesFailed == false))
                    {
                        _processingIncomingMessages = true;
                        runProcess = true;
                    }
                }

                if (runProcess == false)
                {
                    return true;
                }

                int totalIncomingMessages = 0;
                if (_messaging.GetNumberOfIncomingMessages(ref totalIncomingMessages) == false)
                {
                    // The busy flag is cleared outside the lock on every exit path.
                    _processingIncomingMessages = false;
                    _processIncomingMessagesFailed = true;
                    return Failure("ProcessIncomingMessages", _messaging.GetLastError());
                }
                else if (totalIncomingMessages == 0)
                {
                    // With no messages, no started or finished events are raised.
                    _processingIncomingMessages = false;
                    return true;
                }

                // Notify that processing has started
                ReportIMSProcessIncomingStarted(totalIncomingMessages);

                // Process the incoming message sets
                newJobsInserted = false;
                // The processing result is acted on only after the busy flag, the finished event
                // and the new-jobs event, so those happen even when processing failed.
                Boolean ahha = _messaging.ProcessInboundMessageSets(totalIncomingMessages, ref noOfMessagesProcessed, ref newJobsInserted);

                _processingIncomingMessages = false;

                // Finished
                ReportIMSProcessIncomingFinished();

                // If new logistics jobs have been entered, report this to the IMS client
                if (newJobsInserted == true)
                {
                    ReportIMSDataChanged(TypeOfDataChanged.NewJobsInserted);
                }

                if (ahha == false)
                {
                    _processIncomingMessagesFailed = true;
                    return Failure("ProcessIncomingMessages", _messaging.GetLastError());
                }

                return true;
            }
            catch (Exception e)
            {
                _processingIncomingMessages = false;
                _processIncomingMessagesFailed = true;

                return Failure("ProcessIncomingMessages", e);
            }
        }

        /// <summary>
        /// Queues a new regular connect interval in minutes for DoWork to apply on its next pass;
        /// it is not saved with the settings. The current in-memory value is remembered for
        /// RevertRegularConnectInterval. It needs the bus logic from Start: before that, reading
        /// the current value throws and the Failure result is returned.
        /// </summary>
        public bool ChangeRegularConnectIntervalNonPersist(double newRegularConnectInterval)
        {
            try
            {
                lock (this)
                {
                    // Each call remembers the value in force at that moment. Interval 15, change
                    // to 1, DoWork applies it, then change to 2 remembers 1, so a revert returns
                    // to 1, not 15.
                    _pendingRegularConnectIntervalOldValue = _busLogic.iJob2Settings.mRegularConnectInterval;
                    _pendingRegularConnectIntervalNewValue = newRegularConnectInterval;
                    _pendingRegularConnectIntervalChange = true;
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("ChangeRegularConnectIntervalNonPersist", e);
            }
        }

        /// <summary>
        /// Queues the remembered interval as the new value and zeros the memory, so a second revert
        /// does nothing until another change is made. A remembered value of 0 is the marker for
        /// nothing to revert, so an original interval of exactly 0 is never restored this way.
        /// </summary>
        public bool RevertRegularConnectInterval()
        {
            try
            {
                lock (this)
                {
                    if (_pendingRegularConnectIntervalOldValue != 0)
                    {
                        _pendingRegularConnectIntervalNewValue = _pendingRegularConnectIntervalOldValue;
                        _pendingRegularConnectIntervalOldValue = 0;
                        _pendingRegularConnectIntervalChange = true;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("RevertRegularConnectInterval", e);
            }
        }

        /// <summary>
        /// Exceptions from the handler are not caught here and pass to the calling method.
        /// </summary>
        private void ReportIMSMessage(String message)
        {
            if (_imsMessageHandler != null)
            {
                _imsMessageHandler.Invoke(this, new IMSMessageEventArgs(message));
            }
        }

        /// <summary>
        /// Formats the exception as "Exception: " followed by its ToString text.
        /// </summary>
        private void ReportIMSError(String funcName, Exception ev)
        {
            ReportIMSError(funcName, String.Format("Exception: {0}", ev.ToString()));
        }

        /// <summary>
        /// Prefixes the function name, so ("DoWork", "x") becomes "DoWork(): x". Exceptions from
        /// the handler are swallowed, so error reporting from catch blocks never throws again.
        /// </summary>
        private void ReportIMSError(String funcName, String errorMessage)
        {
            try
            {
                if (_imsErrorHandler != null)
                {
                    _imsErrorHandler.Invoke(this, new IMSErrorEventArgs(String.Format("{0}(): {1}", funcName, errorMessage)));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raised on whichever background thread found the change.
        /// </summary>
        private void ReportIMSDataChanged(TypeOfDataChanged typeOfDataChanged)
        {
            if (_imsDataChangedHandler != null)
            {
                _imsDataChangedHandler.Invoke(this, new IMSDataChangedEventArgs(typeOfDataChanged));
            }
        }

        /// <summary>
        /// The event args are built even when no handler is attached.
        /// </summary>
        private void ReportIMSProcessIncomingStarted(int totalMessageSets)
        {
            IMSProcessingMessagesStartedEventArgs e = new IMSProcessingMessagesStartedEventArgs(totalMessageSets);

            if (_imsProcessIncomingStartedHandler != null)
            {
                _imsProcessIncomingStartedHandler.Invoke(this, e);
            }
        }

        /// <summary>
        /// Relays the four set and message positions unchanged.
        /// </summary>
        private void ReportIMSSingleMessageProcessed(int currentMessageSet, int totalMessageSets, int currentMessageInSet, int totalMessagesInSet)
        {
            IMSSingleMessageProcessedEventArgs e = new IMSSingleMessageProcessedEventArgs(currentMessageSet, totalMessageSets, currentMessageInSet, totalMessagesInSet);

            if (_imsSingleMessageProcessedHandler != null)
            {
                _imsSingleMessageProcessedHandler.Invoke(this, e);
            }
        }

        private void ReportIMSProcessIncomingFinished()
        {
            if (_imsProcessIncomingFinishedHandler != null)
            {
                _imsProcessIncomingFinishedHandler.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Messaging errors are reported under the name "Messaging".
        /// </summary>
        private void MessagingErrorOccurred(Object sender, IMSErrorEventArgs e)
        {
            ReportIMSError("Messaging", e.ErrorMessage);
        }

        /// <summary>
        /// Forwards Messaging's per-message progress as this class's own event.
        /// </summary>
        private void MessagingSingleMessageWasProcessed(Object sender, IMSSingleMessageProcessedEventArgs e)
        {
            ReportIMSSingleMessageProcessed(e.CurrentMessageSet, e.TotalMessageSets, e.CurrentMessageInSet, e.TotalMessagesInSet);
        }

        // Standardised model error handling
        private bool Failure(String funcName, String message)
        {
            // Forwards to the shared ErrorMessage helper. Callers return its result directly as
            // their own bool result, and GetLastError later reads the recorded text.
            return ErrorMessage.Failure(funcName, message);
        }

        private bool Failure(String funcName, Exception ev)
        {
            return ErrorMessage.Failure(funcName, ev);
        }

        /// <summary>
        /// Overload that adds a preamble ahead of the exception text.
        /// </summary>
        private bool Failure(String funcName, String preamble, Exception ev)
        {
            return ErrorMessage.Failure(funcName, preamble, ev);
        }

        /// <summary>
        /// Returns ErrorMessage's last recorded error text; callers read it right after a failure
        /// to pass the message up a level, as in Failure("DoWork", GetLastError()).
        /// </summary>
        public String GetLastError()
        {
            return ErrorMessage.GetLastError();
        }
    }
}
