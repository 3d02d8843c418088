using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Android.Database;
using Android.Media;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using Origin.Controls.AndroidWidgets;
using Origin.GenLib;
using Origin.iJob2;
using Origin.iJob2.Model;
using SkiaSharp;
using Xunit;
using static App.Tests.PhoneFolder;

namespace App.Tests
{
	// Photo and signature questions of a job, worked through the screens as a user would: the
	// camera is given JPEG files made here, the gallery offers the photos taken, a signature is
	// drawn with a finger.
	public class PhotoScreensTests
	{
		private const string JobCode = "JOB001";
		private const string PhotoQuestion = "Photo of the meter";
		private const string SignatureQuestion = "Customer's signature";

		// The photo question Q1 (optional) and the signature question Q2 (mandatory) of job JOB001,
		// proposed for today.
		private static readonly string[] Messages =
		{
			Lines("SJ2-001,1-00", "A,M1,Q1," + PhotoQuestion + ",G,", "A,M1,Q2," + SignatureQuestion + ",S,"),
			Lines("SJ2-003,1-00", "J,M2," + JobCode + ",RAIS,,Inspection,0," + DateTime.Today.ToString("dd/MM/yyyy") + ",AM,P100,,Builder,1 High Street,Anytown,Plot 7,,,,",
				"E,2", "A," + JobCode + ",Q1,,O,,,,,,,,", "A," + JobCode + ",Q2,,M,,,,,,,,"),
		};

		// Job JOB001 whose answer "No" to Q1 raises a non-conformance action, and its priorities.
		private static readonly string[] ActionMessages =
		{
			Lines("SJ2-002,1-00", "L,M1,YESNO", "E,2", "LI,YESNO,Y,Yes,1", "LI,YESNO,N,No,2"),
			Lines("SJ2-016,1-00", "AP,M2", "E,1", "API,P1,High,1,1"),
			Lines("SJ2-001,1-00", "A,M3,Q1,Is the meter sound?,L,YESNO"),
			Lines("SJ2-003,1-00", "J,M4," + JobCode + ",RAIS,,Inspection,0," + DateTime.Today.ToString("dd/MM/yyyy") + ",AM,P100,,Builder,1 High Street,Anytown,Plot 7,,,,",
				"E,1", "A," + JobCode + ",Q1,,O,,,,,,,,N"),
		};

		[Fact]
		public void PhotoQuestionTakesANewPhotoKeepsItAndRemovesItAfterTheConfirmation()
		{
			using (AppOnPhone app = StartApp())
			{
				OpenJob(app);

				// The camera left with back gives nothing.
				Phone.Tap(app.View("New"));
				WaitForCamera();
				Phone.Back();
				WaitForView("No photo");
				Assert.Contains("Photo cancelled", Phone.TakeToasts());

				// A 2000x1500 picture is resized to the largest photo, 1024x768, whose thumbnail is
				// 640x480.
				Phone.Tap(app.View("New"));
				WaitForCamera();
				Phone.TakePicture(MakeJpeg("meter", 2000, 1500, SKColors.Lime));
				WaitForView("detailIVThumbnail");
				Assert.Contains("detailIVThumbnail ImageView bitmap 640x480", WaitForText("bitmap 640x480"));

				// Leaving the question and coming back.
				Phone.Tap(app.View("NextArrow"));
				WaitForView(SignatureQuestion);
				Phone.Tap(app.View("Previous"));
				WaitForView(PhotoQuestion);
				Assert.Contains("detailIVThumbnail ImageView bitmap", WaitForText("detailIVThumbnail ImageView bitmap"));

				// Remove asks first: No keeps the photo, Yes removes it.
				Phone.Tap(app.View("Remove"));
				Assert.Contains("Remove the photo?", Phone.Describe());
				Phone.PressDialogButton("No");
				Assert.Contains("detailIVThumbnail ImageView bitmap", Phone.Describe());
				Phone.Tap(app.View("Remove"));
				Phone.PressDialogButton("Yes");
				Assert.DoesNotContain("bitmap", Phone.Describe());
				Assert.NotNull(Phone.FindView("No photo"));

				// And it stays removed.
				Phone.Tap(app.View("NextArrow"));
				WaitForView(SignatureQuestion);
				Assert.Null(StoredAnswer(app, 0));
			}
		}

