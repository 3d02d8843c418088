/*
 * Moves messages from one configured source (CSV files, iSite files, a portal inbox through
 * PortalAccess, or caller-supplied messages) to one destination (files, a portal outbox, or the
 * outbound queue left for the caller). The constructor runs Validate and throws when the settings
 * fail its checks. ProcessSourceMessages reads items through ReadFromSource, which matches lines
 * against the message templates to fill InboundMessageQueue; TranslateInboundQueue then fills
 * OutboundMessageQueue and ProcessOutboundQueue writes it out. Files and inbox rows that were read
 * wait in processedItems or processedIDs and are moved or deleted only after the write succeeds.
 * Failures return false with the reason in ErrorMsg.
 */
using System;
using System.Collections.Generic;
using Origin.GenLib;
using System.IO;
using Origin.GenLib.StringProc;
using System.Diagnostics;
using Origin.iSite.Messaging.DataAccess;

namespace Origin.iSite.Messaging
{
    /// <summary>
    /// Summary description for Client.
    /// </summary>
    public class Client
    {
        private int ClientID;
        private string ClientCode;
        private string ClientName;
        /// <summary>
        /// Selects the reader ReadFieldFromSource uses, the checks Validate applies and the Process
        /// method that ProcessSourceMessages calls.
        /// </summary>
        private SDType SourceType;
        /// <summary>
        /// IMMEDIATE translates, sends and commits each file or inbox row as soon as it is read.
        /// QUEUED collects the messages of every item read in one run and sends them together at
        /// the end. Validate rejects IMMEDIATE when the destination is CALLER.
        /// </summary>
        private MessageProcessType sourcePType;
        /// <summary>
        /// Stored at construction and only read back through GetSourceSeqNo; no step in this class
        /// changes it.
        /// </summary>
        private int SourceSeqNo;
        private string SourceLocation;
        private SDType DestinationType;
        /// <summary>
        /// Running output counter. ProcessOutboundToFile adds one per file written,
        /// ProcessOutboundToPortal adds the number of messages sent, and ProcessMsgsFromCaller adds
        /// the number of caller messages. CreateOutboundFile builds each file name from its current
        /// value, so it has to grow between files for the names to differ.
        /// </summary>
        private int DestinationSeqNo;
        private string DestinationLocation;
        /// <summary>
        /// Recreated at the start of each CSV run. ReadFieldFromSource reads CSV fields through
        /// whichever file this object currently has open, so OpenFile must come before
        /// ReadFromSource.
        /// </summary>
        private Origin.GenLib.CSV CSVFunc;
        /// <summary>
        /// Shared iSite reader and writer. iSite file and portal sources are parsed through the
        /// stream it has open, and portal output is serialized into its memory stream. Several
        /// entry points replace it with a new instance before use.
        /// </summary>
        private iSiteMsg iSiteFunc;
        /// <summary>
        /// Filled by ReadFromSource or AddInboundMessage. TranslateInboundQueue empties it once
        /// every message has been translated, and ProcessSourceMessages clears it when a run fails.
        /// </summary>
        private MessageArray InboundMessageQueue;
        /// <summary>
        /// Filled by TranslateInboundQueue. The file and portal writers clear it after a complete
        /// write. For a CALLER destination it stays until the caller calls ClearOutboundQueue.
        /// </summary>
        private MessageArray OutboundMessageQueue;
        /// <summary>
        /// The caller must assign this before any portal source or destination work. Each portal
        /// method here checks it for null and returns false with an error instead of throwing.
        /// </summary>
        public Origin.iSite.Messaging.DataAccess.IWP7PortalAccess PortalAccess;
        /// <summary>
        /// Holds one translation per source template ID. TranslateInboundQueue rebuilds its search
        /// index and then looks up each message by GetTemplateID.
        /// </summary>
        private TemplateTranslationArray TemplateTranslationMatrix;
        /// <summary>
        /// Templates are found in two ways. Lookups by template ID go through the binary search
        /// index. Lookups by the code of a template's first record use a linear scan, which is how
        /// ReadFromSource recognises the start of a message.
        /// </summary>
        private MessageArray MessageTemplates;
        /// <summary>
        /// For file sources: [0] is the file search pattern, [1] an optional processed-files
        /// directory, and [2] an optional date format for a dated subfolder of [1]. A PORTAL source
        /// must have exactly two entries.
        /// </summary>
        private List<string> SourceArgs;
        /// <summary>
        /// For file-based destinations, [0] is the search pattern or extension for output files and
        /// [1] the temporary output directory. For a CSV destination, [2] selects the quoting mode
        /// used by CreateCSVFile.
        /// </summary>
        private List<string> DestinationArgs;
        /// <summary>
        /// nextCycleTime and cycleInterval are only stored and returned here; whatever schedules
        /// the client reads them through the getters.
        /// </summary>
        private DateTime nextCycleTime;
        private int cycleInterval;
        private bool enabled;
        private ClientStatus status;
        private Origin.GenLib.FileIO FileLib;
        /// <summary>
        /// Files waiting in SourceLocation, refreshed and sorted by GetItemsAwaitingProcessing. The
        /// processing loops and CanCommitSourceItems index its first entries, so it must be
        /// refreshed earlier in the same run.
        /// </summary>
        private Origin.GenLib.FileSystemInfo[] FInfoList;
        private string CurrentPortalSource;
        /// <summary>
        /// Source files whose messages have been read and, under IMMEDIATE processing, delivered.
        /// CommitSourceItems moves or deletes them and then empties the list. ProcessSourceMessages
        /// refuses to start while the list is not empty.
        /// </summary>
        private List<string> processedItems;
		/// <summary>
		/// Files that belong to the CSV file being read: the file itself plus any blob files pulled
		/// in by read-file functions in its fields. They join processedItems only after that file
		/// has been read without error.
		/// </summary>
		private List<string> tempProcessedItems;
		/// <summary>
		/// Portal inbox row IDs read under QUEUED processing. CommitPortalSourceItems deletes them
		/// together.
		/// </summary>
		private List<int> processedIDs;
        private ApplicationLog AppLog;
        /// <summary>
        /// Becomes true only through SetApplicationLog, and every log call checks it first, so a
        /// client without a log never touches AppLog.
        /// </summary>
        private bool UseAppLog;
        /// <summary>
        /// Text of the most recent failure. Calling methods often put their own name in front of
        /// it, so the text can read as a call path, such as ProcessMsgsFromCSVFile(): followed by
        /// ReadFromSource():.
        /// </summary>
        private string ErrorMsg;

        // When true, messages written to the portal use the old style new line handling.
        private bool compatibleNewLineMode;
        
        /// <summary>
        /// Works like the constructor below, then attaches the application log.
        /// </summary>
        public Client(int clientID ,string clientCode ,string clientName ,SDType sourceType, MessageProcessType SourceProcessType ,int sourceSeqNo ,string sourceLocation , List<string> sourceArgs
            ,SDType destinationType ,int destinationSeqNo ,string destinationLocation, List<string> destinationArgs, ref ApplicationLog appLog)
        {
            CommonConstructor(clientID ,clientCode ,clientName ,sourceType , SourceProcessType ,sourceSeqNo ,sourceLocation , sourceArgs
                ,destinationType ,destinationSeqNo ,destinationLocation , destinationArgs);

            // The log is attached after CommonConstructor has already run Validate, so validation
            // failures during construction are not logged; they appear only in the exception text.
            SetApplicationLog(ref appLog);     
        }        

        /// <summary>
        /// Builds a client without a log, so every logging step is skipped.
        /// </summary>
        public Client(int clientID ,string clientCode ,string clientName ,SDType sourceType, MessageProcessType SourceProcessType ,int sourceSeqNo ,string sourceLocation , List<string> sourceArgs
            ,SDType destinationType ,int destinationSeqNo ,string destinationLocation , List<string> destinationArgs)        
        {
            CommonConstructor(clientID ,clientCode ,clientName ,sourceType , SourceProcessType ,sourceSeqNo ,sourceLocation , sourceArgs
                ,destinationType ,destinationSeqNo ,destinationLocation , destinationArgs);            
        }

        /// <summary>
        /// Stores all settings, replaces every queue, list, template collection and translation
        /// collection with a new empty one, and then validates. Because the method is public,
        /// calling it again on an existing client discards its templates and translations, which
        /// must then be added again.
        /// </summary>
        public void CommonConstructor(int clientID ,string clientCode ,string clientName ,SDType sourceType, MessageProcessType SourceProcessType ,int sourceSeqNo ,string sourceLocation , List<string> sourceArgs
            ,SDType destinationType ,int destinationSeqNo ,string destinationLocation , List<string> destinationArgs)        
        {
            ClientID = clientID;
            ClientCode = clientCode;
            ClientName = clientName;
            SourceType = sourceType;
            sourcePType = SourceProcessType;
            SourceSeqNo = sourceSeqNo;
            SourceLocation = sourceLocation;
            SourceArgs = sourceArgs;
            DestinationType = destinationType;
            DestinationSeqNo = destinationSeqNo;
            DestinationLocation = destinationLocation;
            DestinationArgs = destinationArgs;
            // The first cycle time is the moment of construction.
            nextCycleTime = DateTime.Now;
            // Default interval. SetCycleInterval replaces it and never lets it fall below 1.
            cycleInterval = 10;
            enabled = true;
            status = ClientStatus.Idle;
            MessageTemplates = new MessageArray();
            InboundMessageQueue = new MessageArray();
            OutboundMessageQueue = new MessageArray();
            TemplateTranslationMatrix = new TemplateTranslationArray();
            FileLib = new Origin.GenLib.FileIO();
            iSiteFunc = new iSiteMsg();
            processedItems = new List<string>();
			tempProcessedItems = new List<string>();
			processedIDs = new List<int>();
            ErrorMsg = "";
            compatibleNewLineMode = false;

            // Validate leaves the reason in ErrorMsg, and that text goes into the exception
            // message.
            if (!Validate())
            {
                throw new System.SystemException("Cannot construct client [" + clientName + "] with error " + GetLastError() );
            }
        }

        /// <summary>
        /// Sets the compatible new line mode variable which enables old style messages. 
        /// </summary>
        /// <param name="newCompatibleNewLineMode"></param>
        public void SetCompatibleNewLineMode(Boolean newCompatibleNewLineMode)
        {
            this.compatibleNewLineMode = newCompatibleNewLineMode;
        }

        public int GetID()
        {
            return ClientID;
        }

        public string GetName()
        {
            return ClientName;
        }

        public int GetMessageTemplateCount()
        {
            return MessageTemplates.Count;
        }

        public int GetSourceSeqNo()
        {
            return SourceSeqNo;
        }

        public int GetDestinationSeqNo()
        {
            return DestinationSeqNo;
        }

        public int GetNoOfInboundMessages()
        {
            return InboundMessageQueue.Count;
        }

        public SDType GetSourceType()
        {
            return SourceType;
        }

        public string GetSourceLocation()
        {
            return SourceLocation;
        }

        public List<string> GetSourceArgs()
        {
            return SourceArgs;
        }

        public SDType GetDestinationType()
        {
            return DestinationType;
        }

        public string GetDestinationLocation()
        {
            return DestinationLocation;
        }

        public List<string> GetDestinationArgs()
        {
            return DestinationArgs;
        }

        public DateTime GetNextCycleTime()
        {
            return nextCycleTime;
        }

        public int GetCycleInterval()
        {
            return cycleInterval;
        }

        public bool GetEnabled()
        {
            return enabled;
        }

        public ClientStatus GetStatus()
        {
            return status;
        }

        public void SetNextCycleTime(DateTime newNextCycleTime)
        {
            nextCycleTime = newNextCycleTime;
        }

        public void SetCycleInterval(int newCycleInterval)
        {
            // Values below 1 are raised to 1: 0 and -5 both give 1, while 30 stays 30.
            if ( newCycleInterval <= 1 )
                cycleInterval = 1;
            else
                cycleInterval = newCycleInterval;
        }

        public void SetEnabled(bool Enabled)
        {
            enabled = Enabled;
        }

        public void SetStatus(ClientStatus newStatus)
        {
            status = newStatus;
        }

        /// <summary>
        /// This returns a specific message template from the client's message template 
        /// collection.  The template is returned by MessageTemplateID, the unique ID
        /// of the programme table holding the message templates.
        /// </summary>
        /// <param name="MessageTemplateID">A valid Template ID</param>
        /// <returns>A message template, if found, a null if not found, or if there's an error </returns>
        public Message GetMessageTemplate(int MessageTemplateID)
        {
            // The search index is rebuilt on each call, so templates added since the last lookup
            // are included. The lookup is by template ID, not by position in the array.
            MessageTemplates.CreateBinarySearch();
            return MessageTemplates[MessageTemplates.IndexOf(MessageTemplateID)];
        }

        /// <summary>
        /// The overload allows a message template to be returned by its message code
        /// </summary>
        /// <param name="MessageCode">The message code of the template to return</param>
        /// <returns></returns>
        public Message GetMessageTemplate(string MessageCode)
        {
            // -1 means not found. The scan compares the code of each template's first record and
            // stops at the first match, so if two templates start with the same record code, the
            // one added first is returned.
            int counter = -1;

            for (int i = 0; i < MessageTemplates.Count; i++)
            {
                if (MessageCode == MessageTemplates[i].GetRecordCode(0))
                {
                    counter = i;
                    break;
                }
            }

            if (counter < 0)
                return null;
            else
                return MessageTemplates[counter];
        }

