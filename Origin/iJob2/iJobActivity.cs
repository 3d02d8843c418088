/*
 * Base Android activity that shows a loading dialog, runs a load on a thread-pool thread and
 * completes it on the UI thread, and only accepts activity results after that. It builds the
 * shared toolbar and the main, job and new-job popup menus. Clicks go either to its own navigation
 * or to virtual hooks and the ToolbarClick event. It also drives photo capture and attachment
 * (resize, EXIF copy, thumbnail), live barcode scanning and list popups, and OnActivityResult
 * hands each returned request code to an overridable hook. GPS fixes arrive between OnResume and
 * OnPause and are stored in shared global data under a lock on the type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Reflection;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Locations;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Telephony;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Org.Json;
using Origin.Controls.AndroidWidgets;
using Origin.GenLib;
using Uri = Android.Net.Uri;
using Path = System.IO.Path;

namespace Origin.iJob2
{
    /// <summary>
    /// Every virtual hook here either does nothing or returns true, so a subclass supplies the
    /// screen-specific work. The startup order is OnCreate(bundle, module), then BackgroundLoad on
    /// a worker thread, then BackgroundLoadFinished on the UI thread. The class registers itself as
    /// the location listener.
    /// </summary>
    public class iJobActivity : Activity, ILocationListener
    {
        /// <summary>
        /// Changed only through BackgroundLoadHasFinished. OnActivityResult drops every result
        /// while it is false.
        /// </summary>
        private bool _backgroundLoadFinished = false;

        /// <summary>
        /// Obtained in InitialiseGPS during OnCreate. OnResume and OnPause check it for null before
        /// registering or removing this activity as listener.
        /// </summary>
        private LocationManager _locMgr;
        
        // Loading
        private ProgressDialog _progDlgLoading;
        // General
        private ProgressDialog _progDlgGeneral;

        // Popups
        protected PopupDialog _popupDialog;

        // General Popup Menus
        protected List<DialogMenuItem> MainMenuItems;
        /// <summary>
        /// Click handlers index these lists by the tapped list position, so each list must keep the
        /// same order as the adapter built from it.
        /// </summary>
        protected List<NewJobMenuItem> NewJobMenuItems;
        protected List<DialogMenuItem> JobMenuItems;
        /// <summary>
        /// The SetUp methods build a new dialog on each call. CloseJobMenu and CloseNewJobMenu
        /// dispose their dialog, while CloseMainMenu only dismisses it.
        /// </summary>
        protected Dialog MainMenu;
        protected Dialog NewJobMenu;
        protected Dialog JobMenu;

        // Camera capture
        private Uri        _pictureFileUri         = null;
        /// <summary>
        /// TakeNewPhotograph sets this path and the URI above before the camera starts.
        /// OnActivityResult reads both back from these fields, not from the returned intent.
        /// </summary>
        private string     _strPictureFilePath     = null;
        /// <summary>
        /// Codes passed to StartActivityForResult. OnActivityResult switches on these same values,
        /// so each must stay distinct.
        /// </summary>
        private const int  TakePictureRequestCode  = 1;
        /// <summary>
        /// Protected so subclasses can start the scanner and gallery flows with the codes
        /// OnActivityResult expects.
        /// </summary>
        protected const int RealTimeBarcodeScannerRequestCode = 2;
        protected const int GalleryRequestCode             = 3;

        /// <summary>
        /// ToolbarButtonClick raises this for every toolbar button except MainMenu, which the class
        /// opens itself.
        /// </summary>
        public event ToolbarClickHandler ToolbarClick;

        /// <summary>
        /// This is not the Activity override: a subclass passes its module name through this
        /// overload. If the loading dialog or GPS setup fails, or anything throws, the error is
        /// logged and the activity is replaced by the log viewer.
        /// </summary>
        protected void OnCreate(Bundle bundle, string module)
        {
            try
            {
                // Set first so that log entries from the rest of startup carry this module.
                AppLog.Module = module;

                base.OnCreate(bundle);

                // A false result means the screen cannot continue, so the log viewer opens and
                // this activity finishes instead of showing a half-built screen.
                if (!ShowLoadingIfNecessary())
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "OnCreate", GetLastError());
                    StartActivity(typeof(ActivityLogViewer));
                    Finish();
                    return;
                }

                // GPS: the location manager exists before OnResume registers for its fixes.
                if (!InitialiseGPS())
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "OnCreate", GetLastError());
                    StartActivity(typeof(ActivityLogViewer));
                    Finish();
                    return;
                }

                // The load runs on a pool thread so the UI thread stays free to show the loading
                // dialog, and BackgroundLoad posts its outcome back with RunOnUiThread. The same
                // bundle is passed so the load can tell a fresh start from a recreation.
                ThreadPool.QueueUserWorkItem(o => BackgroundLoad(bundle));
            }
            catch (Exception ex)
            {
                AppLog.LogException("OnCreate", ex);
                StartActivity(typeof(ActivityLogViewer));
                Finish();
            }
        }

        /// <summary>
        /// Shows the non-cancelable loading dialog only while the globals are not yet initialised.
        /// On later starts no dialog is made, and DismissLoadingProgressDialog then has nothing to
        /// close.
        /// </summary>
        private bool ShowLoadingIfNecessary()
        {
            try
            {
                // NOTE: Only show progress dialog if variables not already stored in object

                if (!Glob.GInitialised)
                    // Turning screen in-between onPause and onDestroy could initialise variables AFTER onDestroy completes
                    // and therefore will not know to call Glob.GDestroy()
                {
                    _progDlgLoading = new ProgressDialog(this);
                    _progDlgLoading.SetMessage(Resources.GetString(Resource.String.progress_messsage_loading));
                    _progDlgLoading.Indeterminate = true;
                    _progDlgLoading.SetCancelable(false);
                    _progDlgLoading.Show();
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure("ShowLoadingIfNecessary", ex);
            }
        }

        private void DismissLoadingProgressDialog()
        {
            // Guarded because ShowLoadingIfNecessary may never have created the dialog.
            if (_progDlgLoading != null && _progDlgLoading.IsShowing)
            {
                _progDlgLoading.Dismiss();
            }
        }

        /// <summary>
        /// Creates the general dialog on first use and shows it at once, so any Update or
        /// ShowOrHide call makes it visible.
        /// </summary>
        private void CreateGeneralProgressDialogIfNecessary()
        {
            if (_progDlgGeneral == null)
            {
                _progDlgGeneral = new ProgressDialog(this);
                _progDlgGeneral.Indeterminate = true;
                _progDlgGeneral.SetCancelable(false);
                _progDlgGeneral.Show();
            }
        }

        /// <summary>
        /// Sets both title and message, creating and showing the dialog first if needed. Call it on
        /// the UI thread, or use the FromThread variant.
        /// </summary>
        protected void UpdateGeneralProgressDialog(string strTitle, string strDetail)
        {
            CreateGeneralProgressDialogIfNecessary();

            _progDlgGeneral.SetTitle(strTitle);
            _progDlgGeneral.SetMessage(strDetail);
        }

        /// <summary>
        /// For worker threads: the dialog must be touched on the UI thread, so the update is posted
        /// there.
        /// </summary>
        protected void UpdateGeneralProgressDialogFromThread(string strTitle, string strDetail)
        {
            RunOnUiThread(() => UpdateGeneralProgressDialog(strTitle, strDetail));
        }

        /// <summary>
        /// Keeps the existing title and replaces only the message.
        /// </summary>
        protected void UpdateGeneralProgressDialog(string strDetail)
        {
            CreateGeneralProgressDialogIfNecessary();

            _progDlgGeneral.SetMessage(strDetail);
        }

        protected void UpdateGeneralProgressDialogFromThread(string strDetail)
        {
            RunOnUiThread(() => UpdateGeneralProgressDialog(strDetail));
        }
        
        /// <summary>
        /// Creating the dialog also shows it, so a first call with false creates it, shows it and
        /// then hides it straight away.
        /// </summary>
        protected void ShowOrHideGeneralProgressDialog(bool show)
        {
            CreateGeneralProgressDialogIfNecessary();

            if (show)
            {
                _progDlgGeneral.Show();
            }
            else
            {
                _progDlgGeneral.Hide();
            }
        }

        protected void ShowOrHideGeneralProgressDialogFromThread(bool show)
        {
            RunOnUiThread(() => ShowOrHideGeneralProgressDialog(show));
        }

        /// <summary>
        /// Wraps SetContentView so a layout inflation error becomes a false result with the error
        /// recorded.
        /// </summary>
        public bool SetupContentView(int ridActivityLayout)
        {
            try
            {
                SetContentView(ridActivityLayout);
                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetupTitle", ex);
            }
        }

        public bool SetupTextView(int ridTextWidget, int ridText)
        {
            try
            {
                // -1 means there is no text widget to fill, and the call succeeds without changing
                // anything.
                if (ridTextWidget != -1)
                {
                    TextView tv = FindViewById<TextView>(ridTextWidget);
                    tv.SetText(ridText);
                    // Only the managed wrapper returned by FindViewById is disposed. The view
                    // itself stays in the layout.
                    tv.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetupTextView", ex);
            }
        }

        public bool SetupSingleButton(int ridButtonWidget, EventHandler evButtonClick)
        {
            try
            {
                Button btn = FindViewById<Button>(ridButtonWidget);
                // Handlers add up: calling this twice for the same button makes the handler run
                // twice per click.
                btn.Click += evButtonClick;
                btn.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetupSingleButton", ex);
            }
        }

        public bool ClearButtonArea()
        {
            try
            {
                LinearLayout llButtonArea = FindViewById<LinearLayout>(Resource.Id.llButtonArea);
                llButtonArea.RemoveAllViews();
                llButtonArea.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                return Failure("ClearButtonArea", ex);
            }
        }

        /// <summary>
        /// Turns each string resource ID into its text and passes the result to the string
        /// overload. Handlers are paired with the IDs by index.
        /// </summary>
        public bool SetupButtonArea(int[] textResourceIDs, EventHandler[] clickEventHandlers, bool isReadOnly)
        {
            string[] texts = new string[textResourceIDs.Length];
            for (int i = 0; i < textResourceIDs.Length; i++)
            {
                texts[i] = Resources.GetString(textResourceIDs[i]);
            }

            return SetupButtonArea(texts, clickEventHandlers, isReadOnly);
        }

        /// <summary>
        /// Rebuilds the button bar: existing buttons are removed, then one inflated button per text
        /// is added in array order. clickEventHandlers needs at least as many entries as texts,
        /// otherwise the index error is caught and reported as a failure. With isReadOnly the
        /// buttons are disabled but still get their handlers.
        /// </summary>
        public bool SetupButtonArea(string[] texts, EventHandler[] clickEventHandlers, bool isReadOnly)
        {
            try
            {
                LinearLayout llButtonArea = FindViewById<LinearLayout>(Resource.Id.llButtonArea);
                llButtonArea.RemoveAllViews();

                LayoutInflater inflater = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);

                for (int i = 0; i < texts.Length; i++)
                {
                    // Inflating against the parent with attachToRoot false gives the button the
                    // bar's layout parameters. The explicit AddView below then attaches it.
                    Button btn = (Button)inflater.Inflate(Resource.Layout.ButtonBar1Button, llButtonArea, false);
                    if (isReadOnly)
                    {
                        btn.Enabled = false;
                    }

                    btn.Click += clickEventHandlers[i];
                    llButtonArea.AddView(btn);
                    btn.Text = texts[i];
                }

                llButtonArea.Dispose();

                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetupButtonArea", ex);
            }
        }
        
        /// <summary>
        /// Picks the button set for configType, builds the main menu, then inflates the buttons
        /// into llToolbarArea. An unknown configType fails before any menu or button is built, but
        /// by then the handler has already been added to ToolbarClick.
        /// </summary>
        public bool SetupToolbar(ToolbarConfigType configType, ToolbarClickHandler toolbarClickHandler)
        {
            try
            {
                // Each call adds another subscription, so setting up the toolbar twice on one
                // activity raises the handler twice per click.
                ToolbarClick += toolbarClickHandler;
                
                // Which toolbar items to show
                List<ToolbarItemSetupInfo> toolbarItems = new List<ToolbarItemSetupInfo>();
                switch (configType)
                {
                    // Buttons appear left to right in the order they are added. Every layout
                    // except Prev starts with MainMenu and ends with JobMenu.
                    case ToolbarConfigType.MenusPrevNextContents:
                        {
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.OphLogo, ToolbarButtonName.MainMenu));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.Previous, ToolbarButtonName.Previous));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.Contents, ToolbarButtonName.Contents));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.NextArrow, ToolbarButtonName.Next));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.PreventBuildupGreyIcon, ToolbarButtonName.JobMenu));

                            break;
                        }

                    case ToolbarConfigType.MenusPrevNext:
                        {
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.OphLogo, ToolbarButtonName.MainMenu));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.Previous, ToolbarButtonName.Previous));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.NextArrow, ToolbarButtonName.Next));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.PreventBuildupGreyIcon, ToolbarButtonName.JobMenu));

                            break;
                        }

                    case ToolbarConfigType.MenusPrev:
                        {
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.OphLogo, ToolbarButtonName.MainMenu));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.Previous, ToolbarButtonName.Previous));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.PreventBuildupGreyIcon, ToolbarButtonName.JobMenu));

                            break;
                        }

                    case ToolbarConfigType.MenusPrevNextNUContents:
                        {
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.OphLogo, ToolbarButtonName.MainMenu));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.Previous, ToolbarButtonName.Previous));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.Contents, ToolbarButtonName.Contents));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.NextArrow, ToolbarButtonName.Next));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.NextArrowUn, ToolbarButtonName.NextUnanswered));
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.PreventBuildupGreyIcon, ToolbarButtonName.JobMenu));

                            break;
                        }

                    // Prev has only the previous button, so this layout has no main-menu or
                    // job-menu button.
                    case ToolbarConfigType.Prev:
                        {
                            toolbarItems.Add(new ToolbarItemSetupInfo(Resource.Drawable.Previous, ToolbarButtonName.Previous));

                            break;
                        }

                    // Any configuration not listed above is rejected, and its name goes into the
                    // error message.
                    default:
                        {
                            return Failure("SetupToolbar", "Unhandled case '" + configType.ToString() + "'");
                        }
                }

                // General Toolbar Housekeeping
                if (!SetUpMainMenu())
                {
                    return Failure("SetupToolbar", GetLastError());
                }

                // Runs after SetUpMainMenu so the MainMenu dialog exists before a MainMenu button
                // can be tapped.
                if (!SetupToolbar(toolbarItems))
                {
                    return Failure("SetupToolbar", GetLastError());
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetupToolbar", ex);
            }
        }

        /// <summary>
        /// Appends buttons to the toolbar without clearing it first, so calling it twice doubles
        /// the buttons. Each button's Tag holds its ToolbarButtonName, which ToolbarButtonClick
        /// reads back to tell which button was pressed.
        /// </summary>
        private bool SetupToolbar(List<ToolbarItemSetupInfo> toolbarItems)
        {
            try
            {
                LinearLayout llButtonArea = FindViewById<LinearLayout>(Resource.Id.llToolbarArea);
                LayoutInflater inflater = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);
                for (int i = 0; i < toolbarItems.Count; i++)
                {
                    ImageButton btn = (ImageButton)inflater.Inflate(Resource.Layout.ToolbarButton, llButtonArea, false);
                    btn.SetImageResource(toolbarItems[i].DrawableID);
                    // Stored as an int so ToolbarButtonClick can read it back with (int)bn.Tag and
                    // cast it to the enum.
                    btn.Tag = (int)toolbarItems[i].ToolbarButton;
                    btn.Click += ToolbarButtonClick;
                    llButtonArea.AddView(btn);
                }

                llButtonArea.Dispose();

                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetupToolbar", ex);
            }
        }
        
        //
        // MAIN MENU
        //
        protected bool SetUpMainMenu()
        {
            // Create custom main menu object
            try
            {
                // Builds a new non-cancelable dialog on each call, so only the close button or a
                // menu choice removes it from the screen.
                MainMenu = new Dialog(this);
                Window dialogWindow = MainMenu.Window;
                // Android accepts window features only before content is set, so this request must
                // come before SetContentView.
                dialogWindow.RequestFeature(WindowFeatures.NoTitle);
                MainMenu.SetCancelable(false);
                MainMenu.SetContentView(Resource.Layout.PopupMenuWindow);

                // Handle Main Menu NEW JOB button visibility

                // Load Job Headers 
                LinearLayout llContentArea = (LinearLayout)MainMenu.FindViewById(Resource.Id.llPopupMenuContentsArea);
                llContentArea.Visibility = ViewStates.Visible;
                llContentArea.Dispose();

                // A failed template load is only logged. The list then stays empty and the flag
                // stays false. The flag turns true only with two or more templates: 3 templates
                // give true, 1 gives false.
                bool addNewJobMenuItem = false;
                List<Model.JobTemplateHeader> newJobTemplates = new List<Model.JobTemplateHeader>();
                if (!Glob.BusLogic.LoadJobTemplateHeaders(ref newJobTemplates))
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "SetUpMainMenu", Glob.BusLogic.GetLastError());
                }

                if (newJobTemplates.Count > 1)
                {
                    addNewJobMenuItem = true;
                }
                
                Button closeButton2 = (Button)MainMenu.FindViewById(Resource.Id.btnClosePopupMenu);
                closeButton2.Click += delegate
                {
                    CloseMainMenu();
                };
                closeButton2.Dispose();

                ListView mainMenuLV = (ListView)MainMenu.FindViewById(Resource.Id.lvMenuEntries);

                // The adapter shows the items in this order, and OnMenuListItemClick maps a tapped
                // position straight back into this list: 0 Dashboard, 1 Diary, 2 NewJob, 3
                // SendAndReceive.
                MainMenuItems = new List<DialogMenuItem>();
                MainMenuItems.Add(new DialogMenuItem(Resources.GetString(Resource.String.menu_item_title_dashboard),     Resources.GetString(Resource.String.menu_item_subtitle_dashboard),     Resource.Drawable.Dashboard,     DialogMenuItemType.Dashboard,      false));
                MainMenuItems.Add(new DialogMenuItem(Resources.GetString(Resource.String.menu_item_title_diary),         Resources.GetString(Resource.String.menu_item_subtitle_diary),         Resource.Drawable.Diary,         DialogMenuItemType.Diary,          false));
                MainMenuItems.Add(new DialogMenuItem(Resources.GetString(Resource.String.menu_item_title_new_job),       Resources.GetString(Resource.String.menu_item_subtitle_new_job),       Resource.Drawable.Jet,           DialogMenuItemType.NewJob,         addNewJobMenuItem));
                MainMenuItems.Add(new DialogMenuItem(Resources.GetString(Resource.String.menu_item_title_send_receive),  Resources.GetString(Resource.String.menu_item_subtitle_send_receive),  Resource.Drawable.SendAndReceive,      DialogMenuItemType.SendAndReceive,         false));

                MenuAdapter adapter  = new MenuAdapter(this, MainMenuItems);
                mainMenuLV.Adapter   = adapter;
                mainMenuLV.ItemClick += OnMenuListItemClick;

                mainMenuLV.Dispose();

                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetUpMainMenu", ex);
            }
        }

        //
        // JOB MENU
        //
        protected bool SetUpJobMenu(string JobCode)
        {
            // Overload for screens that offer no delete option.
            return SetUpJobMenu(JobCode, false);
        }

        /// <summary>
        /// This dialog, unlike the main menu, is cancelable. The positions depend on
        /// deleteJobOption: without it they are 0 JobActions and 1 AbortJob; with it they are 0
        /// JobActions, 1 DeleteJob and 2 AbortJob.
        /// </summary>
        protected bool SetUpJobMenu(string JobCode, bool deleteJobOption)
        {
            // Create custom job menu object
            try
            {
                JobMenu = new Dialog(this);
                Window dialogWindow = JobMenu.Window;
                dialogWindow.RequestFeature(WindowFeatures.NoTitle);
                JobMenu.SetCancelable(true);
                JobMenu.SetContentView(Resource.Layout.PopupMenuWindow);

                TextView textView = (TextView)JobMenu.FindViewById(Resource.Id.tvHeader);
                textView.Text = Resources.GetString(Resource.String.job_menu_title);

                Button closeButton2 = (Button)JobMenu.FindViewById(Resource.Id.btnClosePopupMenu);
                closeButton2.Click += delegate
                {
                    CloseJobMenu();
                };

                ListView jobMenuLV = (ListView)JobMenu.FindViewById(Resource.Id.lvMenuEntries);

                JobMenuItems = new List<DialogMenuItem>();
                JobMenuItems.Add(new DialogMenuItem(Resources.GetString(Resource.String.screen_header_job_actions), Resources.GetString(Resource.String.menu_item_subtitle_job_actions),        Resource.Drawable.JobActions,     DialogMenuItemType.JobActions,      false));
                if (deleteJobOption)
                {
                    JobMenuItems.Add(new DialogMenuItem(Resources.GetString(Resource.String.job_menu_item_title_delete_job),   Resources.GetString(Resource.String.job_menu_item_subtitle_delete_job),   Resource.Drawable.DeleteJob,     DialogMenuItemType.DeleteJob,       false));
                }
                JobMenuItems.Add(new DialogMenuItem(Resources.GetString(Resource.String.job_menu_item_title_abort_job),    Resources.GetString(Resource.String.job_menu_item_subtitle_abort_job),    Resource.Drawable.CancelTick,         DialogMenuItemType.AbortJob,        false));

                MenuAdapter adapter = new MenuAdapter(this, JobMenuItems);
                jobMenuLV.Adapter = adapter;
                jobMenuLV.ItemClick += OnJobMenuListItemClick;

                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetUpJobMenu", ex);
            }
        }

        //
        // NEW JOB MENU
        //
        protected bool SetUpNewJobMenu()
        {
            // Create custom new job menu object
            try
            {
                // Lists one entry per loaded job template, in load order, under the new-job
                // header. Each position maps to NewJobMenuItems, which OnNewJobMenuListItemClick
                // uses to find the template code.
                NewJobMenu = new Dialog(this);
                Window dialogWindow = NewJobMenu.Window;
                dialogWindow.RequestFeature(WindowFeatures.NoTitle);
                NewJobMenu.SetCancelable(false);
                NewJobMenu.SetContentView(Resource.Layout.PopupMenuWindow);

                TextView textView = (TextView)NewJobMenu.FindViewById(Resource.Id.tvHeader);
                textView.Text = Resources.GetString(Resource.String.screen_header_new_job);
                textView.SetTextSize(ComplexUnitType.Sp, 18);
                textView.Dispose();

                Button closeButton = (Button)NewJobMenu.FindViewById(Resource.Id.btnClosePopupMenu);
                closeButton.Click += delegate
                {
                    CloseNewJobMenu();
                };
                closeButton.Dispose();

                ListView ljobMenu = (ListView)NewJobMenu.FindViewById(Resource.Id.lvMenuEntries);
                ljobMenu.RemoveAllViewsInLayout();

                NewJobMenuItems = new List<NewJobMenuItem>();
                List<Model.JobTemplateHeader> jobTemplateHeaders = new List<Model.JobTemplateHeader>();
                // A failed load is logged under the name CreateNewJob and leaves the menu empty.
                // Setup still succeeds.
                if (!Glob.BusLogic.LoadJobTemplateHeaders(ref jobTemplateHeaders))
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "CreateNewJob", Glob.BusLogic.GetLastError());
                }

                foreach (Model.JobTemplateHeader jobTemplateHeader in jobTemplateHeaders)
                {
                    NewJobMenuItems.Add(new NewJobMenuItem(jobTemplateHeader.GetDescription(), jobTemplateHeader.GetTemplateCode()));
                }
                
                NewJobMenuAdapter adapter             = new NewJobMenuAdapter(this, NewJobMenuItems);
                ljobMenu.Adapter                      = adapter;
                ljobMenu.ItemClick                   += OnNewJobMenuListItemClick;

                ljobMenu.Dispose();

                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetUpNewJobMenu", ex);
            }
        }

        //
        // MAIN POPUP MENU CLICK
        //
        private void OnMenuListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ListView listView       = sender as ListView;
            // The tapped position indexes MainMenuItems, which matches the adapter order set in
            // SetUpMainMenu.
            DialogMenuItem menuItem = MainMenuItems[e.Position];

            // Routed through the virtual OnMenuItemClick so a subclass can change what each item
            // does.
            MenuClickHandler verb = OnMenuItemClick;
            MenuClickEventArgs args = new MenuClickEventArgs();
            args.MenuItemType = menuItem.ItemType;
            verb(sender, args);
        }

        //
        // NEW JOB MENU CLICK
        //
        protected virtual void OnNewJobMenuListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            RunOnUiThread(() =>
            {
                // The menu is dismissed before the job is created, because creating it finishes
                // this activity and opens the next screen.
                NewJobMenu.Dismiss();

                NewJobMenuItem menuItem = NewJobMenuItems[e.Position];
                CreateNewJobAndGoToDetail(menuItem.JobTemplateCode);
            }
            );
        }

        //
        // JOB MENU CLICK
        //
        protected void OnJobMenuListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            const string FuncName = "OnJobMenuListItemClick";

            // Find out which item was pressed
            DialogMenuItem dialogMenuItem = JobMenuItems[e.Position];

            // Dismissed before the switch, so the menu is closed even if the chosen action throws.
            JobMenu.Dismiss();

            try
            {
                // Item types other than these three are ignored. Exceptions from the hooks are
                // logged, and the menu stays closed.
                switch (dialogMenuItem.ItemType)
                {
                    case DialogMenuItemType.JobActions:
                        {
                            ViewActions();
                            break;
                        }
                    
                    case DialogMenuItemType.DeleteJob:
                        {
                            DeleteJobRequested();
                            break;
                        }

                    case DialogMenuItemType.AbortJob:
                        {
                            AbortJobRequested();
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException(FuncName, ex);
            }
        }

        //
        // CREATE NEW JOB
        //
        public void CreateNewJobAndGoToDetail(string JobTemplateCode)
        {
            // Creates the job from the template, then finishes this screen and opens the next one.
            // That is ActivityJobDetail with JobDetailIndex -1 when showJobInfo is off, and
            // ActivityJobInfo otherwise. If creation fails, the screen stays and an internal error
            // box is shown.
            Intent intentJobDetail;
            string newJobCode = "";
            if (!Glob.BusLogic.CreateNewJobFromTemplate(JobTemplateCode, ref newJobCode))
            {
                AppLog.LogMessage(AppLog.LogMT.Error, "CreateNewJob", Glob.BusLogic.GetLastError());
                UI.ShowInternalErrorMessageBox(this, null);
                return;
            }

            // Finish runs before StartActivity, and the Finish override below disposes this
            // activity's dialogs on the way.
            Finish();
            if (!Glob.BusLogic.iJob2Settings.showJobInfo)
            {
                intentJobDetail = new Intent(this, typeof(ActivityJobDetail));
				intentJobDetail.PutExtra("JobCode", newJobCode);
				intentJobDetail.PutExtra("JobDetailIndex", -1);
			}
            else
            {
                intentJobDetail = new Intent(this, typeof(ActivityJobInfo));
				intentJobDetail.PutExtra("JobCode", newJobCode);
			}

            StartActivity(intentJobDetail);
        }

        //
        // JOB MENU CLICK
        //
        protected virtual void ViewActions()
        {
        }

        /// <summary>
        /// By default this does nothing and reports success. A subclass overrides it to handle the
        /// delete item of the job menu.
        /// </summary>
        protected virtual bool DeleteJobRequested()
        {
            return true;
        }

        /// <summary>
        /// Same default as DeleteJobRequested, for the abort item.
        /// </summary>
        protected virtual bool AbortJobRequested()
        {
            return true;
        }

        //
        // NEW JOB
        //
        protected void NewJobClicked()
        {
            // Performed on UI thread so it can be initiated from anywhere (Menu, 'New Job' button)
            RunOnUiThread(() =>
            {
                // Templates are reloaded on every click so the choice reflects current data. A
                // failed load is logged and then counts as zero templates.
                List<Model.JobTemplateHeader> jobTemplateHeaders = new List<Model.JobTemplateHeader>();
                if (!Glob.BusLogic.LoadJobTemplateHeaders(ref jobTemplateHeaders))
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "New Job OnClick", Glob.BusLogic.GetLastError());
                }
                int templateCount = jobTemplateHeaders.Count;
                // With no templates, processing is re-enabled through DiaryEnableProcessing and a
                // toast explains why nothing opened.
                if (templateCount == 0)
                {
                    DiaryEnableProcessing();
                    UI.ShowToast(this, Resources.GetString(Resource.String.no_new_job_types));
                }

                // One template skips the menu, but only if OnLeavingDiaryScreen agrees. A false
                // result leaves the user on this screen.
                if (templateCount == 1)
                {
                    if (OnLeavingDiaryScreen())
                    {
                        CreateNewJobAndGoToDetail(jobTemplateHeaders[0].GetTemplateCode());
                    }
                }

                // With two or more templates the new-job menu is rebuilt and shown so the user can
                // choose.
                if (templateCount > 1)
                {
                    SetUpNewJobMenu();
                    NewJobMenu.Show();
                }
            }
            );
        }

        /// <summary>
        /// By default the new job goes ahead. An override returning false blocks the
        /// single-template path.
        /// </summary>
        protected virtual bool OnLeavingDiaryScreen()
        {
            return true;
        }

        /// <summary>
        /// Called when a new-job or send-and-receive action ends without leaving the screen. It is
        /// empty here.
        /// </summary>
        protected virtual void DiaryEnableProcessing()
        {
        }
        
        protected virtual void OnMenuItemClick(object sender, MenuClickEventArgs e)
        {
            // MenuItemClickEvent may come from diary screen thread
            RunOnUiThread(() =>
            {
                // Diary, Dashboard and ViewLog each start their screen, dismiss the menu and
                // finish this activity. NewJob and SendAndReceive dismiss the menu but keep this
                // screen. Any other item type does nothing and leaves the menu open.
                switch (e.MenuItemType)
                {
                    case DialogMenuItemType.Diary:
                        {
                            StartActivity(typeof(ActivityDiary));
                            MainMenu.Dismiss();
                            Finish();
                            break;
                        }

                    case DialogMenuItemType.NewJob:
                        {
                            MainMenu.Dismiss();
                            NewJobClicked();
                            break;
                        }

                    case DialogMenuItemType.SendAndReceive:
                        {
                            // Starts a refresh through business logic, then calls
                            // DiaryEnableProcessing, in that order.
                            Glob.BusLogic.DoRefresh();
                            DiaryEnableProcessing();
                            MainMenu.Dismiss();
                            break;
                        }

                    case DialogMenuItemType.Dashboard:
                        {
                            StartActivity(typeof(ActivityDashboard));
                            MainMenu.Dismiss();
                            Finish();
                            break;
                        }

                    case DialogMenuItemType.ViewLog:
                        {
                            StartActivity(typeof(ActivityLogViewer));
                            MainMenu.Dismiss();
                            Finish();
                            break;
                        }
                }
            }
            );
        }

        //
        // GPS FIX
        //
        private bool InitialiseGPS()
        {
            try
            {
                // Only fetches the system location service. Registration for fixes happens later,
                // in OnResume.
                _locMgr      = (LocationManager)GetSystemService(Context.LocationService);
                return true;
            }
            catch (Exception ex)
            {
                return Failure("InitialiseGPS", ex);
            }
        }

        //
        // BACKGROUND LOAD
        //
        private void BackgroundLoad(Bundle bundle)
        {
            try
            {
                // Get state data for activity recreated from memory
                string jobCode = null;
                Bundle restoreState = null;

                // A fresh start has no saved bundle, so state comes from the launching intent's
                // extras, which may themselves be null. A recreated activity uses its saved bundle
                // instead.
                if (bundle == null)
                {
                    // New Activity
                    if (Intent != null)
                    {
                        restoreState = Intent.Extras;
                    }
                }
                else
                {
                    // Recreated Activity
                    restoreState = bundle;
                }

                // Restore Activity UI state
                if (!OnRestoreUIState(restoreState, ref jobCode))
                {
                    // If state cannot be restored, the load stops before Glob.GInit and the
                    // failure is reported on the UI thread.
                    AppLog.LogMessage(AppLog.LogMT.Error, "BackgroundLoad", GetLastError());
                    RunOnUiThread(() => BackgroundLoadFinished(false));
                    return;
                }

                // Glob Init
                Glob.GInit(base.Application, jobCode);

                // Do load
                if (!OnBackgroundLoad())
                {
                    // OnBackgroundLoad runs on this worker thread, after GInit has used the job
                    // code restored above.
                    AppLog.LogMessage(AppLog.LogMT.Error, "BackgroundLoad", GetLastError());
                    RunOnUiThread(() => BackgroundLoadFinished(false));
                    return;
                }

                // Success
                RunOnUiThread(() => BackgroundLoadFinished(true));
            }
            catch(Exception ex)
            {
                AppLog.LogException("BackgroundLoad", ex);
                // The failure paths and the success path each post BackgroundLoadFinished, so the
                // loading dialog is closed on the UI thread whatever the outcome.
                RunOnUiThread(() => BackgroundLoadFinished(false));
            }
        }

        /// <summary>
        /// Runs on the UI thread. A successful load still counts as failed if
        /// OnBackgroundLoadFinished returns false. In either case the flag is set, the loading
        /// dialog closed and the title taken from Glob.GData before any failure is raised. The
        /// catch then opens the log viewer unless this activity is the log viewer, which keeps it
        /// from reopening itself.
        /// </summary>
        private void BackgroundLoadFinished(bool success)
        {
            try
            {
                if (success)
                {
                    if (!OnBackgroundLoadFinished())
                    {
                        success = false;
                        AppLog.LogMessage(AppLog.LogMT.Error, "BackgroundLoadFinished", GetLastError());
                    }
                }

                // Must not be called until all related calls in derived class' OnBackgroundLoadFinished have
                // also completed (via this method!) otherwise OnActivityResult may still call said 
                // related calls after completion
                BackgroundLoadHasFinished = true;

                DismissLoadingProgressDialog();

                // The title comes from global data set during the load, not from this activity.
                Title = Glob.GData.ActivityTitle;

                // Throw up any messages
                if (!success)
                {
                    // Thrown deliberately so a failure goes through the same logging and
                    // navigation as any exception.
                    throw new Exception("Failed to load activity");
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException("BackgroundLoadFinished", ex);
                if (GetType() != typeof(ActivityLogViewer))
                {
                    StartActivity(typeof(ActivityLogViewer));
                    Finish();
                }
            }
        }

        //
        // IMAGE CAPTURE and ATTACH 
        //
        public bool TakeNewPhotograph()
        {
            try
            {
                // Use Android built-in image capture
                Intent intent          = new Intent(MediaStore.ActionImageCapture);
                // Asks the package manager for an activity that handles image capture. If none is
                // found, the method returns true without starting anything.
                var activities         = PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
                var isIntentSafe       = activities != null && activities.Count > 0;

                if (isIntentSafe)
                {
                    // Calculate output file path
                    Java.IO.File folderPath  = OMMedia.GetOriginPhotoFolder(Resources);

                    if (!folderPath.Exists())
                    {
                        // Mkdirs also creates any missing parent folders.
                        folderPath.Mkdirs();
                    }

                    Java.IO.File filePath    = new Java.IO.File(folderPath, OMMedia.GetPhotoFilename());
                    // The path and URI are kept in fields because OnActivityResult needs them
                    // after the camera returns.
                    _strPictureFilePath      = filePath.AbsolutePath;
                    // The camera receives the URI, not the raw file, through ExtraOutput. If the
                    // URI cannot be built, the camera is not started.
                    if (!OMMedia.GetFileURI(ApplicationContext, filePath, ref _pictureFileUri))
                    {
                        return Failure("TakeNewPhotograph", OMMedia.GetLastError());
                    }
                    intent.PutExtra(MediaStore.ExtraOutput, _pictureFileUri);

                    // Start Camera
                    StartActivityForResult(intent, TakePictureRequestCode);
                }
                return true;
            }
            catch (Exception ex)
            {
                return Failure("TakeNewPhotograph", ex);
            }
        }

        //
        // REAL TIME BARCODE SCAN
        //
        /// <summary>
        /// Opens the live scanner for the current job; its answer comes back to OnActivityResult
        /// under RealTimeBarcodeScannerRequestCode. A question holds no symbology list of its own,
        /// so SCAN_MODES enables every ZBar symbology the app knows (BarcodeInfo.ZBarFormat).
        /// </summary>
        public bool StartBarcodeRealTimeScan()
        {
            try
            {
                // Takes every ZBarFormat value above PARTIAL as an int, so formats at or below
                // PARTIAL are left out.
                int[] scanModes = Enum.GetValues(typeof(BarcodeInfo.ZBarFormat)).Cast<int>()
                    .Where(format => format > (int)BarcodeInfo.ZBarFormat.PARTIAL).ToArray();

                Intent intent = new Intent(this, typeof(ActivityBarcodeScannerOverlay));
                // Needs a current job in Glob.GData. Without one the lookup throws, and the
                // exception becomes a failure result.
                intent.PutExtra("JobCode", Glob.GData.CurrentJob.GetJobHeader().GetCode());
                intent.PutExtra(ActivityBarcodeScannerOverlay.ScanModes, scanModes);
                StartActivityForResult(intent, RealTimeBarcodeScannerRequestCode);

                return true;
            }
            catch (Exception ex)
            {
                return Failure("StartBarcodeRealTimeScan", ex);
            }
        }

        /// <summary>
        /// Carries the EXIF values copied from the original photo to its resized copy. A string
        /// left null or a number left at EmptyNumericAttributeMarker means the tag is absent, and
        /// SaveEXIFDataToJPEG skips it.
        /// </summary>
        private class PhotoEXIF
        {
            /// <summary>
            /// Serves both as the default when reading and as the skip marker when writing, so a
            /// stored tag value of -9999 would be skipped as well.
            /// </summary>
            public const int EmptyNumericAttributeMarker = -9999;

            public string   DateTimeModified;
            public int      Flash               = EmptyNumericAttributeMarker;
            public double   FocalLength         = EmptyNumericAttributeMarker;
            public string   GPSDateStamp;
            public string   GPSLatitude;
            public string   GPSLatitudeRef;
            public string   GPSLongitude;
            public string   GPSLongitudeRef;
            public string   GPSProcessingMethod;
            public string   GPSTimeStamp;
            public string   Make;
            public string   Model;
            public int      Orientation         = EmptyNumericAttributeMarker;
            public int      WhiteBalance        = EmptyNumericAttributeMarker;
        }

        private PhotoEXIF GetEXIFDataFromJPEG(string filePath)
        {
            // An object is returned even when reading fails. Fields that were not read keep their
            // absent values.
            PhotoEXIF exifData = new PhotoEXIF();

            try
            {
                ExifInterface exifInterface = new ExifInterface(filePath);

                exifData.DateTimeModified       = exifInterface.GetAttribute(ExifInterface.TagDatetime);
                // Numeric reads fall back to the marker when the tag is missing.
                exifData.Flash                  = exifInterface.GetAttributeInt(ExifInterface.TagFlash,               PhotoEXIF.EmptyNumericAttributeMarker);
                exifData.FocalLength            = exifInterface.GetAttributeDouble(ExifInterface.TagFocalLength,      PhotoEXIF.EmptyNumericAttributeMarker);
                exifData.GPSDateStamp           = exifInterface.GetAttribute(ExifInterface.TagGpsDatestamp);
                exifData.GPSLatitude            = exifInterface.GetAttribute(ExifInterface.TagGpsLatitude);
                exifData.GPSLatitudeRef         = exifInterface.GetAttribute(ExifInterface.TagGpsLatitudeRef);
                exifData.GPSLongitude           = exifInterface.GetAttribute(ExifInterface.TagGpsLongitude);
                exifData.GPSLongitudeRef        = exifInterface.GetAttribute(ExifInterface.TagGpsLongitudeRef);
                exifData.GPSProcessingMethod    = exifInterface.GetAttribute(ExifInterface.TagGpsProcessingMethod);
                exifData.GPSTimeStamp           = exifInterface.GetAttribute(ExifInterface.TagGpsTimestamp);
                exifData.Make                   = exifInterface.GetAttribute(ExifInterface.TagMake);
                exifData.Model                  = exifInterface.GetAttribute(ExifInterface.TagModel);
                exifData.Orientation            = exifInterface.GetAttributeInt(ExifInterface.TagOrientation, PhotoEXIF.EmptyNumericAttributeMarker);
                exifData.WhiteBalance           = exifInterface.GetAttributeInt(ExifInterface.TagWhiteBalance,        PhotoEXIF.EmptyNumericAttributeMarker);
            }
            catch(Exception ex)
            {
                AppLog.LogException("GetEXIFDataFromJPEG", ex);
            }

            return exifData; 
        }

        /// <summary>
        /// Writes only the values that are present and saves them at the end. A failure is only
        /// logged, and the file is left without the EXIF data.
        /// </summary>
        private void SaveEXIFDataToJPEG(PhotoEXIF exifData, string filePath, bool addDTOriginalAndDigitised)
        {
            try
            {
                ExifInterface exifInterface = new ExifInterface(filePath);

                SetStringEXIFInterfaceData(exifInterface, ExifInterface.TagDatetime,             exifData.DateTimeModified);

                // When set, the modified time is also written as the original and the digitised
                // time, so a new photo gets all three timestamps.
                if (addDTOriginalAndDigitised)
                {
                    SetStringEXIFInterfaceData(exifInterface, ExifInterface.TagDatetimeOriginal, exifData.DateTimeModified);
                    SetStringEXIFInterfaceData(exifInterface, ExifInterface.TagDatetimeDigitized, exifData.DateTimeModified);
                }

                SetNumericEXIFInterfaceData(exifInterface, ExifInterface.TagFlash,               exifData.Flash);
                SetNumericEXIFInterfaceData(exifInterface, ExifInterface.TagFocalLength,         exifData.FocalLength);
                SetStringEXIFInterfaceData (exifInterface, ExifInterface.TagGpsDatestamp,        exifData.GPSDateStamp);
                SetStringEXIFInterfaceData (exifInterface, ExifInterface.TagGpsLatitude,         exifData.GPSLatitude);
                SetStringEXIFInterfaceData (exifInterface, ExifInterface.TagGpsLatitudeRef,      exifData.GPSLatitudeRef);
                SetStringEXIFInterfaceData (exifInterface, ExifInterface.TagGpsLongitude,        exifData.GPSLongitude);
                SetStringEXIFInterfaceData (exifInterface, ExifInterface.TagGpsLongitudeRef,     exifData.GPSLongitudeRef);
                SetStringEXIFInterfaceData (exifInterface, ExifInterface.TagGpsProcessingMethod, exifData.GPSProcessingMethod);
                SetStringEXIFInterfaceData (exifInterface, ExifInterface.TagGpsTimestamp,        exifData.GPSTimeStamp);
                SetStringEXIFInterfaceData (exifInterface, ExifInterface.TagMake,                exifData.Make);
                SetStringEXIFInterfaceData (exifInterface, ExifInterface.TagModel,               exifData.Model);
                SetNumericEXIFInterfaceData(exifInterface, ExifInterface.TagOrientation,         exifData.Orientation);
                SetNumericEXIFInterfaceData(exifInterface, ExifInterface.TagWhiteBalance,        exifData.WhiteBalance);

                exifInterface.SaveAttributes();
            }
            catch (Exception ex)
            {
                AppLog.LogException("SaveEXIFDataToJPEG", ex);
            }
        }

        private void SetStringEXIFInterfaceData(ExifInterface exifInterface, string attribute, string value)
        {
            // Null or empty strings are skipped, so a tag missing from the source stays missing in
            // the copy.
            if (!String.IsNullOrEmpty(value))
            {
                exifInterface.SetAttribute(attribute, value);
            }
        }

        /// <summary>
        /// Takes a double so both int and double fields fit. An int marker converts to -9999.0 and
        /// still compares equal. Present values are written as their ToString text.
        /// </summary>
        private void SetNumericEXIFInterfaceData(ExifInterface exifInterface, string attribute, double value)
        {
            if (value != PhotoEXIF.EmptyNumericAttributeMarker)
            {
                exifInterface.SetAttribute(attribute, value.ToString());
            }
        }

        /// <summary>
        /// Turns a photo file into attachable JPEG bytes plus a preview. The image is resized,
        /// written to a temporary file in app storage with the original EXIF copied across, read
        /// back into jpegData, and the temporary file is deleted. The preview then shows either a
        /// thumbnail or, with previews off, the byte count.
        /// </summary>
        public bool AttachPhotoFromFile(string strPictureFilePath, bool newPhoto, ImageView ivPhoto, TextView tvPhoto, ref byte[] jpegData)
        {
            Bitmap bmp      = null;
            Bitmap bmpThumb = null;

            try
            {
                // Get EXIF data from photo (rotation is handled with bitmap resize)
                PhotoEXIF exifData = GetEXIFDataFromJPEG(strPictureFilePath);
                // The resized copy is stored upright, so its EXIF orientation is 1 (normal).
                exifData.Orientation = 1;

                // Get resized bitmap
                if (!OMMedia.GetResizedBitmapFromFile(strPictureFilePath, out bmp))
                {
                    // Failure here leaves jpegData and the preview untouched.
                    return Failure("AttachPhotoFromFile", GetLastError());
                }

                // Save resized bitmap to file
                string strFileName = FilesDir.Path;
                // FilesDir.Path may or may not end in a separator, so one is added only when
                // missing.
                if (!strFileName.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    strFileName += Path.DirectorySeparatorChar;
                }
                strFileName                         += Path.GetFileNameWithoutExtension(strPictureFilePath) + "-exif" + Path.GetExtension(strPictureFilePath);

                // FileMode.Create overwrites any earlier temporary file with the same name.
                FileStream fs = new FileStream(strFileName, FileMode.Create);
                // The quality comes from settings, in the 0 to 100 range that Bitmap.Compress
                // accepts.
                bmp.Compress(Bitmap.CompressFormat.Jpeg, Glob.BusLogic.iJob2Settings.photoResizeQuality, fs);
                fs.Close();

                // Add EXIF data (including timestamps)
                bool addDTOriginalAndDigitised = newPhoto; // Google native browser requirement
                SaveEXIFDataToJPEG(exifData, strFileName, addDTOriginalAndDigitised);

                // Read in resized photo with EXIF data
                jpegData = File.ReadAllBytes(strFileName);

                // Remove temporary JPEG file of resized photo
                try
                {
                    // A failed delete is only logged, since jpegData already holds the bytes.
                    File.Delete(strFileName);
                }
                catch(Exception ex)
                {
                    AppLog.LogException("AttachPhotoFromFile", ex);
                }

                bmpThumb = null;
                if (Glob.BusLogic.iJob2Settings.showPhotoPreview)
                {
                    // If the resized bitmap already has the thumbnail size, it is reused as the
                    // thumbnail and SetThumbnailImage disposes it.
                    if (Glob.BusLogic.iJob2Settings.photoThumbnailWidth  == bmp.Width &&
                        Glob.BusLogic.iJob2Settings.photoThumbnailHeight == bmp.Height)
                    {
                        // No further scaling required (the default unless the thumbnail size happens to be the full photo size)
                        bmpThumb = bmp;
                    }
                    else
                    {
                        // Create thumbnail bitmap
                        float fPercentWidth  = (float)Glob.BusLogic.iJob2Settings.photoThumbnailWidth  / (float)Glob.BusLogic.iJob2Settings.PhotoMaxWidth;
                        float fPercentHeight = (float)Glob.BusLogic.iJob2Settings.photoThumbnailHeight / (float)Glob.BusLogic.iJob2Settings.PhotoMaxHeight;

                        // The scale is thumbnail size over maximum photo size, applied to the
                        // actual bitmap. With thumbnail width 160 and PhotoMaxWidth 1600 the
                        // factor is 0.1, so a 1600-pixel-wide bitmap gives 160 and a 1200-wide one
                        // gives 120.
                        int newWidth         = (int)(bmp.Width  * fPercentWidth);
                        int newHeight        = (int)(bmp.Height * fPercentHeight);

                        bmpThumb             = Bitmap.CreateScaledBitmap(bmp, newWidth, newHeight, true);

                        // bmp no longer required
                        bmp.Recycle();
                        bmp.Dispose();
                    }
                }
                else
                {
                    // With previews off, the bitmap is released and bmpThumb stays null, which
                    // makes SetThumbnailImage show the captured size instead of an image.
                    bmp.Recycle();
                    bmp.Dispose();
                }

                // The size shown is that of the final JPEG bytes, EXIF included, not of the source
                // file.
                long photoDataLength = jpegData.Length;
                if (!SetThumbnailImage(bmpThumb, photoDataLength, ivPhoto, tvPhoto))
                {
                    return Failure("AttachPhotoFromFile", GetLastError());
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure("AttachPhotoFromFile", ex);
            }
        }

        /// <summary>
        /// Decodes in two passes: first only the bounds, to work out a sample size, then the whole
        /// image reduced by that size. This keeps memory low for large photos. For a landscape
        /// image the sample size is image height over target height: 4000×3000 with targetHeight
        /// 150 gives 20. Otherwise it is image height over target width: 3000×4000 with targetWidth
        /// 200 gives 20.
        /// </summary>
        public bool BitmapFromBuffer(byte[] imageData, int targetWidth, int targetHeight, ref Bitmap bmp)
        {
            try
            {
                int iScale;

                // Get image width & height before reading actual image
                BitmapFactory.Options imageOptions = new BitmapFactory.Options();
                imageOptions.InJustDecodeBounds = true;
                // With InJustDecodeBounds set, this call fills OutWidth and OutHeight without
                // allocating pixels.
                BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, imageOptions);
                int intImageWidth  = imageOptions.OutWidth;
                int intImageHeight = imageOptions.OutHeight;

                // Calculate true target width & height
                iScale             = 1;
                if (intImageWidth > intImageHeight) // Landscape preview
                {
                    // Math.Round rounds halves to even by default, so a ratio of 2.5 gives 2 and
                    // 3.5 gives 4.
                    iScale         = (int)Math.Round((float)intImageHeight / targetHeight);
                }
                else
                {
                    iScale         = (int)Math.Round((float)intImageHeight / targetWidth);
                }

                imageOptions.InJustDecodeBounds = false;       // Read whole image now
                imageOptions.InSampleSize       = iScale;
                imageOptions.InPurgeable        = true;

                // Read whole image now to avoid memory exeception
                bmp                             = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, imageOptions);

                return true;
            }
            catch(Exception ex)
            {
                return Failure("BitmapFromBuffer", ex);
            }
        }
        /// <summary>
        /// Null bytes clear the preview and report no image. Any byte array counts as attached,
        /// even when previews are off and only the size is shown. imageAttached is written only
        /// when the method succeeds.
        /// </summary>
        public bool SetThumbnailImageFromBytes(byte[] photoBytes, ImageView ivPhoto, TextView tvPhoto, ref bool imageAttached)
        {
            try
            {
                bool imageWasAttached           = false;

                Bitmap thumbBitmap              = null;
                long photoDataLength            = 0;

                if (photoBytes == null)
                {
                    // null data - clear existing preview if present
                    if (!ClearThumbnailImage(ivPhoto, tvPhoto))
                    {
                        return Failure("SetThumbnailImageFromBytes", GetLastError());
                    }
                }
                else
                {
                    // Attach photo bitmap to control
                    photoDataLength = photoBytes.Length;
                    if (Glob.BusLogic.iJob2Settings.showPhotoPreview)
                    {
                        if (!BitmapFromBuffer(photoBytes, Glob.BusLogic.iJob2Settings.photoThumbnailWidth, Glob.BusLogic.iJob2Settings.photoThumbnailHeight, ref thumbBitmap))
                        {
                            return Failure("SetThumbnailImageFromBytes", GetLastError());
                        }
                    }

                    imageWasAttached            = true;

                    // Clears thumbnail preview if thumbnail bitmap == null, which happens
                    // commonly, if photoThumbnailHeight == 0
                    if (!SetThumbnailImage(thumbBitmap, photoDataLength, ivPhoto, tvPhoto))
                    {
                        return Failure("SetThumbnailImageFromBytes", GetLastError());
                    }
                }

                imageAttached                   = imageWasAttached;
                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetThumbnailImageFromBytes", ex);
            }
        }

        public bool SetThumbnailImage(Bitmap bmp, long photoDataLength, ImageView ivPhoto, TextView tvPhoto)
        {
            try
            {
                // Null means no preview: the size text replaces the image on the plain pane
                // colour.
                if (bmp == null)
                {
                    ivPhoto.SetImageBitmap(null);
                    ivPhoto.SetBackgroundColor(Resources.GetColor(Resource.Color.Pane));
                    tvPhoto.Visibility = ViewStates.Visible;
                    // photoDataLength fills the placeholder in the captured-photo message.
                    tvPhoto.Text = string.Format(Resources.GetString(Resource.String.photo_message_captured_photo), photoDataLength.ToString());
                }
                else
                {
                    ivPhoto.SetImageBitmap(bmp);
                    ivPhoto.SetBackgroundColor(Resources.GetColor(Resource.Color.PaneSelected));
                    tvPhoto.Visibility = ViewStates.Invisible;
                    // The bitmap is disposed once the view has it, so the caller must not use it
                    // after this call.
                    bmp.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetThumbnailImage", ex);
            }
        }

        /// <summary>
        /// Unlike the null-bitmap case of SetThumbnailImage, the text here says there is no photo
        /// instead of giving a size.
        /// </summary>
        public bool ClearThumbnailImage(ImageView ivPhoto, TextView tvPhoto)
        {
            try
            {
                ivPhoto.SetImageBitmap(null);
                ivPhoto.SetBackgroundColor(Resources.GetColor(Resource.Color.Pane));
                tvPhoto.Visibility = ViewStates.Visible;
                tvPhoto.Text = Resources.GetString(Resource.String.photo_message_no_photo);
                return true;
            }
            catch (Exception ex)
            {
                return Failure("ClearThumbnailImage", ex);
            }
        }

        //
        // Local Popups
        //
        protected void ShowEditTextPopup(string text)
        {
            // Reuses the one popup widget, switching its type before each showing.
            CreatePopupWidget();
            _popupDialog.PopupType = PopupDialogType.EditText;
            _popupDialog.Text = text;
            _popupDialog.Show();
        }

        protected void ShowLabelPopup(string text)
        {
            CreatePopupWidget();
            _popupDialog.PopupType = PopupDialogType.Label;
            _popupDialog.Text = text;
            _popupDialog.Show();
        }

        private void CreatePopupWidget()
        {
            // NOTE: Only create one instance of the widget, ever
            if (_popupDialog == null)
            {
                // Subscribed once, when the widget is made, so PopupClosed runs once per close
                // however often the popup is shown.
                _popupDialog = new PopupDialog(this);
                _popupDialog.Close += PopupClosed;
            }
        }

        /// <summary>
        /// Overridable hook for the widget's Close event. It is empty here.
        /// </summary>
        protected virtual void PopupClosed(object sender, CloseEventArgs e)
        {
        }

        //
        // List Popups
        //


        public enum PopupListType
        {
            /// <summary>
            /// Chooses the single-choice list layout in SetupListPopup.
            /// </summary>
            Single,
            /// <summary>
            /// Chooses the multi-select list layout.
            /// </summary>
            Multiple
        }

        /// <summary>
        /// Replaces whatever listPopup held with a new cancelable dialog whose layout depends on
        /// listType. PopulateListPopupItems adds the items later and expects that layout to contain
        /// lvPopupMenu.
        /// </summary>
        public bool SetupListPopup(ref Dialog listPopup, PopupListType listType)
        {
            try
            {
                // Create and set up list popup window
                listPopup = new Dialog(this);
                // The window feature is requested before SetContentView, as Android requires.
                listPopup.RequestWindowFeature((int)WindowFeatures.NoTitle);
                if (listType == PopupListType.Single)
                {
                    listPopup.SetContentView(Resource.Layout.ListPopupWindow);
                }
                else
                {
                    listPopup.SetContentView(Resource.Layout.MultiselectListPopupWindow);
                }
                listPopup.SetCancelable(true);

                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetupListPopup", ex);
            }
        }

        /// <summary>
        /// Binds listItemData to the popup's list through a SelectedAdapter in the given mode.
        /// Multiple mode sets MaxNoOfSelectedItems to -1, while Single mode keeps the adapter's own
        /// limit. A negative selectedItemIndex leaves nothing toggled.
        /// </summary>
        public bool PopulateListPopupItems(List<ListItemData> listItemData, int selectedItemIndex, SelectedAdapter.ListItemClickHandler clickEventHandler, ref Dialog listPopup, LISelectionMode listMode)
        {
            try
            {
                // Populate list
                ListView lvPopupMenu = (ListView)listPopup.FindViewById(Resource.Id.lvPopupMenu);
                SelectedAdapter adapter = new SelectedAdapter(this, Resource.Layout.ListItemSelected, Resource.Id.tvListItemSelected, listItemData);
                adapter.SelectionMode = listMode;
                if (listMode == LISelectionMode.Multiple)
                {
                    adapter.MaxNoOfSelectedItems = -1;
                }
                adapter.ListItemClick = clickEventHandler;

                lvPopupMenu.Adapter = adapter;

                // Scroll to currently selected item
                if (selectedItemIndex >= 0)
                {
                    adapter.ToggleSelectedPosition(selectedItemIndex);
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure("PopulateListPopupItems", ex);
            }
        }

        /// <summary>
        /// Records a single-choice pick: it marks the item in the adapter, closes the popup, copies
        /// the item's ItemValue into textViewForList and returns the index through selectedIndex.
        /// An index of -1 clears the text and returns -1. Any other index must be valid for
        /// listItemData.
        /// </summary>
        public bool CommonListViewItemClick(Dialog listPopupDialog, TextView textViewForList, List<SimpleListItem> listItemData, int clickedItemIndex, ref int selectedIndex)
        {
            try
            {
                // Item clicked
                ListView lv = (ListView)listPopupDialog.FindViewById(Resource.Id.lvPopupMenu);
                SelectedAdapter adapter = (SelectedAdapter)lv.Adapter;
                adapter.SetSelectedPosition(clickedItemIndex);

                // Dimiss popup window
                listPopupDialog.Dismiss();

                // Update button text to reflect selection, and post data change event
                if (clickedItemIndex == -1)
                {
                    textViewForList.Text = "";
                }
                else
                {
                    textViewForList.Text = listItemData[clickedItemIndex].ItemValue;
                }
                selectedIndex = clickedItemIndex;

                // Only the managed ListView wrapper is released. The dialog keeps its views.
                lv.Dispose();

                return true;
            }
            catch (Exception ex)
            {
                return Failure("CommonListViewItemClick", ex);
            }
        }
        
        //
        // Sketch view
        //
        private bool UpdateSketchJDIDataFromProps(SketchView _svGeneral)
        {
            try
            {
                // Copies the sketch from the view into the business logic's current detail item,
                // replacing what was there.
                Glob.BusLogic.JDI.SketchDetailInfo.SketchData = _svGeneral.SketchData;

                return true;
            }
            catch (Exception ex)
            {
                return Failure("UpdateSketchJDIDataFromProps", ex);
            }
        }

        /// <summary>
        /// Scales the requested size by 2.5 in dp before converting to pixels, so a width of 100
        /// becomes 250 dp. The results become the view's maximum size. The view is passed by ref,
        /// but only its properties change.
        /// </summary>
        public bool SetSketchBoxSize(int width, int height, ref SketchView _svGeneral)
        {
            int pixelWidth;
            int pixelHeight;
            float rescale = 2.5f;

            try
            {
                pixelWidth = (int)UI.ConvertDpToPixel(this, width * rescale);
                pixelHeight = (int)UI.ConvertDpToPixel(this, height * rescale);

                _svGeneral.MaxWidth = pixelWidth;
                _svGeneral.MaxHeight = pixelHeight;

                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetSketchBoxSize", ex);
            }
        }

        /// <summary>
        /// Sends each request code to its hook. Results that arrive before the background load has
        /// completed are dropped with an error toast. Any exception is logged and this activity
        /// finishes.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);

                // Do nothing untill background load has finished (this method must be called
                // for all related calls in derived class' OnBackgroundLoadFinished)
                if (!BackgroundLoadHasFinished)
                {
                    UI.ShowToast(this, Resources.GetString(Resource.String.serious_system_error));
                    return;
                }

                switch (requestCode)
                {
                    // Image capture
                    case TakePictureRequestCode:
                        {
                            // Photo taken
                            if (resultCode == Result.Ok)
                            {
                                // Attach image
                                if (!OnNewPhotoTaken(_strPictureFilePath))
                                {
                                    // When the attach fails, the gallery is not rescanned and old
                                    // photos are not pruned.
                                    AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
                                    UI.ShowMessageBox(this, UI.MessageBoxTitle.Error, Resources.GetString(Resource.String.photo_error_add));
                                    return;
                                }

                                // Refresh image gallery!
                                Intent mediaScannerIntent = new Intent(Intent.ActionMediaScannerScanFile);
                                // Broadcasting the saved URI asks the media scanner to index the
                                // new photo so it shows up in galleries.
                                mediaScannerIntent.SetData(_pictureFileUri);
                                SendBroadcast(mediaScannerIntent);

                                // Delete old photos if required
                                if (Glob.BusLogic.iJob2Settings.deleteOldPhotos)
                                {
                                    // Pruning happens only after a successful attach, with the
                                    // threshold taken from settings.
                                    OMMedia.DeleteOldPhotoFiles(this, Glob.BusLogic.iJob2Settings.deleteOldPhotosThreshold);
                                }
                            }
                            else
                            {
                                // A cancelled or failed capture only shows a toast. No hook is
                                // called.
                                UI.ShowToast(this, Resource.String.photo_message_cancelled);
                            }
                            break;
                        }

                    // Real Time Barcode Scanner
                    case RealTimeBarcodeScannerRequestCode:
                        {
                            if (resultCode == Result.Ok)
                            {
                                // Barcode scanned
                                MediaPlayer mPlayer = MediaPlayer.Create(this, Resource.Raw.barcodeScannerBeep);
                                mPlayer.Looping = false;
                                mPlayer.Start();
                                // The player is released when the beep finishes, so no field has
                                // to keep it.
                                mPlayer.Completion += (sender, e) => mPlayer.Release();
                                    
                                // Get barcode from Intent {RESULT_CANCELLED, RESULT_OK}
                                string barcode = data.GetStringExtra("SCAN_RESULT");

                                // The scanner returns its text in the SCAN_RESULT extra. The beep
                                // plays before the hook runs, even if the hook then fails.
                                if (!OnRealTimeBarcodeScanned(barcode))
                                {
                                    AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
                                    UI.ShowMessageBox(this, UI.MessageBoxTitle.Error, Resources.GetString(Resource.String.rtbarscan_error_add));
                                    return;
                                }
                            }
                            else
                            {
                                // Any result other than Ok is treated as a cancel and passed to
                                // OnRealTimeBarcodeScanCancel.
                                if (!OnRealTimeBarcodeScanCancel())
                                {
                                    AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
                                    UI.ShowMessageBox(this, UI.MessageBoxTitle.Error, Resources.GetString(Resource.String.rtbarscan_error_cancel));
                                    return;
                                }
                            }
                            break;
                        }

                    // Gallery
                    case GalleryRequestCode:
                        {
                            // Only an Ok result is handled, and a cancelled gallery pick is
                            // ignored without a message. The chosen file comes back in the
                            // SelectedPhotoFilename extra.
                            if (resultCode == Result.Ok)
                            {
                                string existingPhotoFilename = data.GetStringExtra("SelectedPhotoFilename");
                                if (!OnExistingPhotoSelected(existingPhotoFilename))
                                {
                                    AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
                                    UI.ShowMessageBox(this, UI.MessageBoxTitle.Error, Resources.GetString(Resource.String.photo_error_attach));
                                    return;
                                }
                            }
                            break;
                        }

                    default:
                        {
                            // Unknown codes are logged but not treated as errors.
                            AppLog.LogMessage(AppLog.LogMT.Error, "Unhandled Activity Request Code (" + requestCode + ")");
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException("OnActivityResult", ex);
                // An exception while handling a result closes this screen.
                Finish();
            }
        }

        /// <summary>
        /// Receives the launch extras or the saved state, either of which may be null, and sets
        /// jobCode for Glob.GInit. The default leaves jobCode null and succeeds.
        /// </summary>
        protected virtual bool OnRestoreUIState(Bundle bundle, ref string jobCode)
        {
            return true;
        }

        /// <summary>
        /// Runs on a worker thread, so an override must not touch views. Returning false sends the
        /// user to the log viewer.
        /// </summary>
        protected virtual bool OnBackgroundLoad()
        {
            return true;
        }

        /// <summary>
        /// Runs on the UI thread before BackgroundLoadHasFinished becomes true, so results arriving
        /// during it are still dropped.
        /// </summary>
        protected virtual bool OnBackgroundLoadFinished()
        {
            return true;
        }

        /// <summary>
        /// Receives the path saved by TakeNewPhotograph once the camera returns Ok. A false result
        /// shows the add-photo error box.
        /// </summary>
        protected virtual bool OnNewPhotoTaken(string newPhotoFilePath)
        {
            return true;
        }

        /// <summary>
        /// Receives the file name picked in the gallery screen. A false result shows the attach
        /// error box.
        /// </summary>
        protected virtual bool OnExistingPhotoSelected(string existingPhotoFilePath)
        {
            return true;
        }

        /// <summary>
        /// Receives the scanned text. A false result makes OnActivityResult log the error and show
        /// the add-barcode error box.
        /// </summary>
        protected virtual bool OnRealTimeBarcodeScanned(string barcode)
        {
            return true;
        }

        /// <summary>
        /// Called for any scanner result other than Ok.
        /// </summary>
        protected virtual bool OnRealTimeBarcodeScanCancel()
        {
            return true;
        }

        //
        // Properties
        //
        public bool BackgroundLoadHasFinished
        {
            // Read by OnActivityResult and written by BackgroundLoadFinished, both on the UI
            // thread.
            get
            {
                return _backgroundLoadFinished;
            }
            set
            {
                _backgroundLoadFinished = value;
            }
        }

        /// <summary>
        /// Signature of OnMenuItemClick, used to call it from OnMenuListItemClick.
        /// </summary>
        public delegate void MenuClickHandler(object sender, MenuClickEventArgs data);

        /// <summary>
        /// Signature for ToolbarClick subscribers, which get the pressed ToolbarButtonName in the
        /// event args.
        /// </summary>
        public delegate void ToolbarClickHandler(object sender, ToolbarClickEventArgs data);

        //
        // Button Events
        private void ToolbarButtonClick(object sender, EventArgs e)
        {
            // With no subscriber nothing happens, not even for the main menu button.
            if (ToolbarClick == null)
            {
                return;
            }

            ImageButton bn = (ImageButton) sender;

            ToolbarClickEventArgs verb = new ToolbarClickEventArgs();
            // Recovers the button name from the Tag set when the toolbar was built.
            verb.ToolbarButton = (ToolbarButtonName)(int)bn.Tag;

            switch (verb.ToolbarButton)
            {
                case ToolbarButtonName.MainMenu:
                    {
                        // LoadMainMenu lets a subclass prepare or refuse the menu. The dialog
                        // built in SetUpMainMenu is shown only on true.
                        if (LoadMainMenu())
                        {
                            MainMenu.Show();
                        }
                        break;
                    }

                default:
                    {
                        ToolbarClick(sender, verb);
                        break;
                    }
            }
        }

        // Derived class' OnCreate method must call base.OnCreate() method first!
        protected virtual bool LoadMainMenu()
        {
            // By default the main menu is allowed to open.
            return true;
        }

        protected virtual void CloseMainMenu()
        {
            // Only dismisses. The next SetUpMainMenu call replaces the dialog object.
            MainMenu.Dismiss();
        }

        protected virtual bool LoadJobMenu()
        {
            // By default the job menu is allowed to open.
            return true;
        }

        protected virtual void CloseJobMenu()
        {
            // Dismissed and disposed, so SetUpJobMenu must run again before this menu can be
            // shown.
            JobMenu.Dismiss();
            JobMenu.Dispose();
        }

        protected virtual void CloseNewJobMenu()
        {
            // Dismissed and disposed. NewJobClicked rebuilds it through SetUpNewJobMenu before the
            // next showing.
            NewJobMenu.Dismiss();
            NewJobMenu.Dispose();
        }

        /// <summary>
        /// Back presses are swallowed, so leaving a screen goes through the toolbar and menus.
        /// </summary>
        public override void OnBackPressed()
        {
            // Do nothing!
        }

        /// <summary>
        /// Registers for GPS-provider updates every 2000 ms with no minimum distance, but only
        /// while fine-location permission is granted. OnPause removes the registration, so updates
        /// stop while the screen is not in front.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                // Start listening to GPS with default values
                if (_locMgr != null)
                {
                    // Permission checked in OnBackgroundLoad
                    if (Permissions.CheckPermission(this, Manifest.Permission.AccessFineLocation) == Permission.Granted)
                        _locMgr.RequestLocationUpdates(LocationManager.GpsProvider, 2000, 0, this);
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException("OnResume", ex);
            }
        }

        protected override void OnPause()
        {
            try
            {
                base.OnPause();

                if (_locMgr != null)
                {
                    _locMgr.RemoveUpdates(this);
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException("OnPause", ex);
            }
        }

        protected override void OnDestroy()
        {
            try
            {
                base.OnDestroy();

                // IsFinishing is false when the system destroys the activity, for example on a
                // configuration change, rather than after Finish. Such destroys are logged for
                // tracing.
                if (!IsFinishing)
                {
                    AppLog.LogMessage(AppLog.LogMT.Info, "OnDestroy(): Non-planned");
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException("OnDestroy", ex);
            }
        }
		
		// GPS
        public void OnLocationChanged(Location location)
        {
            try
            {
                // Null fixes are ignored, so the last good fix stays in place.
                if (location == null)
                {
                    return;
                }

                // The lock is on the type, not the instance, so all instances of this class and
                // GetLatestGPSFixData share it while the shared fix is replaced.
                lock (typeof(iJobActivity))
                {
                    // A new object is created instead of changing the current one, so a clone
                    // taken earlier is unaffected.
                    Glob.GData.LatestGPSFixData                    = new GPSFixData();
                    Glob.GData.LatestGPSFixData.Location           = location;
                    // Local time of arrival, not the fix's own timestamp.
                    Glob.GData.LatestGPSFixData.LocationSetTime    = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException("OnLocationChanged", ex);
            }
        }

        /// <summary>
        /// Provider status and enable or disable events are not used.
        /// </summary>
        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnProviderDisabled(string provider)
        {
        }

        /// <summary>
        /// Returns a clone taken under the same lock that OnLocationChanged uses, so the location
        /// and its set time come from the same update.
        /// </summary>
        public GPSFixData GetLatestGPSFixData()
        {
            // GPS fix data updated on background thread, noramlly as a result of an update recieved
            // from the location manager
            GPSFixData ret;
            lock (typeof(iJobActivity))
            {
                // Clone ensures accuracy reading is consistent
                ret                         = (GPSFixData)Glob.GData.LatestGPSFixData.Clone();
            }
            return ret;
        }

        /// <summary>
        /// Has no body. Updates stop only through OnPause.
        /// </summary>
        public void StopGPSListening()
        {
        }

        /// <summary>
        /// Puts the accuracy word and four spaces in front when there is one, then the value with
        /// one decimal and group separators. 3.46 gives the medium text followed by 3.5, and 0.5
        /// gives just 0.5.
        /// </summary>
        public string GetVerboseAccuracyDescription(double precision)
        {
            string ret                      = "";
            string abbreviation             = GetAccuracyDescription(precision);
            if(abbreviation != null)
            {
                ret                        += abbreviation + "    ";
            }
            ret                            += precision.ToString("#,0.0");
            return ret;
        }

        /// <summary>
        /// Bands by value: below 1 gives null, 1 up to 2 high, 2 up to 4 medium, 4 up to 6 low, and
        /// 6 or more poor. For example 5.9 is low and 6.0 is poor.
        /// </summary>
        public string GetAccuracyDescription(double precision)
        {
            if(precision < 1)
            {
                return null;
            }
            if(precision < 2)
            {
                return Resources.GetString(Resource.String.location_accuracy_high);
            }
            if(precision < 4)
            {
                return Resources.GetString(Resource.String.location_accuracy_medium);
            }
            if(precision < 6)
            {
                return Resources.GetString(Resource.String.location_accuracy_low);
            }
            return Resources.GetString(Resource.String.location_accuracy_poor);
        }
        
        //
        // Cleanup
        //
        public override void Finish()
        {
            // This activity's dialogs are disposed before the base Finish, so every path that
            // finishes the screen releases them.
            GlobalData.DisposeDialogIfNotNull(_progDlgLoading);
            GlobalData.DisposeDialogIfNotNull(_progDlgGeneral);
            GlobalData.DisposeDialogIfNotNull(_popupDialog);

            base.Finish();
        }

        //
        // Helpers
        //
        public EditText FindEditText(int parentLLResourceID)
        {
            // The parent layout is fetched only to reach the entry, then released.
            LinearLayout dummyLLParent = null;
            EditText ret = FindEditText(parentLLResourceID, ref dummyLLParent);
            dummyLLParent.Dispose();
            return ret;
        }

        /// <summary>
        /// Expects the nesting parent, then TextInputEntryItemBorder, then etTextInputEntry. The
        /// parent comes back through llParent for the caller to keep or release, while the middle
        /// border layout is released here.
        /// </summary>
        public EditText FindEditText(int parentLLResourceID, ref LinearLayout llParent)
        {
            llParent = FindViewById<LinearLayout>(parentLLResourceID);
            LinearLayout ll = (LinearLayout)llParent.FindViewById(Resource.Id.TextInputEntryItemBorder);
            EditText ret = ll.FindViewById<EditText>(Resource.Id.etTextInputEntry);

            ll.Dispose();
            
            return ret;
        }

        /// <summary>
        /// Same lookup path as FindEditText, but returns the entry as a TextView for date fields.
        /// </summary>
        public TextView FindDateTextView(int parentLLResourceID, ref LinearLayout llParent)
        {
            llParent = FindViewById<LinearLayout>(parentLLResourceID);
            LinearLayout ll = (LinearLayout)llParent.FindViewById(Resource.Id.TextInputEntryItemBorder);
            TextView ret = ll.FindViewById<TextView>(Resource.Id.etTextInputEntry);

            ll.Dispose();

            return ret;
        }

        /// <summary>
        /// Variant that releases the parent layout once the lookup is done.
        /// </summary>
        public TextView FindTextView(int parentLLResourceID, ref ImageView ivdownArrow)
        {
            LinearLayout dummyLLParent = null;
            TextView ret = CommonFindTextView(parentLLResourceID, ref dummyLLParent, ref ivdownArrow);
            dummyLLParent.Dispose();
            return ret;
        }

        public TextView FindTextView(int parentLLResourceID, ref LinearLayout llParent, ref ImageView ivdownArrow)
        {
            return CommonFindTextView(parentLLResourceID, ref llParent, ref ivdownArrow);
        }

        /// <summary>
        /// Also returns the down-arrow image from inside the text-input border. Both layout
        /// wrappers are released before returning.
        /// </summary>
        public EditText FindEditText(int parentLLResourceID, ref ImageView ivdownArrow)
        {
            LinearLayout dummyLLParent = null;
            dummyLLParent = FindViewById<LinearLayout>(parentLLResourceID);
            LinearLayout ll = (LinearLayout)dummyLLParent.FindViewById(Resource.Id.TextInputEntryItemBorder);
            EditText ret = ll.FindViewById<EditText>(Resource.Id.etTextInputEntry);
            ivdownArrow = ll.FindViewById<ImageView>(Resource.Id.IVtextInputEntryDownArrow);
            dummyLLParent.Dispose();
            ll.Dispose();
            return ret;
        }

        /// <summary>
        /// Uses the text-view ids TextViewEntryItemBorder and tvTextInputEntry instead of the
        /// text-input ones, and returns the down-arrow image through ivdownArrow.
        /// </summary>
        public TextView CommonFindTextView(int parentLLResourceID, ref LinearLayout llParent, ref ImageView ivdownArrow)
        {
            llParent = FindViewById<LinearLayout>(parentLLResourceID);
            LinearLayout ll = (LinearLayout)llParent.FindViewById(Resource.Id.TextViewEntryItemBorder);
            TextView ret = ll.FindViewById<TextView>(Resource.Id.tvTextInputEntry);
            ivdownArrow = ll.FindViewById<ImageView>(Resource.Id.IVtextViewEntryDownArrow);

            ll.Dispose();
            
            return ret;
        }

        /// <summary>
        /// Sends navigation through NaviController. Calls made on this class with a Type or an
        /// Intent resolve here instead of to the Activity methods.
        /// </summary>
        public void StartActivity(Type type)
        {
            NaviController.StartActivity(this, type);
        }

        public void StartActivity(Intent intent)
        {
            NaviController.StartActivity(this, intent);
        }
        
        /// <summary>
        /// Hands the error to ErrorMessage and returns its result as the caller's result. The
        /// stored text is what GetLastError returns later, so a caller that gets false reads
        /// GetLastError for the reason.
        /// </summary>
        protected bool Failure(string funcName, string message)
        {
            return ErrorMessage.Failure(funcName, message);
        }

        protected bool Failure(string funcName, Exception ev)
        {
            return ErrorMessage.Failure(funcName, ev);
        }

        protected bool Failure(string funcName, string preamble, Exception ev)
        {
            return ErrorMessage.Failure(funcName, preamble, ev);
        }

        /// <summary>
        /// Returns the message stored by the most recent Failure call.
        /// </summary>
        public string GetLastError()
        {
            return ErrorMessage.GetLastError();
        }
    }
}
