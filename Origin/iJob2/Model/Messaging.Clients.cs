/*
 * Registers two messaging clients in _clientList: an inbound client that reads from a source path,
 * and an outbound holding-area client. Each method appends its client and stores that client's
 * list index in a field. It then builds message templates and then translations, in that order,
 * and returns false if either step fails. Any exception goes to Failure with the method name as
 * prefix, and Failure's result is returned.
 */
namespace Origin.iJob2.Model
{
    using Origin.iSite.Messaging;
    using System;
    using System.Collections.Generic;

    public partial class Messaging
    {
        private const int LastIMNumber = 24;
        private const int lastOMNumber = 24;
        private const int LastDIMNumber = 7;

        private const string MessageFileExtension = ".txt";

        public const int MaxCAReasonLength = 255;
        public const int MaxCAActionLength = 255;
        public const int MaxCAClosureInfoLength = 255;

        /// <summary>
        /// Positions in _clientList of the inbound and outbound holding-area clients, set right
        /// after each client is added.
        /// </summary>
        int InboundClientIndex;
        int OutboundHoldingAreaClientIndex;

        const string DCISModuleID = "DCI";
        const string iJob2ServerModuleID = "SJ2";
        const string iJob2ClientModuleID = "CJ2";
        const int maxAcknowledgeNotesLength = 2048;

        private Origin.iSite.Messaging.ClientArray _clientList;
        private BusLogicCore _busLogic;

        private MessagingErrorEventHandler _messagingErrorHandler;
        private SingleMessageProcessedEventHandler _singleMessageProcessedHandler;

        public bool OutboundMessageHandlingEnabled;

        bool CreateInboundClient(string SourceFullPath, string ProcessedFilesFullPath, Origin.iSite.Messaging.DataAccess.IWP7PortalAccess portalAccess)
        {
            try
            {
                // Two fixed entries always come first, so a non-null processed-files path ends up
                // third, at index 2; a null path leaves the list with only the two entries.
                List<string> GDocFormNames = new List<string>();
                GDocFormNames.Add("not");
                GDocFormNames.Add("needed");

                if (ProcessedFilesFullPath != null) GDocFormNames.Add(ProcessedFilesFullPath);

                // Passes SDType.PORTAL in the first type position and SDType.CALLER in the later
                // one; the outbound client passes them the other way round.
                Client InboundClient = new Client(1, "iJob2-In",
                            "iJob2 Inbound Messages", SDType.PORTAL,
                            MessageProcessType.QUEUED, 0, SourceFullPath, GDocFormNames, SDType.CALLER,
                            0, null, null);
                InboundClient.PortalAccess = portalAccess;
                _clientList.Add(InboundClient);
                // Count - 1 is the slot just appended: if two clients were already present, the
                // index becomes 2.
                InboundClientIndex = _clientList.Count - 1;

                if (!CreateInboundMessageTemplates()) return false;

                if (!CreateInboundMessageTranslations()) return false;

                return true;
            }
            catch (Exception ex)
            {
                return Failure("CreateInboundClient(): ", ex);
            }
        }

        bool CreateOutboundClient(Origin.iSite.Messaging.DataAccess.IWP7PortalAccess portalAccess)
        {
            try
            {
                Client OutboundHoldingAreaClient = new Client(2, "iJob2-OUTHA",
                            "Connect iJob2 Outbound Holding Area Messages",
                            SDType.CALLER,
                            MessageProcessType.QUEUED,
                            0, null,
                            null, SDType.PORTAL, 0, "", new List<string>());
                OutboundHoldingAreaClient.PortalAccess = portalAccess;
                _clientList.Add(OutboundHoldingAreaClient);
                OutboundHoldingAreaClientIndex = _clientList.Count - 1;

                // Both outbound steps are given ClientType.Outbound, and translations are only
                // built once templates have succeeded.
                if (!CreateOutboundMessageTemplates(ClientType.Outbound)) return false;

                if (!CreateOutboundMessageTranslations(ClientType.Outbound)) return false;

                return true;
            }
            catch (Exception ex)
            {
                return Failure("CreateOutboundClient(): ", ex);
            }
        }
    }
}
