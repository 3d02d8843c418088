// The phone's driver: starts the app's launcher activity and plays the finger, the GPS and the
// other apps for the device program and the tests. Everything it does to the app happens on the
// UI thread, as a real touch would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Text.Method;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
	public static class Phone
	{
		private const int QuietMillis = 200;
		private const string DialerCharacters = "0123456789#*+-(),/N.; ";

		private static readonly object _gate = new object();
		private static readonly List<Dialog> _dialogs = new List<Dialog>();
		private static readonly List<string> _toasts = new List<string>();
		private static readonly List<Exception> _crashes = new List<Exception>();
		private static readonly Dictionary<string, Action<Activity>> _actions = new Dictionary<string, Action<Activity>>
		{
			// The settings screens open and are left at once.
			[Settings.ActionApplicationDetailsSettings] = settings => settings.Finish(),
			[Settings.ActionApplicationSettings] = settings => settings.Finish(),
			// The camera app waits for TakePicture or the back key.
			[MediaStore.ActionImageCapture] = CameraApp.Open
		};

		/// <summary>
		/// Whether the user grants the app's runtime permissions (all of them) or refuses them.
		/// </summary>
		public static bool PermissionsGranted { get; set; } = true;

		/// <summary>
		/// Starts the activity as StartActivity does, as the launcher would.
		/// </summary>
		public static void Start(System.Type launcherActivity)
		{
			Intent intent = new Intent(Application.Context, launcherActivity) { Action = Intent.ActionMain };
			RunOnUi(() => ActivityStack.Start(Application.Context, intent, -1));
		}

		/// <summary>
		/// Starts the app's activity marked [Activity(MainLauncher = true)].
		/// </summary>
		public static void StartLauncher(Assembly app)
		{
			System.Type launcher = app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
				&& t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher));
			if (launcher == null)
				throw new InvalidOperationException(app.GetName().Name + " has no activity with MainLauncher = true");
			Start(launcher);
		}

		/// <summary>
		/// The activity on top of the back stack.
		/// </summary>
		public static Activity CurrentActivity => RunOnUi(() => ActivityStack.Top);

		/// <summary>
		/// The back stack, bottom first.
		/// </summary>
		public static IReadOnlyList<Activity> Activities => RunOnUi(() => ActivityStack.Activities);

		/// <summary>
		/// The dialogs on the screen, the top one last.
		/// </summary>
		public static IReadOnlyList<Dialog> ShowingDialogs
		{
			get { lock (_gate) return _dialogs.ToArray(); }
		}

		/// <summary>
		/// The toasts shown since they were last taken.
		/// </summary>
		public static IReadOnlyList<string> Toasts
		{
			get { lock (_gate) return _toasts.ToArray(); }
		}

		public static IReadOnlyList<string> TakeToasts()
		{
			lock (_gate)
			{
				string[] toasts = _toasts.ToArray();
				_toasts.Clear();
				return toasts;
			}
		}

		/// <summary>
		/// The exceptions that escaped work on the UI thread (on a phone, each would end the app)
		/// since they were last taken.
		/// </summary>
		public static IReadOnlyList<Exception> Crashes
		{
			get { lock (_gate) return _crashes.ToArray(); }
		}

		public static IReadOnlyList<Exception> TakeCrashes()
		{
			lock (_gate)
			{
				Exception[] crashes = _crashes.ToArray();
				_crashes.Clear();
				return crashes;
			}
		}

		/// <summary>
		/// Runs the action on the UI thread and waits for it.
		/// </summary>
		public static void RunOnUi(Action action) => UiThread.Run(action);

		public static T RunOnUi<T>(Func<T> func)
		{
			T result = default(T);
			UiThread.Run(() => result = func());
			return result;
		}

		/// <summary>
		/// Checks the condition on the UI thread until it holds; false when timeoutMs passes
		/// first.
		/// </summary>
		public static bool WaitFor(Func<bool> condition, int timeoutMs)
		{
			long deadline = SystemClock.UptimeMillis() + timeoutMs;
			while (!RunOnUi(condition))
			{
				if (SystemClock.UptimeMillis() >= deadline)
					return false;
				System.Threading.Thread.Sleep(20);
			}
			return true;
		}

		/// <summary>
		/// Waits until the UI thread has nothing to do and no pool work is queued, for a short
		/// quiet moment; false when timeoutMs passes first. Work running on a pool thread is not
		/// seen: wait for its effect with WaitFor.
		/// </summary>
		public static bool WaitIdle(int timeoutMs = 30000) => UiThread.WaitIdle(QuietMillis, timeoutMs);

		/// <summary>
		/// A finger's tap at the middle of a shown, enabled view: the touch goes to the view and,
		/// while nothing takes it, to the views around it; a list row that nothing takes is the
		/// list's item click.
		/// </summary>
		public static void Tap(View view) => RunOnUi(() => TapOnUi(view));

		/// <summary>
		/// Types the text into a field in place of what it held (keys that the field does not
		/// accept give nothing).
		/// </summary>
		public static void Type(TextView view, string text)
		{
			RunOnUi(() =>
			{
				CheckUsable(view);
				if (view.KeyListener == null)
					throw new InvalidOperationException(Label(view) + " cannot be typed into");
				if (view.KeyListener is DialerKeyListener)
					text = new string(text.Where(c => DialerCharacters.IndexOf(c) >= 0).ToArray());
				view.RequestFocus();
				view.Text = text;
				(view as EditText)?.SetSelection(text.Length);
			});
		}

		/// <summary>
		/// Taps the row at the position of a list or grid, or picks it in a spinner.
		/// </summary>
		public static void PickRow(AdapterView list, int position)
		{
			RunOnUi(() =>
			{
				CheckUsable(list);
				if (list is Spinner)
				{
					list.SetSelection(position);
					return;
				}
				IReadOnlyList<View> rows = list.Rows;
				if (position < 0 || position >= rows.Count)
					throw new ArgumentOutOfRangeException(nameof(position), Label(list) + " has " + rows.Count + " rows");
				TapOnUi(rows[position]);
			});
		}

		/// <summary>
		/// Taps the box when it is not already as wanted.
		/// </summary>
		public static void Tick(CompoundButton box, bool check)
		{
			RunOnUi(() =>
			{
				if (box.Checked != check)
					TapOnUi(box);
			});
		}

		/// <summary>
		/// The back key: it cancels the top dialog if that can be cancelled (and does nothing if
		/// not); without a dialog it goes to the current activity.
		/// </summary>
		public static void Back()
		{
			RunOnUi(() =>
			{
				Dialog top = ShowingDialogs.LastOrDefault();
				if (top != null)
				{
					if (top.Cancelable)
						top.Cancel();
				}
				else
					ActivityStack.Top?.OnBackPressed();
			});
		}

		/// <summary>
		/// Presses the button of the top alert dialog that shows the text.
		/// </summary>
		public static void PressDialogButton(string text)
		{
			RunOnUi(() =>
			{
				AlertDialog alert = ShowingDialogs.LastOrDefault() as AlertDialog;
				if (alert == null || !alert.Buttons.Any(b => b.Value.Text == text))
					throw new InvalidOperationException("No dialog button \"" + text + "\"");
				alert.PressButton(alert.Buttons.First(b => b.Value.Text == text).Key);
			});
		}

		/// <summary>
		/// Turns the wheels of the top date picker to the day, or of the top time picker to the
		/// time of day (the dialog stays open for its OK).
		/// </summary>
		public static void TurnPicker(DateTime value)
		{
			RunOnUi(() =>
			{
				Dialog top = ShowingDialogs.LastOrDefault();
				if (top is DatePickerDialog date)
					date.UpdateDate(value.Year, value.Month - 1, value.Day);
				else if (top is TimePickerDialog time)
					time.UpdateTime(value.Hour, value.Minute);
				else
					throw new InvalidOperationException("No date or time picker is showing");
			});
		}

		/// <summary>
		/// A finger drawn through the points (in the view's own coordinates): down at the first,
		/// a move to each next one, 100 ms apart, and up where it stopped, at the last.
		/// </summary>
		public static void Draw(View view, IList<(float X, float Y)> points)
		{
			RunOnUi(() =>
			{
				CheckUsable(view);
				long downTime = SystemClock.UptimeMillis();
				for (int i = 0; i < points.Count; i++)
					view.DispatchTouchEvent(MotionEvent.Obtain(downTime, downTime + 100 * i, i == 0 ? MotionEventActions.Down : MotionEventActions.Move, points[i].X, points[i].Y, MetaKeyStates.None));
				int last = points.Count - 1;
				view.DispatchTouchEvent(MotionEvent.Obtain(downTime, downTime + 100 * last, MotionEventActions.Up, points[last].X, points[last].Y, MetaKeyStates.None));
			});
		}

		/// <summary>
		/// Edits a preference of the current preference screen as its dialog would: the text of
		/// an EditTextPreference, the value (or the entry shown for it) of a ListPreference, or
		/// "true"/"false" for a CheckBoxPreference.
		/// </summary>
		public static void SetPreference(string key, string value)
		{
			RunOnUi(() =>
			{
				PreferenceActivity screen = ActivityStack.Top as PreferenceActivity;
				Preference preference = screen?.PreferenceScreen?.FindPreference(key);
				if (preference == null)
					throw new InvalidOperationException("The screen shows no preference " + key);
				if (!preference.Enabled)
					throw new InvalidOperationException("Preference " + key + " is disabled");
				preference.SetFromUser(value);
			});
		}

		/// <summary>
		/// A GPS fix for the location listeners, given to them on the UI thread.
		/// </summary>
		public static void GiveGpsFix(double latitude, double longitude, float accuracy)
		{
			Location location = new Location(LocationManager.GpsProvider)
			{
				Latitude = latitude,
				Longitude = longitude,
				Accuracy = accuracy,
				Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
			};
			LocationManager.Instance.GiveFix(location);
		}

		/// <summary>
		/// Holds the picture of an image file (a barcode, say) before the camera for about a
		/// second: a camera whose preview runs sees it in a few preview frames. Throws when no
		/// camera preview is running.
		/// </summary>
		public static void ShowToCamera(string imageFile) => Android.Hardware.Camera.Show(imageFile);

		/// <summary>
		/// The camera app on top takes a picture: the image file's content becomes the photo that
		/// the app asked for, and the camera closes with Ok. Throws when the camera is not open.
		/// </summary>
		public static void TakePicture(string imageFile)
		{
			byte[] picture = System.IO.File.ReadAllBytes(imageFile);
			RunOnUi(() => CameraApp.TakePicture(ActivityStack.Top, picture));
		}

		/// <summary>
		/// Makes an intent's action start another app's screen (an activity on the back stack
		/// whose Intent is the one sent): onStart is called as it is created, and the screen
		/// stays until it is finished (with SetResult for an answer).
		/// </summary>
		public static void RegisterAction(string action, Action<Activity> onStart)
		{
			lock (_gate)
				_actions[action] = onStart;
		}

		/// <summary>
		/// The resource name of the view's id, or null.
		/// </summary>
		public static string IdName(View view)
		{
			string kind, name;
			return view.Id != -1 && AppPackage.TryGetName(view.Id, out kind, out name) && kind == "id" ? name : null;
		}

		/// <summary>
		/// A shown view of the top dialog, or else of the current activity, by its id name, its
		/// text or its image's name; "a/b" is a view b inside a view a. Null when none matches.
		/// </summary>
		public static View FindView(string name)
		{
			return RunOnUi(() =>
			{
				Dialog top = ShowingDialogs.LastOrDefault();
				View found = top?.Window.Decor ?? ActivityStack.Top?.Window.Decor;
				foreach (string part in name.Split('/'))
				{
					found = found == null ? null : Find(found, part);
				}
				return found;
			});
		}

		/// <summary>
		/// The screen as text: the current activity's title and views (each shown view with an id,
		/// a text or an image, by id name, type and state; list rows; preferences), each showing
		/// dialog, and the toasts and crashes not yet taken.
		/// </summary>
		public static string Describe()
		{
			return RunOnUi(() =>
			{
				StringBuilder text = new StringBuilder();
				Activity activity = ActivityStack.Top;
				if (activity == null)
					text.AppendLine("No activity");
				else
				{
					text.AppendLine("Activity " + activity.GetType().Name + " \"" + activity.Title + "\"");
					DescribeTree(text, activity.Window.Decor, 1);
					if (activity is PreferenceActivity preferences && preferences.PreferenceScreen != null)
						DescribePreferences(text, preferences.PreferenceScreen, 1);
				}

				foreach (Dialog dialog in ShowingDialogs)
				{
					text.Append("Dialog " + dialog.GetType().Name);
					if (dialog.Title != null)
						text.Append(" \"" + dialog.Title + "\"");
					if (dialog is AlertDialog alert && alert.Message != null)
						text.Append(": " + alert.Message);
					if (dialog is ProgressDialog progress && !progress.Indeterminate)
						text.Append(" [" + progress.Progress + "/" + progress.Max + "]");
					if (dialog is DatePickerDialog date)
						text.Append(" date " + date.Year + "-" + (date.Month + 1) + "-" + date.Day);
					if (dialog is TimePickerDialog time)
						text.Append(" time " + time.HourOfDay + ":" + time.Minute.ToString("00"));
					text.AppendLine();
					if (dialog is AlertDialog withButtons && !(dialog is ProgressDialog) && withButtons.Buttons.Any())
						text.AppendLine("  buttons " + string.Join(" ", withButtons.Buttons.Select(b => "[" + b.Key + "] \"" + b.Value.Text + "\"")));
					DescribeTree(text, dialog.Window.Decor, 1);
				}

				foreach (string toast in Toasts)
					text.AppendLine("Toast \"" + toast + "\"");
				foreach (Exception crash in Crashes)
					text.AppendLine("Crash " + crash.GetType().Name + ": " + crash.Message);
				return text.ToString();
			});
		}

		internal static bool AnswersAction(string action)
		{
			lock (_gate)
				return action != null && _actions.ContainsKey(action);
		}

		internal static void HandleAction(Activity outside)
		{
			Action<Activity> onStart;
			lock (_gate)
				onStart = _actions[outside.Intent.Action];
			onStart(outside);
		}

		internal static void DialogShown(Dialog dialog)
		{
			lock (_gate)
			{
				_dialogs.Remove(dialog);
				_dialogs.Add(dialog);
			}
		}

		internal static void DialogGone(Dialog dialog)
		{
			lock (_gate)
				_dialogs.Remove(dialog);
		}

		/// <summary>
		/// The dialogs of a destroyed activity leave the screen with it.
		/// </summary>
		internal static void DismissDialogsOf(Activity activity)
		{
			foreach (Dialog dialog in ShowingDialogs.Where(d => d.Context == activity))
				dialog.Dismiss();
		}

		internal static void AddToast(Toast toast)
		{
			lock (_gate)
				_toasts.Add(toast.Text);
		}

		internal static void ReportCrash(Exception ex)
		{
			lock (_gate)
				_crashes.Add(ex);
			Console.Error.WriteLine("Unhandled exception on the UI thread: " + ex);
		}

		private static void CheckUsable(View view)
		{
			if (!view.IsShown)
				throw new InvalidOperationException(Label(view) + " is not on the screen");
			if (!view.Enabled)
				throw new InvalidOperationException(Label(view) + " is disabled");
		}

		private static void TapOnUi(View view)
		{
			CheckUsable(view);
			float x = view.Width / 2f, y = view.Height / 2f;
			long downTime = SystemClock.UptimeMillis();
			for (View target = view; target != null && !(target is DecorView); target = target.Parent as View)
			{
				if (target.DispatchTouchEvent(MotionEvent.Obtain(downTime, downTime, MotionEventActions.Down, x, y, MetaKeyStates.None)))
				{
					target.DispatchTouchEvent(MotionEvent.Obtain(downTime, downTime + 100, MotionEventActions.Up, x, y, MetaKeyStates.None));
					return;
				}
				if (target.Parent is AdapterView list)
				{
					int position = list.Rows.ToList().IndexOf(target);
					if (list.Enabled)
						list.PerformItemClick(target, position, list.RawAdapter.GetItemId(position));
					return;
				}
			}
		}

		private static string Label(View view) => IdName(view) ?? view.GetType().Name;

		private static View Find(View view, string name)
		{
			if (!view.IsShown)
				return null;
			if (IdName(view) == name || (view is TextView text && text.Text == name) || (view is ImageView image && ImageName(image) == name))
				return view;
			if (view is ViewGroup group)
			{
				foreach (View child in group is AdapterView list ? list.Rows : group.Children)
				{
					View found = Find(child, name);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		private static string ImageName(ImageView image)
		{
			string kind, name;
			return image.ImageResource != 0 && AppPackage.TryGetName(image.ImageResource, out kind, out name) ? name : null;
		}

		/// <summary>
		/// One line per shown view that has an id, a text or an image; the views inside it are
		/// indented under it.
		/// </summary>
		private static void DescribeTree(StringBuilder text, View view, int depth)
		{
			if (view.Visibility != ViewStates.Visible)
				return;

			string line = DescribeView(view);
			if (line != null)
				text.Append(' ', depth * 2).AppendLine(line);
			int inner = line != null ? depth + 1 : depth;

			if (view is AdapterView list)
			{
				IReadOnlyList<View> rows = list.Rows;
				for (int i = 0; i < rows.Count; i++)
					text.Append(' ', inner * 2).AppendLine("[" + i + "] " + DescribeRow(rows[i]));
			}
			else if (view is ViewGroup group)
			{
				foreach (View child in group.Children)
					DescribeTree(text, child, inner);
			}
		}

		private static string DescribeView(View view)
		{
			string id = IdName(view);
			StringBuilder line = new StringBuilder();
			if (view is CompoundButton box)
				line.Append(box.Checked ? "[x] " : "[ ] ");
			if (view is TextView textView)
			{
				if (textView.Text.Length > 0 || view is EditText)
					line.Append("\"" + textView.Text + "\"");
				if (textView.Text.Length == 0 && !string.IsNullOrEmpty(textView.Hint))
					line.Append((line.Length > 0 ? " " : "") + "hint \"" + textView.Hint + "\"");
			}
			if (view is ImageView image)
			{
				if (ImageName(image) != null)
					line.Append("@drawable/" + ImageName(image));
				else if (image.ImageBitmap != null)
					line.Append("bitmap " + image.ImageBitmap.Width + "x" + image.ImageBitmap.Height);
			}
			if (id == null && line.Length == 0 && !(view is AdapterView))
				return null;
			if (view is AdapterView list && list.SelectedItemPosition >= 0)
				line.Append("selected " + list.SelectedItemPosition);

			string head = (id != null ? id + " " : "") + view.GetType().Name;
			return head + (line.Length > 0 ? " " + line : "") + (view.Enabled ? "" : " (disabled)");
		}

		/// <summary>
		/// The texts and boxes of a row, with its background colour's name when it has one.
		/// </summary>
		private static string DescribeRow(View row)
		{
			List<string> parts = new List<string>();
			Collect(row, parts);
			string line = string.Join(" | ", parts);
			if (row.BackgroundColor.HasValue)
				line += " {" + ColorName(row.BackgroundColor.Value) + "}";
			return line;
		}

		private static void Collect(View view, List<string> parts)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			if (view is CompoundButton box)
				parts.Add((box.Checked ? "[x] " : "[ ] ") + box.Text);
			else if (view is TextView text && text.Text.Length > 0)
				parts.Add(text.Text);
			else if (view is ImageView image && ImageName(image) != null)
				parts.Add("@drawable/" + ImageName(image));
			if (view is ViewGroup group)
			{
				foreach (View child in group.Children)
					Collect(child, parts);
			}
		}

		private static string ColorName(Color color)
		{
			foreach (FieldInfo field in AppPackage.Designer.GetNestedTypes().First(t => t.Name == "Color").GetFields())
			{
				try
				{
					if (Android.Content.Res.Resources.Shared.GetColor((int)field.GetValue(null)).ToArgb() == color.ToArgb())
						return field.Name;
				}
				catch (Android.Content.Res.Resources.NotFoundException)
				{
				}
			}
			return color.ToString();
		}

		private static void DescribePreferences(StringBuilder text, PreferenceGroup group, int depth)
		{
			for (int i = 0; i < group.PreferenceCount; i++)
			{
				Preference preference = group.GetPreference(i);
				string value = preference is EditTextPreference edit ? edit.Text : preference is ListPreference list ? list.Value : preference is CheckBoxPreference box ? box.Checked.ToString() : null;
				text.Append(' ', depth * 2).Append(preference.GetType().Name);
				if (preference.Key != null)
					text.Append(" " + preference.Key);
				text.Append(" \"" + preference.Title + "\"");
				if (value != null)
					text.Append(" = \"" + value + "\"");
				if (preference.Summary != null)
					text.Append(" (" + preference.Summary + ")");
				text.AppendLine(preference.Enabled ? "" : " (disabled)");
				if (preference is PreferenceGroup inner)
					DescribePreferences(text, inner, depth + 1);
			}
		}
	}
}
