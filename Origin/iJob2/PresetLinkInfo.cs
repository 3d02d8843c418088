/*
 * Holds a job item ID, a list ID and a category ID, each starting at -1 until assigned.
 */
namespace Origin.iJob2
{
    public class PresetLinkInfo
    {
        public int      JobItemID;
        public int      ListID;
        public int      CategoryID;

        public PresetLinkInfo()
        {
            JobItemID = -1;
            ListID = -1;
            CategoryID = -1;
        }
    }
}
