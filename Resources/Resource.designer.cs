// The resource designer that the Android build generates from Resources/, written out: one id
// per resource name. The Android stand-in maps an id back to its name through these classes.
namespace _Microsoft.Android.Resource.Designer
{
	public class Resource
	{
		public class Array
		{
			public const int completeJobMessageVersionsValues = 0x7f010000;
			public const int onoff = 0x7f010001;
			public const int onoffOptions = 0x7f010002;
			public const int todaysOnlyOptions = 0x7f010003;
		}

		public class Color
		{
			public const int Pane = 0x7f020000;
			public const int PaneSelected = 0x7f020001;
			public const int barcodescanner_line = 0x7f020002;
			public const int barcodescanner_shadow = 0x7f020003;
			public const int cReadOnlyBackground = 0x7f020004;
			public const int listitem_line_bg = 0x7f020005;
			public const int listitem_line_sel_bg = 0x7f020006;
		}

		public class Drawable
		{
			public const int CancelTick = 0x7f030000;
			public const int Contents = 0x7f030001;
			public const int Dashboard = 0x7f030002;
			public const int DeleteJob = 0x7f030003;
			public const int Diary = 0x7f030004;
			public const int Jet = 0x7f030005;
			public const int JobAborted = 0x7f030006;
			public const int JobActions = 0x7f030007;
			public const int JobClosed = 0x7f030008;
			public const int JobSent = 0x7f030009;
			public const int JobStarted = 0x7f03000a;
			public const int JobUnsent = 0x7f03000b;
			public const int JobUnsentError = 0x7f03000c;
			public const int NextArrow = 0x7f03000d;
			public const int NextArrowUn = 0x7f03000e;
			public const int OphLogo = 0x7f03000f;
			public const int PreventBuildupGreyIcon = 0x7f030010;
			public const int Previous = 0x7f030011;
			public const int SendAndReceive = 0x7f030012;
			public const int button_green_readonly = 0x7f030013;
			public const int group_icon = 0x7f030014;
			public const int ijobsave32 = 0x7f030015;
			public const int imgPriority1 = 0x7f030016;
			public const int imgPriority2 = 0x7f030017;
			public const int info = 0x7f030018;
			public const int mandatory_unanswered = 0x7f030019;
			public const int mandatory_with_forbidden = 0x7f03001a;
			public const int mandatory_with_warning = 0x7f03001b;
			public const int notes = 0x7f03001c;
			public const int notes_edit = 0x7f03001d;
			public const int optional_unanswered = 0x7f03001e;
			public const int question_mark = 0x7f03001f;
			public const int selection_cancel_34x34 = 0x7f030020;
			public const int selection_done_34x34 = 0x7f030021;
		}

