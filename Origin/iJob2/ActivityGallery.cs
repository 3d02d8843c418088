/*
 * Shows the device's camera images in a grid and returns the tapped image's file name to the
 * calling activity. OnCreate builds the screen. OnBackgroundLoad fills _cameraImages, and
 * OnBackgroundLoadFinished binds the grid to that same list, so the grid is only usable after both
 * have run. A tap on an image or on Back goes through GoBack, which sets the activity result and
 * finishes. The job code travels through the saved-state bundle under the key "JobCode".
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;

namespace Origin.iJob2
{
    /// <summary>
    /// Declaring orientation and screen-size changes makes Android deliver rotation to this
    /// activity instead of recreating it, so the loaded grid survives a rotation.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ActivityGallery : iJobActivity
    {
        #region ViewState

        /// <summary>
        /// Holds the only value this screen saves across instance-state round trips.
        /// </summary>
        public struct PageState
        {
            public string JobCode;
        }

        #endregion

        #region Variables

        /// <summary>
        /// Image file names. A grid position is used directly as an index into this list, so the
        /// adapter must be built from this exact list.
        /// </summary>
        private List<string> _cameraImages;
        private GridView _gvImageGallery;
        private PageState _pageState;

        #endregion

        #region Methods (create,destroy)

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                // continue creating our activity
                this.OnCreate(bundle, "Gallery");
                if (!SetupScreen())
                {
                    // log failure to launch activity
                    AppLog.LogMessage(AppLog.LogMT.Error, "OnCreate", GetLastError());
                    // When setup fails, the log viewer is started before this activity finishes.
                    // The return stops any further work in OnCreate.
                    this.StartActivity(typeof(ActivityLogViewer));
                    Finish();
                    return;
                }
            }
            catch (System.Exception ex)
            {
                AppLog.LogException("OnCreate", ex);
                this.StartActivity(typeof(ActivityLogViewer));
                Finish();
            }
        }

        private bool SetupScreen()
        {
            try
            {
                if (!SetupContentView(Resource.Layout.ImageGallery))
                    return Failure("SetupScreen", GetLastError());

                if (!SetupTextView(Resource.Id.tvScreenTitle, Resource.String.Gallery))
                    return Failure("SetupScreen", GetLastError());

                if (!SetupSingleButton(Resource.Id.btnNavigateBack, NavigateBackButtonClick))
                    return Failure("SetupScreen", GetLastError());

                // The button is looked up again after SetupSingleButton wired its click, so that
                // it can be made visible and given the Back label.
                Button button = FindViewById<Button>(Resource.Id.btnNavigateBack);
                button.Visibility = Android.Views.ViewStates.Visible;
                button.Text = Resources.GetString(Resource.String.Back);
                button.Dispose();

                return true;
            }
            catch (System.Exception ex)
            {
                return Failure("SetupScreen", ex);
            }
        }

        // do all of our functionality in a background job

        protected override bool OnBackgroundLoad()
        {
            try
            {
                _cameraImages = OMMedia.GetCameraImages(this);
                return true;
            }
            catch (System.Exception ex)
            {
                return Failure("OnBackgroundLoad", ex);
            }
        }

        protected override bool OnBackgroundLoadFinished()
        {
            try
            {
                _gvImageGallery = (GridView) FindViewById(Resource.Id.gridview);
                // The handler reads _cameraImages[e.Position], which relies on the adapter below
                // being built from the same list in the same order.
                _gvImageGallery.ItemClick += GalleryItemSelected;
                _gvImageGallery.Adapter = new ImageGalleryAdapter(this, _cameraImages);

                return true;
            }
            catch (System.Exception ex)
            {
                return Failure("OnBackgroundLoadFinished", ex);
            }
        }

        /// <summary>
        /// _gvImageGallery is only assigned once the background load has finished, so it is still
        /// null when Finish runs after a setup failure. The adapter is read before the grid is
        /// disposed, then released through MyDispose.
        /// </summary>
        public override void Finish()
        {
            if (_gvImageGallery != null)
            {
                // Un-register view's event handlers
                ImageGalleryAdapter adapter = (ImageGalleryAdapter)_gvImageGallery.Adapter;
                _gvImageGallery.Dispose();
                adapter.MyDispose();
            }

            base.Finish();
        }

        /// <summary>
        /// A null or empty name gives Canceled with no data. Any other name gives Ok with the name
        /// in the "SelectedPhotoFilename" extra. On an exception this returns false, and both
        /// callers then log GetLastError.
        /// </summary>
        private bool GoBack(string selectedPhotoFilename)
        {
            try
            {
                // Build data to return
                if (string.IsNullOrEmpty(selectedPhotoFilename))
                    SetResult(Result.Canceled);

                else
                {
                    Intent intent = new Intent();
                    intent.PutExtra("SelectedPhotoFilename", selectedPhotoFilename);
                    SetResult(Result.Ok, intent);
                }
                Finish();
                return true;
            }
            catch (System.Exception ex)
            {
                return Failure("GoBack", ex);
            }
        }

        #endregion

        #region Methods (saved state)

        private void SaveUIState(PageState pageState, ref Android.OS.Bundle bundle)
        {
            bundle.PutString("JobCode", pageState.JobCode);
        }

        /// <summary>
        /// _pageState is reset on every call. With a null bundle, JobCode stays null and the
        /// caller's jobCode is left untouched.
        /// </summary>
        protected override bool OnRestoreUIState(Android.OS.Bundle bundle, ref string jobCode)
        {
            try
            {
                // clear the saved view data
                _pageState = new PageState();

                if (bundle != null)
                {
                    // restore view data
                    _pageState.JobCode = bundle.GetString("JobCode");
                    jobCode = _pageState.JobCode;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                return Failure("OnRestoreUIState", ex);
            }
        }

        protected override void OnSaveInstanceState(Android.OS.Bundle bundle)
        {
            // The base state is saved first, then JobCode is added to the same bundle, for
            // OnRestoreUIState to read back.
            base.OnSaveInstanceState(bundle);
            SaveUIState(_pageState, ref bundle);
        }

        #endregion

        #region Methods (event handling)

        private void NavigateBackButtonClick(object sender, EventArgs e)
        {
            // no image was selected, so return an empty result
            if (!GoBack(null))
                AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
        }

        private void GalleryItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position comes straight from the grid, so it matches the index into _cameraImages
            // that the adapter was built from.
            if (!GoBack(_cameraImages[e.Position]))
                AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
        }

        #endregion
    }
}
