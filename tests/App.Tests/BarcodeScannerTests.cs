using System;
using System.IO;
using Android.Content;
using Android.StandIn;
using Android.Widget;
using Origin.GenLib;
using Origin.iJob2;
using Origin.iJob2.Model;
using SkiaSharp;
using Xunit;
using ZXing;
using ZXing.Common;
using static App.Tests.PhoneFolder;

namespace App.Tests
{
	// A barcode question answered through the job detail screen and the live scanner, which is
	// shown pictures of barcodes that ZXing.Net's writer draws.
	public class BarcodeScannerTests
	{
		private const string JobCode = "JOB200";
		private const string Full = "Full-screen scan: show the barcode anywhere in the picture";
		private const string Line = "Line scan: hold the barcode in the band";

		// An item of type barcode and job JOB200 (V03) whose one question takes codes of the
		// format MTR and six digits.
		private static string[] Messages(DateTime proposed)
		{
			return new[]
			{
				Lines("SJ2-001,1-00", "A,M1,B01,Meter barcode,B,"),
				Lines("SJ2-020,1-00", "J,M2," + JobCode + ",RAIS,,Meter check,0," + proposed.ToString("dd/MM/yyyy") + ",AM,P200,,Builder,1 High Street,Anytown,Plot 7,,,,,", "E,1",
					string.Join(",", "A", JobCode, "B01", "", "O", "", "", "", "", "", "", "", "", "", "", "MTR[0-9]{6}", "MTR and six digits", ""))
			};
		}

		// Starts the app on a connected device that holds the job (proposed for today) and opens the
		// job's barcode question from the Diary, as a user would.
		private static AppOnPhone OpenBarcodeQuestion()
		{
			AppOnPhone app = AppOnPhone.StartConnected(Messages(DateTime.Today));
			app.OpenJob();
			Assert.Equal("Press Scan to read the barcode.", app.Text("detailTVConfirmNoAutoScan"));
			return app;
		}

		// Taps Scan and waits until the scanner has loaded and shows its scan mode.
		private static string OpenScanner(AppOnPhone app)
		{
			Phone.Tap(app.View("Scan"));
			app.WaitFor<ActivityBarcodeScannerOverlay>();
			Assert.True(Phone.WaitFor(() => app.Text("txtSettingTitle").Length > 0, 10000), Phone.Describe());
			return app.Text("txtSettingTitle");
		}

		// Holds the picture before the camera and waits until the scanner has given its answer.
		private static void Scan(AppOnPhone app, string picture)
		{
			Phone.ShowToCamera(picture);
			app.WaitFor<ActivityJobDetail>();
		}

		// A white 1280 x 720 picture (the shape of the camera's preview) with the code drawn by
		// ZXing.Net's writer in its middle, or near its top, saved as a PNG file.
		private static string Picture(BarcodeFormat format, string contents, bool nearTop = false)
		{
			bool square = format == BarcodeFormat.DATA_MATRIX;
			BitMatrix code = new BarcodeWriterGeneric { Format = format, Options = new EncodingOptions { Width = square ? 240 : 600, Height = square ? 240 : 150, Margin = 10 } }.Encode(contents);
			string file = Path.Combine(Context.DataDirectory, Path.GetRandomFileName() + ".png");
			using (SKBitmap picture = new SKBitmap(1280, 720))
			{
				picture.Erase(SKColors.White);
				int left = (picture.Width - code.Width) / 2, top = nearTop ? 20 : (picture.Height - code.Height) / 2;
				for (int y = 0; y < code.Height; y++)
				{
					for (int x = 0; x < code.Width; x++)
					{
						if (code[x, y])
							picture.SetPixel(left + x, top + y, SKColors.Black);
					}
				}
				using (SKData png = picture.Encode(SKEncodedImageFormat.Png, 100))
					File.WriteAllBytes(file, png.ToArray());
			}
			return file;
		}

		// Next saves the answer (the question is the job's last, so the summary follows); the
		// stored value and how it was entered (BarcodeJobDetailState as a number).
		private static (string Value, string Source) SaveAndLoad(AppOnPhone app)
		{
			Phone.Tap(app.View("NextArrow"));
			app.WaitFor<ActivityJobSummary>();
			BusLogic busLogic = app.Folder.StartBusLogic();
			Job job = null;
			Assert.True(busLogic.LoadJob(JobCode, ref job), busLogic.GetLastError());
			JobDetail detail = job.GetJobDetail(0);
			return (MiscFunc.ByteArrayToString(detail.GetFieldValueAsByteArray()), detail.GetDataInputSource());
		}

		[Fact]
		public void ScanOpensTheScannerWhichReadsACode128ThatTheQuestionAccepts()
		{
			using (AppOnPhone app = OpenBarcodeQuestion())
			{
				Assert.Equal(Full, OpenScanner(app));
				Scan(app, Picture(BarcodeFormat.CODE_128, "MTR123456"));

				Assert.Equal("MTR123456", app.Text("detailETBarcode"));
				Assert.Equal("Barcode scanned.", app.Text("detailTVConfirmNoAutoScan"));
				Assert.Empty(Phone.ShowingDialogs);
				Assert.Equal(("MTR123456", "3"), SaveAndLoad(app));
			}
		}

