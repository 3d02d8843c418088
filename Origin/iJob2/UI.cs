/*
 * Static screen helpers: centred short toasts and non-cancelable alert dialogs whose buttons all
 * report OK, Yes or No through one handler. Others convert dp to pixels, hide the soft keyboard
 * and give controls a read-only background. The class also holds the screen and summary-mode enums
 * and the dialog result codes that handlers receive.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Android.Text.Method;
using Android.Graphics;

namespace Origin.iJob2
{
	public class UI
	{
		public enum MessageBoxButtons { OK, YesNo }
		public enum MessageBoxTitle { Information, Attention, Confirmation, Error }
		/// <summary>
		/// Handlers receive these as DialogClickEventArgs.Which: OK 0, Yes 1, No 2, not Android's
		/// own button constants.
		/// </summary>
		public enum DialogResult { OK, Yes, No }
		/// <summary>
		/// Passed between screens as the "PreviousActivity" and "NextActivity" int extras. JobSummary
		/// is another name of Summary; Unset (no screen) is what a missing extra reads as.
		/// </summary>
		public enum AppActivity
		{ 
			/// <summary>
			/// Values count up from Loading 0 to Gallery 12, so inserting a member renumbers every
			/// later one and changes what an int extra means.
			/// </summary>
			Loading, Dashboard, LogViewer, Diary, Contents, JobDetail, Summary, JobAction, JobActionList, JobInfo,
			DeviceAccount, DeviceDisconnect, Gallery,
			JobSummary = Summary, Unset = -1
		}
		/// <summary>
		/// The "JobSummaryMode" extra that opens the summary; ActivityJobSummary reads it as its own
		/// JobSummaryMode, whose only mode is CompleteJob.
		/// </summary>
		public enum JobSummaryMode
		{
			/// <summary>
			/// Both members share one value, so a switch on this enum cannot have separate cases
			/// for them.
			/// </summary>
			Normal = (int)ActivityJobSummary.JobSummaryMode.CompleteJob,
			Viewing = (int)ActivityJobSummary.JobSummaryMode.CompleteJob
		}

		public static void ShowToast(Context c, int stringResourceID)
		{
			ShowToast(c, c.Resources.GetString(stringResourceID));
		}

		public static void ShowToast(Context c, string toastText)
		{
			Toast toastMessage = Toast.MakeText(c, toastText, ToastLength.Short);
			// Center gravity with zero offsets shows the toast mid-screen instead of at the
			// default bottom position.
			toastMessage.SetGravity(GravityFlags.Center, 0, 0); 
			toastMessage.Show();
		}
		
		public static void ShowInternalErrorMessageBox(Context c)
		{
			// With a null handler the buttons only close the dialog.
			ShowInternalErrorMessageBox(c, null);
		}

		public static void ShowInternalErrorMessageBox(Context c, EventHandler<Android.Content.DialogClickEventArgs> onClickEventHandler)
		{
			string text = c.Resources.GetString(Resource.String.strERRSystemInternalError);
			ShowMessageBox(c, MessageBoxTitle.Error, text, MessageBoxButtons.OK, onClickEventHandler);
		}

		public static void ShowMessageBox(Context c, MessageBoxTitle title, string message)
		{
			ShowMessageBox(c, title, message, MessageBoxButtons.OK, null);
		}
		
		public static void ShowMessageBox(Context c, 
			                              MessageBoxTitle title, string message, 
			                              MessageBoxButtons buttonsMode,
			                              EventHandler<Android.Content.DialogClickEventArgs> onClickEventHandler)
		{
			// The dialog is configured after Create rather than through the builder.
			// SetCancelable(false) stops Back and outside touches from closing it, so a button is
			// the only way out.
			Android.App.AlertDialog ad = new Android.App.AlertDialog.Builder(c).Create();
			ad.SetMessage(message);
			ad.SetCancelable(false);

			string t;

			// Information, and any value without its own case, uses the Information string.
			switch (title)
			{
			case MessageBoxTitle.Attention:
				t = c.Resources.GetString(Resource.String.strAttention);
				break;
			case MessageBoxTitle.Confirmation:
				t = c.Resources.GetString(Resource.String.strConfirmation);
				break;
			case MessageBoxTitle.Error:
				t = c.Resources.GetString(Resource.String.strError);
				break;
			case MessageBoxTitle.Information:
			default:
				t = c.Resources.GetString(Resource.String.strInformation);
				break;
			}

			ad.SetTitle(t);

			switch (buttonsMode)
			{
			case MessageBoxButtons.YesNo:
				// SetButton is the positive button and SetButton2 the negative one; AlertDialog
				// closes itself after either is pressed, whether or not a handler exists.
				ad.SetButton (c.Resources.GetString (Resource.String.strYes),
					delegate(Object a, Android.Content.DialogClickEventArgs b) {
						if (onClickEventHandler != null)
						{
							// The handler gets the Context c as sender, not the dialog, so a
							// caller tests e.Which against (int)DialogResult.Yes.
							onClickEventHandler (c, new Android.Content.DialogClickEventArgs ((int)DialogResult.Yes));
						}
					});
				
				ad.SetButton2 (c.Resources.GetString (Resource.String.strNo),
					delegate(Object a, Android.Content.DialogClickEventArgs b) {
						if (onClickEventHandler != null)
						{
							onClickEventHandler (c, new Android.Content.DialogClickEventArgs ((int)DialogResult.No));
						}
					});
								
				break;
			// Any mode other than YesNo gets a single OK button.
			default:
				ad.SetButton (c.Resources.GetString (Resource.String.strOK),
					delegate(Object a, Android.Content.DialogClickEventArgs b) {
						if (onClickEventHandler != null)
						{
							onClickEventHandler (c, new Android.Content.DialogClickEventArgs ((int)DialogResult.OK));
						}
					});
				break;
			}

			ad.Show();
		}

		public static float ConvertDpToPixel(Context c, float dp)
		{
			// DensityDpi is cast to int before a float division, so 240 dpi gives 1.5 and 16 dp
			// becomes 24 px; 160 dpi is the 1:1 baseline.
			float density = (int)c.Resources.DisplayMetrics.DensityDpi / 160f;
			return (dp * density);
		}

		public static void HideKeyboard(Android.App.Activity a)
		{
			// With no focused view there is no window token to pass, so nothing is hidden.
			if (a.CurrentFocus != null)
			{
		    	InputMethodManager inputMethodManager = (InputMethodManager) a.GetSystemService(Android.App.Activity.InputMethodService);
		    	inputMethodManager.HideSoftInputFromWindow(a.CurrentFocus.WindowToken, 0);
			}
		}

		public static void MakeEditTextReadOnly(Context c, EditText etControl)
		{
			// A null KeyListener stops typing, while code can still set the text.
			etControl.KeyListener = null;
			etControl.SetCursorVisible(false);
			etControl.SetBackgroundColor(c.Resources.GetColor(Resource.Color.cReadOnlyBackground));
		}

		public static void MakeTextLookReadOnly(Context c, TextView etControl)
		{
			// This one and the ImageView helper only change the background colour; the control's
			// behaviour stays as it was.
			etControl.SetBackgroundColor(c.Resources.GetColor(Resource.Color.cReadOnlyBackground));
		}

		public static void MakeImageViewLookReadOnly(Context c, ImageView etControl)
		{
			etControl.SetBackgroundColor(c.Resources.GetColor(Resource.Color.cReadOnlyBackground));
		}

	}
}
