/*
 * Runs a landscape camera activity that reads barcodes from live preview frames and returns the
 * first decoded text to whoever started it. OnCreate stacks the CameraPreview, two mask views
 * (full-screen and a narrow line band) and the button overlay, then queues BackgroundLoad, which
 * initialises global data and, back on the UI thread, restores the saved scan mode. OnResume opens
 * the camera and hands it to CameraPreview, whose SurfaceChanged starts the preview, the per-frame
 * callback and an autofocus loop that OnAutoFocus re-arms every second. Each frame goes to
 * ScanImageForBarcode, which crops to the visible mask, tries ZBar and then ZXing Data Matrix, and
 * on a hit returns the text under ScanResult with Result.Ok and finishes. OnPause releases the
 * camera so that OnResume can open it again.
 */
using Android.App;
using Android.Content.PM;
using Java.IO;
using System.Collections.Generic;
using Net.Sourceforge.Zbar;
using System;
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.Views;
using Android.OS;
using Android.Util;
using Android.Widget;
using System.Linq;

namespace Origin.iJob2
{
    /// <summary>
    /// The landscape lock keeps the view's width and height in the same orientation as the camera's
    /// preview sizes, so the aspect-ratio matching in CameraPreview and the crop scaling in
    /// ScanImageForBarcode compare like with like.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Landscape )]
	public class ActivityBarcodeScannerOverlay : Activity, Android.Hardware.Camera.IPreviewCallback, Android.Hardware.Camera.IAutoFocusCallback
	{
        /// <summary>
        /// Loads the native iconv library once per process, before any instance exists; a failure
        /// to load is only logged, so the activity still starts.
        /// </summary>
        static ActivityBarcodeScannerOverlay()
        {
            try
            {
                Java.Lang.JavaSystem.LoadLibrary("iconv");
            }
            catch (Java.Lang.UnsatisfiedLinkError e)
            {
                AppLog.LogException("ZBarOverlayScannerActivity", e);
            }
        }

        /// <summary>
        /// Size of the line-scan band in density-independent pixels; PreviewPerformedGlobalLayout
        /// converts it to pixels and centres it on the preview area.
        /// </summary>
        const int LineScanCropAreaDipHeight = 40;
        const int LineScanCropAreaDipWidth = 400;
        /// <summary>
        /// Used in OnDraw as the half-length of each crosshair arm, so each arm spans twice this
        /// many dp.
        /// </summary>
        const float CrossHairWidthDip = 10;
        public enum ScanMode { FullScreen, LineScan }

        private CameraPreview mPreview = null;
        /// <summary>
        /// Owned by this activity between OnResume, which opens it, and OnPause, which releases it
        /// and sets it back to null; every camera call outside that window depends on this field
        /// being non-null.
        /// </summary>
        private Android.Hardware.Camera mCamera = null;
        private ImageScanner mZBarScanner = null;
        private Android.OS.Handler mAutoFocusHandler = null;
        private Button cancelButton = null;
        private Button toggleTorchButton = null;
        private Button toggleModeButton = null;
        private BarcodeScannerTransparancyView fullScreenTransView = null;
        private BarcodeScannerTransparancyView lineScanTransView = null;
        private LinearLayout buttons_view = null;
        /// <summary>
        /// Read by the delayed autofocus runnable; once StopCamera or OnPause clears it, the loop
        /// stops re-arming itself.
        /// </summary>
        private bool mPreviewing = true;
        private PageState _pageState;
        private LinearLayout.LayoutParams layoutParams = null;
        private View zbarOverlay = null;
        /// <summary>
        /// Kept in a field so Finish can unregister the same instance it registered in OnCreate.
        /// </summary>
        private MyGlobalLayoutListener _globalLayoutListener = null;
        private ZXing.BarcodeReaderGeneric _zxingReader = null;
        /// <summary>
        /// Intent extra keys: ScanModes is an optional int array of ZBar symbol ids to enable, and
        /// ScanResult carries the decoded text back in the result intent.
        /// </summary>
        public const string ScanModes = "SCAN_MODES";
        public const string ScanResult = "SCAN_RESULT";

        /// <summary>
        /// Backed by global data rather than by this instance, so the chosen mode outlives the
        /// activity and is restored the next time the scanner opens.
        /// </summary>
        private ScanMode SavedScanMode 
        { 
            get
            {
                return Glob.GData.CurrentBarcodeScanMode;
            }
            set
            {
                Glob.GData.CurrentBarcodeScanMode = value;
            }
        }

        //***********************
        // Lifecycle Methods
        //***********************

        protected override void OnCreate(Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);

				// Without a camera feature the activity finishes as cancelled before any view or
				// scanner is created; CancelRequest and Finish tolerate the still-null fields.
				if (!IsCameraAvailable())
				{
					CancelRequest ();
					return;
				}

				RequestWindowFeature(WindowFeatures.NoTitle);
				Window.AddFlags(WindowManagerFlags.Fullscreen);

				// Created on the UI thread, so the delayed autofocus runnables posted by
				// OnAutoFocus run on the UI thread as well.
				mAutoFocusHandler = new Android.OS.Handler ();

				//
				// Setup our camera scanners
				//
				if ( !SetupScanners() )
				{
					// SetupScanners reports failure through the error store, so its last message
					// becomes the exception text that the catch below logs.
					throw new Exception (GetLastError ());
				}

				//
				// Create our Preview view and set it as the content of our activity.
				//
				mPreview = new CameraPreview (this, this, this);
				// The preview is the base content view; every later AddContentView call stacks on
				// top of it, so the two masks draw over the camera image and the inflated overlay,
				// added last, stays on top for touches.
				SetContentView(mPreview);

				layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
				zbarOverlay = LayoutInflater.FromContext(this).Inflate(Resource.Layout.AmberUI_CaptureScreen_Barcode, null);
				fullScreenTransView = new BarcodeScannerTransparancyView(this, null);
				// Both mask views fill the window and stay without a crop rect until the first
				// global layout, so neither draws anything until PreviewPerformedGlobalLayout
				// runs.
				this.AddContentView(fullScreenTransView, layoutParams );

                lineScanTransView = new BarcodeScannerTransparancyView(this, null);
                this.AddContentView(lineScanTransView, layoutParams);

				cancelButton = (Button) zbarOverlay.FindViewById(Resource.Id.btnSetting );
				cancelButton.Click += new EventHandler (CancelButtonPressed);  
				toggleTorchButton  = (Button) zbarOverlay.FindViewById ( Resource.Id.btnFlash );
				toggleTorchButton.Click += new EventHandler (ToggleTorchButtonPressed);
				buttons_view = zbarOverlay.FindViewById<LinearLayout>(Resource.Id.scan_button_bar);

                // A listener is needed so we can get the layout transform of our preview camera
                _globalLayoutListener = new MyGlobalLayoutListener(this);
                mPreview.ViewTreeObserver.AddOnGlobalLayoutListener(_globalLayoutListener);

                toggleModeButton = (Android.Widget.Button) zbarOverlay.FindViewById (Resource.Id.btnSave);
				toggleModeButton.Click += new EventHandler (ToggleModeButtonPressed);
				// Kept unclickable until BackgroundLoadFinished has applied the saved mode, so the
				// toggle cannot act before the global data behind SavedScanMode is initialised.
				toggleModeButton.Clickable = false;
				this.AddContentView( zbarOverlay, layoutParams );

