namespace Origin.iJob2
{
	/// <summary>
	/// One row of the new-job menu: a job template, shown by its description and created by its
	/// code.
	/// </summary>
	public class NewJobMenuItem
	{
		public string Description;
		public string JobTemplateCode;

		public NewJobMenuItem(string description, string jobTemplateCode)
		{
			Description = description;
			JobTemplateCode = jobTemplateCode;
		}
	}
}
