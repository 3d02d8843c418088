/*
 * Plain data holder grouping a MakeDefaultResult with its value, question text, delete count and
 * failure reason.
 */
namespace Origin.iJob2.Model
{
  public class MakeDefaultResultInfo
  {
    public MakeDefaultResult Result;
    public string DefaultValue;
    public string QuestionText;
    public int NoOfActionsToDelete;
    public string ReasonForFailure;
  }
}
