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
		ClassNumber = 2,
		ClassPhone = 3,
		ClassDatetime = 4,
		MaskClass = 15,
		TextVariationPassword = 128,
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
		InputTypes InputType { get; }
	}

	public class TextKeyListener : Java.Lang.Object, IKeyListener
	{
		public InputTypes InputType => InputTypes.ClassText;
	}

	/// <summary>
	/// Accepts what a phone's dial pad can type.
	/// </summary>
	public class DialerKeyListener : Java.Lang.Object, IKeyListener
	{
		public InputTypes InputType => InputTypes.ClassPhone;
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