		[Fact]
		public void BrowseOpensTheGalleryWithThePhotosTakenAndPickingOneAttachesIt()
		{
			using (AppOnPhone app = StartApp())
			{
				OpenJob(app);
				TakePhotoAndRemoveIt(app, MakeJpeg("first", 800, 600, SKColors.Yellow));
				Thread.Sleep(20);
				TakePhotoAndRemoveIt(app, MakeJpeg("second", 2000, 1500, SKColors.Blue));

				// The gallery offers both photos taken.
				Phone.Tap(app.View("Browse"));
				app.WaitFor<ActivityGallery>();
				GridView grid = (GridView)app.View("gridview");
				Assert.True(Phone.WaitFor(() => grid.Adapter?.Count == 2, 30000), Phone.Describe());
				Assert.Contains("\"Pick a photo\"", Phone.Describe());

				// Back picks nothing.
				Phone.Tap(app.View("btnNavigateBack"));
				app.WaitFor<ActivityJobDetail>();
				Assert.NotNull(Phone.FindView("No photo"));

				// Newest first, so the second row is the first photo (800x600, kept at its size), whose
				// thumbnail is 500x375.
				Phone.Tap(app.View("Browse"));
				app.WaitFor<ActivityGallery>();
				grid = (GridView)app.View("gridview");
				Assert.True(Phone.WaitFor(() => grid.Adapter?.Count == 2, 30000), Phone.Describe());
				Phone.PickRow(grid, 1);
				app.WaitFor<ActivityJobDetail>();
				Assert.Contains("detailIVThumbnail ImageView bitmap 500x375", WaitForText("bitmap 500x375"));

				Phone.Tap(app.View("NextArrow"));
				WaitForView(SignatureQuestion);
				using (SKBitmap stored = SKBitmap.Decode(StoredAnswer(app, 0)))
				{
					Assert.Equal(800, stored.Width);
					Assert.Equal(SKColors.Yellow, Rounded(stored.GetPixel(400, 300)));
				}
			}
		}

		[Fact]
		public void SignatureQuestionTakesADrawnSignatureRefusesAnEmptyMandatoryOneAndClears()
		{
			using (AppOnPhone app = StartApp(("ForceMandatoryItems", "True")))
			{
				OpenJob(app);
				Phone.Tap(app.View("NextArrow"));
				SketchView signature = (SketchView)WaitForView("detailSVGeneral");

				// Nothing drawn: the mandatory question keeps the user.
				Phone.Tap(app.View("NextArrow"));
				Assert.Contains("You must enter a signature or sketch", WaitForText("You must enter a signature or sketch"));
				Phone.PressDialogButton("OK");
				Assert.Same(signature, Phone.FindView("detailSVGeneral"));

				Phone.Draw(signature, new List<(float, float)> { (10, 10), (100, 40), (200, 60) });
				Phone.Tap(app.View("NextArrow"));
				app.WaitFor<ActivityJobSummary>();
				Sketch stored = new Sketch(3000, StoredAnswer(app, 1));
				Assert.Equal(3, stored.NoOfPoints);

				// Back at the question, Clear empties it, and it is refused again.
				Phone.Tap(app.View("Previous"));
				signature = (SketchView)WaitForView("detailSVGeneral");
				Assert.Equal(stored.NoOfPoints, Phone.RunOnUi(() => signature.SketchData.NoOfPoints));
				Phone.Tap(app.View("Clear"));
				Assert.Equal(0, Phone.RunOnUi(() => signature.SketchData.NoOfPoints));
				Phone.Tap(app.View("NextArrow"));
				Assert.Contains("You must enter a signature or sketch", WaitForText("You must enter a signature or sketch"));
			}
		}

