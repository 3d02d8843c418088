using System;

namespace Origin.iSite.Messaging
{
    /// <summary>
    /// This object maintains details of the translation of a message from one template to another, ie for mapping sent messages to template message objects on receipt. 
    /// </summary>
	public class TemplateTranslation
    {
        #region Private members
        private int         TranslationID;
        private string      Description;
        private int         SourceTemplateID;
        private int         DestinationTemplateID;
        private TranslateAction TAction;
        private FieldTranslationArray       FieldTranslationMatrix;
        private RecordTranslationArray      RecordTranslationMatrix;
        #endregion
        // ---------------------------------------------------------------------------
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
		public TemplateTranslation(int translationID, string description, int sourceTemplateID, 
                                    int destinationTemplateID, TranslateAction translationAction, 
                                    RecordTranslationArray recordTranslationArray,
                                    FieldTranslationArray fieldTranslationMatrix)
		{
            // Both constructors route through CommonConstructor so the identifiers and action are
            // set the same way and both translation arrays start non-null.
            CommonConstructor(translationID,
                                description,
                                sourceTemplateID,
                                destinationTemplateID,
                                translationAction);
            // These assignments must follow CommonConstructor, which installs empty arrays;
            // swapping the order would discard the arrays passed in.
            FieldTranslationMatrix  = fieldTranslationMatrix;
            RecordTranslationMatrix = recordTranslationArray;
		}
        /// <summary>
        /// Starts with empty field and record translation arrays; fill them with
        /// AddFieldTranslation or through the returned arrays.
        /// </summary>
        public TemplateTranslation(int translationID, string description, int sourceTemplateID,
                            int destinationTemplateID, TranslateAction translationAction)
        {
            CommonConstructor(translationID,
                                description,
                                sourceTemplateID,
                                destinationTemplateID,
                                translationAction);
        }
        // ..........................................................................
        /// <summary>
        /// Common Constructor.
        /// </summary>
        /// <param name="sourceTemplateID">Source template identifier.</param>
        /// <param name="destinationTemplateID">Destination template identifier.</param>
        /// <param name="translationAction">Translate action.</param>
        private void CommonConstructor(int translationID, string description, int sourceTemplateID,
                            int destinationTemplateID, TranslateAction translationAction)
        {
            TranslationID	        = translationID;
            Description             = description;
            SourceTemplateID		= sourceTemplateID;
			DestinationTemplateID  	= destinationTemplateID;
			TAction           	    = translationAction;
            
            // Fresh empty arrays, so the getters and AddFieldTranslation never meet a null array
            // on the short constructor.
            FieldTranslationMatrix  = new FieldTranslationArray();
            RecordTranslationMatrix = new RecordTranslationArray();
        }
        #endregion
        // ---------------------------------------------------------------------------
        #region Public Methods
        /// <summary>
        /// Add a Field Translation to the field translation array. The array should be sorted after all
        /// translation items are added.
        /// </summary>
        public void AddFieldTranslation(FieldTranslation NewFieldTranslation)
        {
            // Appending does not refresh the search index, so CreateBinarySearch must run again
            // before GetFieldTranslationIndex is used.
            FieldTranslationMatrix.Add(NewFieldTranslation);
        }
        #endregion
        // ---------------------------------------------------------------------------
        #region Get Method
        //...........................................................................
        /// <summary>
        /// Get Translation identifier.
        /// </summary>
		public int GetID()
		{
			return TranslationID;
		}
        // ...........................................................................
        /// <summary>
        /// Get Source Template identifier.
        /// </summary>
        public int GetSourceID()
        {
            return SourceTemplateID;
        }
        // ..........................................................................
        /// <summary>
        /// Get destination Template identifier.
        /// </summary>
        public int GetDestinationID()
        {
            return DestinationTemplateID;
        }

        //...........................................................................
        /// <summary>
        /// Get Translation Action.
        /// </summary>
        public TranslateAction GetTranslationAction()
        {
            return TAction;
        }
        //...........................................................................
        /// <summary>
        /// Get a record Translation.
        /// </summary>
        /// <param name="RecordTranslationIndex">Record translation index in array</param>
        public RecordTranslation GetRecordTranslation(int RecordTranslationIndex)
        {
            // Index is a position in the array, as returned by GetRecordTranslationIndex, not a
            // record number; an out-of-range index throws.
            return RecordTranslationMatrix[RecordTranslationIndex];
        }
        /// <summary>
        /// Get All the record translations.
        /// </summary>
        /// <returns></returns>
        public RecordTranslationArray GetRecordTranslations()
        {
            // Returns the live array, not a copy, so changes made by the caller alter this
            // translation.
            return RecordTranslationMatrix;
        }
        // ..........................................................................
        /// <summary>
        /// Get a field Translation.
        /// </summary>
        /// <param name="FieldTranslationIndex">Field translation index in array</param>
        public FieldTranslation GetFieldTranslation(int FieldTranslationIndex)
        {
            // Index is a position in the array, as returned by GetFieldTranslationIndex; an
            // out-of-range index throws.
            return FieldTranslationMatrix[FieldTranslationIndex];
        }
        /// <summary>
        /// Get all Field Translations for this template translation.
        /// </summary>
        public FieldTranslationArray GetFieldTranslations()
        {
            // Returns the live array; adding through it also leaves the search index stale until
            // CreateBinarySearch is called.
            return FieldTranslationMatrix;
        }
        // ...........................................................................
        /// <summary>
        /// Search for specific field translation mapping. See GetFieldTranslation() to get the item by array index.
        /// </summary>
        /// <param name="SourceRecordNo">Source record number</param>
        /// <param name="SourceFieldNo">Source field no.</param>
        /// <returns></returns>
        public int GetFieldTranslationIndex(int SourceRecordNo, int SourceFieldNo)
        {

            // The key must match the format built in FieldTranslationArray.CreateBinarySearch
            // exactly, for example record 3 field 12 gives "0003,0012"; a negative result means
            // not found.
            return FieldTranslationMatrix.IndexOf(SourceRecordNo.ToString("D4") + "," + SourceFieldNo.ToString("D4"));
        }
        // ..........................................................................            
        /// <summary>
        /// Search for specific record translation mapping. See GetRecordTranslation() to get the item by array index.
        /// </summary>
        /// <param name="DestinationRecordNo">Destination record number</param>
        /// <returns></returns>
        public int GetRecordTranslationIndex(int DestinationRecordNo)
        {
            // Searches by destination record number, not by source, and uses the index built by
            // RecordTranslationArray.CreateBinarySearch.
            return RecordTranslationMatrix.IndexOf(DestinationRecordNo);
        }

        public TemplateTranslation Clone()
        {
            // A shallow copy: the clone shares the same field and record translation arrays with
            // this object.
            return (TemplateTranslation)this.MemberwiseClone();
        }

        #endregion
        // ---------------------------------------------------------------------------
    }
}
