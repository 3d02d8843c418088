// Stand-in for Android.App's dialogs: Dialog (a window of views that is shown or not), AlertDialog
// with its buttons, ProgressDialog and the date and time pickers. The phone keeps the list of
// dialogs that are showing.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		private bool _shown;
		private bool _hidden;

		public Dialog(Context context)
		{
			Context = context;
			Window = new Window(context);
		}

		public Context Context { get; }
		public Window Window { get; }
		public bool Cancelable { get; private set; } = true;
		public bool IsShowing => _shown && !_hidden;
		internal string Title { get; private set; }

		public void SetCancelable(bool flag) => Cancelable = flag;

		public void SetTitle(string title) => Title = title;

		public bool RequestWindowFeature(int featureId) => Window.RequestFeature((WindowFeatures)featureId);

		public void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);

		public View FindViewById(int id) => Window.Decor.FindViewById(id);

		/// <summary>
		/// Puts the dialog on the screen, above what is there; a hidden dialog comes back.
		/// </summary>
		public virtual void Show()
		{
			if (IsShowing)
				return;
			_shown = true;
			_hidden = false;
			Phone.DialogShown(this);
			Window.Visible = true;
		}

		/// <summary>
		/// Takes the dialog off the screen and keeps it for a later Show.
		/// </summary>
		public void Hide()
		{
			if (!IsShowing)
				return;
			_hidden = true;
			Phone.DialogGone(this);
			Window.Visible = false;
		}

		public virtual void Dismiss()
		{
			if (!_shown)
				return;
			_shown = false;
			Phone.DialogGone(this);
			Window.Visible = false;
		}

		/// <summary>
		/// What the back key does to a cancelable dialog.
		/// </summary>
		public void Cancel() => Dismiss();
	}

	public class AlertDialog : Dialog
	{
		public class Builder : Java.Lang.Object
		{
			private readonly Context _context;

			public Builder(Context context)
			{
				_context = context;
			}

			public AlertDialog Create() => new AlertDialog(_context);
		}

		private readonly SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons = new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>(Comparer<int>.Create((a, b) => b.CompareTo(a)));

		protected internal AlertDialog(Context context) : base(context)
		{
		}

		internal string Message { get; private set; }

		/// <summary>
		/// The buttons by Android's codes, in this order: -1 positive, -2 negative.
		/// </summary>
		internal IEnumerable<KeyValuePair<int, (string Text, EventHandler<DialogClickEventArgs> Handler)>> Buttons => _buttons;

		public void SetMessage(string message) => Message = message;

		public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => _buttons[whichButton] = (text, handler);

		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Positive, text, handler);

		public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Negative, text, handler);

		/// <summary>
		/// Runs the button's handler with its code, then dismisses the dialog.
		/// </summary>
		internal void PressButton(int which)
		{
			(string Text, EventHandler<DialogClickEventArgs> Handler) button;
			if (!IsShowing || !_buttons.TryGetValue(which, out button))
				throw new InvalidOperationException("The dialog shows no button " + which);
			button.Handler?.Invoke(this, new DialogClickEventArgs(which));
			Dismiss();
		}
	}

	public enum ProgressDialogStyle
	{
		Horizontal = 1
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context)
		{
		}

		public bool Indeterminate { get; set; }
		public int Progress { get; set; }
		public int Max { get; set; } = 100;

		/// <summary>
		/// Nothing is drawn: the style is not kept.
		/// </summary>
		public void SetProgressStyle(ProgressDialogStyle style)
		{
		}
	}

	/// <summary>
	/// A date picker with OK (positive: raises DateSet with the date shown) and Cancel.
	/// </summary>
	public class DatePickerDialog : AlertDialog
	{
		public class DateSetEventArgs : EventArgs
		{
			public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth)
			{
				Year = year;
				MonthOfYear = monthOfYear;
				DayOfMonth = dayOfMonth;
			}

			public int Year { get; }
			public int MonthOfYear { get; }
			public int DayOfMonth { get; }
			public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
		}

		public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
		{
			DateSet += callBack;
			UpdateDate(year, monthOfYear, dayOfMonth);
			SetButton("OK", (sender, e) => DateSet?.Invoke(this, new DateSetEventArgs(Year, Month, Day)));
			SetButton2("Cancel", null);
		}

		public event EventHandler<DateSetEventArgs> DateSet;

		internal int Year { get; private set; }
		internal int Month { get; private set; }
		internal int Day { get; private set; }

		public void UpdateDate(int year, int month, int dayOfMonth)
		{
			Year = year;
			Month = month;
			Day = dayOfMonth;
		}
	}

	/// <summary>
	/// A time picker with OK (positive: raises TimeSet with the time shown) and Cancel.
	/// </summary>
	public class TimePickerDialog : AlertDialog
	{
		public class TimeSetEventArgs : EventArgs
		{
			public TimeSetEventArgs(int hourOfDay, int minute)
			{
				HourOfDay = hourOfDay;
				Minute = minute;
			}

			public int HourOfDay { get; }
			public int Minute { get; }
		}

		public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
		{
			TimeSet += callBack;
			UpdateTime(hourOfDay, minute);
			SetButton("OK", (sender, e) => TimeSet?.Invoke(this, new TimeSetEventArgs(HourOfDay, Minute)));
			SetButton2("Cancel", null);
		}

		public event EventHandler<TimeSetEventArgs> TimeSet;

		internal int HourOfDay { get; private set; }
		internal int Minute { get; private set; }

		public void UpdateTime(int hourOfDay, int minuteOfHour)
		{
			HourOfDay = hourOfDay;
			Minute = minuteOfHour;
		}
	}
}