		public class Id
		{
			public const int BackToPreviousButton = 0x7f040000;
			public const int ContentsItemAnswerText = 0x7f040001;
			public const int ContentsItemExpandImage = 0x7f040002;
			public const int ContentsItemText = 0x7f040003;
			public const int ContentsListView = 0x7f040004;
			public const int DiaryItemLayout = 0x7f040005;
			public const int DiaryItemLayoutText = 0x7f040006;
			public const int DiaryListView = 0x7f040007;
			public const int IVtextInputEntryDownArrow = 0x7f040008;
			public const int IVtextViewEntryDownArrow = 0x7f040009;
			public const int JobActionReference = 0x7f04000a;
			public const int LevelDisplayTextView = 0x7f04000b;
			public const int LevelTextView = 0x7f04000c;
			public const int ListViewJobActions = 0x7f04000d;
			public const int NavigateBackButton = 0x7f04000f;
			public const int TextInputEntryItemBorder = 0x7f040010;
			public const int TextViewEntryItemBorder = 0x7f040011;
			public const int UnsentLayout = 0x7f040012;
			public const int UnsentTextView = 0x7f040013;
			public const int XLST_ImageView1 = 0x7f040014;
			public const int XLST_TextViewMain = 0x7f040015;
			public const int XLST_TextViewSubMain = 0x7f040016;
			public const int XLST_TextViewTertiaryLeft = 0x7f040017;
			public const int XLST_TextViewTertiaryRight = 0x7f040018;
			public const int address_1 = 0x7f040019;
			public const int btAddRemoveClosurePhoto = 0x7f04001a;
			public const int btAddRemovePhoto = 0x7f04001b;
			public const int btClearSketch = 0x7f04001c;
			public const int btConnect = 0x7f04001d;
			public const int btUseExistingClosurePhoto = 0x7f04001e;
			public const int btUseExistingPhoto = 0x7f04001f;
			public const int btnAbortJob = 0x7f040020;
			public const int btnCancel = 0x7f040021;
			public const int btnClosePopupMenu = 0x7f040022;
			public const int btnFlash = 0x7f040024;
			public const int btnGoToSettings = 0x7f040025;
			public const int btnNavigateBack = 0x7f040026;
			public const int btnOK = 0x7f040027;
			public const int btnPopupCancel = 0x7f040028;
			public const int btnPopupOK = 0x7f040029;
			public const int btnSave = 0x7f04002a;
			public const int btnSetting = 0x7f04002b;
			public const int button_area = 0x7f04002c;
			public const int button_diary = 0x7f04002d;
			public const int button_logviewer = 0x7f04002e;
			public const int button_new_job = 0x7f04002f;
			public const int button_settings = 0x7f040030;
			public const int cbClose = 0x7f040031;
			public const int componentlistviewTVListItem = 0x7f040032;
			public const int detailCBConfirmAutoScan = 0x7f040033;
			public const int detailCBGPSConfirmNoFix = 0x7f040034;
			public const int detailETBarcode = 0x7f040035;
			public const int detailETDate = 0x7f040036;
			public const int detailETDateTimeLayout = 0x7f040037;
			public const int detailETTime = 0x7f040038;
			public const int detailIVThumbnail = 0x7f040039;
			public const int detailLVList = 0x7f04003a;
			public const int detailLayoutBarcode = 0x7f04003b;
			public const int detailLayoutDatetime = 0x7f04003c;
			public const int detailLayoutGPS = 0x7f04003d;
			public const int detailLayoutList = 0x7f04003e;
			public const int detailLayoutPhoto = 0x7f04003f;
			public const int detailLayoutSketch = 0x7f040040;
			public const int detailLayoutText = 0x7f040041;
			public const int detailMATextEntry = 0x7f040042;
			public const int detailSVGeneral = 0x7f040043;
			public const int detailTVConfirmNoAutoScan = 0x7f040044;
			public const int detailTVGPSAccuracy = 0x7f040045;
			public const int detailTVGPSLatitude = 0x7f040046;
			public const int detailTVGPSLongitude = 0x7f040047;
			public const int detailTVGPSStatus = 0x7f040048;
			public const int detailTVThumbnailLabel = 0x7f040049;
			public const int dtpDate = 0x7f04004a;
			public const int end = 0x7f04004b;
			public const int etActionRequired = 0x7f04004c;
			public const int etCloseDetails = 0x7f04004d;
			public const int etCompany = 0x7f04004e;
			public const int etJobActionJobDetailText = 0x7f04004f;
			public const int etNotes = 0x7f040050;
			public const int etPassword = 0x7f040051;
			public const int etPopupText = 0x7f040052;
			public const int etProjectNo = 0x7f040053;
			public const int etReason = 0x7f040054;
			public const int etSiteAddress1 = 0x7f040055;
			public const int etSiteAddress2 = 0x7f040056;
			public const int etTextInputEntry = 0x7f040057;
			public const int etUsername = 0x7f040058;
			public const int gridview = 0x7f040059;
			public const int headerText = 0x7f04005a;
			public const int ivClosurePhoto = 0x7f04005b;
			public const int ivMenuItemArrow = 0x7f04005c;
			public const int ivMenuItemIcon = 0x7f04005d;
			public const int ivPhoto = 0x7f04005e;
			public const int ivSplash = 0x7f04005f;
			public const int jaSketch = 0x7f040060;
			public const int job_code = 0x7f040061;
			public const int jobdetailIVMandatory = 0x7f040062;
			public const int jobdetailSVMain = 0x7f040063;
			public const int jobdetailTVSuppliedText = 0x7f040064;
			public const int labelJobDetailDescription = 0x7f040065;
			public const int llButtonArea = 0x7f040066;
			public const int llCloseFields = 0x7f040067;
			public const int llHeading = 0x7f040068;
			public const int llPopupMenuContentsArea = 0x7f040069;
			public const int llToolbarArea = 0x7f04006a;
			public const int lvMenuEntries = 0x7f04006c;
			public const int lvPopupMenu = 0x7f04006d;
			public const int sa_lblAddress = 0x7f04006e;
			public const int scan_button_bar = 0x7f04006f;
			public const int sliTextViewItem = 0x7f040070;
			public const int start = 0x7f040071;
			public const int svCause = 0x7f040072;
			public const int svLogContents = 0x7f040073;
			public const int svPriority = 0x7f040074;
			public const int svResponsibility = 0x7f040075;
			public const int textViewSettingsTitle = 0x7f040076;
			public const int toolbarIVNotes = 0x7f040077;
			public const int toolbarSettings = 0x7f040078;
			public const int toolbarTVScreenTitle = 0x7f040079;
			public const int tvAbortReasonBorder = 0x7f04007a;
			public const int tvAppTitle = 0x7f04007b;
			public const int tvCause = 0x7f04007c;
			public const int tvClosurePhoto = 0x7f04007d;
			public const int tvFooter = 0x7f04007e;
			public const int tvHeader = 0x7f04007f;
			public const int tvInfo = 0x7f040080;
			public const int tvInfo2 = 0x7f040081;
			public const int tvListItemSelected = 0x7f040082;
			public const int tvLoadingStatus = 0x7f040083;
			public const int tvLogContents = 0x7f040084;
			public const int tvMenuItemSubtitle = 0x7f040085;
			public const int tvMenuItemTitle = 0x7f040086;
			public const int tvPageHeaderText = 0x7f040087;
			public const int tvPhoto = 0x7f040088;
			public const int tvPopupText = 0x7f040089;
			public const int tvReasonForPermissions = 0x7f04008a;
			public const int tvReference = 0x7f04008b;
			public const int tvRequiredDate = 0x7f04008c;
			public const int tvResponsibility = 0x7f04008d;
			public const int tvScreenTitle = 0x7f04008e;
			public const int tvTextInputEntry = 0x7f04008f;
			public const int tvTitleBar = 0x7f040090;
			public const int tvUnsentJobs = 0x7f040091;
			public const int txtSettingTitle = 0x7f040092;
		}