		[Fact]
		public void CompletedJobMessageCarriesThePhotoAndTheSignature()
		{
			using (AppOnPhone app = StartApp())
			{
				OpenJob(app);
				Phone.Tap(app.View("New"));
				WaitForCamera();
				Phone.TakePicture(MakeJpeg("meter", 2000, 1500, SKColors.Lime));
				WaitForText("bitmap 640x480");
				Phone.Tap(app.View("NextArrow"));
				SketchView signature = (SketchView)WaitForView("detailSVGeneral");
				Phone.Draw(signature, new List<(float, float)> { (10, 10), (100, 40), (200, 60) });
				Phone.Tap(app.View("NextArrow"));
				app.WaitFor<ActivityJobSummary>();
				Phone.Tap(app.View("Complete Job"));
				Phone.PressDialogButton("Yes");
				app.WaitFor<ActivityDiary>();

				byte[] message = null;
				Assert.True(Phone.WaitFor(() => (message = CompleteJobMessage(app)) != null, 30000), "No complete-job message in the outbox");
				Assert.StartsWith("CJ2-", Encoding.ASCII.GetString(message, 0, 4));
				using (SKBitmap photo = SKBitmap.Decode(BinaryField(message, "JD3," + JobCode + ",Q1,")))
				{
					Assert.Equal(1024, photo.Width);
					Assert.Equal(768, photo.Height);
					Assert.Equal(SKColors.Lime, Rounded(photo.GetPixel(512, 384)));
				}
				Sketch sent = new Sketch(3000, BinaryField(message, "JD3," + JobCode + ",Q2,"));
				Assert.True(sent.NoOfPoints >= 2);
				Assert.Equal(StoredAnswer(app, 0), BinaryField(message, "JD3," + JobCode + ",Q1,"));
			}
		}

		[Fact]
		public void ActionTakesAGeneralPhotoAndAClosureSignature()
		{
			using (AppOnPhone app = AppOnPhone.StartConnected(ActionMessages, null, ("CAFunctionality", "True")))
			{
				OpenJob(app, "Is the meter sound?");
				Phone.PickRow((AdapterView)app.View("detailLVList"), 1);
				app.WaitFor<ActivityJobAction>();

				Phone.Tap(app.View("btAddRemovePhoto"));
				WaitForCamera();
				Phone.TakePicture(MakeJpeg("leak", 2000, 1500, SKColors.Lime));
				Assert.Contains("ivPhoto ImageView bitmap 640x480", WaitForText("ivPhoto ImageView bitmap"));

				app.Type("etReason/etTextInputEntry", "Meter leaking");
				app.Type("etActionRequired/etTextInputEntry", "Replace the meter");
				app.Tap("svPriority/IVtextViewEntryDownArrow");
				app.PickRow("lvPopupMenu", 0);
				Phone.Tick((CompoundButton)app.View("cbClose"), true);
				app.Type("etCloseDetails/etTextInputEntry", "Meter replaced");
				Phone.Draw(app.View("jaSketch"), new List<(float, float)> { (10, 10), (100, 40), (200, 60) });
				Phone.Tap(app.View("Save"));
				WaitForText("Close this action now?");
				Phone.PressDialogButton("Yes");
				app.WaitFor<ActivityJobDetail>();

				JobAction action = null;
				BusLogic busLogic = app.Folder.StartBusLogic();
				Assert.True(busLogic.LoadJobAction("000001", ref action), busLogic.GetLastError());
				using (SKBitmap photo = SKBitmap.Decode(action.GetPhotograph(JobAction.PhotoType.General)))
				{
					Assert.Equal(1024, photo.Width);
					Assert.Equal(SKColors.Lime, Rounded(photo.GetPixel(512, 384)));
				}
				Assert.True(action.GetClosureSignature().NoOfPoints >= 2);
			}
		}