				// BackgroundLoad will also set the Scan Mode once it's loaded
				System.Threading.ThreadPool.QueueUserWorkItem(o => BackgroundLoad(bundle));
			}
			catch ( Exception ev )
			{
				AppLog.LogException ("OnCreate", ev);
                // A startup failure opens the log viewer on top of this activity; the activity
                // itself is not finished here.
                StartActivity(typeof(ActivityLogViewer));
			}
        }

        //***********************
        // The methods and members for handling the user interface of this activity and dialog.
        //***********************
        public void PreviewPerformedGlobalLayout(object s, EventArgs e)
        {
            try
            {
                // Runs on every global layout of the preview, so both crop rects follow the
                // centred child SurfaceView whenever it moves; the full-screen mask uses the
                // child's bounds exactly, leaving only the letterbox bars shaded.
                Rect previewAreaLayout = mPreview.GetPreviewAreaLayout();
                if (previewAreaLayout == null)
                {
                    throw new Exception("Failed to get Camera Preview Area rectangle");
                }

                //
                // We use the view fullScreenTransView to draw the transparent masked areas of our things
                //
                fullScreenTransView.CropAreaRect = new Rect(previewAreaLayout.Left, previewAreaLayout.Top, previewAreaLayout.Right, previewAreaLayout.Bottom);

                //
                // If we're in the line scan mode, everything should be setup but we now know
                // know our preview area!  We need to set the bottom/top crop area of our 
                // line scan image.
                //
                DisplayMetrics metrics = new DisplayMetrics();
                WindowManager.DefaultDisplay.GetMetrics(metrics);

                // ApplyDimension multiplies the dp value by the display density, and the result is
                // rounded to whole pixels, so at density 1.5 the 40 dp height becomes 60 px.
                int cropAreaDipPixelHeight = (int)Math.Round(TypedValue.ApplyDimension(ComplexUnitType.Dip, LineScanCropAreaDipHeight, metrics), MidpointRounding.AwayFromZero);
                int cropAreaDipPixelWidth = (int)Math.Round(TypedValue.ApplyDimension(ComplexUnitType.Dip, LineScanCropAreaDipWidth, metrics), MidpointRounding.AwayFromZero);

                // Centres the line-scan band on the preview area. At density 2 the band is 800 x
                // 80 px, so for a 1280 x 720 preview area at 0,0 it is left 240, top 320, right
                // 1040, bottom 400.
                int lineScanTop = previewAreaLayout.Top + (previewAreaLayout.Bottom - previewAreaLayout.Top) / 2 - cropAreaDipPixelHeight / 2;
                int lineScanBottom = lineScanTop + cropAreaDipPixelHeight;
                int lineScanLeft = previewAreaLayout.Left + (previewAreaLayout.Right - previewAreaLayout.Left) / 2 - cropAreaDipPixelWidth / 2;
                int lineScanRight = lineScanLeft + cropAreaDipPixelWidth;

                // The band is computed in every mode, so switching to line scan later needs no new
                // layout pass.
                lineScanTransView.CropAreaRect = new Rect(lineScanLeft, lineScanTop, lineScanRight, lineScanBottom);
            }
            catch ( Exception ev )
            {
                AppLog.LogException("PreviewPerformedGlobalLayout", ev);
            }
        }

        /// <summary>
        /// Detaching the preview first means later surface callbacks see a null camera and do
        /// nothing; the torch is switched off while the camera is still open, because
        /// DisableTorchMode needs mCamera, and Release comes only after preview and callbacks have
        /// stopped.
        /// </summary>
        protected override void OnPause ()
		{
			try 
			{
				if (mCamera != null)
				{
					//
					// Because the Camera object is a shared resource, it's very
					// important to release it when the activity is paused.
					//
					if (mPreview != null) mPreview.SetCamera(null);
                    mCamera.CancelAutoFocus();
                    mCamera.SetPreviewCallback(null);
                    mCamera.StopPreview();
                    DisableTorchMode();
					mCamera.Release();
					// Clearing this flag before the field goes null stops any autofocus runnable
					// that is already queued from calling into the released camera.
					mPreviewing = false;
                    mCamera.Dispose();
					mCamera = null;
				}
				base.OnPause();
			}
			catch ( Exception ev )
			{
				AppLog.LogException ("OnPause", ev);
			}
		}

        protected override void OnResume ()
		{
			try
			{
				base.OnResume ();

				// Camera.Open with no argument opens the first back-facing camera and returns null
				// when there is none, in which case the activity finishes as cancelled.
				mCamera = Android.Hardware.Camera.Open ();
				if (mCamera == null)
				{
					CancelRequest ();
					return;
				}
                mPreviewing = true;

				// SetCamera only stores the camera and requests a layout; the preview itself is
				// started later from SurfaceChanged once the surface has a size.
				mPreview.SetCamera (mCamera);

				//
				// Hide our toggleTorchButton if our device doesn't support torch mode
				//
				toggleTorchButton.Visibility = (IsTorchModeSupported()) ? ViewStates.Visible : ViewStates.Gone;
			}
			catch ( Exception ev )
			{
				AppLog.LogException ("OnResume", ev);
			}
        }

        /// <summary>
        /// Every field is null-checked because CancelRequest can reach Finish from OnCreate before
        /// the views exist, and because Finish can run more than once, for example after a scan
        /// result.
        /// </summary>
        public override void Finish()
        {
            try
            {
                // Need to remove our listener, otherwise it will leak
                if ( mPreview != null ) mPreview.ViewTreeObserver.RemoveGlobalOnLayoutListener(_globalLayoutListener);

                base.Finish();

                // These disposals release the managed wrappers of views that were already handed
                // to the window; they run after base.Finish has begun closing the activity.
                if ( cancelButton != null ) cancelButton.Dispose();
                if ( toggleTorchButton != null ) toggleTorchButton.Dispose();
                if (toggleModeButton != null) toggleModeButton.Dispose();
                if ( fullScreenTransView != null ) fullScreenTransView.Dispose();
                if ( lineScanTransView != null ) lineScanTransView.Dispose();
                if ( buttons_view != null ) buttons_view.Dispose();
                if ( layoutParams != null ) layoutParams.Dispose();
                if ( zbarOverlay != null ) zbarOverlay.Dispose();
            }
            catch ( Exception ev )
            {
                AppLog.LogException("Finish", ev);
            }
        }

		/// <summary>
		/// Used where no camera has been opened yet, so unlike CancelButtonPressed it does not stop
		/// the camera.
		/// </summary>
		public void CancelRequest()
		{
			try
			{
				SetResult (Result.Canceled);
				Finish ();
			}
			catch ( Exception ev )
			{
				AppLog.LogException ("CancelRequest", ev);
			}
        }

        private void CancelButtonPressed(object sender, EventArgs e)
        {
            try
            {
                // Stopping the preview callback first keeps further frames from reaching
                // ScanImageForBarcode and setting a success result after the cancel.
                StopCamera();
                SetResult(Result.Canceled);
                Finish();
            }
            catch (Exception ev)
            {
                AppLog.LogException("CancelButtonPressed", ev);
            }
        }


        private void ToggleModeButtonPressed(object sender, EventArgs e)
        {
            try
            {
                // Flips between the two modes; ScanImageForBarcode reads SavedScanMode on every
                // frame, so the next frame already uses the other mask's crop.
                ScanMode mode = (this.SavedScanMode == ScanMode.FullScreen) ? ScanMode.LineScan : ScanMode.FullScreen;
                this.SavedScanMode = mode;
                SetScanModeUI(mode);
            }
            catch (Exception ev)
            {
                AppLog.LogException("ToggleModeButtonPressed", ev);
            }
        }

		/// <summary>
		/// True only when the device reports a flash, the camera is open and torch is among its
		/// flash modes; before OnResume or after OnPause, when mCamera is null, it returns false.
		/// </summary>
		private bool IsTorchModeSupported()
		{
			try
			{
                bool returnVal = false;

                if (this.PackageManager.HasSystemFeature(PackageManager.FeatureCameraFlash))
                {
                    if (mCamera != null)
                    {
                        Android.Hardware.Camera.Parameters cameraParams = mCamera.GetParameters();
                        if (cameraParams.SupportedFlashModes.Contains(Android.Hardware.Camera.Parameters.FlashModeTorch))
                            returnVal = true;
                    }
                }

                return returnVal;
			}
			catch ( Exception ev )
			{
				AppLog.LogException ("IsTorchModeSupported", ev);
				return false;
			}
		}

		/// <summary>
		/// Called from OnPause while the camera is still open; on devices without torch support it
		/// does nothing.
		/// </summary>
		private void DisableTorchMode ()
		{
			try
			{
				if (this.IsTorchModeSupported())
				{
					Android.Hardware.Camera.Parameters cameraParams = mCamera.GetParameters();

					cameraParams.FlashMode = Android.Hardware.Camera.Parameters.FlashModeOff;
					mCamera.SetParameters(cameraParams);
				}
			}
			catch ( Exception ev )
			{
				AppLog.LogException ("DisableTorchMode", ev);
			}
		}

		private void ToggleTorchButtonPressed(object sender, EventArgs e)
		{
			try
			{
				if (this.IsTorchModeSupported())
				{
					Android.Hardware.Camera.Parameters cameraParams = mCamera.GetParameters();
					// Any flash mode other than torch, including auto or on, counts as off here,
					// so the first press always switches the torch on.
					if (cameraParams.FlashMode == Android.Hardware.Camera.Parameters.FlashModeTorch)
					{
						cameraParams.FlashMode = Android.Hardware.Camera.Parameters.FlashModeOff;														
						mCamera.SetParameters(cameraParams);
					}
					else
					{
						cameraParams.FlashMode = Android.Hardware.Camera.Parameters.FlashModeTorch;
						mCamera.SetParameters(cameraParams);
					}
				}
			}
			catch ( Exception ev )
			{
				AppLog.LogException ("ToggleTorchButtonPressed", ev);
			}
		}

        /// <summary>
        /// Always replaces the page state; jobCode is only assigned when a bundle exists, otherwise
        /// the caller's value (null from BackgroundLoad) stays as it was.
        /// </summary>
        protected Boolean OnRestoreUIState(Bundle bundle, ref string jobCode )
        {
            try
            {
                _pageState = new PageState();

                if (bundle != null)
                {
                    _pageState.JobCode = bundle.GetString("JobCode");
                    jobCode = _pageState.JobCode;
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("OnRestoreUIState", ev);
            }
        }

        /// <summary>
        /// PageState is a struct, so the save never meets a null state; before BackgroundLoad has
        /// run, JobCode is simply null and is saved as null.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle bundle)
        {
            try
            {
                base.OnSaveInstanceState(bundle);
                bundle.PutString("JobCode", _pageState.JobCode);
            }
            catch (Exception ev)
            {
                AppLog.LogException("OnSaveInstanceState", ev);
            }
        }

        /// <summary>
        /// The two mask views are mutually exclusive: exactly one is visible, and it is the same
        /// one ScanImageForBarcode uses for its crop.
        /// </summary>
        private void SetScanModeUI ( ScanMode mode )
		{
			try
			{
                int stringId;
                switch (mode)
                {
                    case ScanMode.FullScreen:
                        fullScreenTransView.Visibility = ViewStates.Visible;
                        lineScanTransView.Visibility = ViewStates.Gone;
                        stringId = Resource.String.amber_button_fullscan;
                        break;
                    case ScanMode.LineScan:
                        fullScreenTransView.Visibility = ViewStates.Gone;
                        lineScanTransView.Visibility = ViewStates.Visible;
                        stringId = Resource.String.amber_button_linescan;
                        break;
                    default:
                        // An enum value outside the two cases lands in the catch below, so it is
                        // logged and the visibility and hint stay as they were.
                        throw new Exception("Unhandled Scan Mode '" + mode.ToString());
                }
				TextView txtHint = (TextView) zbarOverlay.FindViewById ( Resource.Id.txtSettingTitle );
                txtHint.Text = this.Resources.GetString(stringId);
                txtHint.Dispose();
			}
			catch ( Exception ev )
			{
				AppLog.LogException ("SetScanModeUI", ev);
			}
		}

		/// <summary>
		/// Records the error through ErrorMessage and returns its result, which callers pass on as
		/// their own bool result.
		/// </summary>
		protected bool Failure ( string funcName, Exception ev)
		{
			return ErrorMessage.Failure (funcName, ev);
		}

		public string GetLastError()
		{
			return ErrorMessage.GetLastError ();
		}

		/// <summary>
		/// Runs on a thread-pool thread, so every UI change is posted back through RunOnUiThread. A
		/// saved-instance bundle wins over the launch intent's extras, so after the activity is
		/// recreated the saved JobCode is used rather than the original one.
		/// </summary>
		private void BackgroundLoad( Bundle bundle )
		{
			try
			{
                Bundle extras = null;
                string jobCode = null;

                if (bundle == null)
				{
					if ( Intent != null ) 
					{
						extras = Intent.Extras;
					}
				}
				else 
				{
					extras = bundle;
				}

				if (!OnRestoreUIState(extras, ref jobCode))
				{
					AppLog.LogMessage (AppLog.LogMT.Error, "BackgroundLoad", GetLastError ());
					RunOnUiThread (()=>{ BackgroundLoadFinished(false); });
					return;
				}

				// Global initialisation uses the restored job code, which may be null when neither
				// the bundle nor the intent carried one.
				Glob.GInit (Application, jobCode);

				RunOnUiThread (()=>{ BackgroundLoadFinished(true); });
			}
			catch ( Exception ev )
			{
				AppLog.LogException ("BackgroundLoad", ev);
				RunOnUiThread (()=>{ BackgroundLoadFinished(false); });
			}
		} 

		/// <summary>
		/// Runs on the UI thread after BackgroundLoad; a failed load opens the log viewer and
		/// closes the scanner, while a successful one applies the saved mode and only now enables
		/// the mode toggle.
		/// </summary>
		private void BackgroundLoadFinished(bool success)
		{
			try
			{
                // We want to leave when our work has failed.
				if (!success)
				{
                    StartActivity(typeof(ActivityLogViewer));
                    Finish();
                    return;
				}

                // Setup our last scan mode
                SetScanModeUI(this.SavedScanMode);
                toggleModeButton.Clickable = true;
			}
			catch ( Exception ev )
			{
				AppLog.LogException ("BackgroundLoadFinished", ev);
                StartActivity(typeof(ActivityLogViewer));
                Finish();
			}
		}


        /// <summary>
        /// Must run before the preview starts delivering frames, since ScanImageForBarcode uses
        /// both readers without null checks.
        /// </summary>
        public bool SetupScanners ()
		{
			try
			{
                mZBarScanner = new ImageScanner ();
				// With a density of 3 in each direction, ZBar scans every third pixel row and
				// column instead of every one.
				mZBarScanner.SetConfig (0, Config.X_Density, 3);
				mZBarScanner.SetConfig (0, Config.Y_Density, 3);

				//
				// Support barcode symbol specification
				//
				int[] zBarScanModes = Intent.GetIntArrayExtra (ScanModes);
				if (zBarScanModes != null)
				{
					// Symbol id 0 addresses every symbology, so a caller-supplied list first
					// disables all of them and then enables only the listed ids; an empty array
					// leaves every symbology off, while a missing extra keeps ZBar's defaults.
					mZBarScanner.SetConfig (0, Config.Enable, 0);
					foreach (int mode in zBarScanModes)
					{
						mZBarScanner.SetConfig (mode, Config.Enable, 1);
					}
				}

				//
				// Supporting ZXing DataMatrix scanner
				//
				_zxingReader = new ZXing.BarcodeReaderGeneric ();
				// ZXing is limited to Data Matrix and acts only as the fallback when ZBar finds
				// nothing in a frame.
				_zxingReader.Options.PossibleFormats = new List<ZXing.BarcodeFormat> {
					ZXing.BarcodeFormat.DATA_MATRIX
				};

				return true;
			}
			catch(Exception ev)
			{
				return Failure ("SetupScanners", ev);
			}
		}

		/// <summary>
		/// Only asks the package manager whether the device reports a camera feature; the camera is
		/// opened later in OnResume.
		/// </summary>
		public bool IsCameraAvailable()
		{
			try
			{
				//
				// Check for camera hardware
				//
				PackageManager pm = this.PackageManager;
				return pm.HasSystemFeature(PackageManager.FeatureCamera );
			}
			catch ( Exception ev )
			{
				AppLog.LogException ("IsCameraAvailable", ev); 
				return false;
			}
		}

		/// <summary>
		/// Leaves the camera open; OnPause still releases it later, and clearing mPreviewing ends
		/// the autofocus loop.
		/// </summary>
		private void StopCamera ()
		{
			try
			{
				mCamera.CancelAutoFocus ();
				mCamera.SetPreviewCallback (null);
				mCamera.StopPreview ();
				mPreviewing = false;
			}
			catch ( Exception ev )
			{
				AppLog.LogException("StopCamera", ev);
			}
		}

        /// <summary>
        /// A failed scan is logged with the last recorded error and the method returns, so the next
        /// frame is scanned as usual.
        /// </summary>
        public void OnPreviewFrame(byte[] data, Android.Hardware.Camera camera)
		{
			try
			{
				if (!ScanImageForBarcode(data, camera ))
				{
					AppLog.LogMessage (AppLog.LogMT.Error, "OnPreviewFrame", GetLastError ());
				}
			}
			catch ( Exception ev) 
			{
				AppLog.LogException("OnPreviewFrame", ev);
			}
		}

        public bool ScanImageForBarcode(byte[] imageBytes, Android.Hardware.Camera camera)
		{
			Image image = null;
			try
			{
				// After a successful read has called Finish, frames still arriving are ignored and
				// reported as success so they are not logged as errors.
				if (IsFinishing)
				{
					return true;
				}

				Android.Hardware.Camera.Parameters parameters = camera.GetParameters ();
				Android.Hardware.Camera.Size size = parameters.PreviewSize;

				//
				// Scan the image.  Right now we're doing it on the UI thread
				//
				Android.Graphics.Rect previewAreaLayout = mPreview.GetPreviewAreaLayout();
				// Y800 makes ZBar read the buffer as one 8-bit luminance value per pixel, so only
				// the first width times height bytes of the frame are used.
				image = new Image (size.Width, size.Height, "Y800");
				image.SetData(imageBytes);

				//
				// Setup our crop area
				//
				BarcodeScannerTransparancyView cropArea = (this.SavedScanMode == ScanMode.FullScreen) ? fullScreenTransView : lineScanTransView;
				// The active mask is in view pixels; it is taken relative to the preview child's
				// top-left corner and scaled from the child's size to the preview image's size.
				int cropLeft = (cropArea.CropAreaRect.Left - previewAreaLayout.Left) * size.Width / previewAreaLayout.Width();
				int cropTop = (cropArea.CropAreaRect.Top - previewAreaLayout.Top) * size.Height / previewAreaLayout.Height();
				// Multiplying before dividing keeps integer precision. With the band from the
				// layout example (left 240, top 320, 800 x 80 px in a 1280 x 720 area at 0,0) and
				// a 1920 x 1080 preview size, the crop is left 360, top 480, width 1200, height
				// 120.
				int cropWidth = (cropArea.CropAreaRect.Right - cropArea.CropAreaRect.Left) * size.Width / previewAreaLayout.Width();
				int cropHeight = (cropArea.CropAreaRect.Bottom - cropArea.CropAreaRect.Top) * size.Height / previewAreaLayout.Height();

				image.SetCrop(cropLeft, cropTop, cropWidth, cropHeight);

				//
				// First try the ZBar Scanner
				//
				int scanResult = mZBarScanner.ScanImage(image);
				// ZBar returns the number of symbols it found, so any non-zero count means there
				// is a result set to walk.
				if (scanResult != 0)
				{
					SymbolSet syms = mZBarScanner.Results;
					Symbol sym;
					global::Java.Util.IIterator iter = syms.Iterator();
					// The Java iterator is walked by hand, and the first symbol with non-empty
					// data wins; later symbols in the same frame are ignored.
					Java.Lang.Object next = iter.HasNext ? iter.Next() : null;
					while (next != null)
					{
						sym = Android.Runtime.Extensions.JavaCast<Symbol>(next);
						string  result = sym.Data;
						if (!string.IsNullOrEmpty(result)) 
						{
							// The camera is stopped before the result is set, so no later frame
							// can replace it before Finish completes.
							StopCamera();
							Intent dataIntent = new Intent();
							dataIntent.PutExtra(ScanResult, result);
							SetResult(Result.Ok, dataIntent);
							Finish();
							break;
						}
						next = iter.HasNext ? iter.Next() : null;
					}
				}
				else
				{
					//
					// Attempt a ZXING barcode read
					//
					ZXing.Result zxingResult = _zxingReader.Decode(imageBytes, size.Width, size.Height, ZXing.RGBLuminanceSource.BitmapFormat.Unknown);
					// ZXing is given the whole frame buffer, not the ZBar crop, so a Data Matrix
					// code outside the visible mask can still be read.
					if (zxingResult != null && !string.IsNullOrEmpty(zxingResult.Text)) 
					{
						StopCamera();

						Intent dataIntent = new Intent();
						dataIntent.PutExtra(ScanResult, zxingResult.Text);
						SetResult(Result.Ok, dataIntent);
						Finish();
					}
				}
			
				//
				// Memory Management.  This is very important for performance (respawning Previews)!
				//
				imageBytes = null;
				// The native image is destroyed on every frame, and the catch below does the same,
				// so no ZBar image outlives the call whichever way it ends.
				image.SetData(null);
				image.Destroy ();
				image = null;

				return true;
			}
			catch ( Exception ev )
			{
                //
                // Memory Management.  This is very important for performance (respawning Previews)!
                //
                if (image != null)
                {
                    // Cleanup on the failure path matches the success path, so a failed frame
                    // leaves no native image behind.
                    image.SetData(null);
                    image.Destroy();
                    image = null;
                }
                return Failure ("ScanImageForBarcode", ev);
			}
		}

		/// <summary>
		/// Whether or not focusing succeeded, another autofocus is requested one second later,
		/// forming a loop that SurfaceChanged starts and that ends once mCamera is null or
		/// mPreviewing is false.
		/// </summary>
		public void OnAutoFocus(bool success, Android.Hardware.Camera camera)
		{
			try
			{
				mAutoFocusHandler.PostDelayed(new Java.Lang.Runnable(delegate {
					if ((mCamera != null) && (mPreviewing))
					{
						mCamera.AutoFocus(this);
					}
				}), 1000);
			}
			catch ( Exception ev )
			{
				AppLog.LogException ("OnAutoFocus", ev);
			}
		}

		//************
		// Nested Classes
		//************

		class CameraPreview : ViewGroup, ISurfaceHolderCallback
		{
			/// <summary>
			/// CameraPreview is a ViewGroup wrapping a single SurfaceView, which it centres at the
			/// camera's aspect ratio instead of stretching it; it picks the preview size during
			/// measure and starts the camera once the surface has a size.
			/// </summary>
			private SurfaceView mSurfaceView;
			private ISurfaceHolder mHolder;
			private Android.Hardware.Camera.Size mPreviewSize;
			private IList<Android.Hardware.Camera.Size> mSupportedPreviewSizes;
			private Android.Hardware.Camera mCamera;
			private Android.Hardware.Camera.IPreviewCallback mPreviewCallback;
			private Android.Hardware.Camera.IAutoFocusCallback mAutoFocusCallback;

			/// <summary>
			/// Both callbacks are the activity itself; they are stored here and only attached to
			/// the camera in SurfaceChanged.
			/// </summary>
			public CameraPreview(Context context, Android.Hardware.Camera.IPreviewCallback previewCallback, Android.Hardware.Camera.IAutoFocusCallback autoFocusCb ) : base(context)
			{
				try
				{
					mPreviewCallback = previewCallback;
					mAutoFocusCallback = autoFocusCb;

					// Create our Preview view and set it as the content of our activity.
					mSurfaceView = new SurfaceView (context);
					AddView (mSurfaceView);

					// Install a SurfaceHolder.Callback so we get notified when the
					// underlying surface is created and destroyed.
					mHolder = mSurfaceView.Holder;
					mHolder.AddCallback (this);
					// The holder callback registered here is what drives SurfaceCreated,
					// SurfaceChanged and SurfaceDestroyed below.
					mHolder.SetType (SurfaceType.PushBuffers);

				}
				catch ( Exception ev )
				{
					AppLog.LogException ("CameraPreview", ev);
				}
			}

			/// <summary>
			/// Returns the centred child's bounds in this view's coordinates, or null before the
			/// child exists or on error; the mask views draw these coordinates directly, and the
			/// crop scaling in ScanImageForBarcode divides by their width and height.
			/// </summary>
			public Rect GetPreviewAreaLayout()
			{
				try
				{
					if (ChildCount > 0)
					{
						Android.Views.View child = GetChildAt (0);
						return new Rect (child.Left, child.Top, child.Right, child.Bottom );
					}
				}
				catch ( Exception ev )
				{
					AppLog.LogException ("GetPreviewAreaLayout", ev);
					return null;
				}
				return null;
			}

			/// <summary>
			/// A null camera just detaches the preview, as OnPause does; a real one refreshes the
			/// supported sizes and requests a layout so OnMeasure picks a preview size from them.
			/// </summary>
			public void SetCamera ( Android.Hardware.Camera camera )
			{
				try
				{
					mCamera = camera;
					if (mCamera != null)
					{
						mSupportedPreviewSizes = mCamera.GetParameters().SupportedPreviewSizes;
						this.RequestLayout ();
					}
				}
				catch ( Exception ev )
				{
					AppLog.LogException ("SetCamera", ev);
				}

			}

			/// <summary>
			/// The view takes all the space its parent allows, and that full size is the target
			/// when choosing a preview size, not the child's own measurements.
			/// </summary>
			protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
			{
				try
				{
					// We purposely disregard child measurements because act as a
					// wrapper to a SurfaceView that centers the camera preview instead
					// of stretching it.
					int width = ResolveSize (this.SuggestedMinimumWidth, widthMeasureSpec);
					int height = ResolveSize (this.SuggestedMinimumHeight, heightMeasureSpec);
					SetMeasuredDimension (width, height);

					if (mSupportedPreviewSizes != null)
					{
						mPreviewSize = GetOptimalPreviewSize (mSupportedPreviewSizes, width, height);
					}
				}
				catch ( Exception ev )
				{
					AppLog.LogException ("OnMeasure", ev);
				}
			}

			protected override void OnLayout (bool changed, int l, int t, int r, int b)
			{
				try
				{
					if (changed && ChildCount > 0)
					{
						// Center the child SurfaceView within the parent.
						Android.Views.View child = GetChildAt (0);
						int width = r - l;
						int height = b - t;

						int previewWidth = width;
						int previewHeight = height;
						if (mPreviewSize != null)
						{
							previewWidth = mPreviewSize.Width;
							previewHeight = mPreviewSize.Height;
						}

						// Compares aspect ratios without division. For a 1920 x 1080 view and a
						// 640 x 480 preview, 1920*480 > 1080*640, so the child is 1440 px wide and
						// placed at 240,0,1680,1080; otherwise it spans the full width and is
						// centred vertically.
						if (width * previewHeight > height * previewWidth)
						{
							int scaledChildWidth = previewWidth * height / previewHeight;
							child.Layout ((width - scaledChildWidth) / 2, 0, (width + scaledChildWidth) / 2, height);
						} 
						else
						{
							int scaledChildHeight = previewHeight * width / previewWidth;
							child.Layout (0, (height - scaledChildHeight) / 2, width, (height + scaledChildHeight) / 2);
						}
					}
				}
				catch ( Exception ev )
				{
					AppLog.LogException ("OnLayout", ev);
				}
			}

			public void SurfaceCreated(ISurfaceHolder holder)
			{
				try 
				{
					// The Surface has been created, acquire the camera and tell it where
					// to draw.
					if (mCamera != null)
					{
						// Attaches the camera to the new surface; when no camera is set yet this
						// does nothing, and only an I/O failure is caught here.
						mCamera.SetPreviewDisplay (holder);
					}
				}
				catch (Java.IO.IOException ev) 
				{
					AppLog.LogException("SurfaceCreated", ev);
				}  
			}

			public void SurfaceDestroyed(ISurfaceHolder holder)
			{
				try
				{
					// Surface will be destroyed when we return, so stop the preview.
					if (mCamera != null)
					{
						// Stops the preview before the surface goes away but keeps the preview
						// callback; OnPause is the step that removes it.
						mCamera.CancelAutoFocus ();
						mCamera.StopPreview ();
					}
				}
				catch ( Exception ev )
				{
					AppLog.LogException ("SurfaceDestroyed", ev);
				}
			}

			/// <summary>
			/// Picks the supported size whose aspect ratio is within 0.1 of w/h and whose height is
			/// closest to h. For w 1280 and h 800 (1.6), 1920 x 1080 (1.78) is skipped, and between
			/// 1280 x 768 and 800 x 480 (both 1.67) the first wins, being 32 px off. On equal
			/// distances the earlier size is kept.
			/// </summary>
			private Android.Hardware.Camera.Size GetOptimalPreviewSize(IList<Android.Hardware.Camera.Size> sizes, int w, int h)
			{
				Android.Hardware.Camera.Size optimalSize = null;
				try
				{
					double ASPECT_TOLERANCE = 0.1;
					double targetRatio = (double)w / h;
					// A null list returns null; an empty list also ends with null, since neither
					// loop ever assigns a size.
					if (sizes == null) return null;

					double minDiff = Double.MaxValue;

					// Try to find an size match aspect ratio and size
					int targetHeight = h;
					foreach (Android.Hardware.Camera.Size size in sizes) 
					{
                        double ratio = (double) size.Width / size.Height;
						if (Math.Abs(ratio - targetRatio) > ASPECT_TOLERANCE ) continue;
						if (Math.Abs (size.Height - targetHeight) < minDiff)
						{
							optimalSize = size;
							minDiff = Math.Abs (size.Height - targetHeight);
						}
					}

					// Cannot find the one match the aspect ratio, ignore the requirement
					if ( optimalSize == null)
					{
						// When no size is close enough in ratio, the ratio is ignored and the size
						// with the nearest height wins; if h is 0 the target ratio is infinite, so
						// every size falls through to this pass.
						minDiff = Double.MaxValue;
						foreach (Android.Hardware.Camera.Size size in sizes) 
						{
							if (Math.Abs (size.Height - targetHeight) < minDiff) 
							{
								optimalSize = size;
								minDiff = Math.Abs (size.Height - targetHeight);
							}
						}
					}
				}
				catch ( Exception ev )
				{
					AppLog.LogException ("GetOptimalPreviewSize", ev);
					return null;
				}

				return optimalSize;
			}

			/// <summary>
			/// Needs both mCamera and mPreviewSize to be set, or the resulting exception is only
			/// logged and the preview never starts. The preview callback is attached before
			/// StartPreview so the first frames are scanned, and the single AutoFocus call starts
			/// the loop that OnAutoFocus keeps going.
			/// </summary>
			public void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int w, int h)
			{
				try
				{
					// If your preview can change or rotate, take care of those events here.
					// Make sure to stop the preview before resizing or reformatting it.
					if ( holder.Surface == null)
					{
						return;
					}

					// Set the camera to Auto Focus mode.
					Android.Hardware.Camera.Parameters parameters = mCamera.GetParameters ();

					// Set our preview image size
					parameters.SetPreviewSize (mPreviewSize.Width, mPreviewSize.Height );
					// A layout is requested because OnLayout centres the child using mPreviewSize,
					// which may have changed since the last layout.
					this.RequestLayout ();

					mCamera.SetParameters (parameters);

					//
					// Important: Call startPreview() to start updating the preview surface. Preview must be started before you can
					// take a picture.
					//
					mCamera.SetPreviewCallback (mPreviewCallback);

					//
					// Start our camera preview
					//
					mCamera.StartPreview ();
					mCamera.AutoFocus (mAutoFocusCallback);
				}
				catch( Exception ev )
				{
					AppLog.LogException ("SurfaceChanged", ev);
				}
			}
		}

		/// <summary>
		/// Shades everything outside CropAreaRect with the shadow colour and draws an outline and a
		/// crosshair on it; two instances exist, and SetScanModeUI shows one at a time.
		/// </summary>
		class BarcodeScannerTransparancyView : Android.Views.View
		{
			/// <summary>
			/// A single Paint is reused for every draw, which is why OnDraw saves and restores its
			/// style.
			/// </summary>
			private Android.Graphics.Paint paint = null;
			private Android.Graphics.Rect cropAreaRect = null;

            /// <summary>
            /// This handle constructor lets the Xamarin runtime create a managed peer for an
            /// existing Java view; it sets up the same paint as the normal constructor.
            /// </summary>
            public BarcodeScannerTransparancyView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
                paint = new Android.Graphics.Paint(Android.Graphics.PaintFlags.AntiAlias);
            }

            public BarcodeScannerTransparancyView(Context context, IAttributeSet attrs) : base(context, attrs)
			{
                paint = new Android.Graphics.Paint( Android.Graphics.PaintFlags.AntiAlias );
			}

            /// <summary>
            /// Assigned from PreviewPerformedGlobalLayout in view pixels; setting it does not
            /// invalidate the view, so the new rect appears on the next draw.
            /// </summary>
            public Android.Graphics.Rect CropAreaRect
            {
                get
                {
                    return cropAreaRect;
                }
                set
                {
                    cropAreaRect = value;
                }
            }

			protected override void OnDraw(Android.Graphics.Canvas canvas)
			{
				try
				{
					// Until the first layout sets a rect, the view draws nothing and the camera
					// image shows without a mask.
					if (cropAreaRect == null)
					{
						return;
					}

					int x = canvas.Width;
					int y = canvas.Height;

					paint.Color = this.Resources.GetColor( Resource.Color.barcodescanner_shadow );
					// Four shadow bands surround the rect: a full-width top band, left and right
					// strips level with the rect, and a full-width bottom band. The +1 offsets
					// leave the rect's right column and bottom row unshaded, and the bottom band
					// is always drawn, even when it is empty.
					if ( cropAreaRect.Top > 0 ) canvas.DrawRect (0, 0, x, cropAreaRect.Top, paint);
					if ( cropAreaRect.Left > 0 ) canvas.DrawRect (0, cropAreaRect.Top, cropAreaRect.Left, cropAreaRect.Bottom + 1, paint);
					if ( cropAreaRect.Right + 1 < x ) canvas.DrawRect (cropAreaRect.Right + 1, cropAreaRect.Top, x, cropAreaRect.Bottom + 1, paint);
					// The shadow fills need the paint's original style; the stroke style is set
					// only after them and undone at the end, so the next OnDraw fills again.
					canvas.DrawRect (0, cropAreaRect.Bottom + 1, x, y, paint);

					//
					// Draw a red "laser scanner" line through the middle
					// to show decoding is active
					//
					paint.Color = this.Resources.GetColor( Resource.Color.barcodescanner_line );
					Android.Graphics.Paint.Style paintStyle = paint.GetStyle ();

					// The outline is stroked 2 px wide along all four edges of the crop rect, in
					// the scanner line colour.
					paint.SetStyle (Android.Graphics.Paint.Style.Stroke);
					paint.StrokeWidth = 2;
					canvas.DrawLine (cropAreaRect.Left, cropAreaRect.Top, cropAreaRect.Right, cropAreaRect.Top, paint);
					canvas.DrawLine (cropAreaRect.Left, cropAreaRect.Bottom, cropAreaRect.Right, cropAreaRect.Bottom, paint);
					canvas.DrawLine (cropAreaRect.Left, cropAreaRect.Top, cropAreaRect.Left, cropAreaRect.Bottom, paint);
					canvas.DrawLine (cropAreaRect.Right, cropAreaRect.Top, cropAreaRect.Right, cropAreaRect.Bottom, paint);

					//
					// Draw the crosshairs in the middle
					//
					float halfCrossHairDip = UI.ConvertDpToPixel( this.Context, CrossHairWidthDip );
					// The crosshair is centred on the rect's exact centre, and each arm reaches
					// the converted dp length above, below, left and right of it.
					canvas.DrawLine (cropAreaRect.ExactCenterX(), cropAreaRect.ExactCenterY() - halfCrossHairDip, cropAreaRect.ExactCenterX(), cropAreaRect.ExactCenterY() + halfCrossHairDip, paint);//vertical
					canvas.DrawLine (cropAreaRect.ExactCenterX() - halfCrossHairDip, cropAreaRect.ExactCenterY(), cropAreaRect.ExactCenterX() + halfCrossHairDip, cropAreaRect.ExactCenterY(), paint);//horizontal

					//
					// Restore our paint style to it's original style
					//
					paint.SetStyle ( paintStyle );
				}
				catch ( Exception ev ) 
				{
					AppLog.LogException ("OnDraw", ev);
				}
			}
		}

        /// <summary>
        /// Derives from Java.Lang.Object so it can implement the Java layout-listener interface; it
        /// holds the activity until Finish removes it from the view tree observer.
        /// </summary>
        public class MyGlobalLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
        {
            private ActivityBarcodeScannerOverlay _activity;
            public MyGlobalLayoutListener(ActivityBarcodeScannerOverlay barcodeActivity)
            {
                _activity = barcodeActivity;
            }

            public void OnGlobalLayout()
            {
                try
                {
                    // Forwards each global layout to the activity, with the activity passed as the
                    // sender, and logs any failure instead of letting it propagate into the layout
                    // pass.
                    _activity.PreviewPerformedGlobalLayout(_activity, new EventArgs());
                }
                catch (Exception ev)
                {
                    AppLog.LogException("OnGlobalLayout", ev);
                }
            }
        }

        /// <summary>
        /// Holds what OnSaveInstanceState writes and OnRestoreUIState reads back, currently only
        /// the job code.
        /// </summary>
        private struct PageState
        {
            public string JobCode;
        }
    }
}
