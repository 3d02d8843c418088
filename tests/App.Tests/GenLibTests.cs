using System.Collections.Generic;
using System.IO;
using System.Text;
using Android.Content;
using Android.Views;
using Android.Widget;
using Origin.Controls.AndroidWidgets;
using Origin.GenLib;
using Xunit;

namespace App.Tests
{
	public class GenLibTests
	{
		[Fact]
		public void TypedRecordIsWrittenToACsvFileAndReadBack()
		{
			Field date = new Field(1, "DATE", "Date", FieldType.D, false, null, null, null, null, false);
			Field number = new Field(2, "QTY", "Quantity", FieldType.N, false, "0", "100", null, null, false);
			Field text = new Field(3, "NOTE", "Note", FieldType.S, true, null, null, null, "40", false);
			Assert.True(date.SetFieldValueFromString("13/04/2024"));
			Assert.True(number.SetFieldValueFromString("12.5"));
			Assert.True(text.SetFieldValueFromString("left gate, shut"));

			string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			CSV writer = new CSV(CSVTextType.SemiTextQualified);
			Assert.True(writer.OpenFile(path, OpenMode.Write));
			// The note holds a comma, so the semi-qualified CSV must keep it as one field for
			// fields[2] to come back whole.
			Assert.True(writer.WriteLine(new List<string> { date.GetFieldValueAsString(), number.GetFieldValueAsString(), text.GetFieldValueAsString() }));
			Assert.True(writer.CloseFile());

			CSV reader = new CSV(CSVTextType.SemiTextQualified);
			List<string> fields = new List<string>();
			Assert.True(reader.OpenFile(path, OpenMode.Read));
			Assert.True(reader.ReadFileLineFields(ref fields, '#'));
			reader.CloseFile();
			File.Delete(path);

			// Clones keep each field's type and limits, so reading back parses the strings under
			// the same rules as writing.
			Field dateBack = date.Clone(), numberBack = number.Clone(), textBack = text.Clone();
			Assert.True(dateBack.SetFieldValueFromString(fields[0]));
			Assert.True(numberBack.SetFieldValueFromString(fields[1]));
			Assert.True(textBack.SetFieldValueFromString(fields[2]));
			Assert.Equal("13/04/2024", dateBack.GetFieldValueAsString());
			Assert.Equal(12.5m, (decimal)numberBack.GetFieldValue());
			Assert.Equal("left gate, shut", textBack.GetFieldValueAsString());
		}

		[Fact]
		public void TrailingLineEndIsRemovedFromAFileWithAccentedText()
		{
			string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			// WriteAllText writes UTF-8 without a byte order mark, so the é takes two bytes; the
			// expected bytes show only the CR LF gone.
			File.WriteAllText(path, "Caf\u00e9,1\r\n");
			Assert.True(new CSV(CSVTextType.SemiTextQualified).RemoveTrailingNewLine(path));
			Assert.Equal(Encoding.UTF8.GetBytes("Caf\u00e9,1"), File.ReadAllBytes(path));
			File.Delete(path);
		}

		[Fact]
		public void FieldRefusesAValueOutsideItsRules()
		{
			Field number = new Field(2, "QTY", "Quantity", FieldType.N, false, "0", "100", null, null, false);
			bool result = true;
			string message = null;
			// The call itself succeeds but sets result false: 101 lies above the "100" given to
			// this field, and "ten" is not a number.
			Assert.True(number.SetFieldValueFromString("101", ref result, ref message));
			Assert.False(result);
			Assert.True(number.SetFieldValueFromString("ten", ref result, ref message));
			Assert.False(result);
		}

		[Fact]
		public void SignatureDrawnOnSketchViewRoundTripsThroughOsf()
		{
			Context context = new Context();
			LinearLayout parent = new LinearLayout(context);
			SketchView view = new SketchView(context, 3000, 224, 90);
			parent.AddView(view);
			// The view gets its 224 by 90 box before any touch is dispatched.
			view.Layout(0, 0, 224, 90);

			view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 10, 10, MetaKeyStates.None));
			view.DispatchTouchEvent(MotionEvent.Obtain(0, 100, MotionEventActions.Move, 60, 40, MetaKeyStates.None));
			view.DispatchTouchEvent(MotionEvent.Obtain(0, 200, MotionEventActions.Move, 300, 40, MetaKeyStates.None));
			view.DispatchTouchEvent(MotionEvent.Obtain(0, 300, MotionEventActions.Move, 120, 80, MetaKeyStates.None));
			view.DispatchTouchEvent(MotionEvent.Obtain(0, 400, MotionEventActions.Up, 120, 80, MetaKeyStates.None));

			// The test expects three points from these five events, the third being (120,80); the
			// move to x 300 lies beyond the 224-pixel width.
			byte[] osf = view.SketchData.GetDataAsOSF();
			Sketch restored = new Sketch(3000, osf);
			Assert.Equal(3, restored.NoOfPoints);
			Assert.False(restored.SketchPoints[0].connectedToLast);
			Assert.True(restored.SketchPoints[2].connectedToLast);
			Assert.Equal(120, restored.SketchPoints[2].point.X);
			Assert.Equal(80, restored.SketchPoints[2].point.Y);

			SketchView shown = new SketchView(context);
			parent.AddView(shown);
			shown.Layout(0, 0, 224, 90);
			shown.SketchData = restored;
			Assert.Equal(osf, shown.SketchData.GetDataAsOSF());

			// A sketch built with 2 in place of 3000 refuses the same three-point data.
			Assert.False(new Sketch(2, osf).SetDataFromOSF(osf));

			// A view that was never laid out still empties its sketch on Clear.
			SketchView notLaidOut = new SketchView(context, restored);
			notLaidOut.Clear();
			Assert.Equal(0, notLaidOut.SketchData.NoOfPoints);
		}
	}
}
