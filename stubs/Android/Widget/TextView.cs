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
			public static readonly BufferType Spannable = new BufferType();
			public static readonly BufferType Editable = new BufferType();
		}

		private string _text = "";
		private InputTypes _inputType;
		private float _textSize;

		public TextView(Context context) : this(context, null)
		{
		}

		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			_textSize = TypedValue.ApplyDimension(ComplexUnitType.Sp, 14, Resources.DisplayMetrics);
		}

		public virtual string Text
		{
			get { return _text; }
			set { _text = value ?? ""; }
		}

		public string Hint { get; set; }

		/// <summary>
		/// The text size: read in pixels, set in scaled pixels (sp).
		/// </summary>
		public float TextSize
		{
			get { return _textSize; }
			set { SetTextSize(ComplexUnitType.Sp, value); }
		}

		public bool SingleLine { get; private set; }
		public bool CursorVisible { get; private set; } = true;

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

		public void SetTextSize(ComplexUnitType unit, float size) => _textSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);

		public void SetSingleLine(bool singleLine) => SingleLine = singleLine;

		public void SetCursorVisible(bool visible) => CursorVisible = visible;
	}

	public class EditText : TextView
	{
		public EditText(Context context) : this(context, null)
		{
		}

		public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			InputType = InputTypes.ClassText;
			Focusable = true;
			Clickable = true;
		}

		public int SelectionStart { get; private set; }
		public int SelectionEnd { get; private set; }

		/// <summary>
		/// Setting the text puts the cursor at its start.
		/// </summary>
		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				SelectionStart = SelectionEnd = 0;
			}
		}

		public void SetSelection(int index) => SetSelection(index, index);

		/// <summary>
		/// Throws when the selection lies outside the text, as Android does.
		/// </summary>
		public void SetSelection(int start, int stop)
		{
			if (start < 0 || stop < 0 || start > Text.Length || stop > Text.Length)
				throw new Java.Lang.IndexOutOfBoundsException("setSelection(" + start + ", " + stop + ") out of range");
			SelectionStart = start;
			SelectionEnd = stop;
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
		public Button(Context context) : this(context, null)
		{
		}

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
		public CheckBox(Context context) : this(context, null)
		{
		}

		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : this(context, null)
		{
		}

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		/// <summary>
		/// The drawable resource shown, or 0.
		/// </summary>
		internal int ImageResource { get; private set; }
		internal Bitmap ImageBitmap { get; private set; }
		internal Drawable ImageDrawable { get; private set; }

		public void SetImageResource(int resId) => SetImage(resId, null, null);
		public void SetImageBitmap(Bitmap bm) => SetImage(0, bm, null);
		public void SetImageDrawable(Drawable drawable) => SetImage(drawable?.ResourceId ?? 0, null, drawable);

		private void SetImage(int resId, Bitmap bitmap, Drawable drawable)
		{
			ImageResource = resId;
			ImageBitmap = bitmap;
			ImageDrawable = drawable;
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : this(context, null)
		{
		}

		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Clickable = true;
			Focusable = true;
		}
	}
}
