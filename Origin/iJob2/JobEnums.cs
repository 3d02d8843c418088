/*
 * Defines enumerations for field entry rules, transmit progress and schedule outcomes;
 * TransmitStatus adds four alias names that share values with its first four members.
 */
namespace Origin.iJob2
{
    //*******************************************************************
    public enum MandatoryState
    {
        Optional = 0,
        Mandatory = 1,
        ReadOnly = 2
    }

    //*******************************************************************
    public enum TransmitStatus
    {
        None,
        Pending,
        Ready,
        Sent,
        Received,
        /// <summary>
        /// NotSet has the same value, 0, as None, so the two names compare equal and cannot be told
        /// apart at run time.
        /// </summary>
        NotSet = None,
        AwaitSending = Pending,
        Sending = Ready,
        Outbox_Logical_Complete = Sent
    }

    //*******************************************************************
    public enum ScheduleStatuses
    {
        NotSent,
        Sent,
        ReceivedSuccesfully,
        Rejected
    };
}
