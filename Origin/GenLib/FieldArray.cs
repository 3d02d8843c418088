/*
 * Keeps Field objects in insertion order and finds a field's position by its ID through a parallel
 * array of IDs built by CreateBinarySearch, which must be called again after fields are added or
 * removed so the positions stay in step.
 */
using System;			// Binary Search
using System.Collections.ObjectModel;

namespace Origin.GenLib
{
	/// <summary>
	/// Summary description for FieldArray.
	/// </summary>

	public class FieldArray : Collection<Field>
	{
		private Array SearchIndex;
		
		public void CreateBinarySearch()
		{
			SearchIndex = Array.CreateInstance(typeof(Int32), this.Count);
			for(int i=0; i < this.Count; i++)
				SearchIndex.SetValue(((Field) this[i]).GetID(), i); 
		}
		// returns -1 if not found
		public int IndexOf(int FieldID)
		{
			try
			{
				// Array.IndexOf scans the IDs in order and gives -1 when the ID is absent; the
				// catch also yields -1 if SearchIndex was never built.
				return Array.IndexOf(SearchIndex, FieldID);
			}
			catch
			{
				return -1;
			}
		}

		// Deep copy
		public FieldArray Clone()
		{
			FieldArray clone = new FieldArray();
			// Each Field.Clone is member-wise, so a cloned field shares its byte array with the
			// original.
			for (int i = 0; i < Count; i++)
				clone.Add(((Field) this[i]).Clone());
			return clone;
		}
		public void Remove(int Index)
		{
			this.RemoveAt(Index);
		}

	}
}