        /// <summary>
        /// This is the only way messages enter a CALLER source. They wait in the inbound queue
        /// until ProcessSourceMessages runs.
        /// </summary>
        public bool AddInboundMessage(Message NewMessage)
        {
            try
            {
                InboundMessageQueue.Add(NewMessage);
                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "AddInboundMessage(): " + e.ToString();
                return false;
            }
        }

        public int GetNoOfOutboundMessages()
        {
            return OutboundMessageQueue.Count;
        }

        /// <summary>
        /// The reference is stored, so later log calls go to the caller's log object. Once set,
        /// logging cannot be switched off again.
        /// </summary>
        public bool SetApplicationLog(ref ApplicationLog applog)
        {           
            AppLog = applog;
            UseAppLog = true;            
            return true;           
        }

        /// <summary>
        /// ErrorMsg is set to empty only at construction. A later success leaves the previous
        /// failure text in place, so read it only after a false return.
        /// </summary>
        public string GetLastError()
        {
            return ErrorMsg;
        }

        /// <summary>
        /// No duplicate check is made; each call adds another entry.
        /// </summary>
        public bool AddTemplateTranslation(TemplateTranslation NewTemplateTranslation)
        {
            TemplateTranslationMatrix.Add(NewTemplateTranslation);
            return true;
        }