		// A camera that records how it was held (EXIF orientation 6: turned a quarter to the right)
		// gives a photo stored upright, whose EXIF says so.
		[Fact]
		public void TurnedCameraPictureIsStoredUprightWithANormalOrientation()
		{
			using (AppOnPhone app = StartApp())
			{
				OpenJob(app);
				string picture = MakeJpeg("turned", 400, 300, SKColors.White);
				ExifInterface exif = new ExifInterface(picture);
				exif.SetAttribute(ExifInterface.TagOrientation, "6");
				exif.SetAttribute(ExifInterface.TagMake, "Acme");
				exif.SaveAttributes();

				Phone.Tap(app.View("New"));
				WaitForCamera();
				Phone.TakePicture(picture);
				Assert.Contains("detailIVThumbnail ImageView bitmap 187x250", WaitForText("bitmap 187x250"));
				Phone.Tap(app.View("NextArrow"));
				WaitForView(SignatureQuestion);

				byte[] stored = StoredAnswer(app, 0);
				using (SKBitmap upright = SKBitmap.Decode(stored))
				{
					Assert.Equal(300, upright.Width);
					Assert.Equal(400, upright.Height);
					// The stored image's top left mark is at the top right once turned.
					Assert.Equal(SKColors.Red, Rounded(upright.GetPixel(280, 20)));
					Assert.Equal(SKColors.White, Rounded(upright.GetPixel(20, 20)));
				}
				string file = Path.Combine(Android.Content.Context.DataDirectory, "stored.jpg");
				File.WriteAllBytes(file, stored);
				ExifInterface storedExif = new ExifInterface(file);
				Assert.Equal(1, storedExif.GetAttributeInt(ExifInterface.TagOrientation, 0));
				Assert.Equal("Acme", storedExif.GetAttribute(ExifInterface.TagMake));
			}
		}

		// Taking a photo prunes the app's photos older than the setting (100 days).
		[Fact]
		public void TakingAPhotoDeletesThePhotosOlderThanTheSetting()
		{
			using (AppOnPhone app = StartApp())
			{
				OpenJob(app);
				string first = TakePhotoAndRemoveIt(app, MakeJpeg("first", 800, 600, SKColors.Red));
				string folder = Path.GetDirectoryName(first);
				string old = Path.Combine(folder, "IMG_old.jpg"), young = Path.Combine(folder, "IMG_young.jpg");
				File.Copy(first, old);
				File.SetLastWriteTime(old, DateTime.Now.AddDays(-101));
				File.Copy(first, young);
				File.SetLastWriteTime(young, DateTime.Now.AddDays(-99));

				TakePhotoAndRemoveIt(app, MakeJpeg("second", 800, 600, SKColors.Blue));
				Assert.False(File.Exists(old));
				Assert.True(File.Exists(young));
				Assert.True(File.Exists(first));
			}
		}

		// The app on a connected device that holds the job, with the settings given.
		private static AppOnPhone StartApp(params (string Name, string Value)[] settings) => AppOnPhone.StartConnected(Messages, null, settings);

		// From the dashboard to the job's first question, once it shows.
		private static void OpenJob(AppOnPhone app, string firstQuestion = PhotoQuestion)
		{
			app.OpenJob();
			WaitForView(firstQuestion);
		}

		// Takes a photo on the photo question and removes it again (the file stays in the app's
		// photo folder); the photo file's path.
		private static string TakePhotoAndRemoveIt(AppOnPhone app, string picture)
		{
			Phone.Tap(app.View("New"));
			Android.App.Activity camera = WaitForCamera();
			string photo = ((Android.Net.Uri)camera.Intent.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput)).Path;
			Phone.TakePicture(picture);
			WaitForView("detailIVThumbnail");
			WaitForText("bitmap");
			Phone.Tap(app.View("Remove"));
			Phone.PressDialogButton("Yes");
			Assert.NotNull(Phone.FindView("No photo"));
			return photo;
		}

