/*
 * Describes a document attached to a job: its file name and description, how it is fetched (FTP or
 * HTTP, with retrieval details kept as CSV text), whether and where it is stored locally, and when
 * it was last viewed. Every constructor chains to the full one, which assigns each value through a
 * pass-through property with no checks. FTPRetrievalParams turns a five-field CSV string into FTP
 * connection values, returning null on any problem.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Origin.GenLib;

namespace Origin.iJob2.Model
{
  #region Related Classes

  public class JobDocument
  {
    #region Types
    public enum JobDocDocumentType
    {
      Default = 0
    }
    public enum JobDocRetrievalMethod
    {
      FTP = 0,
      HTTP = 1
    }
    /// <summary>
    /// NotRetrieved is the default, and the shorter constructors always start a document in that
    /// state.
    /// </summary>
    public enum JobDocRetrievalStatus
    {
      NotRetrieved = 0,
      StoredAsFile = 1,
      StoredAsFileInBackupLocation = 2,
    }
    #endregion

    #region Data Members
    private string jobDocFilename;
    private string jobDocDescription;
    private JobDocDocumentType jobDocDocumentType;
    private JobDocRetrievalMethod jobDocRetrievalMethod;
    private string csvRetrievalDetails;
    private JobDocRetrievalStatus jobDocRetrievalStatus;
    private string jobDocPath;
    private DateTime jobDocLastViewedDate;
    #endregion

    #region Defaults
    private const string DefaultJobDocFilename = "";
    private const string DefaultJobDocDescription = "";
    private const JobDocDocumentType DefaultJobDocDocumentType = JobDocDocumentType.Default;
    private const JobDocRetrievalMethod DefaultJobDocRetrievalMethod = JobDocRetrievalMethod.FTP;
    private const string DefaultCSVRetrievalDetails = null;
    private const JobDocRetrievalStatus DefaultJobDocRetrievalStatus = JobDocRetrievalStatus.NotRetrieved;
    private const string DefaultJobDocPath = null;
    /// <summary>
    /// A static field rather than a const, because a DateTime value cannot be declared const.
    /// </summary>
    private static DateTime DefaultJobDocLastViewedDate = MiscFunc.GetNullDate();
    #endregion

    #region Initialisation
    /// <summary>
    /// Starts with an empty filename and description, FTP retrieval, null details and path,
    /// NotRetrieved status and the null date.
    /// </summary>
    public JobDocument()
      : this (DefaultJobDocFilename, DefaultJobDocDescription, DefaultJobDocDocumentType, DefaultJobDocRetrievalMethod, DefaultCSVRetrievalDetails, DefaultJobDocRetrievalStatus, DefaultJobDocPath, DefaultJobDocLastViewedDate)
    {
    }

    /// <summary>
    /// Takes the remote identity and how to fetch it; the local path stays null and the status
    /// NotRetrieved until the document is retrieved.
    /// </summary>
    public JobDocument(string newJobDocFilename, string newJobDocDescription, JobDocRetrievalMethod newJobDocRetrievalMethod, string newCSVRetrievalDetails)
      : this (newJobDocFilename, newJobDocDescription, DefaultJobDocDocumentType, newJobDocRetrievalMethod, newCSVRetrievalDetails, DefaultJobDocRetrievalStatus, DefaultJobDocPath, DefaultJobDocLastViewedDate)
    {
    }

    public JobDocument(string newJobDocFilename, string newJobDocDescription, JobDocDocumentType newJobDocDocumentType, JobDocRetrievalMethod newJobDocRetrievalMethod, string newCSVRetrievalDetails, JobDocRetrievalStatus newJobDocRetrievalStatus, string newJobDocPath, DateTime newJobDocLastViewedDate)
    {
      Filename = newJobDocFilename;
      Description = newJobDocDescription;
      DocumentType = newJobDocDocumentType;
      RetrievalMethod = newJobDocRetrievalMethod;
      RetrievalDetailsCSV = newCSVRetrievalDetails;
      RetrievalStatus = newJobDocRetrievalStatus;
      LocalFilePath = newJobDocPath;
      LastViewedDate = newJobDocLastViewedDate;
    }
    #endregion

    #region Properties
    public string Filename
    {
      get
      {
        return (jobDocFilename);
      }

      set
      {
        jobDocFilename = value;
      }
    }

    public string Description
    {
      get
      {
        return (jobDocDescription);
      }

      set
      {
        jobDocDescription = value;
      }
    }

    public JobDocDocumentType DocumentType
    {
      get
      {
        return (jobDocDocumentType);
      }

      set
      {
        jobDocDocumentType = value;
      }
    }

    public JobDocRetrievalMethod RetrievalMethod
    {
      get
      {
        return (jobDocRetrievalMethod);
      }

      set
      {
        jobDocRetrievalMethod = value;
      }
    }

    /// <summary>
    /// Stored unparsed; FTPRetrievalParams.FromCSV can turn a five-field string of this kind into
    /// connection values.
    /// </summary>
    public string RetrievalDetailsCSV
    {
      get
      {
        return (csvRetrievalDetails);
      }

      set
      {
        csvRetrievalDetails = value;
      }
    }

    public JobDocRetrievalStatus RetrievalStatus
    {
      get
      {
        return (jobDocRetrievalStatus);
      }

      set
      {
        jobDocRetrievalStatus = value;
      }
    }

    public string LocalFilePath
    {
      get
      {
        return (jobDocPath);
      }

      set
      {
        jobDocPath = value;
      }
    }

    public DateTime LastViewedDate
    {
      get
      {
        return (jobDocLastViewedDate);
      }

      set
      {
        jobDocLastViewedDate = value;
      }
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// Parses ignoring case, so "http" and "1" both give HTTP; a null or unknown string throws, and
    /// nothing here catches it.
    /// </summary>
    public static JobDocRetrievalMethod RetrievalMethodParse(string strValue)
    {
      return ((JobDocRetrievalMethod)Enum.Parse(typeof(JobDocRetrievalMethod), strValue, true));
    }
    #endregion
  }

  /// <summary>
  /// Connection values for fetching a document over FTP, optionally with SSL.
  /// </summary>
  public class FTPRetrievalParams
  {
    public enum SecureMode
    {
      None = 0,
      SSL = 1
    };

    public SecureMode SecurityMode;
    /// <summary>
    /// The string fields start as "" and SecurityMode starts as None, so a default instance holds
    /// no null strings.
    /// </summary>
    public string Uri = "";
    public string Username = "";
    public string Password = "";
    public string FilePath = "";

    public FTPRetrievalParams()
    {
    }

    /// <summary>
    /// Expects the fields in the order URI, user name, password, security mode, file path. A read
    /// failure, a wrong field count or a bad mode all give null instead of an exception.
    /// </summary>
    public static FTPRetrievalParams FromCSV(string strCSV)
    {
      try
      {
        List<string> strFieldList = new List<string>();
        CSV fileCSV = new CSV(CSVTextType.TextQualified);

        if (fileCSV.ReadFieldsFromString(strCSV, ref strFieldList)==false)
        { // something wrong with the format of the line
          return (null);
        }

        // The count must be exactly five; a line with four or six fields is rejected.
        if (strFieldList.Count != 5)
        { // doesn't match the expected format!
          return (null);
        }

        // The mode field is parsed ignoring case, so "ssl" or "1" gives SSL; an unknown value
        // throws and the catch returns null.
        FTPRetrievalParams retParams = new FTPRetrievalParams()
        {
          Uri = strFieldList[0],
          Username = strFieldList[1],
          Password = strFieldList[2],
          SecurityMode = (SecureMode)Enum.Parse(typeof(SecureMode), strFieldList[3], true),
          FilePath = strFieldList[4]
        };

        return (retParams);
      }
      catch
      {
        return (null);
      }
    }
  }

  #endregion
}
