/*
 * Plain data records carry inbox, outbox and transfer messages as byte payloads, along with
 * connection settings and the last get and send transaction status. ErrorMessage keeps one
 * process-wide last-error string: the Failure overloads record it and return false, and
 * GetLastError reads it back. ByteHolder accumulates bytes by appending chunks into one growing
 * array.
 */
using System;

namespace Origin.iSite.Portal
{
    public class GetDataResponse
    {
        public int RecordNo;
        public int TransactionID;
        public int MessageID;
        public string Source;
        public byte[]? MessageData;
    }
    
    public class InboxData
    { 
        public int ID;
        public int MessageID;
        public string? Source;
        public byte[]? MessageData;
    }
    
    public class IncomingTransfersData
    { 
        public int TableID;
        public string? Source;
        public int MessageID;
        public byte[]? MessageData;
        public int TransactionID;
        public int RecordNo;
    }
    
    public class OutboxData
    { 
        public int MessageID;
        public string? Destination;
        public byte[]? MessageData;
    }
    
    public class OutgoingTransfersData
    { 
        public int TableID;
        public int MessageID;
        public string? Destination;
        public byte[]? MessageData;
        public int RecordNo;
        public int TransactionID;
        public bool Sent;
    }
    
    public class SettingsData
    {
        public int ID;
        public string? Company;
        public string? Username;
        public string? Password;
        public bool DebugLogLevel;
        public int NoOfRetries;
        public bool UseSimpleHTTPConnector;
        public int RecordSizeLimit;

        public string? LogFileLocation;
        public string? IPAddress;
        public int Timeout;
        /// <summary>
        /// Get and send each keep their own state and transaction ID, so the two directions are
        /// tracked independently.
        /// </summary>
        public TransactionState GetTransactionState;
        public int GetTransactionID;
        public TransactionState SendTransactionState;
        public int SendTransactionID;
        public int LastGetResult;
        public int LastSendResult;
        public DateTime LastPortalRun;

    }
    
    public class ErrorMessage{
        /// <summary>
        /// One static slot shared by all callers and threads; each SetLastError overwrites the
        /// previous text, and it stays null until the first error is set.
        /// </summary>
        private static string? _errorMessage;
        
        /// <summary>
        /// Returning false lets a caller write a single statement such as return
        /// ErrorMessage.Failure(...) from a bool method.
        /// </summary>
        public static bool Failure(string funcName, string newErrorMessage)
        {
            SetLastError(funcName, newErrorMessage);
            return false;
        }

        public static bool Failure(string funcName, Exception ev)
        {
            SetLastError(funcName, ev);
            return false;
        }
        public static bool Failure(string funcName, string preamble, Exception ev)
        {
            SetLastError(funcName, preamble, ev);
            return false;
        }
        
        public static void SetLastError(string funcName, string newErrorMessage)
        {
            _errorMessage = CombineFuncNameAndMessage(funcName, newErrorMessage);
        }

        public static void SetLastError(string funcName, Exception ev)
        {
            // Exception.ToString() includes the type, message and stack trace, so the stored text
            // can be long.
            _errorMessage = CombineFuncNameAndMessage(funcName, string.Format("Exception: {0}", ev.ToString()));
        }
        
        public static void SetLastError(string funcName, string preamble, Exception ev)
        {
            // For funcName "Load" and preamble "Read failed" this gives "Load(): Read failed -
            // Exception: " followed by the exception text.
            _errorMessage = CombineFuncNameAndMessage(funcName, string.Format("{0} - Exception: {1}", preamble,  ev.ToString()));
        }

        public static string CombineFuncNameAndMessage(string funcName, string newErrorMessage)
        {
            // For funcName "Send" and message "timeout" the result is "Send(): timeout".
            return string.Format("{0}(): {1}", funcName, newErrorMessage);
        }
        
        public static string? GetLastError()
        {
            return _errorMessage;
        }
    }
    
    public class ByteHolder
    {
        private byte[] bytes;
        
        public ByteHolder()
        { 
            // The buffer starts empty rather than null, so the first append and GetBytes need no
            // null check.
            bytes = new byte[0]; 
        }

        public void AppendBytes(byte[] insertedBytes)
        {
            // Each append allocates a new array and copies old and new bytes: 3 held bytes plus 2
            // inserted gives 5, with the new bytes starting at index 3. A null argument throws
            // here.
            var newBytes = new byte[bytes.Length + insertedBytes.Length];
            
            bytes.CopyTo(newBytes, 0);
            insertedBytes.CopyTo(newBytes, bytes.Length);

            bytes = newBytes;
        }

        public byte[] GetBytes()
        {
            // The internal array itself is returned, not a copy; a later append replaces the
            // field, so an array returned earlier keeps its old length.
            return bytes;
        }
    }
}
