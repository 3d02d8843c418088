/*
 * Holds three small types used with job details. One pairs an item-type code string with a
 * placeholder byte. One holds optional value, length and format limits for string entries. One is
 * a list item that also records its list ID and sublist ID.
 */
using System.Xml.Serialization;

using Origin.GenLib;

namespace Origin.iJob2.Model
{
  public class JobDetailDeferLoadInfo
  {
    public string JobItemTypeAsString;
    public byte PlaceHolderByte;

    /// <summary>
    /// Converts the item type to its code through JobItem.GetCodeFromItemType, then chains to the
    /// string constructor, so both constructors store only the code string.
    /// </summary>
    public JobDetailDeferLoadInfo(JobItem.ItemType newJobItemType, byte newPlaceHolderByte)
      : this(JobItem.GetCodeFromItemType(newJobItemType), newPlaceHolderByte)
    {
    }

    public JobDetailDeferLoadInfo(string newJobItemTypeAsString, byte newPlaceHolderByte)
    {
      JobItemTypeAsString = newJobItemTypeAsString;
      PlaceHolderByte = newPlaceHolderByte;
    }
  }

  public class JobDetailStrFormatInfo
  {
    // everything null means no controls on the string, just that it must not be blank unless specified as optional

    public string MinValue;
    public string MaxValue;
    public int MinLength;
    public int MaxLength;
    public string FormatExpression;
    public string FormatDescription;

    private const string DefaultMinValue = null;
    private const string DefaultMaxValue = null;
    /// <summary>
    /// The length defaults are -1 rather than 0, so a default instance can be told apart from an
    /// explicit zero length.
    /// </summary>
    private const int DefaultMinLength = -1;
    private const int DefaultMaxLength = -1;
    private const string DefaultFormatExpression = null;
    private const string DefaultFormatDescription = null;

    public JobDetailStrFormatInfo()
    {
      CommonConstructor(DefaultMinValue, DefaultMaxValue, DefaultMinLength, DefaultMaxLength, DefaultFormatExpression, DefaultFormatDescription);
    }

    public JobDetailStrFormatInfo(string newMinValue, string newMaxValue, int newMinLength, int newMaxLength, string newFormatExpression, string newFormatDescription)
    {
      CommonConstructor(newMinValue, newMaxValue, newMinLength, newMaxLength, newFormatExpression, newFormatDescription);
    }

    private void CommonConstructor(string newMinValue, string newMaxValue, int newMinLength, int newMaxLength, string newFormatExpression, string newFormatDescription)
    {
      this.MinValue = newMinValue;
      this.MaxValue = newMaxValue;
      this.MinLength = newMinLength;
      this.MaxLength = newMaxLength;
      this.FormatExpression = newFormatExpression;
      this.FormatDescription = newFormatDescription;
    }
  }

  public class JobDetailListItem : SimpleListItem
  {
    private int listID;
    private int sublistID;

    /// <summary>
    /// Passes 0 as the first base argument, and uses -1 as the sublist ID when none is supplied.
    /// </summary>
    public JobDetailListItem(string newCode, int newListID, string newValue, int newOrder, bool newEnabledFlag)
      : base(0, newCode, newValue, newOrder, newEnabledFlag)
    {
      CommonConstructor(newListID, -1);
    }

    public JobDetailListItem(string newCode, int newListID, string newValue, int newOrder, bool newEnabledFlag, int newSublistID)
      : base(0, newCode, newValue, newOrder, newEnabledFlag)
    {
      CommonConstructor(newListID, newSublistID);
    }

    /// <summary>
    /// Public, so it can be called later to overwrite both IDs at once.
    /// </summary>
    public void CommonConstructor(int newListID, int newSublistID)
    {
      SetListID(newListID);
      SetSublistID(newSublistID);
    }

    public int GetListID() { return listID; }
    public int GetSublistID() { return sublistID; }

    public void SetListID(int newListID) { listID = newListID; }
    public void SetSublistID(int newSublistID) { sublistID = newSublistID; }
  }
}
