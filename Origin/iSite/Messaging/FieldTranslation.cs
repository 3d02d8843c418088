/*
 * Stores the record and field numbers on both sides of one field mapping, together with its
 * TranslateAction, through the constructor only. The fields have no setters, so an instance keeps
 * the values it was built with and is read through the Get methods.
 */
using System;

namespace Origin.iSite.Messaging
{
    /// <summary>
    /// Maps one field of a source record onto one field of a destination record, for a TRANSLATE
    /// template translation.
    /// </summary>
	public class FieldTranslation
    {
        private int SourceRecordNo;
        private int SourceFieldNo;
        private int DestinationRecordNo;
        private int DestinationFieldNo;
        private TranslateAction TAction;

		public FieldTranslation(int sourceRecordNo, int sourceFieldNo, int destinationRecordNo, int destinationFieldNo, TranslateAction translateAction)
		{
            SourceRecordNo = sourceRecordNo;
            SourceFieldNo = sourceFieldNo;
            DestinationRecordNo = destinationRecordNo;
            DestinationFieldNo = destinationFieldNo;
            TAction = translateAction;
		}

        public int GetSourceRecordNo() { return SourceRecordNo; }
        public int GetSourceFieldNo() { return SourceFieldNo; }
        public int GetDestinationRecordNo() { return DestinationRecordNo; }
        public int GetDestinationFieldNo() { return DestinationFieldNo; }
        public TranslateAction GetTranslateAction() { return TAction; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy of all five fields, so the copy starts with the
        /// same numbers and the same TranslateAction value.
        /// </summary>
        public FieldTranslation Clone()
        {
            return (FieldTranslation)this.MemberwiseClone();
        }
    }
}
