// Stand-in for Java.Lang.Object, the base of every bound Java type, with Xamarin's int
// conversions (a boxed int held in a View's Tag).
using System;

namespace Java.Lang
{
	public class Object : Android.Runtime.IJavaObject
	{
		private readonly object _value;

		public Object()
		{
		}

		/// <summary>
		/// Wraps a plain value, as the binding does for a boxed Java value.
		/// </summary>
		internal Object(object value)
		{
			_value = value;
		}

		public static implicit operator Object(int value) => new Object(value);

		public static explicit operator int(Object value) => (int)value._value;

		public override string ToString() => _value != null ? _value.ToString() : base.ToString();

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
