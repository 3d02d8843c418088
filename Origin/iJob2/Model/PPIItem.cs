/*
 * Pairs a PPIType with a reference string and builds a unique reference by prefixing the reference
 * with a short code chosen by the type's integer value, joined by a hyphen.
 */
using System;
using System.Xml.Serialization;
namespace Origin.iJob2.Model
{
  public class PPIItem
  {
    public PPIType Type;
    public string Reference;

    public PPIItem(PPIType newType, string newReference)
    {
      Type = newType;
      Reference = newReference;
    }

    public string UniqueReference
    {
      get
      {
        // A null reference gives null rather than a bare prefix.
        return (Reference==null) ? null : GetUniqueReference(Type,Reference);
      }
    }

    /// <summary>
    /// Indexed by the PPIType's integer value, so this order must follow the enum; a value of 0
    /// with reference "42" gives "JC-42".
    /// </summary>
    private static string[] URPrefixesByType = new string[] { 	"JC", "JAR", "JAC", "JA" };

    public static string GetUniqueReference(PPIType ppiType, string reference)
    {
      return (string.Format("{0}-{1}", URPrefixesByType[(int)ppiType], reference));
    }
  }
}
