using System.Collections.Generic;

namespace Origin.iSite.Messaging.DataAccess
{
    /// <summary>
    /// Web Platform 7 Data Access - iSite (Messaging Client)
    /// 
    /// IWP7PortalAccess.cs
    /// 
    /// An interface to define a message persistence API. WP7PortalAccess.cs is an example implementation
    /// </summary>
    public interface IWP7PortalAccess
    {

        /// <summary>
        /// Every method returns a success flag. When a call fails, GetLastError gives the reason.
        /// </summary>
        bool InsertOutgoingPortalData(string destination, byte[] messageData);

        bool GetNumberOfPortalInboxMessages(ref int noOfMessages);
        /// <summary>
        /// The list is supplied by the caller through ref and filled in by the implementation.
        /// </summary>
        bool GetPortalInboxMessages(ref List<PortalInboxDataItem> inboxMessages);

        bool DeletePortalInboxMessage(int id);

        /// <summary>
        /// funcName identifies the caller, so begin, commit and rollback calls can be matched with
        /// each other.
        /// </summary>
        bool TransactionBegin(string funcName);
        bool TransactionRollback(string funcName);
        bool TransactionCommit(string funcName);

        string GetLastError();

    }
}
