/*
 * Describes one job template: ID, version, code, description, display order and enabled flag. Both
 * constructors route through CommonConstructor, and the shorter one uses ID 0. All fields are
 * plain values behind get and set methods, with no validation.
 */
namespace Origin.iJob2.Model
{
  public class JobTemplateHeader
  {
    #region Data Members
    private int ID;
    private string templateCode;  
    private string description;
    private int orderNo;
    private bool enabled;
    private string versionID;
    #endregion

    #region Initialisation
    /// <summary>
    /// Note the parameter order: the version ID comes before the template code, so swapping these
    /// two string arguments still compiles.
    /// </summary>
    public JobTemplateHeader(string newVersionID, string templateCode, string newDescription, int newOrderNo, bool newEnabled)
    {
      CommonConstructor(0, newVersionID, templateCode, newDescription, newOrderNo, newEnabled);
    }

    public JobTemplateHeader(int newID, string newVersionID, string templateCode, string newDescription, int newOrderNo, bool newEnabled)
    {
      CommonConstructor(newID, newVersionID, templateCode, newDescription, newOrderNo, newEnabled);
    }

    /// <summary>
    /// Public, so it can be called later to overwrite every field of an existing header.
    /// </summary>
    public void CommonConstructor(int newID, string newVersionID, string templateCode, string newDescription, int newOrderNo, bool newEnabled)
    {
      SetID(newID);
      SetTemplateCode(templateCode);
      SetDescription( newDescription);
      SetOrderNo(newOrderNo);
      SetEnabled(newEnabled);
      SetVersionID(newVersionID);
    }
    #endregion

    #region Access Methods
    public int GetID() { return (ID); }
    public string GetVersionID() { return (versionID); }
    public string GetTemplateCode() { return (templateCode); }
    public string GetDescription() { return (description); }
    public int GetOrderNo() { return ((int)orderNo); }
    public bool GetEnabled() { return (enabled); }

    public void SetID(int newID) { ID = newID; }
    public void SetVersionID(string newVersionID) { versionID = newVersionID; }
    public void SetTemplateCode(string newTemplateCode) { templateCode = newTemplateCode; }
    public void SetDescription(string newDescription) { description = newDescription; }
    public void SetOrderNo(int newOrderNo) { orderNo = newOrderNo; }
    public void SetEnabled(bool newEnabled) { enabled = newEnabled; }
    #endregion
  }
}
