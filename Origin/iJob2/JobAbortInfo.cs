/*
 * Holds one job abort record: its own ID, the ID of the job it belongs to, a reason code and
 * free-text notes. Each value is kept in a private field and exposed through a plain get/set
 * property with no checks.
 */
namespace Origin.iJob2
{
    public class JobAbortInfo
    {
        private int _ID;
        private int _jobID;
        private string _abortReasonCode;
        private string _abortNotes;

        /// <summary>
        /// The parameterless constructor chains to the four-argument one with these values, so a
        /// new instance starts with both IDs at 0, a null reason code and empty notes.
        /// </summary>
        private const int DefaultID = 0;
        private const int DefaultJobID = 0;
        private const string DefaultAbortReasonCode = null;
        private const string DefaultAbortNotes = "";

        public JobAbortInfo()
            : this(DefaultID, DefaultJobID, DefaultAbortReasonCode, DefaultAbortNotes)
        {
        } // JobAbortInfo()

        public JobAbortInfo(int newID, int newJobID, string newAbortReasonCode, string newAbortNotes)
        {
            _ID = newID;
            _jobID = newJobID;
            _abortReasonCode = newAbortReasonCode;
            _abortNotes = newAbortNotes;
        } // JobAbortInfo

        public int ID
        {
            get
            {
                return _ID;
            }
            // Setters store any value as given, including null or negative IDs.
            set
            {
                _ID = value;
            }
        }

        public int JobID
        {
            get
            {
                return _jobID;
            }
            set
            {
                _jobID = value;
            }
        }

        public string AbortReasonCode
        {
            get
            {
                return _abortReasonCode;
            }
            set
            {
                _abortReasonCode = value;
            }
        }

        public string AbortNotes
        {
            get
            {
                return _abortNotes;
            }
            set
            {
                _abortNotes = value;
            }
        }
    } // JobAbortInfo
} // Origin.iJob2
