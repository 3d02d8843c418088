// Stand-in for Android.Widget's text and image views: TextView, EditText, Button, CompoundButton,
// CheckBox, ImageView and ImageButton keep their text, state and image and raise their events.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		public sealed class BufferType
		{
			public static readonly BufferType Normal = new BufferType();
		}

		private string _text = "";
		private InputTypes _inputType;

		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public virtual string Text
		{
			get { return _text; }
			set { _text = value ?? ""; }
		}

		public string Hint { get; set; }

		/// <summary>
		/// What typing into the view may give; null means it cannot be typed into.
		/// </summary>
		public IKeyListener KeyListener { get; set; }

		/// <summary>
		/// Setting an input type also sets the key listener for that kind of input, as Android
		/// does.
		/// </summary>
		public InputTypes InputType
		{
			get { return _inputType; }
			set
			{
				_inputType = value;
				KeyListener = (value & InputTypes.MaskClass) == InputTypes.ClassPhone ? new DialerKeyListener() : (IKeyListener)new TextKeyListener();
			}
		}

		public void SetText(int resid) => Text = Resources.GetString(resid);

		public void SetText(string text, BufferType type) => Text = text;

		/// <summary>
		/// Nothing is drawn: the size, the lines and the cursor are not kept.
		/// </summary>
		public void SetTextSize(ComplexUnitType unit, float size)
		{
		}

		public void SetSingleLine(bool singleLine)
		{
		}

		public void SetCursorVisible(bool visible)
		{
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			InputType = InputTypes.ClassText;
			Focusable = true;
			Clickable = true;
		}

		public void SetSelection(int index) => SetSelection(index, index);

		/// <summary>
		/// Throws when the selection lies outside the text, as Android does.
		/// </summary>
		public void SetSelection(int start, int stop)
		{
			if (start < 0 || stop < 0 || start > Text.Length || stop > Text.Length)
				throw new Java.Lang.IndexOutOfBoundsException("setSelection(" + start + ", " + stop + ") out of range");
		}

		/// <summary>
		/// A touch that lifts on the field focuses it.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			if (Enabled && e.ActionMasked == MotionEventActions.Up)
				RequestFocus();
			return base.OnTouchEvent(e);
		}
	}

	public class Button : TextView
	{
		public Button(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Clickable = true;
			Focusable = true;
		}
	}

	public abstract class CompoundButton : Button
	{
		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; }
		}

		private bool _checked;

		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		/// <summary>
		/// A change raises CheckedChange.
		/// </summary>
		public bool Checked
		{
			get { return _checked; }
			set
			{
				if (_checked == value)
					return;
				_checked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public void Toggle() => Checked = !Checked;

		/// <summary>
		/// A click toggles the box, then raises Click.
		/// </summary>
		public override bool PerformClick()
		{
			Toggle();
			return base.PerformClick();
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		/// <summary>
		/// The drawable resource shown, or 0.
		/// </summary>
		internal int ImageResource { get; private set; }
		internal Bitmap ImageBitmap { get; private set; }

		public void SetImageResource(int resId) => SetImage(resId, null);
		public void SetImageBitmap(Bitmap bm) => SetImage(0, bm);
		public void SetImageDrawable(Drawable drawable) => SetImage(drawable?.ResourceId ?? 0, null);

		private void SetImage(int resId, Bitmap bitmap)
		{
			ImageResource = resId;
			ImageBitmap = bitmap;
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Clickable = true;
			Focusable = true;
		}
	}
}