		[Fact]
		public void ACodeNotOfTheQuestionsFormatIsRefusedWithItsMessageAndTheScannerOpensAgain()
		{
			using (AppOnPhone app = OpenBarcodeQuestion())
			{
				OpenScanner(app);
				Scan(app, Picture(BarcodeFormat.CODE_128, "ABC-99"));

				Assert.Contains("Dialog AlertDialog \"Attention\": ABC-99 is not a valid barcode for this question. It should be: MTR and six digits", Phone.Describe());
				Phone.PressDialogButton("OK");
				app.WaitFor<ActivityBarcodeScannerOverlay>();
				Phone.Tap(app.View("btnSetting"));
				app.WaitFor<ActivityJobDetail>();
				Assert.Equal("", app.Text("detailETBarcode"));
			}
		}

		[Fact]
		public void ADataMatrixIsReadByTheZXingPath()
		{
			using (AppOnPhone app = OpenBarcodeQuestion())
			{
				OpenScanner(app);
				Scan(app, Picture(BarcodeFormat.DATA_MATRIX, "MTR654321"));

				Assert.Equal("MTR654321", app.Text("detailETBarcode"));
				Assert.Equal(("MTR654321", "3"), SaveAndLoad(app));
			}
		}

		[Fact]
		public void CancelReturnsWithoutAValue()
		{
			using (AppOnPhone app = OpenBarcodeQuestion())
			{
				OpenScanner(app);
				Phone.Tap(app.View("btnSetting"));
				app.WaitFor<ActivityJobDetail>();

				Assert.Equal("", app.Text("detailETBarcode"));
				Assert.Equal("The barcode was not scanned; tick the box to type it in.", app.Text("detailTVConfirmNoAutoScan"));
				Assert.False(((CheckBox)app.View("detailCBConfirmAutoScan")).Checked);
				Assert.Empty(Phone.ShowingDialogs);
			}
		}

		// Line scanning reads only the band across the middle of the picture; the mode stays for
		// the next scan.
		[Fact]
		public void TheLineScanButtonSwitchesTheModeAndTheModeIsKept()
		{
			using (AppOnPhone app = OpenBarcodeQuestion())
			{
				Assert.Equal(Full, OpenScanner(app));
				Phone.Tap(app.View("btnSave"));
				Assert.Equal(Line, app.Text("txtSettingTitle"));

				Phone.ShowToCamera(Picture(BarcodeFormat.CODE_128, "MTR111111", nearTop: true));
				Phone.WaitIdle();
				Assert.IsType<ActivityBarcodeScannerOverlay>(Phone.CurrentActivity);
				Scan(app, Picture(BarcodeFormat.CODE_128, "MTR222222"));
				Assert.Equal("MTR222222", app.Text("detailETBarcode"));

				Assert.Equal(Line, OpenScanner(app));
				Phone.Tap(app.View("btnSave"));
				Assert.Equal(Full, app.Text("txtSettingTitle"));
				Scan(app, Picture(BarcodeFormat.CODE_128, "MTR111111", nearTop: true));
				Assert.Contains("Replace the barcode with MTR111111?", Phone.Describe());
			}
		}

		[Fact]
		public void ASecondScanAsksBeforeReplacingTheFirst()
		{
			using (AppOnPhone app = OpenBarcodeQuestion())
			{
				OpenScanner(app);
				Scan(app, Picture(BarcodeFormat.CODE_128, "MTR123456"));
				OpenScanner(app);
				Scan(app, Picture(BarcodeFormat.CODE_128, "MTR000001"));

				Assert.Contains("Dialog AlertDialog \"Confirmation\": Replace the barcode with MTR000001?", Phone.Describe());
				Phone.PressDialogButton("No");
				Assert.Equal("MTR123456", app.Text("detailETBarcode"));

				OpenScanner(app);
				Scan(app, Picture(BarcodeFormat.CODE_128, "MTR000001"));
				Phone.PressDialogButton("Yes");
				Assert.Equal("MTR000001", app.Text("detailETBarcode"));
				Assert.Equal(("MTR000001", "3"), SaveAndLoad(app));
			}
		}

		[Fact]
		public void ManualEntryTakesATypedCode()
		{
			using (AppOnPhone app = OpenBarcodeQuestion())
			{
				OpenScanner(app);
				Phone.Tap(app.View("btnSetting"));
				app.WaitFor<ActivityJobDetail>();
				Phone.Tick((CheckBox)app.View("detailCBConfirmAutoScan"), true);
				app.Type("detailETBarcode", "MTR777777");

				Assert.Equal(("MTR777777", "2"), SaveAndLoad(app));
			}
		}
	}
}
