/*
 * An ordered list of Record objects that adds removal by index and a copy that clones every
 * record.
 */
using System;

using System.Collections.ObjectModel;

namespace Origin.iSite.Messaging
{
    public class RecordArray : Collection<Record>
    {
        public void Remove(int Index)
        {
            this.RemoveAt(Index);
        }

        public RecordArray Clone()
        {
            // Create a copy of the RecordArray containing the original records

            RecordArray outputRecordArray = new RecordArray();

            for (int i = 0; i < Count; i++)
            {
                // Each record is cloned, so field values in the copy change independently of this
                // list.
                outputRecordArray.Add(this[i].Clone());

            }

            return outputRecordArray;
        }
    }
}
