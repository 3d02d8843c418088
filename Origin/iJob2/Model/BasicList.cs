/*
 * Maps text names onto a fixed set of list categories through one static parse method, for callers
 * holding the category as a string.
 */
using System;

namespace Origin.iJob2.Model
{
  public class BasicList
    {
          public enum BasicListType
          {
              AbortReason,
              RejectReason,
              NonConfPriority,
              NonConfCause,
              NonConfResponsibility
          }

          //---- convert BasicListType<string> value into BasicListType ----
          //IN: value  -"AbortReason","RejectReason","NonConfPriority","NonConfCause","NonConfResponsibility"
          //OUT:   AbortReason,RejectReason,NonConfPriority,NonConfCause,NonConfResponsibility
          public static BasicList.BasicListType BasicListTypeParse(string strBasicListType)
          {
              // Case is ignored, so "rejectreason" gives RejectReason; unknown names throw
              // ArgumentException.
              return (BasicList.BasicListType)Enum.Parse(typeof(BasicList.BasicListType), strBasicListType, true);
          }
    }
}
