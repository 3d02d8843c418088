// Stand-in for Android.App Dialog, AlertDialog and ProgressDialog: a dialog is shown or not.
using Android.Content;

namespace Android.App
{
	public class Dialog : Java.Lang.Object
	{
		public Dialog(Context context)
		{
			Context = context;
		}

		public Context Context { get; }
		public bool IsShowing { get; private set; }
		public bool Cancelable { get; private set; } = true;

		public void SetCancelable(bool flag) => Cancelable = flag;
		public virtual void Show() => IsShowing = true;
		public virtual void Dismiss() => IsShowing = false;
	}

	public class AlertDialog : Dialog
	{
		public AlertDialog(Context context) : base(context)
		{
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context)
		{
		}
	}
}