        public Message GetOutboundMessage(int MessageIndex)
        {
            // An out-of-range index, including any index on an empty queue, returns null instead
            // of throwing.
            if (MessageIndex < 0 || MessageIndex >= OutboundMessageQueue.Count)
                return null;

            try
            {
                return OutboundMessageQueue[MessageIndex];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Besides dropping outbound messages, this forgets uncommitted source files and inbox row
        /// IDs. Those items stay where they are and are read again by the next run. With a CALLER
        /// destination, the caller uses this or the commit methods so that the next
        /// ProcessSourceMessages can start.
        /// </summary>
        public bool ClearOutboundQueue()
        {
            try
            {
                OutboundMessageQueue.Clear();
                processedItems.Clear();
                processedIDs.Clear();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ClearInboundQueue()
        {
            try
            {
                InboundMessageQueue.Clear();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the source settings and then the destination settings, returning false with
        /// ErrorMsg set at the first check that fails. Only the existence of directories and files
        /// and the count and format of arguments are checked; nothing is opened or written.
        /// </summary>
        private bool Validate()
        {
            if (this.UseAppLog)
                AppLog.LogMessage(ApplicationLog.LMT.Debug, "Validate(): Started.");

            try
            {
                switch (SourceType)
                {
                    // CSV and iSite file sources get the same checks: SourceLocation must exist,
                    // there must be one to three arguments, a given processed-files directory must
                    // exist, and a given archive folder format must work with DateTime.ToString.
                    case SDType.CSV:                    
                        //src args: filename, processedfiles directory, archive location                         
                        //Check that source directory exists
                        if (!Directory.Exists(SourceLocation))
                        {
                            ErrorMsg = "Validate(): SourceLocation " + SourceLocation + " does not exist";
                            
                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        if (SourceArgs.Count < 1 || SourceArgs.Count > 3)
                        {
                            ErrorMsg = "Validate(): There should be between 1 and 3 source arguments.";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        if (SourceArgs.Count > 1 && !Directory.Exists(SourceArgs[1].ToString()))
                        {
                            ErrorMsg = "Validate(): Processed files directory for source does not exist";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        if (SourceArgs.Count > 2)
                        {
                            try
                            {
                                // Formats today's date as a trial. A custom pattern such as
                                // yyyyMMdd passes, while an invalid format string throws
                                // FormatException and rejects the client. GetProcessedDirectory
                                // later uses the formatted result to name the dated subfolder.
                                DateTime.Today.ToString(SourceArgs[2].ToString());
                            }
                            catch (Exception e)
                            {
                                ErrorMsg = "Validate(): Archive folder has incorrect DateTime format.  Exception details: " + e.ToString();

                                if (UseAppLog)
                                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                                return false;
                            }
                        }
                        break;
                    case SDType.iSITEFILE:
                        //src args: filename, processedfiles directory, archive folder
                        //Check that source directory exists
                        if (!Directory.Exists(SourceLocation))
                        {
                            ErrorMsg = "Validate(): SourceLocation " + SourceLocation + " does not exist";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        if (SourceArgs.Count < 1 || SourceArgs.Count > 3)
                        {
                            ErrorMsg = "Validate(): There should be between 1 and 3 source arguments.";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        if (SourceArgs.Count > 1 && !Directory.Exists(SourceArgs[1].ToString()))
                        {
                            ErrorMsg = "Validate(): Processed files directory for source does not exist";
                            
                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        } 
                        //Check that the folder name is correct if it is defined
                        if (SourceArgs.Count > 2)
                        {
                            try
                            {
                                DateTime.Today.ToString(SourceArgs[2].ToString());
                            }
                            catch ( Exception e )
                            {
                                ErrorMsg = "Validate(): Archive folder has incorrect DateTime format.  Exception details: " + e.ToString();

                                if (UseAppLog)
                                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                                return false;
                            }
                        }
                        break;
                    // A portal source needs exactly two arguments. This class reads neither of
                    // them, but the count is still enforced.
                    case SDType.PORTAL:
                        if (SourceArgs.Count != 2)
                        {
                            ErrorMsg = "There are not 2 source arguments as required";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        break;
                    // APPLICATION is accepted only as a destination.
                    case SDType.APPLICATION:
                        ErrorMsg = "Validate(): Source Type of APPLICATION is invalid";
                        
                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    // The position of the default label does not matter in a C# switch. CALLER,
                    // listed after it, is still matched and needs no checks because its messages
                    // arrive through AddInboundMessage.
                    default:                    
                        ErrorMsg = "Validate(): Source Type is unknown";

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    case SDType.CALLER:
                        break;
                }

                switch (DestinationType)
                {
                    // iSite file destination: the final directory must exist, there must be
                    // exactly two arguments, and argument [1] must exist. That argument is the
                    // temporary directory where files are built before they are moved.
                    case SDType.iSITEFILE:
                        //check Destination Directory exists;
                        if (!Directory.Exists(DestinationLocation))
                        {
                            ErrorMsg = "Destination File Location " + DestinationLocation + " does not exist";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        
                        //check no of dest args;
                        if (DestinationArgs.Count != 2)
                        {
                            ErrorMsg = "There are not 2 destination arguments as required";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        //check that temporary destination folder for separated messages exists
                        if (!Directory.Exists((string)DestinationArgs[1].ToString()))
                        {
                            ErrorMsg = "Temporary Destination Files Directory [" + DestinationArgs[1] + "] does not exist";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        break;
                    // Bespoke application destination: DestinationLocation names an executable
                    // file that must exist, there must be three or four arguments, and argument
                    // [1] must be an existing directory for the temporary iSite files.
                    case SDType.APPLICATION:
                        //check Bespoke Destination Exe exists
                        if (!File.Exists(DestinationLocation))
                        {
                            ErrorMsg = "Bespoke Destination .exe File " + DestinationLocation + " does not exist";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        //check no of dest args;
                        if (DestinationArgs.Count != 3 && DestinationArgs.Count != 4)
                        {
                            ErrorMsg = "There are not 3 or 4 Destination Arguments as required";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        //check Destination iSiteFile Directory exists;
                        if (!Directory.Exists(DestinationArgs[1].ToString()))
                        {
                            ErrorMsg = "Destination File Location for temporary iSiteFiles" + DestinationArgs[1].ToString() + " does not exist";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }                                
                        break;
                    // CSV destination: three arguments are required because CreateCSVFile reads
                    // the quoting mode from [2]; [1] is the temporary directory.
                    case SDType.CSV:
                        //check destination exists
                        if ( !Directory.Exists(DestinationLocation) )
                        {
                            ErrorMsg = "Validate(): DestinationLocation " + DestinationLocation + " does not exist";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        //check there are exactly three dest args
                        if (DestinationArgs.Count != 3)
                        {
                            ErrorMsg = "Validate(): There are not 3 Destination arguments as required";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        //check that temporary destination folder for separated messages exists
                        if (!Directory.Exists((string)DestinationArgs[1].ToString()))
                        {
                            ErrorMsg = "Validate(): Processed Files Directory [" + DestinationArgs[1] + "] does not exist";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        break;
                    case SDType.CALLER:
                        // IMMEDIATE processing is refused here, so a constructed client with a
                        // CALLER destination uses QUEUED processing.
                        if (sourcePType == MessageProcessType.IMMEDIATE)
                        {
                            ErrorMsg = "Validate(): When destination type is CALLER only QUEUED message process type is supported";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        break;
                    default:
                        ErrorMsg = "Validate(): Unknown Destination Type";

                        return false;
                    // No settings are checked for a portal destination. The PortalAccess null
                    // check happens when output is written.
                    case SDType.PORTAL:                                
                        break;
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception, such as one from a null argument list, makes validation fail.
                if (UseAppLog)
                {
                    ErrorMsg = "Validate() error: '" + e.ToString() + "'";
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                }

                return false;
            }
        }

        /// <summary>
        /// Templates must be in place before processing. ReadFromSource matches source lines
        /// against them, and TranslateInboundQueue looks up destination templates among them.
        /// </summary>
        public bool AddMessageTemplate(Message messagetemplate)
        {
            MessageTemplates.Add(messagetemplate);
            return true;
        }

        /// <summary>
        /// A limit of 0 means no limit.
        /// </summary>
        public bool ProcessSourceMessages()
        {
            return ProcessSourceMessages(0);
        }

        /// <summary>
        /// MaxItemsToProcess caps how many files or inbox rows this run takes. A value of 0, or one
        /// not below the number waiting, means all of them. The run refuses to start while items
        /// from an earlier run are still uncommitted.
        /// </summary>
        public bool ProcessSourceMessages(int MaxItemsToProcess)
        {
            try
            {
                bool result = true;

                if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Debug, "ProcessSourceMessages(): Started.");

                //check that the queues are empty                
                if (processedItems.Count != 0)
                {
                    // Items are left here when the destination is CALLER, because nothing commits
                    // them inside the run. The caller must first call CommitSourceItems,
                    // CommitPortalSourceItems or ClearOutboundQueue.
                    ErrorMsg = "ProcessSourceMessages(): Processed Items queue has [" + processedItems.Count.ToString() + "] entries not dealt with";

                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                    return false;
                }
                if (processedIDs.Count != 0)
                {
                    ErrorMsg = "ProcessSourceMessages(): Processed Items queue has [" + processedIDs.Count.ToString() + "] entries not dealt with";

                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                    return false;
                }

                switch (SourceType)
                {
                    case SDType.CSV:                                                
                        if (!ProcessMsgsFromCSVFile(MaxItemsToProcess))
                            result = false;                        
                        break;
                    case SDType.iSITEFILE:                        
                        if (!ProcessMsgsFromiSiteFile(MaxItemsToProcess))
                            result = false;                          
                        break;
                    case SDType.PORTAL:                        
                        if (!ProcessMsgsFromPortal(MaxItemsToProcess))
                            result = false;                          
                        break;
                    // Caller messages are already all in the inbound queue, so a count limit has
                    // nothing to apply to, and any non-zero limit is an error.
                    case SDType.CALLER:
                        if (MaxItemsToProcess != 0)
                        {
                            ErrorMsg = "ProcessSourceMessages(): CALLER Source processing does not support processing a specific number of source items";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        if (!ProcessMsgsFromCaller())
                            result = false;
                        break;                    
                    default:
                        result = false;
                        break;
                }

                // if there has been an error then clear the inbound message queue before returning
                if (!result)
                {
                    // Clearing stops half-read messages from a failed run from being translated
                    // together with the next run's messages.
                    InboundMessageQueue.Clear();
                    return false;
                }
                else
                    return true;                
            }
            catch (Exception e)
            {
                ErrorMsg = "ProcessSourceMessages(): " + e.ToString();

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                return false;
            }

        }

        //process whatever outbound messages are available to their destinations.
        private bool ProcessOutboundQueue()
        {
            // Sends the outbound queue to the destination type. On failure it also empties
            // processedItems, processedIDs and the outbound queue, so no source item is committed
            // after a failed write.
            bool result = true;

            switch (DestinationType)
            {
                case SDType.PORTAL:
                    if (!ProcessOutboundToPortal())
                        result = false;
                    break;
                // This dispatcher does not handle writing to a bespoke application destination, so
                // it counts as a failure.
                case SDType.APPLICATION:
                    result = false;
                    break;
                case SDType.iSITEFILE:
                    if (!ProcessOutboundToFile())
                        result = false;                    
                    break;
                case SDType.CSV:
                    if (!ProcessOutboundToFile())
                        result = false;
                    break;
                // Messages stay in the outbound queue for the caller to fetch with
                // GetOutboundMessage.
                case SDType.CALLER:
                    if ( UseAppLog )
                        AppLog.LogMessage( ApplicationLog.LMT.Debug, "ProcessOutboundQueue(): Outbound queue loaded, CALLER destination specified, queue will not be processed."); 
                    break;
                default:
                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Info, "ProcessOutboundQueue(): Unknown destination type.");
                    result = false;
                    break;
            }

            // if there has been an error then clear the processed directory list and outbound message queue before returning.
            if ( !result )
            {
                // With these lists cleared, source files and inbox rows are not committed, so they
                // stay in place and a later run reads them again.
                this.processedItems.Clear();
                this.processedIDs.Clear();
                this.OutboundMessageQueue.Clear();
                return false;
            }
            else
                return true;
        }

        //process the CALLER's inbound queue
        private bool ProcessMsgsFromCaller()
        {            
            //store the initial queue size
            int InboundMessageCount = this.InboundMessageQueue.Count;

            // An empty caller queue counts as a successful run that changes nothing.
            if (InboundMessageCount == 0)
                return true;

            // Translation empties the inbound queue, which is why its size is taken beforehand.
            if (!TranslateInboundQueue())
            {
                ErrorMsg = "ProcessMsgsFromCaller(): Could not translate messages from CALLER. Operation halted. " + ErrorMsg;
                
                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                return false;
            }

            if (!ProcessOutboundQueue())
            {
                ErrorMsg = "ProcessMsgsFromCaller(): Could not process messages from CALLER to their destination. Operation halted. " + ErrorMsg;

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                return false;
            }            

            // Example: three caller messages add 3 here, on top of whatever the output step added.
            DestinationSeqNo = DestinationSeqNo + InboundMessageCount;
            return true;
        }

        //process messages from the outbound queue to the defined outbox specified in the 
        //client object.
        private bool ProcessOutboundToPortal()
        {
            // Writes the outbound queue to the portal outbox inside one transaction. Each run of
            // consecutive messages with the same user name is packed into one memory block and
            // stored as one outbox row. Example: users A, A, B, A give three rows holding 2, 1 and
            // 1 messages. The queue is not sorted, so the two A runs stay separate.
            try
            {
                Message msg;
                int msgCount = OutboundMessageQueue.Count;

                if (PortalAccess == null)
                {
                    ErrorMsg = "ProcessOutboundToPortal(): PortalAccess interface not set by caller.";
                    return false;
                }

                // A fresh writer drops any stream state left over from reading.
                iSiteFunc = new iSiteMsg();

                // Open Memory stream for writing
                if (!iSiteFunc.Open(iSiteMsgOperation.MemoryWrite))
                {                    
                    ErrorMsg = "ProcessOutboundToPortal(): " + iSiteFunc.GetLastError();                    
                    return false;
                }

                // The memory stream is opened before the transaction begins, so a failure to open
                // it leaves the database untouched.
                if (!PortalAccess.TransactionBegin("ProcessOutboundToPortal(): ") )
                {
                    ErrorMsg = "ProcessOutboundToPortal(): Failed to begin transaction with error: " + PortalAccess.GetLastError();
                    return false;
                }

                for (int i = 0; i < msgCount; i++)
                {
                    msg = OutboundMessageQueue[i];

                    // compatibleNewLineMode selects the older line break handling for every
                    // message written.
                    if (!iSiteFunc.WriteMessageToMemory(msg, compatibleNewLineMode))
                    {
                        PortalAccess.TransactionRollback("ProcessOutboundToPortal(): ");
                        ErrorMsg = "ProcessOutboundToPortal(): " + iSiteFunc.GetLastError();                        
                        return false;
                    }

                    // last message or next message belongs to a different user then copy to data base
                    if (i == msgCount - 1 || msg.GetUserName() != OutboundMessageQueue[i + 1].GetUserName())
                    {
                        //pack into database                        
                        if (!PortalAccess.InsertOutgoingPortalData(msg.GetUserName(), iSiteFunc.GetMemBytes()))
                        {
                            // The rollback also removes rows already inserted for earlier users in
                            // this call, so the outbox receives either the whole queue or none of
                            // it.
                            PortalAccess.TransactionRollback("ProcessOutboundToPortal(): ");
                            ErrorMsg = "ProcessOutboundToPortal(): Failed to insert outbox row with error: " + PortalAccess.GetLastError();
                            return false;
                        }

                        // Close memory stream
                        if (!iSiteFunc.Close())
                        {
                            PortalAccess.TransactionRollback("ProcessOutboundToPortal(): ");
                            ErrorMsg = "ProcessOutboundToPortal(): " + iSiteFunc.GetLastError();                            
                            return false;
                        }

                        // After the last block the stream is left closed. After any other block it
                        // is reopened empty for the next user's messages.
                        if (i != msgCount - 1)
                        {
                            //re-open memory for next block of messages                            
                            if (!iSiteFunc.Open(iSiteMsgOperation.MemoryWrite))
                            {
                                ErrorMsg = "ProcessOutboundToPortal(): " + iSiteFunc.GetLastError();

                                if (UseAppLog)
                                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                            }
                        }
                    }
                }

                // Rows become visible only at commit. A failed commit is rolled back, and the
                // queue is kept for ProcessOutboundQueue to discard.
                if (!PortalAccess.TransactionCommit("ProcessOutboundToPortal(): "))
                {
                    PortalAccess.TransactionRollback("ProcessOutboundToPortal(): ");
                    ErrorMsg = "ProcessOutboundToPortal(): Failed to commit transaction with error: " + PortalAccess.GetLastError();
                    return false;
                }

                // The counter advances by messages, not rows: A, A, B, A adds 4.
                DestinationSeqNo = DestinationSeqNo + OutboundMessageQueue.Count;
                OutboundMessageQueue.Clear();
                return true;
            }
            catch ( Exception e )
            {
                ErrorMsg = "ProcessOutboundToPortal(): " + e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Splits the outbound queue into runs of consecutive messages with the same user name and
        /// writes each run to one file in the temporary directory DestinationArgs[1]. It then moves
        /// every file to DestinationLocation, except for an APPLICATION destination, whose files
        /// stay in the temporary directory. Example: users A, A, B give two files and advance
        /// DestinationSeqNo by 2.
        /// </summary>
        private bool ProcessOutboundToFile()
        {
            try
            {
                MessageArray splitQueue = new MessageArray();
                // Starts empty, so the first message with a non-empty user name opens the first
                // run.
                string currentUserName = "";
                List<string> FilesCreated = new List<string>();
                string DestinationFile = "";

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Debug, "ProcessOutboundToFile(): Started.");

                //Check Destination is an iSITEFILE (PORTAL also counts as this is just an output prior to going to a saved memory file)
                if (DestinationType != SDType.iSITEFILE && DestinationType != SDType.PORTAL && DestinationType != SDType.APPLICATION )
                {
                    ErrorMsg = "ProcessOutboundToFile(): Destination type [" + DestinationType.ToString() + "] cannot be output to a file";
                    
                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                }

                Message msg;
                string TempDirectory = (string)DestinationArgs[1].ToString();
                // Used both as the search pattern for leftover files and as the extension passed
                // to GetiSiteFileName.
                string DestinationArgsWithoutDirectories = (string)DestinationArgs[0].ToString();

                //check the temp directory doesn't have any files in it already. 
                if (NoOfFilesInDir(TempDirectory, DestinationArgsWithoutDirectories) != 0)
                {
                    // Any matching file still in the temporary directory blocks the run. Output
                    // from an earlier, unfinished run is therefore neither overwritten nor moved
                    // out with this batch.
                    ErrorMsg = "ProcessOutboundToFile(): Temp directory [" + TempDirectory + "] already contains files from a previous transaction, cannot continue";

                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                    return false;
                }

                for (int i = 0; i < OutboundMessageQueue.Count; i++)
                {
                    msg = OutboundMessageQueue[i];

                    // A change of user name closes the current run and writes it before the new
                    // message is added.
                    if (currentUserName != msg.GetUserNameFromMessage())
                    {
                        currentUserName = msg.GetUserNameFromMessage();

                        // if there are messages in the split queue write them out
                        if (splitQueue.Count != 0)
                        {
                            // The file is named from the code of the run's first message and the
                            // current DestinationSeqNo. The counter is incremented after every
                            // file, so the next run gets a new name.
                            if (!CreateOutboundFile(TempDirectory, DestinationArgsWithoutDirectories, splitQueue[0].GetCode(), splitQueue, ref DestinationFile))
                            {
                                return false;
                            }

                            DestinationSeqNo++;
                            FilesCreated.Add(DestinationFile);
                            splitQueue.Clear();
                        }
                    }

                    splitQueue.Add(msg.Clone());
                }

                //write last split
                if (splitQueue.Count > 0)
                {
                    // The run still open when the loop ends is written here. An empty queue writes
                    // no file.
                    if (!CreateOutboundFile(TempDirectory, DestinationArgsWithoutDirectories, splitQueue[0].GetCode(), splitQueue, ref DestinationFile))
                        return false;

                    FilesCreated.Add(DestinationFile);
                    DestinationSeqNo++;
                }

                //move the files to the destination directory
                if (DestinationType != SDType.APPLICATION)
                {
                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Debug, "ProcessOutboundToFile(): Writing files to destination directory [" + DestinationLocation + "]");

                    // Files are moved only after all of them have been written, so a write failure
                    // leaves every file from this batch in the temporary directory.
                    for (int i = 0; i < FilesCreated.Count; i++)
                    {
                        DestinationFile = Origin.GenLib.MiscFunc.GetFileName(FilesCreated[i].ToString());                        
                        // The file keeps its name; the target path is joined with a backslash.
                        File.Move(FilesCreated[i].ToString(), DestinationLocation + '\\' + DestinationFile);

                        // The move is confirmed by checking that the source path no longer exists.
                        if (File.Exists(FilesCreated[i].ToString()))
                        {
                            ErrorMsg = "ProcessOutboundToFile(): File [" + FilesCreated[i].ToString() + "] cannot be moved to processed directory [" + DestinationLocation + "]";
                            
                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                    }                    
                }

                // Cleared only after every file has been written and moved. On an earlier failure,
                // ProcessOutboundQueue discards the queue instead, and files already moved remain
                // in DestinationLocation.
                OutboundMessageQueue.Clear();
                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "ProcessOutboundToFile(): " + e.ToString();

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                return false;
            }
        }

        /// <summary>
        /// Counts the files in the directory that match the pattern. If the directory does not
        /// exist, an exception is thrown, and the caller's catch turns it into false.
        /// </summary>
        private int NoOfFilesInDir(string directory, string searchPattern)
        {
            return Directory.GetFiles(directory, searchPattern).Length;
        }

        /// <summary>
        /// Writes one file for one run of messages: iSite format for iSITEFILE and APPLICATION
        /// destinations, CSV format otherwise. The full path is returned through fileCreated.
        /// </summary>
        private bool CreateOutboundFile(string TempDirectory, string FileExtension, string messageCode, MessageArray messageQueue, ref string fileCreated)
        {
            try
            {
                // The name depends on DestinationSeqNo, so an existing file with that name is
                // refused rather than overwritten.
                string FileName = iSiteMsg.GetiSiteFileName(messageCode, this.DestinationSeqNo, FileExtension);
                string FullFileName = TempDirectory + '\\' + FileName;

                if (File.Exists(FullFileName))
                {                    
                    ErrorMsg = "CreateOutboundFile(): File [" + FullFileName + "] already exists";
                    
                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                    return false;
                }

                if (DestinationType == SDType.iSITEFILE || DestinationType == SDType.APPLICATION)
                {
                    if (!iSiteFunc.CreateiSiteFile(FullFileName, messageQueue))
                    {
                        ErrorMsg = "CreateOutboundFile(): Cannot write iSite message file [" + FullFileName + "]";

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }
                }
                else
                {
                    if (!CreateCSVFile(FullFileName, messageQueue))
                    {
                        ErrorMsg = "CreateOutboundFile(): Cannot write CSV message [" + FullFileName + "]";

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }
                }                

                // fileCreated is set only on success; both callers stop as soon as this method
                // returns false.
                fileCreated = FullFileName;
                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "CreateOutboundFile(): " + e.ToString();
                return false;
            }
        }

        //NO ERROR MESSAGES SHOULD BE PUT IN THIS FUNCTION AS IT IS CALLED OUTSIDE OF THE CLIENT CLASS BY THE BESPOKE
        //DLL BECAUSE IT CAN BE USED TO MERGE DATA FROM CSV FILES
        public bool CreateCSVFile(string FullFileName, MessageArray MessagesToCreate)
        {
            // Writes every record of every message on its own line, with fields separated by
            // commas, lines separated by CRLF and no line break after the final record.
            // DestinationArgs[2] selects the quoting mode, so the client needs at least three
            // destination arguments even when this is called from outside. An absent or
            // non-numeric value ends in the catch and returns false.
            int RecordCount, FieldCount;            
            bool quoteTrigger = false;
            StreamWriter stream;
            int quoteStrings;

            try
            {
                //DestinationArgs[2] is a parameter that denotes whether to quote all strings (0) or quote strings that need it (1) or leave strings unquoted (2)
                quoteStrings = int.Parse(this.DestinationArgs[2].ToString());

                try
                {
                    // Passing false replaces any existing file. CreateOutboundFile has already
                    // refused names that exist.
                    stream = new StreamWriter(FullFileName, false);
                }
                catch (Exception e)
                {
                    ErrorMsg = "CreateCSVFile(): Cannot create file [" + FullFileName + "] with error:" + e.ToString();

                    return false;
                }                

                for (int i = 0; i < MessagesToCreate.Count; i++)
                {
                    RecordCount = MessagesToCreate[i].GetRecordCount();
                    for (int j = 0; j < RecordCount; j++)
                    {
                        Record rec = MessagesToCreate[i].GetRecord(j);

                        FieldCount = rec.GetFieldCount();
                        for (int k = 0; k < FieldCount; k++)
                        {
                            Field field = rec.GetField(k);
                            string fieldvalue = "";
                            // Reset for each field so that quoting done for one value does not
                            // carry over to the next.
                            quoteTrigger = false;

                            // Values are read as strings, whatever the field type.
                            if (!field.GetFieldValue(ref fieldvalue))
                            {
                                ErrorMsg = "CreateCSVFile(): Cannot read field [" + (k + 1).ToString() + "] value";

                                return false;
                            }                            

                            // Mode 0 quotes every value. Mode 1 quotes only values that need it.
                            // Mode 2 writes values unchanged, even when they contain commas,
                            // quotes or line breaks.
                            if (quoteStrings != 2)
                            {                                
                                // A null value becomes two quote characters in mode 0. In mode 1
                                // it stays null, which StreamWriter.Write writes as nothing. Both
                                // give an empty field.
                                if (fieldvalue == null)
                                {
                                    if (quoteStrings == 0)
                                        fieldvalue = "\"\"";                                    
                                }
                                else
                                {
                                    // Embedded quotes are doubled and the value is wrapped.
                                    // Example in mode 1: He said "no" becomes "He said ""no""". In
                                    // mode 0, plain abc becomes "abc".
                                    if (quoteStrings == 0 || fieldvalue.IndexOf('\"', 0) != -1)
                                    {                                        
                                        fieldvalue = fieldvalue.Replace("\"", "\"\"");
                                        fieldvalue = "\"" + fieldvalue + "\"";
                                        quoteTrigger = true;
                                    }

                                    // In mode 1, a value that contains a comma or a line break but
                                    // no quote is wrapped without escaping. For example, a,b becomes
                                    // "a,b". quoteTrigger stops a value that is already quoted from
                                    // being wrapped a second time.
                                    if (!quoteTrigger && (fieldvalue.IndexOf(',', 0) != -1 || fieldvalue.IndexOf('\n') != -1 || fieldvalue.IndexOf('\r') != -1))
                                    {                                        
                                        fieldvalue = "\"" + fieldvalue + "\"";
                                    }                                
                                }
                            }

                            stream.Write(fieldvalue);

                            // No comma follows the last field, so a record with 3 fields writes
                            // two separators.
                            if (k + 1 < FieldCount)
                                stream.Write(",");
                        }

                        //Add a new line between each record in the csv file.  
                        if (j < RecordCount - 1)
                            stream.Write("\r\n");
                    }
                    // A line break between messages puts the last record of one message and the
                    // first record of the next on separate lines.
                    if (i < MessagesToCreate.Count - 1)
                        stream.Write("\r\n");
                }                

                // Closing the stream flushes the buffered text to the file.
                stream.Close();
                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "CreateCSVFile(): " + e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Counts the items waiting at the source. For file sources this also refreshes and sorts
        /// FInfoList, which the file processing loops then read, so it is a required step of those
        /// runs and not only a query.
        /// </summary>
        public bool GetItemsAwaitingProcessing(ref int noOfItems)
        {
            try
            {
                switch (SourceType)
                {
                    case SDType.CSV:                    
                        // CSV files are taken in ascending file name order.
                        if (!GetFileListToProcess(enuFileSortOrder.FileNameAsc))
                        {                            
                            ErrorMsg = "NoOfItemsWaitingProcessing(): " + ErrorMsg;
                            return false;
                        }
                        noOfItems = FInfoList.Length;
                        break;
                    case SDType.iSITEFILE:                                                
                        // iSite files are taken oldest first, by last write time.
                        if (!GetFileListToProcess(enuFileSortOrder.LastWriteAsc))
                        {                            
                            ErrorMsg = "NoOfItemsWaitingProcessing(): " + ErrorMsg;
                            return false;
                        }
                        noOfItems = FInfoList.Length;
                        break;
                    case SDType.CALLER:
                        // For a caller source, the waiting items are the messages already added.
                        noOfItems = InboundMessageQueue.Count;
                        break;
                    case SDType.PORTAL:
                        
                        // For a portal source, the count comes from the inbox through
                        // PortalAccess.
                        if (!GetNumberOfInboundPortalMessages(ref noOfItems))
                        {                            
                            ErrorMsg = "NoOfItemsWaitingProcessing(): " + ErrorMsg;
                            return false;
                        }
                        break;
                    default:
                        ErrorMsg = "NoOfItemsWaitingProcessing(): Unsupported source type [" + SourceType.ToString() + "]";                        
                        return false;
                }

                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "NoOfItemsWaitingProcessing(): " + e.ToString();                
                return false;
            }
        }

        /// <summary>
        /// Asks PortalAccess for the number of inbox messages. If PortalAccess is not set, it fails
        /// without making the call.
        /// </summary>
        private bool GetNumberOfInboundPortalMessages(ref int noOfMessages)
        {
            try
            {
                if (this.PortalAccess == null)
                {
                    this.ErrorMsg = "GetNumberOfInboundPortalMessages(): PortalAccess interface not set by caller.";
                    return false;
                }

                if (!this.PortalAccess.GetNumberOfPortalInboxMessages(ref noOfMessages))
                {
                    this.ErrorMsg = "GetNumberOfInboundPortalMessages(): " + this.PortalAccess.GetLastError();                    
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                this.ErrorMsg = "GetNumberOfInboundPortalMessages(): " + e.ToString();                
                return false;
            }
        }

        /// <summary>
        /// Lists the files in SourceLocation that match SourceArgs[0], using the library's
        /// DirectoryInfo type, and sorts the list in place, replacing FInfoList.
        /// </summary>
        private bool GetFileListToProcess(enuFileSortOrder sortOrder)
        {
            try
            {
                Origin.GenLib.DirectoryInfo di = new Origin.GenLib.DirectoryInfo(SourceLocation);

                FInfoList = di.GetFileSystemInfos(SourceArgs[0].ToString());

                //Sort the results in the requested order
                FileLib.SortFileList(ref FInfoList, sortOrder);

                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "GetFileListToProcess(): " + e.ToString();                
                return false;
            }
        }
        
        /// <summary>
        /// Processes up to MaxFilesToProcess CSV files (0 means all) in file name order. Each file
        /// has its trailing new line removed, is opened, is read completely into the inbound queue
        /// and is checked against the processed directory. IMMEDIATE processing then translates,
        /// sends and commits that file before the next one. QUEUED processing records it and sends
        /// the messages of all files together after the loop.
        /// </summary>
        private bool ProcessMsgsFromCSVFile(int MaxFilesToProcess)
        {
            // Reads text-qualified CSV with quoted fields, using a new reader for each run.
            CSVFunc = new Origin.GenLib.CSV(CSVTextType.TextQualified);

            //this is only used if max files to process is > 0
            int noOfFilesToProcess = 0;
            
            if (UseAppLog)
                AppLog.LogMessage(ApplicationLog.LMT.Debug, "ProcessMsgsFromCSVFile(): Started.");

            // SourceLocation is checked again here because Validate ran only at construction.
            if (!Directory.Exists(SourceLocation))
            {
                ErrorMsg = "ProcessMsgsFromCSVFile(): Source directory does not exist";

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                return false;
            }

            try
            {   
                // Fills FInfoList as well as returning the count.
                if (!GetItemsAwaitingProcessing(ref noOfFilesToProcess))
                {
                    ErrorMsg = "ProcessMsgsFromCSVFile(): " + ErrorMsg;
                    return false;
                }

                if ( noOfFilesToProcess == 0)
                {
                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Debug, "ProcessMsgsFromCSVFile(): No files found to process");
                    
                    //NO ERROR OCCURRED BUT NO FILES PROCESSED SO RETURN TRUE
                    return true;    
                }

                // Example: with 10 files waiting, a limit of 3 takes the first 3 in name order,
                // and a limit of 0 or 12 takes all 10.
                if (MaxFilesToProcess > 0 && MaxFilesToProcess < noOfFilesToProcess)
                {
                    noOfFilesToProcess = MaxFilesToProcess;
                }

                // Every selected file is checked against the processed directory before any is
                // read, so a name clash stops the run before any file is touched.
                if (!CanCommitSourceItems(noOfFilesToProcess))
                    return false;

                //Work on each file found
                for (int currentFile = 0; currentFile < noOfFilesToProcess; currentFile++)
                {
                    String SourceName = FInfoList[currentFile].FullName;
                    if ( UseAppLog )
                        AppLog.LogMessage( ApplicationLog.LMT.Info, "ProcessMsgsFromCSVFile(): Started CSV Load from file [" + SourceName + "]");

                    // A failure is taken to mean the file is still being written. The thread
                    // sleeps for 60 seconds and retries once, and a second failure ends the run.
                    if (!CSVFunc.RemoveTrailingNewLine(SourceName))
                    {
                        //Check to see if the file is still being written to.  (FastPortal).  If it is, 
                        //sleep for a minute then try again
                        System.Threading.Thread.Sleep(60000);

                        if (!CSVFunc.RemoveTrailingNewLine(SourceName))
                        {
                            ErrorMsg = "ProcessMsgsFromCSVFile(): Cannot remove trailing new line from file [" + SourceName + "] with error [" + CSVFunc.GetLastError() + "]";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                    }

                    if (!CSVFunc.OpenFile(SourceName, OpenMode.Read))
                    {
                        ErrorMsg = "ProcessMsgsFromCSVFile(): Cannot open file [" + SourceName + "]";

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }

                    //clear temporary processed items list
                    this.tempProcessedItems.RemoveRange(0, this.tempProcessedItems.Count);
                    //Add the source to the temporary processed item list
                    this.tempProcessedItems.Add(SourceName);

                    // Reads every message in the file. Read-file functions in its fields can add
                    // blob files to tempProcessedItems during this call.
                    if (!ReadFromSource(SourceName))
                    {
                        CSVFunc.CloseFile();
                        ErrorMsg = "ProcessMsgsFromCSVFile(): Cannot load messages from file [" + SourceName + "]";

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }

                    // The file is closed before translation so that it can later be moved or
                    // deleted.
                    CSVFunc.CloseFile();

                    //Check to see if the destination directory already contains a file with this name
                    //NOTE THIS TEST IS NOT VALID WHERE a CSV or iSiteFILE is the destination as it cannot be certain of the file name it will write until it is complete
                    //and so it won't be possible to use this test to see if it already exists
                    if (!CanCommitTempProcessedItems())
                    {
                        // The file or one of its blob files already exists in the processed
                        // directory. The run stops with this file's messages still in the inbound
                        // queue, which ProcessSourceMessages then clears.
                        return false;
                    }
                    
                    //Process each message found
                    if (sourcePType == MessageProcessType.IMMEDIATE)
                    {
                        if (!TranslateInboundQueue())
                        {
                            ErrorMsg = "ProcessMsgsFromCSVFile(): Messages from file [" + SourceName + "] cannot be translated";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        if (!ProcessOutboundQueue())
                        {
                            ErrorMsg = "ProcessMsgsFromCSVFile(): Messages from file [" + SourceName + "] cannot be processed to destination";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        // Files are recorded only after their messages have reached the
                        // destination, and are committed straight away, so a failed send leaves
                        // them in SourceLocation.
                        AddTempProcessedItemsToProcessedItems();

                        if (!CommitSourceItems())
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Under QUEUED processing the messages stay in the inbound queue and
                        // accumulate across files.
                        AddTempProcessedItemsToProcessedItems();
                    }

                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Debug, "ProcessMsgsFromCSVFile(): Messages from file [" + SourceName + "] loaded");
                }

                //final processing of queue for queued message processing
                if (sourcePType == MessageProcessType.QUEUED)
                {
                    // The messages from all files are translated and sent here as one batch.
                    if (!TranslateInboundQueue())
                    {
                        ErrorMsg = "ProcessMsgsFromCSVFile(): Error when translating messages [" + ErrorMsg + "]";

                        return false;
                    }

                    if (!ProcessOutboundQueue())
                    {
                        ErrorMsg = "ProcessMsgsFromCSVFile(): Error when processing messages to desintation [" + ErrorMsg + "]";

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }

                    //Remove source if the destination is not a CALLER
                    if (DestinationType != SDType.CALLER)
                    {
                        // Files are committed only after the whole batch has been written. With a
                        // CALLER destination they stay in processedItems for the caller to commit.
                        if (!CommitSourceItems())
                        {                            
                            return false;
                        }
                    }
                }

                // Reports the number of files found, which can be higher than the number processed
                // when a limit applied.
                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Info, "ProcessMsgsFromCSVFile(): [" + FInfoList.Length.ToString() + "] files loaded");

                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "ProcessMsgsFromCSVFile(): " + e.ToString();

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, "ProcessMsgsFromCSVFile(): " + e.ToString());

                return false;
            }
        }

        /// <summary>
        /// Follows the same flow as the CSV version, for iSite files taken oldest first. The
        /// differences: there is no trailing new line step, files go straight into processedItems
        /// with no blob files and no per-file processed-directory check, and reading goes through
        /// iSiteFunc.
        /// </summary>
        private bool ProcessMsgsFromiSiteFile(int MaxFilesToProcess)
        {   
            if (UseAppLog)
                AppLog.LogMessage(ApplicationLog.LMT.Debug, "ProcessMsgsFromiSiteFile(): Started.");

            //Create a new iSiteFormat Object
            iSiteFunc = new iSiteMsg();
                                   	
            int noOfFilesToProcess = 0;

            if (!Directory.Exists(SourceLocation))
            {
                ErrorMsg = "ProcessMsgsFromiSiteFile(): Source directory does not exist";

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                return false;
            }

            try
            {                
                if ( !GetItemsAwaitingProcessing(ref noOfFilesToProcess))
                {
                    ErrorMsg = "ProcessMsgsFromiSiteFile(): " + ErrorMsg;
                    return false;
                }

                if ( noOfFilesToProcess == 0)
                {
                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Debug, "ProcessMsgsFromiSiteFile(): No iSite files found to process");
                    
                    //NO ERROR OCCURRED BUT NO FILES PROCESSED SO RETURN TRUE
                    return true;    
                }

                // The limit works as in the CSV version: 0, or a value not below the count, means
                // all files.
                if (MaxFilesToProcess > 0 && MaxFilesToProcess < noOfFilesToProcess)
                {
                    noOfFilesToProcess = MaxFilesToProcess;
                }

                if (!CanCommitSourceItems(noOfFilesToProcess))
                {
                    return false;
                }

                //Work on each file found
                for (int currentFile = 0; currentFile < noOfFilesToProcess; currentFile++)
                {
                    String SourceName = FInfoList[currentFile].FullName;
                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Info, "ProcessMsgsFromiSiteFile(): Started iSite Load from file [" + SourceName + "]");

                    // A failure to open is treated like a file still being written: the thread
                    // sleeps for 60 seconds and the open is tried once more.
                    if (!iSiteFunc.Open(SourceName, iSiteMsgOperation.FileRead))
                    {
                        //Check to see if the file is still being written to.  (FastPortal).  If it is, 
                        //sleep for a minute then try again
                        System.Threading.Thread.Sleep(60000);

                        if (!iSiteFunc.Open(SourceName, iSiteMsgOperation.FileRead))
                        {
                            ErrorMsg = "ProcessMsgsFromiSiteFile(): Cannot load messages from file [" + SourceName + "] error " + iSiteFunc.GetLastError();

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                        }
                    }

                    // ReadFieldFromSource reads iSite sources through iSiteFunc, so the file
                    // opened above is the one parsed.
                    if (!ReadFromSource(SourceName))
                    {
                        ErrorMsg = "ProcessMsgsFromiSiteFile(): Cannot load messages from file [" + SourceName + "]";

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        // The file is closed before returning so that it can later be moved or
                        // read again.
                        iSiteFunc.Close();

                        return false;
                    }

                    // A close failure is logged, but the run continues with this file's messages.
                    if (!iSiteFunc.Close())
                    {
                        ErrorMsg = "ProcessMsgsFromiSiteFile(): Cannot close file [" + SourceName + "] error " + iSiteFunc.GetLastError();

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                    }

                    //Process each message found
                    if (sourcePType == MessageProcessType.IMMEDIATE)
                    {                        
                        //process read messages to outbound
                        if (!TranslateInboundQueue())
                        {
                            ErrorMsg = "ProcessMsgsFromiSiteFile(): Messages from file [" + SourceName + "] cannot be translated";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        if (!ProcessOutboundQueue())
                        {
                            ErrorMsg = "ProcessMsgsFromiSiteFile(): Messages from file [" + SourceName + "] cannot be processed to destination";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        // The file is recorded after a successful send and committed at once, so
                        // it is moved or deleted before the next file is read.
                        processedItems.Add(SourceName);

                        if (!CommitSourceItems())
                        {                            
                            return false;
                        }
                    }
                    else
                    {
                        processedItems.Add(SourceName);
                    }

                    // Under IMMEDIATE processing the count here is 0, because translation emptied
                    // the queue. Under QUEUED processing it is the running total of all files read
                    // so far.
                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Info, "ProcessMsgsFromiSiteFile(): [" + InboundMessageQueue.Count.ToString() + "] messages from file [" + SourceName + "] processed");

                }

                //final processing of queue for queued message processing
                if (sourcePType == MessageProcessType.QUEUED)
                {
                    if (!TranslateInboundQueue())
                    {
                        ErrorMsg = "ProcessMsgsFromiSiteFile(): Error when translating messages [" + ErrorMsg + "]";

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }

                    if (!ProcessOutboundQueue())
                    {
                        ErrorMsg = "ProcessMsgsFromiSiteFile(): Error when processing messages to desintation [" + ErrorMsg + "]";

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }

                    // With a CALLER destination the files stay in processedItems for the caller to
                    // commit.
                    if (DestinationType != SDType.CALLER)
                    {
                        //Remove source if the destination is not a CALLER
                        if (!CommitSourceItems())
                        {                            
                            return false;
                        }
                    }
                }

                if ( UseAppLog )
                    AppLog.LogMessage(ApplicationLog.LMT.Info, "ProcessMsgsFromiSiteFile(): [" + noOfFilesToProcess .ToString()+ "] files processed");

                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "ProcessMsgsFromiSiteFile(): " + e.ToString();

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, "ProcessMsgsFromiSiteFile(): " + e.ToString());

                return false;
            }
        }


        /// <summary>
        /// Returns the directory that processed source files go to. With fewer than two source
        /// arguments it returns null, and CommitSourceItems then deletes files instead. With
        /// exactly two it returns SourceArgs[1]. With three it returns a subfolder of
        /// SourceArgs[1], named by formatting today's date with SourceArgs[2], and creates it if
        /// absent. Example: a SourceArgs[2] of yyyyMM names the subfolder by the current year and
        /// month.
        /// </summary>
        private string GetProcessedDirectory()
        {
            if (SourceArgs.Count < 2)
                return null;
            else if (SourceArgs.Count == 2)
                return SourceArgs[1].ToString();
            else
            {
                // This call creates the folder if needed, so even the CanCommit checks, which call
                // this method, can create it.
                string processedFilesDirectory = SourceArgs[1].ToString() + @"\" + DateTime.Today.ToString(SourceArgs[2].ToString());

                //Check that the folder exists.  If it doesn't create it.  Do not log error if fails, no point.
                if (!Directory.Exists(processedFilesDirectory))
                    Directory.CreateDirectory(processedFilesDirectory);

                return processedFilesDirectory;
            }
        }

        //Test the list for a particular item.  Only adds the item to the list if that item argument is not already a member.
        private void AddUniqueFileToTempProcessedList(string filename)
        {
            // A blob file named by several fields is listed only once, so committing does not try
            // to move it twice.
            if (this.tempProcessedItems.IndexOf(filename) < 0)
                this.tempProcessedItems.Add(filename);
        }

        //Add the items in the temporary processed items list to the processes items list.
        private void AddTempProcessedItemsToProcessedItems()
        {
            // Called only after the CSV file's messages have been read without error, so a failed
            // read leaves processedItems unchanged.
            this.processedItems.AddRange(this.tempProcessedItems);
        }

        //Determines whether or not the processed sources already exist in the processed directory
        //NOTE THIS TEST IS NOT VALID WHERE a CSV or iSiteFILE is the destination as it cannot be certain of the file name it will write until it is complete
        //and so it won't be possible to use this test to see if it already exists
        private bool CanCommitTempProcessedItems()
        {
            //Get the processed directory
            string processedDirectory = GetProcessedDirectory();
            // Returns false when any file in tempProcessedItems already exists under the same name
            // in the processed directory, because File.Move would fail on it. The clash is
            // reported only through the application log. With no processed directory, files are
            // deleted on commit, so nothing can clash.
            string fileInProcessDirectory = null;

            if (processedDirectory == null)
                return true;

            for (int itemCount = 0; itemCount < tempProcessedItems.Count; itemCount++)
            {
                fileInProcessDirectory = Path.Combine(processedDirectory, Path.GetFileName(tempProcessedItems[itemCount]));

                if ( File.Exists( fileInProcessDirectory ) )
                {
                    if (this.UseAppLog)                        
                        AppLog.LogMessage(ApplicationLog.LMT.Error, "File '" + fileInProcessDirectory + "' already exists in the processed directory '" + processedDirectory + "'");

                    return false;
                }
            }

            return true;
        }
        
        //Determines whether or not the data about to be processed already exists in the processed directory
        private bool CanCommitSourceItems(int numberOfFilesToProcess)
        {
            //Get the processed directory
            string processedDirectory = GetProcessedDirectory();
            // Checks the first numberOfFilesToProcess entries of FInfoList, the same files the
            // processing loop will take, against the processed directory by file name.
            string FullSourceFileName = null;

            if ( processedDirectory == null )
                return true;

            for (int fileCount = 0; fileCount < numberOfFilesToProcess; fileCount++)
            {
                FullSourceFileName = FInfoList[fileCount].FullName;

                if ( File.Exists( processedDirectory  + '\\' + Origin.GenLib.MiscFunc.GetFileName( FullSourceFileName) ) )
                {
                    if (this.UseAppLog)                        
                        AppLog.LogMessage(ApplicationLog.LMT.Error, "File '" + FullSourceFileName + "' already exists in processed directory '" + processedDirectory + "'" );

                    return false;
                }
            }

            return true;
        }

        
        //Uses the processedItems list to determine which processed files to either delete or move
        public bool CommitSourceItems()
        {
            // Moves every path in processedItems to GetProcessedDirectory under its own name, or
            // deletes it when there is no processed directory, then checks that the source path is
            // gone. The list is cleared only when every item succeeds. The method is public so
            // that a caller using a CALLER destination can commit the source files after taking
            // the messages.
            String SourceName = null;
            string processedFilesDirectory = null;
            
            try
            {
                processedFilesDirectory = GetProcessedDirectory();

                //Work on each processed file
                for (int x = 0; x < processedItems.Count; x++)
                {
                    SourceName = (string)processedItems[x].ToString();

                    if (processedFilesDirectory != null)
                    {
                        // File.Move throws if the target already exists. CanCommitSourceItems and
                        // CanCommitTempProcessedItems check for that before reading starts.
                        File.Move(SourceName, processedFilesDirectory + '\\' + Origin.GenLib.MiscFunc.GetFileName(SourceName));
                    }
                    else
                    {
                        File.Delete(SourceName);
                    }

                    // A source path that still exists after the move or delete counts as a
                    // failure.
                    if (File.Exists(SourceName))
                    {
                        ErrorMsg = "CommitSourceItems(): File [" + SourceName + "] cannot be moved to processed directory [" + SourceArgs[1].ToString() + "]";
                        
                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }
                }

                processedItems.Clear();
                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "CommitSourceItems(): " + e.ToString();

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, "CommitSourceItems(): " + e.ToString());

                return false;
            }
        }

        //The calling app calls this function on the client when an error occurs during message processing
        //It is not called internally by the client.
        //This function will delete the requestedNumberToDelete from source.
        //Because the client object doesn't know when objects are added
        //to the inbox it has to read all portal messages in the inbox at the start of this function
        //and delete the oldest messages.  If more messages are added while an error occurs before the first message
        //can be deleted, the oldest messages inside the inbox will not match the same list
        //which includes the new messages.  To avoid this possibility just clear all messages in the inbox
        //Upon error.
        public bool DeletePortalSourceItems(int requestedNumberToDelete)
        {
            // Deletes the first requestedNumberToDelete rows of the inbox, in the order
            // GetPortalInboxMessages returns them, in one transaction. A request of 0 returns true
            // without touching the portal. A negative count, or one above the number of rows,
            // fails. Example: with 5 rows, a request of 2 deletes the IDs of rows 0 and 1.
            try
            {

                if (requestedNumberToDelete == 0)
                    return true;

                if (PortalAccess == null)
                {
                    ErrorMsg = "DeletePortalSourceItems(): PortalAccess interface not set by caller.";
                    return false;
                }

                // Read all messages                
                List<PortalInboxDataItem> InboxData = null;
                
                // Get list of messages in inbox
                if (!PortalAccess.GetPortalInboxMessages(ref InboxData))
                {
                    ErrorMsg = "DeletePortalSourceItems(): " + PortalAccess.GetLastError();
                    return false;
                }

                int i;

                int NoOfMessagesToDelete = requestedNumberToDelete;
                if (NoOfMessagesToDelete < 0 || NoOfMessagesToDelete > InboxData.Count)
                {
                    ErrorMsg = "DeletePortalSourceItems(): Requested number of records to delete (" + requestedNumberToDelete.ToString() + ") must be between 0 and " + InboxData.Count.ToString();
                    return false;
                }
                List<Int32> MessagesToDelete = new List<Int32>();
                for (i = 0; i < NoOfMessagesToDelete; i++)
                {
                    MessagesToDelete.Add(InboxData[i].ID);
                }

                // The list overload does the transactional delete and sets ErrorMsg, which is
                // prefixed here.
                if (!DeletePortalSourceItems(MessagesToDelete))
                {
                    ErrorMsg = "DeletePortalSourceItems(): " + GetLastError();
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "DeletePortalSourceItems(): " + e.ToString();
                return false;
            }
        }
        
        //This function Assumes that the precise messages to delete are being given as one list and is called internally to delete messages from the inbox.
        public bool DeletePortalSourceItems(List<int> IDsOfRecordsToDelete)
        {
            // Deletes the given inbox row IDs in one transaction. The first failed delete rolls
            // back all earlier deletes in the call. An empty list still begins and commits a
            // transaction.
            try
            {
                if (PortalAccess == null)
                {
                    ErrorMsg = "DeletePortalSourceItems(): PortalAccess interface not set by caller.";
                    return false;
                }
                
                // Delete messages from database
                if (!PortalAccess.TransactionBegin("DeletePortalSourceItems(): "))
                {
                    ErrorMsg = "DeletePortalSourceItems(): " + PortalAccess.GetLastError();
                    return false;
                }

                for (int i = 0; i < IDsOfRecordsToDelete.Count; i++)
                {
                    if (!PortalAccess.DeletePortalInboxMessage(IDsOfRecordsToDelete[i]))
                    {
                        ErrorMsg = "DeletePortalSourceItems(): Message(s) at Inbox Row ID [" + IDsOfRecordsToDelete[i].ToString() + "] cannot be deleted with error: " + PortalAccess.GetLastError();

                        // A rollback failure is appended to the delete error instead of replacing
                        // it.
                        if (!PortalAccess.TransactionRollback("DeletePortalSourceItems(): "))
                        {
                            ErrorMsg += ", then failed to rollback with error: " + PortalAccess.GetLastError();
                        }

                        return false;
                    }
                }
                if (!PortalAccess.TransactionCommit("DeletePortalSourceItems(): "))
                {
                    ErrorMsg = "DeletePortalSourceItems(): " + PortalAccess.GetLastError();
                    
                    if (!PortalAccess.TransactionRollback("DeletePortalSourceItems(): "))
                    {
                        ErrorMsg += ", then failed to rollback with error: " + PortalAccess.GetLastError();
                    }                    

                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "DeletePortalSourceItems(): " + e.ToString();
                return false;
            }
        }

        public bool CommitPortalSourceItems()
        {            
            // Deletes the inbox rows collected under QUEUED processing. The list is emptied only
            // after the transaction commits, so on failure the IDs are kept and
            // ProcessSourceMessages refuses to start until they are committed or cleared.
            try
            {              

                if (!DeletePortalSourceItems(this.processedIDs))
                {
                    ErrorMsg = "CommitPortalSourceItems(): " + ErrorMsg;
                    return false;
                }

                processedIDs.Clear();

                return true;                
            }
            catch (Exception e)
            {
                ErrorMsg = "CommitPortalSourceItems(): " + e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Reads the inbox list, takes its first rows up to the limit and parses each row's binary
        /// data with iSiteFunc into the inbound queue. IMMEDIATE processing translates and sends
        /// each row's messages, then deletes that row on its own, outside any transaction. QUEUED
        /// processing collects the row IDs, sends everything after the loop and deletes the rows in
        /// one transaction, unless the destination is CALLER.
        /// </summary>
        private bool ProcessMsgsFromPortal(int MaxInboxItemsToProcess)
        {
            try
            {
                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Debug, "ProcessMsgsFromPortal(): Started.");

                if (PortalAccess == null)
                {
                    ErrorMsg = "ProcessMsgsFromPortal(): PortalAccess interface not set by caller.";
                    return false;
                }

                //Create a new iSiteFormat Object
                iSiteFunc = new iSiteMsg();
                // ProcessSourceMessages has already required the old list to be empty.
                processedIDs = new List<int>();

                // Read all messages
                List<PortalInboxDataItem> InboxData = null;

                // Get list of messages in inbox
                if (!PortalAccess.GetPortalInboxMessages(ref InboxData))
                {
                    ErrorMsg = "ProcessMsgsFromPortal(): " + PortalAccess.GetLastError();
                    return false;
                }                
                                                
                // An empty inbox counts as a successful run.
                if (InboxData.Count == 0)
                {
                    //NO ERROR OCCURRED BUT NO MESSAGES PROCESSED SO RETURN TRUE
                    return true;
                }

                
                int InboxRowId;
                int MessageId;                
                BinaryReader ReadBinary;

                int NoOfMessagesToProcess;
                // Example: with 7 rows, a limit of 3 takes 3, and a limit of 0 or 10 takes all 7.
                if (MaxInboxItemsToProcess < 1 || MaxInboxItemsToProcess > InboxData.Count)
                    NoOfMessagesToProcess = InboxData.Count;
                else
                    NoOfMessagesToProcess = MaxInboxItemsToProcess;
                
                // Loop through message list
                for (int i = 0; i < NoOfMessagesToProcess; i++)
                {                    
                    // InboxRowId is what deletion uses. MessageId appears only in error and log
                    // text.
                    InboxRowId = InboxData[i].ID;
                    MessageId = InboxData[i].MessageID;
                    CurrentPortalSource = InboxData[i].Source;

                    // Read binary from database record
                    ReadBinary = new BinaryReader(new MemoryStream(InboxData[i].MessageData));

                    //open memory stream with binary data
                    //Open filestream
                    if (!iSiteFunc.Open(ReadBinary))
                    {
                        // Row numbers in messages count from 1.
                        ErrorMsg = "ProcessMsgsFromPortal(): Cannot Open binary stream to Inbox Row [" + (i + 1).ToString() + "] MessageID [" + MessageId.ToString() + "] error: " + iSiteFunc.GetLastError();
                        return false;
                    }

                    // NOTE THAT THE TEST BELOW ASSUMES THAT ONLY ONE INBOUND MESSAGE WILL BE READ FROM INBOX.
                    //Read in all data into internal message queue                
                    if (!ReadFromSource("Inbox Row [" + (i + 1).ToString() + "] MessageID [" + MessageId.ToString() + "]"))
                    {
                        // ReadFromSource is given a label instead of a file name and uses it only
                        // in error text.
                        ErrorMsg = "ProcessMsgsFromPortal(): Cannot load messages from Inbox Row [" + (i + 1).ToString() + "] MessageID [" + MessageId.ToString() + "] with error: " + ErrorMsg;
                        iSiteFunc.Close();
                        return false;
                    }

                    if (!iSiteFunc.Close())
                    {                        
                        ErrorMsg = "ProcessMsgsFromPortal(): Cannot Close binary stream to Inbox Row [" + (i + 1).ToString() + "] MessageID [" + MessageId.ToString() + "] error: " + iSiteFunc.GetLastError();
                        return false;
                    }

                    //process messages                    
                    if (sourcePType == MessageProcessType.IMMEDIATE)
                    {
                        if (!TranslateInboundQueue())
                        {
                            ErrorMsg = "ProcessMsgsFromPortal(): Messages could not be translated. Halting operation";
                            return false;
                        }

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Debug, "LoadFromiSiteFileSource(): Messages translated successfully");

                        if (!ProcessOutboundQueue())
                        {
                            ErrorMsg = "ProcessMsgsFromPortal(): Messages could not be Processed to destination. Halting operation";
                            return false;
                        }

                        // The messages are already at the destination when this delete runs. A
                        // failure here stops the run with the row still in the inbox, where a
                        // later run will read it again.
                        if (!PortalAccess.DeletePortalInboxMessage(InboxRowId))
                        {                            
                            ErrorMsg = "ProcessMsgsFromPortal(): Message(s) at Inbox Row ID [" + InboxRowId.ToString() + "] cannot be deleted after being processed successfully with error: " + PortalAccess.GetLastError();
                            return false;
                        }
                        else
                        {
                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Info, "ProcessMsgsFromPortal(): Messages from Inbox Row [" + (i + 1).ToString() + "] MessageID [" + MessageId.ToString() + "] processed");
                        }
                    }
                    else
                    {
                        // Under QUEUED processing the row is only recorded here; deletion waits
                        // until all rows have been sent.
                        this.processedIDs.Add(InboxRowId);
                    }
                }

                //final processing of queue for queued message processing
                if (sourcePType == MessageProcessType.QUEUED)
                {
                    if (!TranslateInboundQueue())
                    {
                        ErrorMsg = "ProcessMsgsFromPortal(): Messages could not be translated. Halting operation";
                        return false;
                    }

                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Debug, "LoadFromiSiteFileSource(): Messages translated successfully");

                    //remove all rows being processed as this is the Queued message processing only.
                    if (!ProcessOutboundQueue())
                    {
                        ErrorMsg = "ProcessMsgsFromPortal(): Messages could not be Processed to destination. Halting operation";
                        return false;
                    }

                    if (DestinationType != SDType.CALLER)
                    {
                        // Rows are deleted only after the whole batch has reached the destination.
                        // A CALLER destination leaves the IDs for CommitPortalSourceItems.
                        if (!CommitPortalSourceItems())
                        {
                            ErrorMsg = "ProcessMsgsFromPortal(): " + ErrorMsg;
                            return false;
                        }
                    }

                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Info, "ProcessMsgsFromPortal(): Messages from Inbox processed");
                }

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Debug, "ProcessMsgsFromPortal(): [" + NoOfMessagesToProcess.ToString() + "] from Portal processed");

                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "ProcessMsgsFromPortal(): " + e.ToString();
                return false;
            }
        }

        //read the source into this.InboundMessageQueue
        private bool ReadFromSource(string SourceName)
        {
            // Parses everything from the currently open source into messages. The first field of
            // each line is its record code. A code matching the first record code of a template
            // starts a message, and the lines after it must follow that template's record order: a
            // line may repeat the current record only if that record allows multiples, optional
            // records may be skipped, and skipping a mandatory record is an error. A line whose
            // code fits nothing later in the template ends the message and starts the next one.
            int i;

            //set to one if there is a single record template that allows many of this type
            int track;
            bool cont= true;
            // Keeps the outer message loop running; it turns false only when the source has no
            // more fields.
            bool endOMessage = true;
            int recordCounter;
            int TemplateMatchID = -1;            
            RecordArray recordArray = new RecordArray();
            Record tempRecord = new Record();
            // The record code is read into a stand-alone string field because the template is not
            // known until that value has been matched.
            Field tempField = new Field(1, "RCODE", "Record Code", FieldType.S, false, null, null, null, null, false);
            bool endOfRecordField = false;             
            
            try
            {                
                // The source must already be open: CSVFunc for CSV, iSiteFunc for iSite files and
                // portal rows.
                if (!this.ReadFieldFromSource(ref tempField, ref endOfRecordField))
                {
                    ErrorMsg = "ReadFromSource(): Cannot load first record from source [" + SourceName + "]";

                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                    return false;
                }

                while (endOMessage)
                {
                    // Each message starts at template record index 0.
                    recordCounter = 0;
                    cont = true;

                    recordArray.Clear();

                    //find matching template 
                    TemplateMatchID = -1;
                    // The first template whose first record code equals the line's code is chosen.
                    for (i = 0; i < MessageTemplates.Count; i++)
                    {
                        if (tempField.GetFieldValue().ToString() == MessageTemplates[i].GetRecordCode(0))
                        {                            
                            TemplateMatchID = i;
                            break;
                        }
                    }
                    if (TemplateMatchID < 0)
                    {
                        ErrorMsg = "ReadFromSource(): Record Type " + tempField.GetFieldValue().ToString() + " from source [" + SourceName + "] does not match any template record expected";

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }

                    // The number of record types in the template, not a line count; repeated
                    // records share one index.
                    int maxRecordCount = MessageTemplates[TemplateMatchID].GetRecordCount();
                    // Counts lines within this message, starting from 1, for use in error text.
                    track = 0;

                    while (cont)
                    {
                        track++;
                        // The template's own record at the current index is filled in and a Clone
                        // of it is stored, so its values are overwritten line by line.
                        tempRecord = MessageTemplates[TemplateMatchID].GetRecord(recordCounter);

                        // This code uses SetFieldValueFromField with 1-based positions and
                        // GetField with 0-based ones. That is why the record code goes to position
                        // 1 here and field i goes to position i+1 below.
                        if (!tempRecord.SetFieldValueFromField(1, tempField))
                        {
                            ErrorMsg = "ReadFromSource(): Cannot load first field for RecordNo [" + recordCounter.ToString() + "] Line [" + track.ToString() + "] from source [" + SourceName + "]";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        int fieldCount = tempRecord.GetFieldCount();
                        for (i = 1; i < fieldCount; i++)
                        {
                            // The reader reported end of record before the template's last field.
                            if (endOfRecordField)
                            {
                                ErrorMsg = "ReadFromSource(): Field [" + (i + 1).ToString() + "] is not present for RecordNo [" + (recordCounter + 1).ToString() + "] Line [" + track.ToString() + "] from source [" + SourceName + "]";

                                if (UseAppLog)
                                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                                return false;
                            }

                            // The template's field object is passed to the reader so that the CSV
                            // path can convert the text according to that field's type.
                            tempField = tempRecord.GetField(i);

                            if (!ReadFieldFromSource(ref tempField, ref endOfRecordField))
                            {
                                ErrorMsg = "ReadFromSource(): Cannot read field [" + (i + 1).ToString() + "] for RecordNo [" + (recordCounter + 1).ToString() + "] Line [" + track.ToString() + "] from source [" + SourceName + "] with Error [" + ErrorMsg + "]";

                                if (UseAppLog)
                                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                                return false;
                            }

                            if (tempField == null)
                            {
                                ErrorMsg = "ReadFromSource(): Cannot read field [" + (i + 1).ToString() + "] for RecordNo [" + (recordCounter + 1).ToString() + "] Line [" + track.ToString() + "] from source [" + SourceName + "] as no more fields are available at the source";

                                if (UseAppLog)
                                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                                return false;
                            }

                            if (!tempRecord.SetFieldValueFromField(i+1, tempField))
                            {
                                ErrorMsg = "ReadFromSource(): Cannot load field [" + (i + 1).ToString() + "] for RecordNo [" + recordCounter.ToString() + "] Line [" + track.ToString() + "] from source [" + SourceName + "]";
                                
                                if (UseAppLog)
                                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                                return false;
                            }
                        }
                        
                        // After the template's last field the reader must be at end of record, so
                        // a template with 4 fields and a line with 5 values fails here.
                        if (!endOfRecordField)
                        {
                            ErrorMsg = "ReadFromSource(): RecordNo [" + (recordCounter + 1).ToString() + "] Line [" + track.ToString() + "] from source [" + SourceName + "] has more fields than template defines ";
                            
                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        recordArray.Add(tempRecord.Clone());

                        //read first field of next line
                        tempField = new Field(1, "RCODE", "Record Code", FieldType.S, false, null, null, null, null, false);
                        // A new code field is needed because tempField now refers to a field of
                        // the template.
                        if (!ReadFieldFromSource(ref tempField, ref endOfRecordField))
                        {
                            ErrorMsg = "ReadFromSource(): Cannot read field [" + 0.ToString() + "] for new Record from source [" + SourceName + "]";
                            
                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        // A null field means the source is exhausted.
                        if (tempField == null) //if no more fields we are at the end of the message
                        {
                            cont = false;
                            endOMessage = false;

                            //Skip the optional templates that follow, stopping at the first mandatory one
                            for (int j = recordCounter + 1; j < maxRecordCount; j++)
                            {
                                // Trailing optional records are counted as present so that the
                                // count check can pass. A mandatory one stops the skipping, and
                                // the count check then fails.
                                if ( MessageTemplates[ TemplateMatchID ].GetRecord(j).GetAllowZero() == false )
                                {
                                    break;
                                }
                                else
                                {
                                    recordCounter++;
                                }
                            }

                            break;
                        }

                        string fieldVal = tempField.GetFieldValue().ToString();
                        // The next line stays in the current record only if it has the same code
                        // and that record allows multiples; otherwise the later template records
                        // are searched.
                        if (fieldVal != MessageTemplates[TemplateMatchID].GetRecordCode(recordCounter) || MessageTemplates[TemplateMatchID].GetAllowMultiple(recordCounter) == false)
                        {
                            //see if match in following template entries, and move to them if so
                            if (recordCounter + 1 < maxRecordCount)
                            {
                                bool contin = false;
                                for (int j = recordCounter + 1; j < maxRecordCount; j++)
                                {
                                    string currentRecord = MessageTemplates[TemplateMatchID].GetRecordCode(j);
                                    if (fieldVal == currentRecord)
                                    {
                                        recordCounter = j;
                                        contin = true;
                                        break;
                                    }
                                    else if (MessageTemplates[TemplateMatchID].GetRecord(j).GetAllowZero())
                                    {
                                        // An optional record that does not match is stepped over.
                                        recordCounter++;
                                    }
                                    else
                                    {
                                        // A mandatory record would be skipped, so the message is
                                        // rejected.
                                        ErrorMsg = "ReadFromSource(): Expected record [" + currentRecord + "] not found in message number [" + InboundMessageQueue.Count.ToString() + "]";                                        
                                        
                                        if (UseAppLog)
                                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                                        return false;
                                    }
                                }
                                if (contin)
                                    continue;
                            }

                            // The code fits nothing after the current record, so the message ends
                            // and the code, still in tempField, starts the next message. Example:
                            // template records H, D, T with D allowing multiples; lines H, D, D,
                            // T, H, D, T make two messages.
                            cont = false;
                        }
                    }

                    //Check correct number of records from this message template exist, if not produce an error
                    if (recordCounter + 1 != maxRecordCount)
                    {
                        // Example with the same H, D, T template: lines H, D followed by the end
                        // of the source stop at index 1 and give "Read in only 2 of an expected 3
                        // records."
                        ErrorMsg = "ReadFromSource(): Message [" + InboundMessageQueue.Count.ToString() + "]: Read in only " + (recordCounter + 1).ToString() + " of an expected " + maxRecordCount.ToString() + " records.";
                        
                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }

                    // The header comes from the template and the records from this message.
                    Message newMessage = MessageTemplates[TemplateMatchID].CloneHeader();

                    newMessage.SetRecords(recordArray.Clone());

                    // For a PORTAL destination the user name is then copied from the message
                    // content. For a PORTAL source it is set to Unknown afterwards, so that value
                    // wins when both apply.
                    InboundMessageQueue.Add(newMessage);

                    //If the destination type is portal, set the TO of the message to be the FROM
                    if (this.DestinationType == SDType.PORTAL)
                        InboundMessageQueue[this.InboundMessageQueue.Count - 1].SetUserName(newMessage.GetUserNameFromMessage());

                    //If the source type is PORTAL, all messages have an initial user name of unknown
                    if ( this.SourceType == SDType.PORTAL )
                        InboundMessageQueue[this.InboundMessageQueue.Count - 1].SetUserName( "Unknown" );

                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Debug, "ReadFromSource(): Message [" + this.InboundMessageQueue.Count.ToString() + "] loaded");
                }

                return true;
            }
            catch(Exception e)
            {
                ErrorMsg = "ReadFromSource(): " + e.ToString();
                
                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                return false;
            }
        }

        //this function can read all source types, but does minimal validation.  
        //For CSV, at this point the width of the fields will be unknown, but as long as the CSVFunc.cs line reader is used each field
        //read will have no quotes.  Think this is actually correct as we only do the validation in the set field methods.
        //THIS FUNCTION IS NOT ABLE TO RETURN NULL AS THE FIELD VALUE FOR A FIELD AS DEFINED BY THE SPECIFICATION OBJECT - it will
        //instead return a zero length string.  The field quotation work below is intended to support this, and the encapsulating
        //double quotes are removed here.
        private bool ReadFieldFromSource(ref Field NewField, ref bool endOfRecord)
        {
            // Reads one field from the current source. On success NewField holds the value, or is
            // null at end of stream, and endOfRecord tells whether it was the last field on its
            // line.
            try
            {
                switch (SourceType)
                {
                    case SDType.CSV:
                        string strFieldValue = null;
                        FieldReadResult fieldResult = FieldReadResult.FieldReadError;
                        // CSV fields arrive as text and are converted into NewField by
                        // SetCSVField.
                        if (!CSVFunc.ReadFieldFromStream(ref strFieldValue, ref endOfRecord, ref fieldResult))
                        {
                            ErrorMsg = "ReadFieldFromSource(): " + CSVFunc.GetLastError();

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg); 

                            return false;
                        }
                                                    
                        // End of stream counts as success with a null field, which ReadFromSource
                        // treats as the end of the last message.
                        if (fieldResult == FieldReadResult.EndOfStream)
                        {
                            NewField = null;

                            return true;
                        }
                        else if (fieldResult != FieldReadResult.FieldReadOkay)
                        {
                            ErrorMsg = "ReadFieldFromSource(): " + CSVFunc.GetLastError();

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);                            

                            return false;
                        }

                        // Assumed strFieldValue is an empty string at this point if you couldn't get a value 
                        // NOTE: SetFieldValueFromString COULD STILL return an error because it is doing type checking.
                        if (!SetCSVField(strFieldValue, ref NewField))
                        {
                            return false;
                        }

                        return true;
                    case SDType.iSITEFILE:
                        // The iSite reader fills NewField itself. Portal sources use the same
                        // reader on the row's memory stream.
                        if (!iSiteFunc.ReadField(ref NewField, ref endOfRecord))
                        {                            
                            ErrorMsg = "ReadFieldFromSource(): " + iSiteFunc.GetLastError();

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        return true;                    
                    case SDType.PORTAL:
                        if (!iSiteFunc.ReadField(ref NewField, ref endOfRecord))
                        {
                            ErrorMsg = "ReadFieldFromSource(): " + iSiteFunc.GetLastError();

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        return true;
                    // Other source types, such as CALLER, have no field reader here; false is
                    // returned without setting ErrorMsg.
                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                ErrorMsg = "ReadFieldFromSource(): " + e.ToString();

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                return false;
            }
        }

        // This function will set the field value supplied. If the value begins with $ then some data read from file will be assigned to the field value.
        //NO ERROR MESSAGES SHOULD BE PUT IN THIS FUNCTION AS IT IS CALLED OUTSIDE OF THE CLIENT CLASS BY THE BESPOKE
        //DLL BECAUSE IT CAN BE USED TO MERGE DATA FROM CSV FILES
        public bool SetCSVField(string strFieldValue, ref Field resultField)
        {            
            // Converts one CSV text value into resultField. If the value is a read-file function,
            // the named file under SourceLocation supplies the bytes and is added to
            // tempProcessedItems, so it is committed along with the CSV file; other values are
            // used as they are. Byte-type fields are set from bytes, all other types from text.
            byte[] fieldValueByte = null;

            try
            {                
                // Check if strFieldValue is a function
                if (OriginFunction.IsAFunction(strFieldValue))
                {
                    // If it is a function then carry out the relevant operation, in this case fill the byteArray with the results of the funtion
                    OriginFunction.FunctionData functionData = new OriginFunction.FunctionData();

                    // Functions of any other type fall through, and the raw text is stored.
                    if (OriginFunction.GetFunctionData(strFieldValue, ref functionData) && functionData.functionType == OriginFunction.FunctionType.OReadFile)
                    {   
                        //check that the function argument is not null (the xml validation should pick this up, but just in case)
                        if (functionData.functionArgument == null || functionData.functionArgument == "")
                        {
                            ErrorMsg = "SetCSVField(): Function '" + strFieldValue + "' should have a non-null, non-empty argument specifying a file to load data from";
                            
                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        // Path.Combine returns the argument alone when it is rooted, so an
                        // absolute path here ignores SourceLocation until the check below.
                        string blobFile = Path.Combine(SourceLocation, functionData.functionArgument); 

                        if (!IsWithinSourceLocation(blobFile))
                        {
                            ErrorMsg = "SetCSVField(): File specified by function '" + strFieldValue + "' is outside the source location";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        if (!ReadDataFromFile(blobFile, ref fieldValueByte))
                        {
                            ErrorMsg = "SetCSVField(): Failed to read data from file specified by function '" + strFieldValue + "'";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        this.AddUniqueFileToTempProcessedList(blobFile);
                    }
                }

                if (resultField.GetFieldType() == FieldType.B)
                {
                    // Without a function, the text itself is converted to bytes for a byte field.
                    if (fieldValueByte == null)
                        fieldValueByte = MiscFunc.StringToByteArray(strFieldValue);
                    
                    if (!resultField.SetFieldValueFromByte(fieldValueByte))
                    {                        
                        ErrorMsg = "SetCSVField(): " + resultField.GetLastError();

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }
                }
                else
                {
                    // File bytes are converted back to text for fields that are not byte fields.
                    if (fieldValueByte != null)
                        strFieldValue = MiscFunc.ByteArrayToString(fieldValueByte);

                    if (!resultField.SetFieldValueFromString(strFieldValue))
                    {
                        ErrorMsg = "SetCSVField(): " + resultField.GetLastError();

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "SetCSVField(): " + e.ToString();

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                return false;
            }
        }

        //Determines whether the given path resolves to a location inside the source directory
        private bool IsWithinSourceLocation(string path)
        {
            // Decides whether path lies strictly inside SourceLocation (the current directory when
            // SourceLocation is empty) from the relative path between their full forms. Examples
            // with SourceLocation C:\in: C:\in\blob.dat gives blob.dat and passes, C:\in\..\x
            // gives ..\x and fails, C:\in itself gives . and fails, and a path on another drive
            // comes back rooted and fails.
            string baseDirectory = Path.GetFullPath(string.IsNullOrEmpty(SourceLocation) ? "." : SourceLocation);
            string relativePath = Path.GetRelativePath(baseDirectory, Path.GetFullPath(path));

            if (relativePath == "." || Path.IsPathRooted(relativePath))
                return false;

            return relativePath != ".."
                && !relativePath.StartsWith(".." + Path.DirectorySeparatorChar)
                && !relativePath.StartsWith(".." + Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Reads a whole file into binaryData. If opening fails, it waits 20 seconds and tries once
        /// more.
        /// </summary>
        public bool ReadDataFromFile(string fullFilename, ref byte[] binaryData)
        {
            FileStream fs = null;
            //Sleep time in seconds if failed to open file, try once more.
            int sleepTime = 20;

            try
            {
                if (!File.Exists(fullFilename))
                {   
                    ErrorMsg = "ReadDataFromFile(): File '" + fullFilename + "' does not exist";
                    
                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                    return false;
                }

                try
                {
                    // This FileStream constructor requests read and write access, so it fails on a
                    // file that another process has open for writing or that is marked read-only.
                    fs = new FileStream(fullFilename, FileMode.Open);
                }
                catch (Exception e)
                {
                    ErrorMsg = "ReadDataFromFile(): Failed to open file '" + fullFilename + "' with exception " + e.ToString();
                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);


                    // Pause the thread and try opening the file again - happens if the file is being written into the source directory

                    if (UseAppLog)
                        AppLog.LogMessage(ApplicationLog.LMT.Info, string.Format("Retrying in {0} seconds", sleepTime.ToString()));

                    // Converts the 20 seconds to milliseconds.
                    System.Threading.Thread.Sleep(sleepTime * 1000);

                    try
                    {
                        fs = new FileStream(fullFilename, FileMode.Open);
                    }
                    catch (Exception e2)
                    {
                        ErrorMsg = "ReadDataFromFile(): Failed to open file '" + fullFilename + "' with exception " + e2.ToString();

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }
                }                

                // fs is closed after a successful read; if an exception is thrown, the catch below
                // closes it.
                binaryData = MiscFunc.ReadFullStreamData(fs, 0);
                fs.Close();
                      
                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "ReadDataFromFile(): Exception with file '" + fullFilename + "'" + e.ToString();

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                // Close the file if open
                if (fs != null)
                    fs.Close();
                
                return false;
            }
        }

        //Translates all messages in this.InboundMessagesQueue and adds them to this.OutboundMessageQueue
        public bool TranslateInboundQueue()
        {
            // Translates the whole inbound queue in order and stops at the first failure. Each
            // message's translation is found by its template ID: IGNORE drops the message, COPY
            // clones it into the outbound queue, and any other action translates it into the
            // destination template named by the translation. The inbound queue is cleared only
            // when every message succeeds.
            if (UseAppLog)
                AppLog.LogMessage(ApplicationLog.LMT.Debug, "TranslateInboundQueue(): Started.");

            int TranslationIndex = -1;
            int MessageTemplateIndex = -1;

            try
            {             
                // Both indexes are rebuilt so that templates and translations added since the last
                // run are found.
                TemplateTranslationMatrix.CreateBinarySearch();
                MessageTemplates.CreateBinarySearch();

                
                for (int i = 0; i < InboundMessageQueue.Count; i++)
                {                    
                    //Does a template translation exist?
                    TranslationIndex = TemplateTranslationMatrix.IndexOf(InboundMessageQueue[i].GetTemplateID());
                    if (TranslationIndex < 0)
                    {
                        ErrorMsg = "TranslateInboundQueue(): No translation template found for message no. [" + (i + 1).ToString() + "] Message Template ID [" + InboundMessageQueue[i].GetTemplateID().ToString() + "]";

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }                    

                    //THIS FUNCTION HANDLES 3 CASES - 1) IGNORE THE MESSAGE 2) COPY THE MESSAGE 3) DO A TRANSLATION
                    Message NewMessage;
                    if (TemplateTranslationMatrix[TranslationIndex].GetTranslationAction() == TranslateAction.IGNORE)
                    {
                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Debug, "TranslateMessage(): Message [" + (i + 1).ToString() + "] Ignored");
                    }
                    else if (TemplateTranslationMatrix[TranslationIndex].GetTranslationAction() == TranslateAction.COPY)
                    {
                        OutboundMessageQueue.Add(InboundMessageQueue[i].Clone());

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Debug, "TranslateMessage(): Message [" + (i + 1).ToString() + "] Translated");
                    }
                    else
                    {
                        //Does a destinationID template with ID > 0 exist?  If this is not true the destination is invalid and must be trapped
                        MessageTemplateIndex = MessageTemplates.IndexOf(TemplateTranslationMatrix[TranslationIndex].GetDestinationID());
                        if (MessageTemplateIndex < 0)
                        {
                            ErrorMsg = "TranslateInboundQueue(): No message template found for destination, message no. [" + (i + 1).ToString() + "] Message Template ID [" + InboundMessageQueue[i].GetTemplateID().ToString() + "]";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }

                        NewMessage = null;
                        if (!TranslateMessage(TemplateTranslationMatrix[TranslationIndex], MessageTemplates[MessageTemplateIndex], InboundMessageQueue[i], ref NewMessage))
                        {
                            ErrorMsg = "TranslateInboundQueue(): Message no. [" + (i + 1).ToString() + "] Message Template ID [" + InboundMessageQueue[i].GetTemplateID().ToString() + "] could not be translated";

                            if (UseAppLog)
                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                            return false;
                        }
                        OutboundMessageQueue.Add(NewMessage);

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Debug, "TranslateMessage(): Message [" + (i + 1).ToString() + "] translated");
                    }                                        
                }

                // Messages dropped by IGNORE are discarded along with the rest.
                InboundMessageQueue.Clear();
                
                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Debug, "TranslateInboundQueue(): Inbound Queue Translated successfully");

                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "TranslateInboundQueue(): " + e.ToString();

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                return false;
            }
        }

        /// <summary>
        /// Builds one message in the shape of MessageTemplate, going through its records in order
        /// and taking the record translation for each, numbered from 1. IGNORE leaves the record
        /// out, CREATE adds the template record with default values, COPY copies the matching
        /// source records, and other actions fill the template record field by field. The parameter
        /// TemplateTranslationMatrix hides the field of the same name, so inside this method it
        /// means the single translation passed in.
        /// </summary>
        public bool TranslateMessage(TemplateTranslation TemplateTranslationMatrix, Message MessageTemplate, Message MessageToTranslate, ref Message TranslatedMessage)
        {
            RecordArray NewRecordArray = new RecordArray();
            FieldArray NewFieldArray = new FieldArray();
            int DestinationRecordCount, OriginalRecordCount, OriginalFieldCount;
            bool RecordFound = false;
            
            try
            {
                DestinationRecordCount = MessageTemplate.GetRecordCount();

                //Go through destination rows first.
                for (int i = 0; i < DestinationRecordCount; i++)
                {
                    // Destination record numbers start at 1, so the first template record looks up
                    // translation 1.
                    int RecordTranslationIndex = TemplateTranslationMatrix.GetRecordTranslationIndex(i + 1);

                    if ( RecordTranslationIndex < 0 )
                    {
                        ErrorMsg = "TranslateMessage(): No Record Translation template found for Destination Record no. [" + (i).ToString() + "]";
                        
                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }                    

                    RecordTranslation RecordTranslationTemplate = TemplateTranslationMatrix.GetRecordTranslation(RecordTranslationIndex);

                    if (RecordTranslationTemplate.GetTranslateAction() == TranslateAction.IGNORE)
                    {                        
                        continue;
                    }
                    else if (RecordTranslationTemplate.GetTranslateAction() == TranslateAction.CREATE)
                    {
                        // CREATE needs no source record; every field is reset to its default.
                        Record newRecord = MessageTemplate.GetRecord(i).Clone();                        
                        
                        for (int t = 0; t < newRecord.GetFieldCount(); t++)
                        {
                            if (!newRecord.GetField(t).SetFieldValueToDefault())
                            {
                                ErrorMsg = "TranslateMessage(): Cannot set default field value for Destination Record no. [" + (i).ToString() + "] with error:" + newRecord.GetLastError();
                                
                                if (UseAppLog)
                                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                                return false;
                            }
                        }                               

                        NewRecordArray.Add(newRecord);
                        continue;
                    }

    			    OriginalRecordCount = MessageToTranslate.GetRecordCount();

    			    RecordFound = false;
                    //Go through supplied message and find relevant record if it exists
    			    for (int x = 0; x < OriginalRecordCount; x++)
    			    {
                        // Source records are matched by comparing their record number with the
                        // translation's source record number.
                        Record OriginalRecord = MessageToTranslate.GetRecord(x);
    				    //if record found
    				    if ( OriginalRecord.GetRecordNo() == RecordTranslationTemplate.GetSourceRecordNo() )
    				    {
                            // Action for this record can be COPY, TRANSLATE, FILTER (not implemented)

    					    // If copy add to message and skip field processing
    					    if ( RecordTranslationTemplate.GetTranslateAction() == TranslateAction.COPY ) 
    					    {
    						    // Every matching source record is copied, so three repeated detail
    						    // records produce three copied records.
    						    NewRecordArray.Add(OriginalRecord.Clone());
                                RecordFound = true;
    					    }
    					    else 
    					    {
    						    //add new record
    						    Record NewRecord = MessageTemplate.GetRecord(i);

                                // Each source field is mapped through a field translation keyed by
                                // the source record number and the 1-based field position; that
                                // translation names the destination field.
                                OriginalFieldCount = OriginalRecord.GetFieldCount();

    						    //go through fields checking translation requirements exist
    						    for (int y = 0; y < OriginalFieldCount; y++)
    						    {
                                    //Does Field Translation Exist
                                    int FieldTranslationIndex = TemplateTranslationMatrix.GetFieldTranslationIndex(OriginalRecord.GetRecordNo(), y+1);
                                    if (FieldTranslationIndex < 0)
                                    {
                                        ErrorMsg = "TranslateMessage(): No Field Translation template found for Record no. [" + OriginalRecord.GetRecordNo().ToString() + "] Field No [" + (y + 1).ToString() + "]";

                                        if (UseAppLog)
                                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                                        return false;
                                    }
                                    
                                    int DestinationFieldNo = TemplateTranslationMatrix.GetFieldTranslation(FieldTranslationIndex).GetDestinationFieldNo();

                                    switch (TemplateTranslationMatrix.GetFieldTranslation(FieldTranslationIndex).GetTranslateAction())
                                    {
                                        case TranslateAction.IGNORE:
                                            break;
                                        case TranslateAction.COPY:
                                            bool valid = false;                                            
                                            string errMsg = "";
                                            
                                            // valid set to false means the value was read but does
                                            // not fit the destination field's format.
                                            if (!NewRecord.SetFieldValueFromField(
                                                            DestinationFieldNo, 
                                                            OriginalRecord.GetField(y),
                                                            ref valid,
                                                            ref errMsg
                                                        )
                                                )
                                            {
                                                ErrorMsg = "TranslateMessage(): Failed to set field value for Record no. [" + OriginalRecord.GetRecordNo().ToString() + "] Field No [" + y.ToString() + "]: " + errMsg;                                                

                                                if (UseAppLog)
                                                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                                                return false;
                                            }
                                            else if (!valid)
                                            {
                                                // Record not translatable because destination field format insufficient
                                                ErrorMsg = "TranslateMessage(): Failed to set field value for Record no. [" + OriginalRecord.GetRecordNo().ToString() + "] Field No [" + y.ToString() + "]: " + errMsg;

                                                if (UseAppLog)
                                                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                                                return false;
                                            }


                                            break;
                                        // Any other field action is an error.
                                        default:                                           
                                            ErrorMsg = "TranslateMessage(): No Field Translation action found for Record no. [" + OriginalRecord.GetRecordNo().ToString() + "] Field No [" + y.ToString() + "]";

                                            if (UseAppLog)
                                                AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                                            return false;
                                    }
                                }

    						    //add new record to record array
    						    NewRecordArray.Add(NewRecord.Clone());
                                // The template's own record is filled and a Clone of it is stored,
                                // so a later matching source record overwrites the same template
                                // fields before its own Clone is taken.
                                RecordFound = true;

                                //set unfound fields in second pass
                                for ( int y = 0; y < TemplateTranslationMatrix.GetFieldTranslations().Count ; y++ )
                                {
                                    // In this second pass, field translations marked CREATE for
                                    // this destination record reset that field to its default in
                                    // the stored copy.
                                    FieldTranslation field = (FieldTranslation)TemplateTranslationMatrix.GetFieldTranslation(y);

                                    if ( field.GetDestinationRecordNo() == i+1 && field.GetTranslateAction() == TranslateAction.CREATE)
                                    {
                                        // The stored copy is found by destination record number
                                        // minus one and field number minus one; for record 2,
                                        // field 3, that is NewRecordArray[1], field index 2.
                                        NewRecordArray[ field.GetDestinationRecordNo() -1].GetField
                                            (field.GetDestinationFieldNo()-1)
                                            .SetFieldValueToDefault() ;                                       

                                    }
                                }
                            }
    				    }
                        else if (RecordFound)
                        {
                            // Matching source records are taken as one contiguous block: the first
                            // non-matching record after a match ends the scan.
                            break;
                        }
    			    }

                    // A record that is not optional must come from at least one source record.
                    if (!RecordFound && !MessageTemplate.GetRecord(i).GetAllowZero())
                    {
                        ErrorMsg = "TranslateMessage(): A Record of type [" + MessageTemplate.GetRecord(i).GetRecordCode() + "] was expected but not found";

                        if (UseAppLog)
                            AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                        return false;
                    }
                }

                // Create new message to go to the outbound queue
                TranslatedMessage = MessageTemplate.CloneHeader();
                TranslatedMessage.SetRecords(NewRecordArray.Clone());
                // For a portal source, the message's user name is written into the message
                // content; if that fails, the translation stops.
                if ( SourceType == SDType.PORTAL && !TranslatedMessage.SetUserNameInMessage(MessageToTranslate.GetUserName()) )
                {
                    ErrorMsg = "TranslateMessage(): Cannot set source user name for the message with error: " + TranslatedMessage.GetLastError();
                    return false;
                }
                // For a portal destination, the user name is carried over from the source message.
                // ProcessOutboundToPortal groups outbox rows by this name.
                if ( DestinationType == SDType.PORTAL )
        	        TranslatedMessage.SetUserName(MessageToTranslate.GetUserName());

                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "TranslateMessage(): " + e.ToString();

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                // Unlike the other methods, this one rethrows after logging.
                // TranslateInboundQueue's catch then turns the exception into false.
                throw e;
            }            
        }

        //Remove any iSiteFiles in the ./temp directory to stop polling for iSite files on the next cycle from processing any
        //messages not created or generated by this cycle of iSiteMessaging.
        private bool removeBespokeExeTempFiles()
        {
            // Deletes every file in the temporary directory DestinationArgs[1] whose name ends
            // with DestinationArgs[0]; with .msg as the argument the pattern is *.msg. The first
            // failed delete ends the loop and leaves the remaining files in place.
            try
            {
                //Get destination file extension
                string destinationFileExtension = (string)DestinationArgs[0].ToString();

                //Get all files in temp directory with the file extension
                string[] filesInTempDirectory = Directory.GetFiles((string)DestinationArgs[1].ToString(), "*" + destinationFileExtension);

                //loop through array and delete each file
                foreach (string fileInTempDirectory in filesInTempDirectory)
                {
                    File.Delete(fileInTempDirectory);
                }

                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "removeBespokeExeTempFiles(): " + e.ToString();

                if (UseAppLog)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);

                return false;                                
            }
        }
    }
}
