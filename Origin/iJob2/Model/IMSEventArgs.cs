/*
 * Declares the delegate signatures for messaging events and the TypeOfDataChanged categories.
 * Several delegates share an argument type, so one handler method can be converted to any delegate
 * in its group. For example, a method taking (object, IMSErrorEventArgs) fits the error,
 * disconnect and MessagingError handlers alike.
 */
namespace Origin.iJob2.Model
{
    using System;
    using Origin.GenLib;

    public delegate void IMSStoppedEventHandler(object sender, IMSMessageEventArgs e);
    public delegate void IMSMessageEventHandler(object sender, IMSMessageEventArgs e);
    public delegate void IMSDataChangedEventHandler(object sender, IMSDataChangedEventArgs e);
    public delegate void IMSErrorEventHandler(object sender, IMSErrorEventArgs e);
    public delegate void IMSDeviceDisconnectedEventHandler(object sender, IMSErrorEventArgs e);
    /// <summary>
    /// Unlike the others, it carries plain EventArgs, so no event data travels with it.
    /// </summary>
    public delegate void IMSProcessingMessagesEventHandler(object sender, EventArgs e);
    public delegate void IMSProcessingMessagesStartedEventHandler(object sender, IMSProcessingMessagesStartedEventArgs e);
    public delegate void IMSSingleMessageProcessedEventHandler(object sender, IMSSingleMessageProcessedEventArgs e);
    public delegate void SingleMessageProcessedEventHandler(object sender, IMSSingleMessageProcessedEventArgs e);
    public delegate void MessagingErrorEventHandler(object sender, IMSErrorEventArgs e);

    public enum TypeOfDataChanged
    {
        NewJobsInserted,
        JobsSent,
        ActionStatusChanged,
    }
}
