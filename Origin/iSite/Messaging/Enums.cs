namespace Origin.iSite.Messaging
{
    /// <summary>
    /// Sets whether a message is handled on its own or through a queue.
    /// </summary>
    public enum MessageProcessType
    {
        SINGLE, QUEUED,
        IMMEDIATE = SINGLE
    }


    public enum SDType
    {
        CSV, PORTAL, iSITEFILE, APPLICATION, CALLER
    }


    /// <summary>
    /// Current state of the messaging client.
    /// </summary>
    public enum ClientStatus
    {
        Idle, Processing, Error, Stopped
    }



    // Used to indicate the action to take for each node of the message template during a translate/transform
    public enum TranslateAction
    {
        TRANSLATE, COPY, CREATE, IGNORE,
        Submit = COPY
    }



    /// <summary>
    /// The kind of I/O being performed on an iSite message.
    /// </summary>
    public enum iSiteMsgOperation
    {
        None, FileRead, MemoryWrite, FileWriteNew, BinaryRead
    }

}
