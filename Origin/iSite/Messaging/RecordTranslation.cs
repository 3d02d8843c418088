/*
 * Stores the source and destination record numbers of one record mapping and its TranslateAction,
 * through the constructor only, and reads them back through the Get methods. With no setters, an
 * instance keeps its values.
 */
using System;

namespace Origin.iSite.Messaging
{
    /// <summary>
    /// Maps one source record onto one destination record, for a TRANSLATE template translation.
    /// </summary>
	public class RecordTranslation
    {
        private int SourceRecordNo;
        private int DestinationRecordNo;
        private TranslateAction TAction;

		public RecordTranslation(int sourceRecordNo, int destinationRecordNo, TranslateAction translateAction)
		{
            SourceRecordNo = sourceRecordNo;
            DestinationRecordNo = destinationRecordNo;
            TAction = translateAction;
		}

        public int GetSourceRecordNo() { return SourceRecordNo; }
        public int GetDestinationRecordNo() { return DestinationRecordNo; }
        public TranslateAction GetTranslateAction() { return TAction; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy of all three fields.
        /// </summary>
        public RecordTranslation Clone()
        {
            return (RecordTranslation)this.MemberwiseClone();
        }
    }
}
