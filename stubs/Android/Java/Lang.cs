// Stand-in for the Java.Lang types that the app calls besides Object: runnables, the native
// library loader and the Java exceptions it catches.
using System;

namespace Java.Lang
{
	public interface IRunnable : Android.Runtime.IJavaObject
	{
		void Run();
	}

	/// <summary>
	/// A runnable that calls the given action, as Xamarin's Java.Lang.Runnable does.
	/// </summary>
	public class Runnable : Object, IRunnable
	{
		private readonly Action _handler;

		public Runnable(Action handler)
		{
			_handler = handler;
		}

		public void Run() => _handler();
	}

	public static class JavaSystem
	{
		/// <summary>
		/// Native libraries are not loaded here: what they do is stood in for in managed code.
		/// </summary>
		public static void LoadLibrary(string libname)
		{
		}
	}

	/// <summary>
	/// Java's exceptions are .NET exceptions in the binding, so a catch of System.Exception
	/// catches them.
	/// </summary>
	public class Throwable : System.Exception
	{
		public Throwable()
		{
		}

		public Throwable(string message) : base(message)
		{
		}
	}

	public class RuntimeException : Throwable
	{
		public RuntimeException()
		{
		}

		public RuntimeException(string message) : base(message)
		{
		}
	}

	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException(string message) : base(message)
		{
		}
	}

	public class IndexOutOfBoundsException : RuntimeException
	{
		public IndexOutOfBoundsException(string message) : base(message)
		{
		}
	}

	public class UnsupportedOperationException : RuntimeException
	{
		public UnsupportedOperationException(string message) : base(message)
		{
		}
	}

	public class Error : Throwable
	{
	}

	public class UnsatisfiedLinkError : Error
	{
	}
}

namespace Java.Util
{
	public interface IIterator : Android.Runtime.IJavaObject
	{
		bool HasNext { get; }
		Java.Lang.Object Next();
	}

	public class NoSuchElementException : Java.Lang.RuntimeException
	{
		public NoSuchElementException()
		{
		}
	}
}
