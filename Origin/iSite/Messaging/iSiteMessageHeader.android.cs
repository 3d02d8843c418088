/*
 * Holds a message header value made of a message number and a version string, with a nested
 * incoming/outgoing enum.
 */
namespace Origin.iSite.Messaging
{
	public struct iSiteMessageHeader
        {
            /// <summary>
            /// Being private, outside code can only get the default value, with number zero and a
            /// null version.
            /// </summary>
            private iSiteMessageHeader(int newNum, string newVersion)
            {
                messageNumber = newNum;
                version = newVersion;
            }
            public enum MessageType { Incoming, Outgoing };
            int messageNumber;

            string version;

        }
}
