using System;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Origin.iJob2
{
	/// <summary>
	/// EditText shows the text for editing with OK and Cancel; Label shows it read only with OK
	/// alone.
	/// </summary>
	public enum PopupDialogType
	{
		EditText,
		Label
	}

	/// <summary>
	/// The button that closed the popup.
	/// </summary>
	public enum PopupDialogResult
	{
		OK,
		Cancel
	}

	/// <summary>
	/// Carries how a PopupDialog was closed.
	/// </summary>
	public class CloseEventArgs : EventArgs
	{
		public PopupDialogResult Result;

		public CloseEventArgs(PopupDialogResult result)
		{
			Result = result;
		}
	}

	/// <summary>
	/// A small text popup (the job detail's running notes): the text is edited or only shown
	/// according to PopupType, and Close reports which button ended it. One instance is kept per
	/// screen and shown again with new text, so PopupType and Text can be set at any time before
	/// Show.
	/// </summary>
	public class PopupDialog : Dialog
	{
		private PopupDialogType _popupType = PopupDialogType.EditText;
		private EditText _etPopupText;
		private TextView _tvPopupText;
		private Button _btnPopupCancel;

		/// <summary>
		/// Raised after the popup has been dismissed by its OK or Cancel button. Text still holds
		/// what was shown or typed.
		/// </summary>
		public event EventHandler<CloseEventArgs> Close;

		public PopupDialog(Context context)
			: base(context)
		{
			// The no-title feature must be requested before SetContentView.
			RequestWindowFeature((int)WindowFeatures.NoTitle);
			SetContentView(Resource.Layout.PopupDialog);
			// Only the buttons end the popup, so Close is raised on every way out.
			SetCancelable(false);

			_etPopupText = (EditText)FindViewById(Resource.Id.etPopupText);
			_tvPopupText = (TextView)FindViewById(Resource.Id.tvPopupText);

			Button btnPopupOK = (Button)FindViewById(Resource.Id.btnPopupOK);
			btnPopupOK.Click += delegate { ClosePopup(PopupDialogResult.OK); };
			btnPopupOK.Dispose();

			_btnPopupCancel = (Button)FindViewById(Resource.Id.btnPopupCancel);
			_btnPopupCancel.Click += delegate { ClosePopup(PopupDialogResult.Cancel); };

			PopupType = PopupDialogType.EditText;
		}

		public PopupDialogType PopupType
		{
			get
			{
				return _popupType;
			}
			set
			{
				_popupType = value;

				// A label has nothing to cancel, so it offers OK alone.
				bool editable = (value == PopupDialogType.EditText);
				_etPopupText.Visibility = editable ? ViewStates.Visible : ViewStates.Gone;
				_tvPopupText.Visibility = editable ? ViewStates.Gone : ViewStates.Visible;
				_btnPopupCancel.Visibility = editable ? ViewStates.Visible : ViewStates.Gone;
			}
		}

		/// <summary>
		/// Set into both views, so a later change of PopupType shows the same text; read from the
		/// view that the current PopupType shows.
		/// </summary>
		public string Text
		{
			get
			{
				return (_popupType == PopupDialogType.EditText) ? _etPopupText.Text : _tvPopupText.Text;
			}
			set
			{
				_etPopupText.Text = value;
				_tvPopupText.Text = value;
			}
		}

		private void ClosePopup(PopupDialogResult result)
		{
			Dismiss();

			if (Close != null)
			{
				Close(this, new CloseEventArgs(result));
			}
		}
	}
}
