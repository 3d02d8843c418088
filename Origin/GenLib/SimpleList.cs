using System.Collections.Generic;

namespace Origin.GenLib
{
	/// <summary>
	/// One entry of a coded list: an ID, a code, the text shown, its order and whether it is
	/// enabled or the default.
	/// </summary>
	public class SimpleListItem
	{
		public int ID { get; set; }
		public string Code { get; set; }
		public string ItemValue { get; set; }
		public int OrderNo { get; set; }
		public bool Enabled { get; set; }
		public bool IsDefault { get; set; }

		public SimpleListItem(int newID, string newCode, string newValue, int newOrderNo, bool newEnabled)
			: this(newID, newCode, newValue, newOrderNo, newEnabled, false)
		{
		}

		public SimpleListItem(int newID, string newCode, string newValue, int newOrderNo, bool newEnabled, bool newIsDefault)
		{
			ID = newID;
			Code = newCode;
			ItemValue = newValue;
			OrderNo = newOrderNo;
			Enabled = newEnabled;
			IsDefault = newIsDefault;
		}

		public int GetID() { return ID; }
		public void SetID(int newID) { ID = newID; }
		public string GetCode() { return Code; }
		public object GetValue() { return ItemValue; }
		public int GetOrderNo() { return OrderNo; }
		public bool GetEnabled() { return Enabled; }
		public void SetIsDefault(bool newIsDefault) { IsDefault = newIsDefault; }
	}

	/// <summary>
	/// A named list of SimpleListItems, searched by code.
	/// </summary>
	public class SimpleList
	{
		private string name;
		private List<SimpleListItem> items = new List<SimpleListItem>();

		public SimpleList(string newName)
		{
			name = newName;
		}

		public string GetName() { return name; }
		public void SetName(string newName) { name = newName; }

		public void AddItem(SimpleListItem newItem)
		{
			items.Add(newItem);
		}

		/// <summary>
		/// The index of the item with this code, or -1 when there is none.
		/// </summary>
		public int IndexOf(string code)
		{
			return items.FindIndex(item => item.Code == code);
		}
	}
}
