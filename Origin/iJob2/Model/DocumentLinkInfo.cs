/*
 * Holds a link to a document, identified either by a numeric ID or by a filename, along with a
 * view option and a detail index. Public constructors all chain to one private constructor,
 * filling what they aren't given from constants that also mark a field as unset. The two Has...Set
 * checks compare against those constants, and sorting goes by filename only.
 */
using System;

namespace Origin.iJob2.Model
{
    public class DocumentLinkInfo : IComparable
    {
        public DocumentLinkInfo()

            : this(DefaultDocumentID, DefaultJobOrTemplateID, DefaultJobDocFilename, DefaultUserMustView, DefaultDetailIndex)
        {
        }

        public DocumentLinkInfo(int newDocumentID, UserMustViewOptions newUserMustView, int newDetailIndex, DateTime newLastViewedDate)

            : this(newDocumentID, DefaultJobOrTemplateID, DefaultJobDocFilename, newUserMustView, newDetailIndex)
        {
        }

        public DocumentLinkInfo(string newJobDocFilename, UserMustViewOptions newUserMustView, int newDetailIndex, DateTime newLastViewedDate)

            : this(DefaultDocumentID, DefaultJobOrTemplateID, newJobDocFilename, newUserMustView, newDetailIndex)
        {
        }

        /// <summary>
        /// Every other constructor ends here; JobOrTemplateID can only be given through this one,
        /// so public callers always start with 0.
        /// </summary>
        DocumentLinkInfo(int newDocumentID, int newJobOrTemplateID, string newJobDocFilename, UserMustViewOptions newUserMustView, int newDetailIndex)
        {
            DocumentID = newDocumentID;
            JobOrTemplateID = newJobOrTemplateID;
            Filename = newJobDocFilename;
            UserMustView = newUserMustView;
            DetailIndex = newDetailIndex;
        }


        #region Variables

        int documentID;
        int jobOrTemplateID;
        string jobDocFilename;
        UserMustViewOptions userMustView;
        int detailIndex;


        /// <summary>
        /// These defaults double as sentinels: an ID of 0 or an empty filename reads as not set.
        /// </summary>
        const int DefaultDocumentID = 0;
        const int DefaultJobOrTemplateID = 0;
        const string DefaultJobDocFilename = "";
        const UserMustViewOptions DefaultUserMustView = UserMustViewOptions.No;
        const int DefaultDetailIndex = 0;

        #endregion


        #region Public enums

        public enum UserMustViewOptions
        {
            No
        }

        #endregion


        #region Public properties

        public int DocumentID
        {
            get { return documentID; }
            set { documentID = value;  }
        }

        public int JobOrTemplateID
        {
            get { return jobOrTemplateID; }
            set { jobOrTemplateID = value; }
        }

        public string Filename
        {
            get { return jobDocFilename; }
            set { jobDocFilename = value; }
        }

        public UserMustViewOptions UserMustView
        {
            get { return userMustView; }
            set { userMustView = value; }
        }

        public int DetailIndex
        {
            get { return detailIndex; }
            set { detailIndex = value; }
        }


        public bool HasDocumentIDSet
        {
            // A link built from a filename only keeps ID 0, so this is false for it.
            get { return documentID != DefaultDocumentID; }
        }

        public bool HasFilenameSet
        {
            get { return jobDocFilename != DefaultJobDocFilename; }
        }

        #endregion


        #region Interface implementations

        public int CompareTo(object obj)
        {
            // Compares filenames with culture-sensitive ordering, so "a.pdf" sorts before "b.pdf";
            // obj must be a DocumentLinkInfo or the cast throws InvalidCastException.
            return string.Compare(Filename, ((DocumentLinkInfo)obj).Filename);
        }

        #endregion

    }
}
