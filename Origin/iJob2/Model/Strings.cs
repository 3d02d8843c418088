/*
 * Shared text: the names of cache types and basic list types, and a message saying that no
 * unanswered questions remain.
 */
namespace Origin.iJob2.Model
{
    public class Strings
    {
        public static string[] StrCacheTypes = { "SListDBLkp", "Credentials" };
        public static string[] StrBasicListTypes = {
            "AbortReason", "RejectReason", "NonConfPriority", "NonConfCause", "NonConfResponsibility"
        };

        public const string NUQMessage = "There are no more unanswered questions.";
    }
}
