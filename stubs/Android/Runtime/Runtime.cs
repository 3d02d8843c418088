// Stand-in for Android.Runtime: the JNI handle ownership flag of the binding constructors, the
// interface of every bound Java object, JavaCast and the GeneratedEnum marker.
using System;

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
	}

	public interface IJavaObject : IDisposable
	{
	}

	public static class Extensions
	{
		/// <summary>
		/// Casts a bound object to another bound type it implements; throws InvalidCastException
		/// when it does not.
		/// </summary>
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
		{
			return instance == null ? null : (TResult)instance;
		}
	}

	/// <summary>
	/// Marks a parameter or return value whose int the binding turned into an enum.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}
}