		private static Android.App.Activity WaitForCamera()
		{
			Assert.True(Phone.WaitFor(() => Phone.CurrentActivity?.Intent.Action == Android.Provider.MediaStore.ActionImageCapture, 30000), "The camera did not open\n" + Phone.Describe());
			return Phone.CurrentActivity;
		}

		private static View WaitForView(string name)
		{
			View view = null;
			for (int i = 0; i < 1500 && (view = Phone.FindView(name)) == null; i++)
				Thread.Sleep(20);
			Assert.True(view != null, "No view " + name + "\n" + Phone.Describe());
			Phone.WaitIdle();
			return view;
		}

		// The screen once it shows the text.
		private static string WaitForText(string text)
		{
			string screen = null;
			for (int i = 0; i < 1500 && !(screen = Phone.Describe()).Contains(text); i++)
				Thread.Sleep(20);
			return screen;
		}

		// A JPEG file of the size in the colour, with a red mark in its top left corner.
		private static string MakeJpeg(string name, int width, int height, SKColor color)
		{
			string path = Path.Combine(Android.Content.Context.DataDirectory, name + ".jpg");
			using (SKBitmap bitmap = new SKBitmap(width, height))
			{
				using (SKCanvas canvas = new SKCanvas(bitmap))
				{
					canvas.Clear(color);
					canvas.DrawRect(0, 0, width / 4, height / 4, new SKPaint { Color = SKColors.Red });
				}
				using (FileStream file = File.Create(path))
					Assert.True(bitmap.Encode(file, SKEncodedImageFormat.Jpeg, 95));
			}
			return path;
		}

		// The colour with each channel rounded to 0 or 255 (JPEG is lossy).
		private static SKColor Rounded(SKColor color)
		{
			return new SKColor(color.Red > 127 ? (byte)255 : (byte)0, color.Green > 127 ? (byte)255 : (byte)0, color.Blue > 127 ? (byte)255 : (byte)0);
		}

		// The stored answer of the job's detail at the index, as the app saved it.
		private static byte[] StoredAnswer(AppOnPhone app, int index)
		{
			Job job = null;
			BusLogic busLogic = app.Folder.StartBusLogic();
			Assert.True(busLogic.LoadJob(JobCode, ref job), busLogic.GetLastError());
			// A photo is loaded only when asked for.
			Assert.True(busLogic.GetPhotographJobDetailValue(job.GetJobDetail(index)), busLogic.GetLastError());
			return job.GetJobDetail(index).GetFieldValueAsByteArray();
		}

		// The complete-job message in the portal outbox, or null.
		private static byte[] CompleteJobMessage(AppOnPhone app)
		{
			using (ICursor cursor = app.Folder.OpenHelper().ReadableDatabase.RawQuery("SELECT MessageData FROM PTOutbox WHERE SendReference = ?", new[] { "JC-" + JobCode }))
				return cursor.MoveToFirst() ? cursor.GetBlob(0) : null;
		}

		// The bytes of the binary field ("<length>,<bytes>") of the record that starts with the
		// prefix: the field after its type code.
		private static byte[] BinaryField(byte[] message, string recordPrefix)
		{
			byte[] prefix = Encoding.ASCII.GetBytes(recordPrefix);
			int at = message.AsSpan().IndexOf(prefix);
			Assert.True(at >= 0, "No record " + recordPrefix);
			// After the record's name, the job, the item, the mandatory state, two empty fields and the
			// type code.
			for (int commas = 0; commas < 7; at++)
			{
				if (message[at] == ',')
					commas++;
			}
			int comma = Array.IndexOf(message, (byte)',', at);
			int length = int.Parse(Encoding.ASCII.GetString(message, at, comma - at));
			return message.AsSpan(comma + 1, length).ToArray();
		}
	}
}
