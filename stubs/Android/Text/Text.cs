// Stand-in for Android.Text (input types), Android.Text.Method (key listeners) and
// Android.Text.Style, which the app imports but calls nothing of.
using System;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0,
		ClassText = 1,
		ClassPhone = 3,
		MaskClass = 15,
		TextFlagMultiLine = 131072
	}
}

namespace Android.Text.Method
{
	/// <summary>
	/// What lets a text view be typed into; a view without one cannot be edited.
	/// </summary>
	public interface IKeyListener : Android.Runtime.IJavaObject
	{
	}

	public class TextKeyListener : Java.Lang.Object, IKeyListener
	{
	}

	/// <summary>
	/// Accepts what a phone's dial pad can type.
	/// </summary>
	public class DialerKeyListener : Java.Lang.Object, IKeyListener
	{
	}
}

namespace Android.Text.Style
{
	/// <summary>
	/// Imported by the app; nothing of it is called.
	/// </summary>
	public abstract class CharacterStyle : Java.Lang.Object
	{
	}
}
