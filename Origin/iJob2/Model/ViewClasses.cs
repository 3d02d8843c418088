using System;

namespace Origin.iJob2.Model
{
	// IPR266 - introduced to save us from loading photos etc. into the Job list that
	// are then discarded since more comprehensive info is contained in JobDetails
	public class JobDetailToView
	{
		public int JobItemID;
		public string DetailText;
		public byte[] DetailValue;

		public JobDetailToView(int newJobItemID, string newDetailText, byte[] newDetailValue)
		{
			JobItemID = newJobItemID;
			DetailText = newDetailText;
			DetailValue= newDetailValue;
		}
	}
  // IPR266 - introduced to save us from loading full JobItem for job and list lookups in job database!
  public class JobItemToView
  {
    public int JobItemID;
    public string Code; // was ListCode
    public string Type; // was ListType
    public string Description; // was ListDescription
    public Nullable<int> ListID;

    /// <summary>
    /// The constructor always stores an int, so ListID is never null when built here, even though
    /// the field is nullable.
    /// </summary>
    public JobItemToView(int newJobItemID, string newCode, string newType, string newDescription, int newListID)
    {
      JobItemID = newJobItemID;
      Code = newCode;
      Type = newType;
      Description = newDescription;
      ListID = newListID;
    }
  }

  // IPR266 introduced to save us from loading list items too
  public class ListToView
  {
    public int ListID;
    public string ListCode;

    public ListToView(int newListID, string newListCode)
    {
      ListID = newListID;
      ListCode = newListCode;
    }
  }

  // IPR266 used in listSQLDatabse where descriptions needed but not JobDetail info
  // Needs attached descriptions since JobItem needs full list items
  public class ListItemToView
  {
    public int ListItemID;
    public string ListItemCode;
    public int ListID;
    public string Name; // descriptive text
    public int OrderNo;
    public bool Enabled;
    public Nullable<int> SublistID;

    public ListItemToView(int newListItemID, string newListItemCode, int newListID, string newName, int newOrderNo, bool newEnabled, Nullable<int> newSublistID)
    {
      ListItemID = newListItemID;
      ListItemCode = newListItemCode;
      ListID = newListID;
      Name = newName;
      OrderNo = newOrderNo;
      Enabled = newEnabled;
      SublistID = newSublistID;
    }
  }

  /// <summary>
  /// Group data for lists, carrying its default value as raw bytes.
  /// </summary>
  public class GroupToView
  {
    public int ID;
    public string Code;
    public string Description;
    public int OrderNo;
    public bool Enabled;
    public byte[] DefaultValue;

    public GroupToView(int newID, string newCode, string newDescription, int newOrderNo, bool newEnabled, byte[] newDefaultValue)
    {
      ID = newID;
      Code = newCode;
      Description = newDescription;
      OrderNo = newOrderNo;
      Enabled  = newEnabled;
      DefaultValue = newDefaultValue;
    }
  }
}
