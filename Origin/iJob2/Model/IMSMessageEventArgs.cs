/*
 * Payload classes for message, error, data-change and processing-progress notifications; each only
 * holds public fields that its constructor sets.
 */
namespace Origin.iJob2.Model
{
    public class IMSMessageEventArgs
    {
        public string Message;

        public IMSMessageEventArgs(string newMessage)
        {
            this.Message = newMessage;
        }
    }

    public class IMSErrorEventArgs
    {
        public string ErrorMessage;

        public IMSErrorEventArgs(string newErrorMessage)
        {
            this.ErrorMessage = newErrorMessage;
        }
    }

    public class IMSDataChangedEventArgs
    {
        /// <summary>
        /// The field has the same name as its type; this is legal C#, and in the constructor
        /// this.TypeOfDataChanged refers to the field.
        /// </summary>
        public TypeOfDataChanged TypeOfDataChanged;

        public IMSDataChangedEventArgs(TypeOfDataChanged newTypeOfDataChanged)
        {
            this.TypeOfDataChanged = newTypeOfDataChanged;
        }
    }

    public class IMSProcessingMessagesStartedEventArgs
    {
        public int TotalMessageSets;

        public IMSProcessingMessagesStartedEventArgs(int newTotalMessageSets)
        {
            this.TotalMessageSets = newTotalMessageSets;
        }
    }

    /// <summary>
    /// CurrentMessageSet and TotalMessageSets place the progress among all message sets, while
    /// CurrentMessageInSet and TotalMessagesInSet place it within the current set.
    /// </summary>
    public class IMSSingleMessageProcessedEventArgs
    {
        public int CurrentMessageSet;
        public int TotalMessageSets;
        public int CurrentMessageInSet;
        public int TotalMessagesInSet;

        public IMSSingleMessageProcessedEventArgs(int newCurrentMessageSet, int newTotalMessageSets, int newCurrentMessageInSet, int newTotalMessagesInSet)
        {
            this.CurrentMessageSet = newCurrentMessageSet;
            this.TotalMessageSets = newTotalMessageSets;
            this.CurrentMessageInSet = newCurrentMessageInSet;
            this.TotalMessagesInSet = newTotalMessagesInSet;
        }
    }
}
