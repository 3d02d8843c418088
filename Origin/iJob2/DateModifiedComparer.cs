/*
 * Wraps a Java file with its last-modified time, read once at construction, so that sorting puts
 * the oldest file first.
 */
using System;
using Java.IO;

namespace Origin.iJob2
{
	using System;
	
	public class DateModifiedComparer : IComparable
	{
		public long t;
		public File f;
		
		public DateModifiedComparer(File file)
		{
			f = file;
			t = file.LastModified();
		}
		
		public int CompareTo(object o)
		{
			long t2 = ((DateModifiedComparer)o).t;
			
			return(t < t2 ? -1 : (t == t2) ? 0 : 1);
		}
	}
}