		public class Layout
		{
			public const int ActivityJobActionList = 0x7f050000;
			public const int AmberUI_CaptureScreen_Barcode = 0x7f050001;
			public const int ButtonBar1Button = 0x7f050002;
			public const int Diary = 0x7f050003;
			public const int DiaryListItem = 0x7f050004;
			public const int ExpandableDiaryListItem = 0x7f050005;
			public const int GalleryItem = 0x7f050006;
			public const int ImageButtonwuth25DMargin = 0x7f050007;
			public const int ImageGallery = 0x7f050008;
			public const int JobInfo = 0x7f050009;
			public const int JobSummary = 0x7f05000a;
			public const int ListItemSelected = 0x7f05000b;
			public const int ListPopupWindow = 0x7f05000c;
			public const int ListViewTemplate = 0x7f05000d;
			public const int MenuItem = 0x7f05000e;
			public const int MultiselectListPopupWindow = 0x7f05000f;
			public const int PopupDialog = 0x7f050010;
			public const int PopupMenuWindow = 0x7f050011;
			public const int Settings = 0x7f050012;
			public const int ToolbarButton = 0x7f050013;
			public const int activity_abortjob = 0x7f050014;
			public const int componentlistview = 0x7f050015;
			public const int contents = 0x7f050016;
			public const int dashboard = 0x7f050017;
			public const int device_account = 0x7f050018;
			public const int device_disconnect = 0x7f050019;
			public const int item_type7 = 0x7f05001a;
			public const int item_type8 = 0x7f05001b;
			public const int layout_loading = 0x7f05001c;
			public const int layout_log = 0x7f05001d;
			public const int layout_permissions = 0x7f05001e;
			public const int page_job_action = 0x7f05001f;
			public const int screenjobdetail = 0x7f050020;
			public const int spinner_item_popup = 0x7f050021;
		}

		public class Raw
		{
			public const int barcodeScannerBeep = 0x7f060000;
		}

