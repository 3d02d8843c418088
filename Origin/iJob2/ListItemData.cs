namespace Origin.iJob2
{
	// Base data for any list items (e.g. JobActionList, JobDetailSelectList, etc.)
	// Base class data should be rendered generically, whilst other bits handled as required
	public class ListItemData
	{
		/// <summary>
		/// Negative one means no image; the shorter constructors pass it by default.
		/// </summary>
		public int ResIDImage;
		public string Text;
		public string SubText;
		public string SubText1;
		public string SubText2;
		public object Tag;

		/// <summary>
		/// All shorter constructors chain to the full one, filling unused sub texts with empty
		/// strings rather than null, so renderers need no null checks.
		/// </summary>
		public ListItemData(string newText, object newTag)
			: this(-1, newText, "", "", "", newTag)
		{

		}

		public ListItemData(int newResIDImage, string newText, object newTag)
			: this(newResIDImage, newText, "", "", "", newTag)
		{

		}

		public ListItemData(int newResIDImage, string newText, string newSubText, object newTag)
			: this(newResIDImage, newText, newSubText, "", "", newTag)
		{

		}

		public ListItemData(int newResIDImage, string newText, string newSubText, 
				string newSubText1, string newSubText2, object newTag)
		{
			ResIDImage = newResIDImage;
			Text = newText;
			SubText = newSubText;
			SubText1 = newSubText1;
			SubText2 = newSubText2;
			Tag = newTag;
		}
	}
}
