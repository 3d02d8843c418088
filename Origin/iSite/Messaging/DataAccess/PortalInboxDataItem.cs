using Origin.GenLib;

namespace Origin.iSite.Messaging.DataAccess
{
    /// <summary>
    /// Web Platform 6 Data Access - iSite (Messaging Client)
    /// 
    /// PortalInboxDataItem.cs
    /// 
    /// See also WP7PortalAccess.cs
    /// 
    /// A PortalInboxDataItem instance is used to hold message data originating in the Portal.  It contains a copy of the ID in the inbox so that it
    /// can be deleted once it has been processed.
    /// 
    /// All the PortalDataItems can be retrieved by the GetAllInboxMessagesMethod (see WP7PortalAccess.cs)
    /// </summary>
    public class PortalInboxDataItem
    {
        /// <summary>
        /// Holds the inbox ID so the item can be passed to DeletePortalInboxMessage once it has
        /// been processed.
        /// </summary>
        public int ID;                  // optional. use DB ID if applicable
        public int MessageID;            // optional
        public string? Source;            // optional
        /// <summary>
        /// Raw message bytes as they were stored in the portal inbox.
        /// </summary>
        public byte[] MessageData;       // MessagingClient.GetMessageAsByteArray ()
    }
}