		public class String
		{
			public const int Back = 0x7f070000;
			public const int CannotDisconnectWhileUnsentJobs = 0x7f070001;
			public const int CannotDisconnectWhileUnsentJobsSingle = 0x7f070002;
			public const int CannotPutDeviceInSync = 0x7f070003;
			public const int CompanyHintText = 0x7f070004;
			public const int CompleteJob = 0x7f070005;
			public const int ConfirmToRemoveActions = 0x7f070006;
			public const int ConnectException = 0x7f070007;
			public const int ConnectFailAfterDelAndRecreate = 0x7f070008;
			public const int Connecting = 0x7f070009;
			public const int DatabaseError = 0x7f07000a;
			public const int DefaultSetActionsInvalid = 0x7f07000b;
			public const int DevConnUnsuccessfulBlankField = 0x7f07000c;
			public const int DevConnUnsuccessfulBlankUsername = 0x7f07000d;
			public const int DevConnUnsuccessfulDeviceDisabled = 0x7f07000e;
			public const int DevConnUnsuccessfulInvalidCompany = 0x7f07000f;
			public const int DevConnUnsuccessfulInvalidField = 0x7f070010;
			public const int DevConnUnsuccessfulInvalidPassword = 0x7f070011;
			public const int DeviceAccountTitle = 0x7f070012;
			public const int DeviceConnectionTitle = 0x7f070013;
			public const int DeviceDisconnectInfo = 0x7f070014;
			public const int DeviceDisconnectInfo2 = 0x7f070015;
			public const int DeviceNumberHintText = 0x7f070016;
			public const int DownloadError = 0x7f070017;
			public const int DownloadingMessages = 0x7f070018;
			public const int EnterAPassword = 0x7f070019;
			public const int EnterAUsername = 0x7f07001a;
			public const int EnterCompany = 0x7f07001b;
			public const int ErrorDefaultValueSetting = 0x7f07001c;
			public const int ExecutingMessageGroup = 0x7f07001d;
			public const int ExecutingMessages = 0x7f07001e;
			public const int Gallery = 0x7f07001f;
			public const int Info = 0x7f070020;
			public const int JA_ShowOpen = 0x7f070021;
			public const int JA_ShowOpenAndClosed = 0x7f070022;
			public const int JDBarcode_button_clear = 0x7f070023;
			public const int JDBarcode_button_scan = 0x7f070024;
			public const int JDBarcode_confirm_barcode_resent = 0x7f070025;
			public const int JDBarcode_confirm_clear_barcode = 0x7f070026;
			public const int JDBarcode_format_description = 0x7f070027;
			public const int JDBarcode_invalid_barcode = 0x7f070028;
			public const int JDBarcode_manual_entry_hint = 0x7f070029;
			public const int JDBarcode_status_manualentry = 0x7f07002a;
			public const int JDBarcode_status_ready = 0x7f07002b;
			public const int JDBarcode_status_scanning = 0x7f07002c;
			public const int JDDateTime_touch_to_edit_time = 0x7f07002d;
			public const int JDE_title = 0x7f07002e;
			public const int JDGPS_status_currentaccurarcy = 0x7f07002f;
			public const int JDGPS_status_missingfix = 0x7f070030;
			public const int JDGPS_status_readingalreadyaccepted = 0x7f070031;
			public const int JDGPS_status_userconfirmedfix = 0x7f070032;
			public const int JDGPS_status_waitingforfix = 0x7f070033;
			public const int JDGPS_status_waitingfornewfix = 0x7f070034;
			public const int JDI_no_visible_details = 0x7f070035;
			public const int JDI_override_actions = 0x7f070036;
			public const int JDPhoto_button_browse = 0x7f070037;
			public const int JDPhoto_button_new = 0x7f070038;
			public const int JDPhoto_button_remove = 0x7f070039;
			public const int JDText_touch_to_edit = 0x7f07003a;
			public const int JD_date_selection_error = 0x7f07003b;
			public const int JD_photo_max_no_reached = 0x7f07003c;
			public const int JD_photo_no_photo_attached = 0x7f07003d;
			public const int JD_photo_remove_photo = 0x7f07003e;
			public const int JD_time_selection_error = 0x7f07003f;
			public const int JD_verify_remove_all_options = 0x7f070040;
			public const int JD_verify_remove_selected_option = 0x7f070041;
			public const int JIdetailsPageTitle = 0x7f070042;
			public const int JobCompleteFailed = 0x7f070043;
			public const int LevelOneDescription = 0x7f070044;
			public const int LevelTwoDescription = 0x7f070045;
			public const int MakeDefaultButton = 0x7f0700ce;
			public const int MessageProcessingError = 0x7f070046;
			public const int NoDefaultSet = 0x7f070047;
			public const int NoPortalSettings = 0x7f070048;
			public const int NoQuestionsToAnswer = 0x7f070049;
			public const int NotesTooLong = 0x7f07004a;
			public const int Optional = 0x7f07004b;
			public const int PasswordHintText = 0x7f07004c;
			public const int PontelSettingsFooter = 0x7f07004d;
			public const int ProjectNoMissing = 0x7f07004e;
			public const int ProjectNoTooLong = 0x7f07004f;
			public const int ReadOnlyWarning = 0x7f070050;
			public const int ResetGroupsMustBeInsideGroup = 0x7f070051;
			public const int SBackToPrefix = 0x7f070052;
			public const int SChangeModeButton = 0x7f070053;
			public const int SCheckingDatabaseIntegrityMessage = 0x7f070054;
			public const int SDeleteJobQuestion = 0x7f070055;
			public const int SMessageProcessingXOfYMessage = 0x7f070056;
			public const int SMessageSendTypeIncoming = 0x7f070057;
			public const int SNoAbortReasonsFoundMessage = 0x7f070058;
			public const int SScreenTitleDiary = 0x7f070059;
			public const int SSelectJobMessage = 0x7f07005a;
			public const int STitleBackgroundTask = 0x7f07005b;
			public const int STruncatingLogfileMessage = 0x7f07005c;
			public const int SUnsentMessage = 0x7f07005d;
			public const int SUnsentMessagePlural = 0x7f07005e;
			public const int SWaitForMessageProcessingToCompleteMessage = 0x7f07005f;
			public const int ServerCommsErrorHasOccurred = 0x7f070060;
			public const int SiteAddress1Missing = 0x7f070061;
			public const int SiteAddress1TooLong = 0x7f070062;
			public const int SiteAddress2Missing = 0x7f070063;
			public const int SiteAddress2TooLong = 0x7f070064;
			public const int SummaryPageTitle = 0x7f070065;
			public const int UnableToConnect = 0x7f070066;
			public const int UnknownErrorContactServer = 0x7f070067;
			public const int UsernameHintText = 0x7f070068;
			public const int WarningConfirmJobComplete = 0x7f070069;
			public const int abortjob_apptitle_pending = 0x7f07006a;
			public const int abortjob_title = 0x7f07006b;
			public const int amber_button_fullscan = 0x7f07006c;
			public const int amber_button_linescan = 0x7f07006d;
			public const int app_formatJobNumber = 0x7f07006e;
			public const int bAdd = 0x7f07006f;
			public const int bRemove = 0x7f070070;
			public const int bSelect = 0x7f070071;
			public const int bSelectDate = 0x7f070072;
			public const int btBack = 0x7f070073;
			public const int btCancelPage = 0x7f070074;
			public const int btSave = 0x7f070075;
			public const int btnAbortJob = 0x7f0700cc;
			public const int btnCancel = 0x7f0700cd;
			public const int cDateTimeInvalidFormat = 0x7f070076;
			public const int cJAInvalidActionRequiredEmpty = 0x7f070077;
			public const int cJAInvalidActionRequiredLength = 0x7f070078;
			public const int cJAInvalidNCReqdDate = 0x7f070079;
			public const int cJAInvalidNCReqdDateMissing = 0x7f07007a;
			public const int cJAInvalidNonconfCauseNull = 0x7f07007b;
			public const int cJAInvalidNonconfRespNull = 0x7f07007c;
			public const int cJAInvalidPriorityNull = 0x7f07007d;
			public const int cJAInvalidReasonEmpty = 0x7f07007e;
			public const int cJAInvalidReasonLength = 0x7f07007f;
			public const int data_missing_reason = 0x7f070080;
			public const int dlgMessageInit = 0x7f070081;
			public const int job_action_heading = 0x7f070082;
			public const int job_menu_item_subtitle_abort_job = 0x7f070083;
			public const int job_menu_item_subtitle_delete_job = 0x7f070084;
			public const int job_menu_item_title_abort_job = 0x7f070085;
			public const int job_menu_item_title_delete_job = 0x7f070086;
			public const int job_menu_title = 0x7f070087;
			public const int location_accuracy_high = 0x7f070088;
			public const int location_accuracy_low = 0x7f070089;
			public const int location_accuracy_medium = 0x7f07008a;
			public const int location_accuracy_poor = 0x7f07008b;
			public const int mJINoPhotoToRemove = 0x7f07008c;
			public const int menu_item_subtitle_dashboard = 0x7f07008d;
			public const int menu_item_subtitle_diary = 0x7f07008e;
			public const int menu_item_subtitle_job_actions = 0x7f07008f;
			public const int menu_item_subtitle_new_job = 0x7f070090;
			public const int menu_item_subtitle_send_receive = 0x7f070091;
			public const int menu_item_title_dashboard = 0x7f070092;
			public const int menu_item_title_diary = 0x7f070093;
			public const int menu_item_title_new_job = 0x7f070094;
			public const int menu_item_title_send_receive = 0x7f070095;
			public const int msgCompleteJobMessageVersion = 0x7f070096;
			public const int msgExtendedActionFields = 0x7f070097;
			public const int msgJAPleaseChooseClosure = 0x7f070098;
			public const int msgJobActionCloseConfirm = 0x7f070099;
			public const int msgJobActionLeaveOpenConfirm = 0x7f07009a;
			public const int msgJobActionRefNotNum = 0x7f07009b;
			public const int msgJobActionSelected = 0x7f07009c;
			public const int msgJobRefNotNum = 0x7f07009d;
			public const int msgMobileJICancelPrompt = 0x7f07009e;
			public const int msgMobileJIClosurePrompt = 0x7f07009f;
			public const int msgMobileJIRemovePhotoPrompt = 0x7f0700a0;
			public const int msgNoSafetyClosureDetail = 0x7f0700a1;
			public const int msgOnlyAddOnePhoto = 0x7f0700a2;
			public const int msgOnlyTodaysCompletedJobs = 0x7f0700a3;
			public const int msgShowJobInfo = 0x7f0700a4;
			public const int no_new_job_types = 0x7f0700a5;
			public const int photo_error_add = 0x7f0700a6;
			public const int photo_error_attach = 0x7f0700a7;
			public const int photo_message_cancelled = 0x7f0700a8;
			public const int photo_message_captured_photo = 0x7f0700a9;
			public const int photo_message_no_photo = 0x7f0700aa;
			public const int preferencesCompanyKey = 0x7f0700ab;
			public const int preferencesCompleteJobMessageVersionKey = 0x7f0700ac;
			public const int preferencesDeviceIDKey = 0x7f0700ad;
			public const int preferencesExtendedActionFieldsKey = 0x7f0700ae;
			public const int preferencesJobActionRefAutoValueKey = 0x7f0700af;
			public const int preferencesJobRefAutoValueKey = 0x7f0700b0;
			public const int preferencesOnlyTodaysClosedJobsKey = 0x7f0700b1;
			public const int preferencesShowJobInfoKey = 0x7f0700b2;
			public const int preferencesUsernameKey = 0x7f0700b3;
			public const int progress_messsage_loading = 0x7f0700b4;
			public const int rtbarscan_error_add = 0x7f0700b5;
			public const int rtbarscan_error_cancel = 0x7f0700b6;
			public const int save_failed = 0x7f0700b7;
			public const int save_internal_error = 0x7f0700b8;
			public const int screen_header_job_actions = 0x7f0700b9;
			public const int screen_header_new_job = 0x7f0700ba;
			public const int serious_system_error = 0x7f0700bb;
			public const int strAborted = 0x7f0700bc;
			public const int strAplName = 0x7f0700bd;
			public const int strAreYouSureDeleteLog = 0x7f0700be;
			public const int strAttention = 0x7f0700bf;
			public const int strConfirmation = 0x7f0700c0;
			public const int strDeleteLog = 0x7f0700cf;
			public const int strERRSystemInternalError = 0x7f0700c1;
			public const int strError = 0x7f0700c2;
			public const int strInformation = 0x7f0700c3;
			public const int strLoadingDatabase = 0x7f0700c4;
			public const int strNo = 0x7f0700c5;
			public const int strOK = 0x7f0700c6;
			public const int strPageHeaderPermissions = 0x7f0700c7;
			public const int strReasonForPermissions = 0x7f0700c8;
			public const int strViewingLog = 0x7f0700c9;
			public const int strYes = 0x7f0700ca;
			public const int titleSettings = 0x7f0700cb;
		}

		public class Xml
		{
			public const int Preferences = 0x7f080000;
		}
	}
}

namespace Origin.iJob2
{
	/// <summary>
	/// The app's own resource class, as the Android build declares it beside the designer.
	/// </summary>
	public partial class Resource : global::_Microsoft.Android.Resource.Designer.Resource
	{
	}
}
